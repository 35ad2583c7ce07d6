/*
 * Wraps a List<T> so that each list operation runs under an IReaderWriterLock. Queries such as
 * Contains, Count, IndexOf, the indexer getter, ToArray and TryGetValue take the read lock, so
 * several can run at once, while Add, Insert, Remove, RemoveAt, Clear and the indexer setter take
 * the write lock and exclude everyone else. Every lock is released in a finally block, so an
 * exception from the inner list still frees it. Enumeration takes no lock here; it passes the list
 * and the lock to ThreadSafeEnumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

using DORRINIA.Core.Collections;
using DORRINIA.Core.Threading;

namespace DORRINIA.LP.Collections
{
    /// <summary>
    /// List whose members each take the shared reader/writer lock for the length of one call only.
    /// Sequences such as a Count check followed by an indexer access are not atomic together.
    /// </summary>
    public class ThreadSafeList<T> : IList<T>, DORRINIA.Core.Collections.IReadOnlyList<T>
    {
        #region Fields
        /// <summary>
        /// The backing list. Every access to it in this class is wrapped in m_lock, and it is
        /// assigned only in the constructors.
        /// </summary>
        private List<T> m_inner;
        /// <summary>
        /// Either a private lock made by the constructor or one supplied by the caller and possibly
        /// shared with other objects.
        /// </summary>
        private IReaderWriterLock m_lock;
        #endregion

        #region Constructors
        public ThreadSafeList()
        {
            m_inner = new List<T>();
            // Each list built without a lock argument gets its own lock, so two such lists never
            // block each other.
            m_lock = new ReaderWriterLockSlimAdapter( new ReaderWriterLockSlim() );
        }

        public ThreadSafeList( int capacity )
        {
            m_inner = new List<T>( capacity );
            m_lock = new ReaderWriterLockSlimAdapter( new ReaderWriterLockSlim() );
        }

        public ThreadSafeList( IEnumerable<T> collection )
        {
            // The items are copied into a new list, so later changes to the source sequence are
            // not seen here. No lock is needed yet, because no other thread can reach this object
            // during construction.
            m_inner = new List<T>( collection );
            m_lock = new ReaderWriterLockSlimAdapter( new ReaderWriterLockSlim() );
        }

        /// <summary>
        /// The injected lock can be shared with other objects so that several collections are
        /// guarded by one lock.
        /// </summary>
        public ThreadSafeList( IReaderWriterLock readerWriterLock )
        {
            // The lock is checked up front because every other member calls into it.
            if ( readerWriterLock == null ) throw new ArgumentNullException("readerWriterLock");

            m_inner = new List<T>();
            m_lock = readerWriterLock;
        }

        public ThreadSafeList( int capacity, IReaderWriterLock readerWriterLock )
        {
            if ( readerWriterLock == null ) throw new ArgumentNullException("readerWriterLock");

            m_inner = new List<T>( capacity );
            m_lock = readerWriterLock;
        }

        public ThreadSafeList( IEnumerable<T> collection, IReaderWriterLock readerWriterLock )
        {
            if ( readerWriterLock == null ) throw new ArgumentNullException("readerWriterLock");

            // Copied the same way as the constructor that takes only a collection.
            m_inner = new List<T>( collection );
            m_lock = readerWriterLock;
        }
        #endregion

        #region ICollection<T> Members

        public void Add( T item )
        {
            m_lock.EnterWriteLock();

            try
            {
                m_inner.Add( item );
            }
            finally
            {
                // Releasing in finally keeps the lock from staying held if the inner call throws.
                m_lock.ExitWriteLock();
            }
        }

        public void Clear()
        {
            m_lock.EnterWriteLock();

            try
            {
                m_inner.Clear();
            }
            finally
            {
                m_lock.ExitWriteLock();
            }
        }

        public bool Contains( T item )
        {
            m_lock.EnterReadLock();

            try
            {
                return m_inner.Contains( item );
            }
            finally
            {
                m_lock.ExitReadLock();
            }
        }

        public void CopyTo( T[] array, int arrayIndex )
        {
            m_lock.EnterReadLock();

            try
            {
                m_inner.CopyTo( array, arrayIndex );
            }
            finally
            {
                m_lock.ExitReadLock();
            }
        }

        public int Count
        {
            get
            {
                m_lock.EnterReadLock();

                try
                {
                    return m_inner.Count;
                }
                finally
                {
                    m_lock.ExitReadLock();
                }
            }
        }

        public bool IsReadOnly
        {
            get
            {
                m_lock.EnterReadLock();

                try
                {
                    // The cast is needed because List<T> implements ICollection<T>.IsReadOnly
                    // explicitly.
                    return ((IList<T>)m_inner).IsReadOnly;
                }
                finally
                {
                    m_lock.ExitReadLock();
                }
            }
        }

        public bool Remove( T item )
        {
            // List.Remove does both the search and the removal, so one write lock covers both
            // steps. It returns false when the item is absent.
            m_lock.EnterWriteLock();

            try
            {
                return m_inner.Remove( item );
            }
            finally
            {
                m_lock.ExitWriteLock();
            }
        }

        #endregion

        #region IEnumerable<T> Members
        /// <summary>
        /// The enumerator receives the lock along with the inner enumerator, so how long the lock
        /// is held depends on ThreadSafeEnumerator. Callers should dispose it promptly.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            // No lock is taken here; locking during iteration is left to the enumerator.
            return new ThreadSafeEnumerator<T>( m_inner, m_lock );
        }
        #endregion

        #region IEnumerables Members
        IEnumerator IEnumerable.GetEnumerator()
        {
            return new ThreadSafeEnumerator<T>( m_inner, m_lock );
        }

        #endregion

        #region IList<T> Members
        public int IndexOf( T item )
        {
            m_lock.EnterReadLock();

            try
            {
                return m_inner.IndexOf( item );
            }
            finally
            {
                m_lock.ExitReadLock();
            }
        }

        public void Insert( int index, T item )
        {
            m_lock.EnterWriteLock();

            try
            {
                // Valid indexes run from 0 to Count inclusive, and inserting at Count appends. An
                // index outside that range makes List<T> throw, and the finally block still
                // releases the lock.
                m_inner.Insert( index, item );
            }
            finally
            {
                m_lock.ExitWriteLock();
            }
        }

        public void RemoveAt( int index )
        {
            m_lock.EnterWriteLock();

            try
            {
                // The index must be below Count when the write lock is held, not when the caller
                // last read Count.
                m_inner.RemoveAt( index );
            }
            finally
            {
                m_lock.ExitWriteLock();
            }
        }

        public T this[int index]
        {
            get
            {
                m_lock.EnterReadLock();

                try
                {
                    // An out-of-range index throws ArgumentOutOfRangeException. TryGetValue is the
                    // non-throwing alternative.
                    return m_inner[index];
                }
                finally
                {
                    m_lock.ExitReadLock();
                }
            }

            set
            {
                m_lock.EnterWriteLock();

                try
                {
                    // The setter only replaces an existing element. The index must be below Count,
                    // so it cannot be used to append.
                    m_inner[index] = value;
                }
                finally
                {
                    m_lock.ExitWriteLock();
                }
            }
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// The array is sized and filled under one read lock, so a concurrent Add cannot make the
        /// count and the copy disagree.
        /// </summary>
        public T[] ToArray()
        {
            m_lock.EnterReadLock();

            try
            {
                // With three items, Count is 3, and CopyTo at offset 0 fills all three slots
                // exactly.
                T[] items = new T[m_inner.Count];
                m_inner.CopyTo( items, 0 );

                return items;
            }
            finally
            {
                m_lock.ExitReadLock();
            }
        }

        /// <summary>
        /// The bounds check and the read happen under one lock. Out-of-range indexes, negatives
        /// included, return false with default(T) instead of throwing.
        /// </summary>
        public bool TryGetValue( int index, out T value )
        {
            m_lock.EnterReadLock();

            try
            {
                // With Count 2, the indexes 0 and 1 succeed, while 2 and -1 both fall through to
                // the false branch.
                if ( index >= 0 && index < m_inner.Count )
                {
                    value = m_inner[index];
                    return true;
                }

                value = default( T );
                return false;
            }
            finally
            {
                m_lock.ExitReadLock();
            }
        }
        #endregion
    }
}
