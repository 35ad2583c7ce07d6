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
        /// The public lock is the one callers wait on; the private lock guards the re-entry count.
        /// </summary>
        private readonly object m_publicLock = new object();
        private readonly object m_privateLock = new object();
        /// <summary>
        /// Counts nested entries; the public monitor is held only while this is above zero.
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
        /// Releases the public lock if it is currently held.
        /// </summary>
        public void Dispose()
        {
            // Releases the monitor once whatever the count, and resets it to zero; Monitor.Exit
            // throws if the calling thread is not the one that entered.
            lock( m_privateLock )
            {
                if( m_count > 0 )
                {
                    Monitor.Exit( m_publicLock );
                    m_count = 0;
                }
            }
        }

        /// <summary>
        /// Gets whether or not the lock is currently held.
        /// </summary>
        public bool IsLockHeld
        {
            get { lock( m_privateLock ) { return m_count > 0; } }
        }

        /// <summary>
        /// Blocks the exclusive lock until the lock can be entered.
        /// </summary>
        public void EnterLock()
        {
            // Waiting for the public monitor happens while the private lock is held, so a second
            // thread blocks here and also stalls IsLockHeld and ExitLock for everyone until the
            // first thread exits.
            lock( m_privateLock )
            {
                // The monitor is entered only on the first entry; nested entries just increase the
                // count, e.g. two enters and one exit still leave it held.
                if( m_count == 0 )
                {
                    Monitor.Enter( m_publicLock );
                }
                m_count++;
            }
        }

        /// <summary>
        /// Revokes a lock if it has been grabbed and if this thread owns
        /// the lock.
        /// </summary>
        public void ExitLock()
        {
            lock( m_privateLock )
            {
                // Exiting more times than entering throws, and the count never goes negative.
                if( m_count == 0 )
                {
                    throw new SynchronizationLockException(
                        "The exclusive lock is not currently held."
                    );
                }
                m_count--;
                if( m_count == 0 )
                {
                    Monitor.Exit( m_publicLock );
                }
            }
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
            lock( m_privateLock )
            {
                // A nonzero count skips the wait and succeeds at once; the count does not record
                // which thread entered.
                if( m_count == 0 && !Monitor.TryEnter( m_publicLock, millisecondsTimeout ) )
                {
                    return false;
                }
                m_count++;
                return true;
            }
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
            lock( m_privateLock )
            {
                // Same rule as the millisecond overload, with the timeout given as a TimeSpan.
                if( m_count == 0 && !Monitor.TryEnter( m_publicLock, timeout ) )
                {
                    return false;
                }
                m_count++;
                return true;
            }
        }
    }
}
