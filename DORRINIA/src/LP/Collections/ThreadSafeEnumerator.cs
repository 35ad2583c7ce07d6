using System;
using System.Collections;
using System.Collections.Generic;
using DORRINIA.Core.Threading;

namespace DORRINIA.LP.Collections {

	/// <summary>
	/// So basically this class is needed because once a .NET ReaderWriterLock is entered, the exiting of it
	/// needs to occur on the same thread... which means having a yield return inside a lock isn't possible,
	/// we need to encapsulate the enumeration within another type so the GetEnumerator() method can
	/// exit before yielding the first value that the caller sees.
	/// </summary>
	public sealed class ThreadSafeEnumerator<T> : IEnumerator<T> {
		public ThreadSafeEnumerator( IEnumerator<T> enumerator, IReaderWriterLock readWriteLock ) {

			// validate params
			if ( enumerator == null ) {
				throw new ArgumentNullException( "enumerator" );
			}
			if ( readWriteLock == null ) {
				throw new ArgumentNullException( "readWriteLock" );
			}

			// keep all the pieces
			m_inner = enumerator;
			// The read lock is taken here, after validation, so a bad argument never leaves a lock
			// held; Dispose is the only place it is released.
			readWriteLock.EnterReadLock();
			m_lock = readWriteLock;
		}

		/// <summary>
		/// Takes the read lock before it asks the items for their enumerator, so no writer can
		/// change them between the two and leave the enumerator out of date.
		/// </summary>
		internal ThreadSafeEnumerator( IEnumerable<T> items, IReaderWriterLock readWriteLock ) {
			if ( readWriteLock == null ) {
				throw new ArgumentNullException( "readWriteLock" );
			}
			readWriteLock.EnterReadLock();
			m_lock = readWriteLock;
			m_inner = items.GetEnumerator();
		}

		public T Current {
			get {
				// Checks m_inner rather than m_disposed because Dispose clears m_inner before
				// setting the flag.
				var inner = m_inner;
				if ( inner == null ) {
					var exceptionMessage = string.Format(
						"The {0} has already been disposed.",
						typeof( ThreadSafeEnumerator<T> ).FullName
					);
					throw new InvalidOperationException( exceptionMessage );
				}
				return inner.Current;
			}
		}

		/// <summary>
		/// Disposal order matters: the inner enumerator goes first, and its failure is swallowed so
		/// the read lock is still always exited.
		/// </summary>
		public void Dispose() {

			// only fire once
			if ( !m_disposed ) {

				// dispose this enumerator
				var inner = m_inner;
				if ( inner != null ) {
					try {
						try {
							inner.Dispose();
						} catch {
							// if the enumerator fails to dispose, just move on.  This could happen due to a proper
							// race condition or thread aborts in enumerations.  Just move on and run our rock solid
							// exit block to make sure we cleanup our own stuff - most important out lock.
						}
					} finally {
						// prevent multiple/late calls from disposing (which would happen due to thread abort
						// exceptions or due to someones bad enumerator impl).
						m_inner = null;
					}
				}

				// exit the lock once and only once 
				var lck = m_lock;
				if ( lck != null ) {
					try {
						lck.ExitReadLock();
					} finally {
						// prevent multiple/late calls from disposing (which would happen due to thread abort
						// exceptions or due to someones bad enumerator impl).
						m_lock = null;
					}
				}

				// Set last, so a thread abort mid-dispose leaves the flag false, and a second call
				// retries only the pieces not yet cleared.
				m_disposed = true;
			}
		}

		object IEnumerator.Current {
			get {
				if ( m_disposed ) {
					var exceptionMessage = string.Format(
						"The {0} has already been disposed.",
						typeof( ThreadSafeEnumerator<T> ).FullName
					);
					throw new InvalidOperationException( exceptionMessage );
				}
				// After a partial dispose m_inner may already be null while m_disposed is still
				// false.
				return m_inner.Current;
			}
		}

		public bool MoveNext() {
			// check if we've been disposed
			if ( m_disposed ) {
				var exceptionMessage = string.Format(
					"The {0} has already been disposed.",
					typeof( ThreadSafeEnumerator<T> ).FullName
				);
				throw new InvalidOperationException( exceptionMessage );
			}
			return m_inner.MoveNext();
		}

		public void Reset() {
			// check if we've been disposed
			if ( m_disposed ) {
				var exceptionMessage = string.Format(
					"The {0} has already been disposed.",
					typeof( ThreadSafeEnumerator<T> ).FullName
				);
				throw new InvalidOperationException( exceptionMessage );
			}
			m_inner.Reset();
		}

		private IEnumerator<T> m_inner;
		private IReaderWriterLock m_lock;
		private bool m_disposed = false;
	}

}
