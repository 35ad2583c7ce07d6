using System;

namespace DORRINIA.Core.Utilities {

	/// <summary>
	/// Shared-ownership disposal: the count starts at 1 for the creator, and cleanup runs only when
	/// the last owner calls Dispose.
	/// </summary>
	public abstract class ReferenceCountingDisposableBase : IDisposable {
		
		private int m_referenceCount = 1;
		private readonly object m_referenceCountLock = new Object();

		protected abstract void Dispose( bool disposing );

		public void Dispose() {
			lock( m_referenceCountLock ) {
				// Extra Dispose calls after the count reaches zero do nothing.
				if( m_referenceCount > 0 ) {
					m_referenceCount--;
					if( m_referenceCount == 0 ) {
						Dispose( true );
						GC.SuppressFinalize( this );
					}
				}
			}
		}

		~ReferenceCountingDisposableBase() {
			// The finalizer only runs when the count never reached zero, and Dispose(false) must
			// not touch other managed objects.
			Dispose( false );
		}

		/// <summary>
		/// The number of references to this object. This property is intended to assist diagnosing problems.
		/// </summary>
		public int References {
			get {
				lock( m_referenceCountLock ) {
					return m_referenceCount;
				}
			}
		}

		/// <summary>
		/// Adds a reference to this object, keeping it alive for as long as the 
		/// references remain. This increments the reference count by 1.
		/// </summary>
		public bool IncrementReferenceCount() {
			lock( m_referenceCountLock ) {
				// Once the count hits zero, the object is never revived; the caller must check the
				// false result.
				if( m_referenceCount == 0 ) {

					// already disposed
					return false;
				}

				m_referenceCount++;
				return true;
			}
		}
	}
}
