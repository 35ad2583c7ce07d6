/*
 * Exposes a ReaderWriterLockSlim through IReaderWriterLock, forwarding every member unchanged. The
 * members are explicit interface implementations, so callers must go through the interface, and
 * Dispose hands the wrapped lock to SafeDispose.
 */
using System;
using System.Threading;

namespace DORRINIA.Core.Threading {

	public sealed class ReaderWriterLockSlimAdapter : IReaderWriterLock {

		private readonly ReaderWriterLockSlim m_inner;

		/// <summary>
		/// Creates a lock that this adapter owns; the policy decides whether a thread may reenter a
		/// lock it already holds.
		/// </summary>
		public ReaderWriterLockSlimAdapter( LockRecursionPolicy recursionPolicy )
			: this( new ReaderWriterLockSlim( recursionPolicy ) ) {
		}

		/// <summary>
		/// A lock passed in is used directly, so other holders of it share its state and its
		/// disposal.
		/// </summary>
		public ReaderWriterLockSlimAdapter( ReaderWriterLockSlim readerWriterLock ) {
			if( readerWriterLock == null ) {
				throw new ArgumentNullException( "readerWriterLock" );
			}

			m_inner = readerWriterLock;
		}

		void IReaderWriterLock.EnterReadLock() {
			m_inner.EnterReadLock();
		}

		void IReaderWriterLock.ExitReadLock() {
			m_inner.ExitReadLock();
		}

		/// <summary>
		/// Only one thread at a time may hold the upgradeable mode, though plain readers may share
		/// the lock with it.
		/// </summary>
		void IReaderWriterLock.EnterUpgradeableReadLock() {
			m_inner.EnterUpgradeableReadLock();
		}

		void IReaderWriterLock.ExitUpgradeableReadLock() {
			m_inner.ExitUpgradeableReadLock();
		}

		void IReaderWriterLock.EnterWriteLock() {
			m_inner.EnterWriteLock();
		}

		void IReaderWriterLock.ExitWriteLock() {
			m_inner.ExitWriteLock();
		}

		/// <summary>
		/// Returns false when the timeout elapses without the lock; the caller must call the exit
		/// method only after true.
		/// </summary>
		bool IReaderWriterLock.TryEnterReadLock( int millisecondsTimeout ) {
			return m_inner.TryEnterReadLock( millisecondsTimeout );
		}

		bool IReaderWriterLock.TryEnterReadLock( TimeSpan timeout ) {
			return m_inner.TryEnterReadLock( timeout );
		}

		bool IReaderWriterLock.TryEnterUpgradeableReadLock( int millisecondsTimeout ) {
			return m_inner.TryEnterUpgradeableReadLock( millisecondsTimeout );
		}

		bool IReaderWriterLock.TryEnterUpgradeableReadLock( TimeSpan timeout ) {
			return m_inner.TryEnterUpgradeableReadLock( timeout );
		}

		bool IReaderWriterLock.TryEnterWriteLock( int millisecondsTimeout ) {
			return m_inner.TryEnterWriteLock( millisecondsTimeout );
		}

		bool IReaderWriterLock.TryEnterWriteLock( TimeSpan timeout ) {
			return m_inner.TryEnterWriteLock( timeout );
		}

		bool IReaderWriterLock.IsReadLockHeld {
			get { return m_inner.IsReadLockHeld; }
		}

		bool IReaderWriterLock.IsUpgradeableReadLockHeld {
			get { return m_inner.IsUpgradeableReadLockHeld; }
		}

		bool IReaderWriterLock.IsWriteLockHeld {
			get { return m_inner.IsWriteLockHeld; }
		}

		void IDisposable.Dispose() {
			m_inner.SafeDispose();
		}
	}
}
