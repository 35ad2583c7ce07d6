using System;
using System.Threading;

namespace DORRINIA.Core.Threading
{
    /// <summary>
    /// A synchronization lock that ignores reader/writer locking options and
    /// simply allows callers to exclusively enter or exit the lock.
    /// </summary>
    public sealed class ExclusiveLock
        : IReaderWriterLock
    {
        /// <summary>
        /// The monitor callers wait on; it lets one thread in at a time and is re-entrant for it.
        /// </summary>
        private readonly object m_publicLock = new object();
        /// <summary>
        /// Counts the owning thread's nested entries; only the thread that holds the monitor
        /// changes it.
        /// </summary>
        private int m_count = 0;

        bool IReaderWriterLock.IsReadLockHeld
        {
            get { return IsLockHeld; }
        }

        bool IReaderWriterLock.IsUpgradeableReadLockHeld
        {
            get { return IsLockHeld; }
        }

        bool IReaderWriterLock.IsWriteLockHeld
        {
            get { return IsLockHeld; }
        }

        void IReaderWriterLock.EnterReadLock()
        {
            EnterLock();
        }

        void IReaderWriterLock.ExitReadLock()
        {
            ExitLock();
        }

        void IReaderWriterLock.EnterUpgradeableReadLock()
        {
            EnterLock();
        }

        void IReaderWriterLock.ExitUpgradeableReadLock()
        {
            ExitLock();
        }

        void IReaderWriterLock.EnterWriteLock()
        {
            EnterLock();
        }

        void IReaderWriterLock.ExitWriteLock()
        {
            ExitLock();
        }

        bool IReaderWriterLock.TryEnterReadLock( int millisecondsTimeout )
        {
            return TryEnterLock( millisecondsTimeout );
        }

        bool IReaderWriterLock.TryEnterReadLock( TimeSpan timeout )
        {
            return TryEnterLock( timeout );
        }

        bool IReaderWriterLock.TryEnterUpgradeableReadLock( int millisecondsTimeout )
        {
            return TryEnterLock( millisecondsTimeout );
        }

        bool IReaderWriterLock.TryEnterUpgradeableReadLock( TimeSpan timeout )
        {
            return TryEnterLock( timeout );
        }

        bool IReaderWriterLock.TryEnterWriteLock( int millisecondsTimeout )
        {
            return TryEnterLock( millisecondsTimeout );
        }

        bool IReaderWriterLock.TryEnterWriteLock( TimeSpan timeout )
        {
            return TryEnterLock( timeout );
        }

        /// <summary>
        /// Releases the public lock if the calling thread holds it.
        /// </summary>
        public void Dispose()
        {
            // Every nested entry of the owning thread is released at once.
            if( Monitor.IsEntered( m_publicLock ) )
            {
                while( m_count > 0 )
                {
                    m_count--;
                    Monitor.Exit( m_publicLock );
                }
            }
        }

        /// <summary>
        /// Gets whether or not the calling thread holds the lock.
        /// </summary>
        public bool IsLockHeld
        {
            get { return Monitor.IsEntered( m_publicLock ); }
        }

        /// <summary>
        /// Blocks the exclusive lock until the lock can be entered.
        /// </summary>
        public void EnterLock()
        {
            // Nested entries by the owning thread just increase the count, e.g. two enters and
            // one exit still leave it held.
            Monitor.Enter( m_publicLock );
            m_count++;
        }

        /// <summary>
        /// Revokes a lock if it has been grabbed and if this thread owns
        /// the lock.
        /// </summary>
        public void ExitLock()
        {
            // Exiting more times than entering, or from a thread that does not hold the lock,
            // throws, and the count never goes negative.
            if( !Monitor.IsEntered( m_publicLock ) )
            {
                throw new SynchronizationLockException(
                    "The exclusive lock is not currently held."
                );
            }
            m_count--;
            Monitor.Exit( m_publicLock );
        }

        /// <summary>
        /// Grabs a lock with a time-out.
        /// </summary>
        /// <param name="millisecondsTimeout">
        /// Duration, in milliseconds, in which the lock can be waited on.
        /// 0 will only check if the lock is currently available.
        /// Int32.MaxValue represents an infinite wait.
        /// </param>
        /// <returns>
        /// Returns true if the lock was successfully grabbed or if the class
        /// is already currently locked on another function within the same
        /// thread.  Returns false if the class has not been locked after 
        /// the specified number of milliseconds.
        /// </returns>
        public bool TryEnterLock( int millisecondsTimeout )
        {
            // The owning thread enters again at once; any other thread waits for it.
            if( !Monitor.TryEnter( m_publicLock, millisecondsTimeout ) )
            {
                return false;
            }
            m_count++;
            return true;
        }

        /// <summary>
        /// Grabs a lock with a time-out.
        /// </summary>
        /// <param name="timeout">The time-out value.</param>
        /// <returns>
        /// Returns true if the lock was successfully grabbed or if the class
        /// is already currently locked on another function within the same
        /// thread.  Returns false if the class has not been locked after 
        /// the specified time-out.
        /// </returns>
        public bool TryEnterLock( TimeSpan timeout )
        {
            // Same rule as the millisecond overload, with the timeout given as a TimeSpan.
            if( !Monitor.TryEnter( m_publicLock, timeout ) )
            {
                return false;
            }
            m_count++;
            return true;
        }
    }
}
