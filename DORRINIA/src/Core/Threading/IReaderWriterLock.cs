/*
 * Disposable reader-writer lock contract with read, upgradeable-read and write modes. Each mode
 * has a blocking Enter and Exit pair, Try variants bounded by milliseconds or a TimeSpan, and a
 * property telling whether it is held.
 */
using System;

namespace DORRINIA.Core.Threading
{
	public interface IReaderWriterLock : IDisposable
	{
		bool IsReadLockHeld { get; }
		bool IsUpgradeableReadLockHeld { get; }
		bool IsWriteLockHeld { get; }

		void EnterReadLock();
		void ExitReadLock();

		void EnterUpgradeableReadLock();
		void ExitUpgradeableReadLock();

		void EnterWriteLock();
		void ExitWriteLock();

		bool TryEnterReadLock( Int32 millisecondsTimeout );
		bool TryEnterReadLock( TimeSpan timeout );
		bool TryEnterUpgradeableReadLock( Int32 millisecondsTimeout );
		bool TryEnterUpgradeableReadLock( TimeSpan timeout );
		bool TryEnterWriteLock( Int32 millisecondsTimeout );
		bool TryEnterWriteLock( TimeSpan timeout );
	}
}
