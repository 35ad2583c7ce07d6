/*
 * Wraps an ICollection<T>, by default a List<T>, so that every member runs under a reader-writer
 * lock. Reads take a read lock and mutations take a write lock. The check-then-act helpers hold an
 * upgradeable read lock while checking and upgrade to a write lock only when they must change the
 * collection. Enumeration hands both the inner collection and the lock to ThreadSafeEnumerator<T>.
 * A lock can be supplied so that several objects share it; otherwise each instance builds its own
 * ReaderWriterLockSlim behind an adapter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

using DORRINIA.Core.Threading;

namespace DORRINIA.LP.Collections
{
    public sealed class ThreadSafeCollection<T> : ICollection<T>

    {
        #region Fields

        /// <summary>
        /// Touched only while m_lock is held. When the internal constructor keeps a caller's
        /// collection, changes made through the caller's own reference do not take this lock.
        /// </summary>
        private readonly ICollection<T> m_inner;
        private readonly IReaderWriterLock m_lock;

        #endregion

        #region Constructors
        public ThreadSafeCollection()
        {
            m_inner = new List<T>();
            m_lock = new ReaderWriterLockSlimAdapter( new ReaderWriterLockSlim() );
        }

        public ThreadSafeCollection( IEnumerable<T> collection )
        {
            if ( collection == null ) throw new ArgumentNullException("collection");

            // The source is copied, so later changes to it do not reach this collection.
            m_inner = new List<T>( collection );
            m_lock = new ReaderWriterLockSlimAdapter( new ReaderWriterLockSlim() );
        }

        /// <summary>
        /// Capacity only presizes the list; a negative value makes the List&lt;T&gt; constructor
        /// throw.
        /// </summary>
        public ThreadSafeCollection( int capacity )
        {
            m_inner = new List<T>( capacity );
            m_lock = new ReaderWriterLockSlimAdapter( new ReaderWriterLockSlim() );
        }

        /// <summary>
        /// Passing a lock that other objects also use makes all of them wait on one another.
        /// </summary>
        public ThreadSafeCollection( IReaderWriterLock readerWriterLock )
        {
            if ( readerWriterLock == null ) throw new ArgumentNullException("readerWriterLock");

            m_inner = new List<T>();
            m_lock = readerWriterLock;
        }

        public ThreadSafeCollection( IEnumerable<T> collection, IReaderWriterLock readerWriterLock )
        {
            if ( collection == null ) throw new ArgumentNullException("collection");
            if ( readerWriterLock == null ) throw new ArgumentNullException("readerWriterLock");

            m_inner = new List<T>( collection );
            m_lock = readerWriterLock;
        }

        public ThreadSafeCollection( int capacity, IReaderWriterLock readerWriterLock )
        {
            if ( readerWriterLock == null ) throw new ArgumentNullException("readerWriterLock");

            m_inner = new List<T>( capacity );
            m_lock = readerWriterLock;
        }

        /// <summary>
        /// This level of abstraction is provided for those situations where you need a thread safe collection that is not a list (ie. hashset or something custom).
        /// Depending on the usage, this object can either take an existing collection and use it as that
        /// object's underlying implementation, or copy the existing collection into a backing list.
        /// </summary>
        /// <param name="innerCollection">Collection of items to use in this collection.</param>
        /// <param name="preserveInnerCollection">If true, this collection uses <paramref name="innerCollection"/> as its underlying implementaiton. Otherwise, this collection copies <paramref name="innerCollection"/> into a List&lt;T&gt; and uses that as its underlying implementation.</param>
        /// <param name="readerWriterLock">Reader writer lock used to manage thread safety of this collection.</param>
        internal ThreadSafeCollection( ICollection<T> innerCollection, bool preserveInnerCollection, IReaderWriterLock readerWriterLock)
        {
            if ( innerCollection == null ) throw new ArgumentNullException("innerCollection");
            if ( readerWriterLock == null ) throw new ArgumentNullException("readerWriterLock");

            // When the collection is kept, duplicate and lookup behaviour come from its own type;
            // the copy path always gives List<T> behaviour, where duplicates are allowed.
            if ( preserveInnerCollection )
            {
                m_inner = innerCollection;
            }
            else
            {
                m_inner = new List<T>( innerCollection );
            }

            m_lock = readerWriterLock;
        }

        #endregion

        #region ICollection<T> Methods

        public void Add( T item )
        {
            // The lock is taken before the try, so a failed acquisition never runs ExitWriteLock
            // in the finally block.
            m_lock.EnterWriteLock();

            try
            {
                m_inner.Add( item );
            }
            finally
            {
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
            // Read locks let Contains, CopyTo, Count and IsReadOnly run alongside each other but
            // never alongside a writer.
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
                // Argument checks belong to the inner collection; the read lock keeps the item
                // count fixed while copying.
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
                    // Comes from the inner collection; it is false for the List<T> backends this
                    // class creates.
                    return m_inner.IsReadOnly;
                }
                finally
                {
                    m_lock.ExitReadLock();
                }
            }
        }

        public bool Remove( T item )
        {
            // The upgradeable read lets the Contains check and the later write happen without
            // releasing in between, so no writer can change the collection between them.
            m_lock.EnterUpgradeableReadLock();
            try
            {
                if ( m_inner.Contains( item ) )
                {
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
            }
            finally
            {
                m_lock.ExitUpgradeableReadLock();
            }

            // Reached only when the item was not found, and the write lock is never taken on that
            // path.
            return false;
        }
        #endregion

        #region IEnumerable<T> Methods

        /// <summary>
        /// Locking during iteration is left to ThreadSafeEnumerator&lt;T&gt;, which receives the
        /// lock along with the inner collection.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return new ThreadSafeEnumerator<T>( m_inner, m_lock );
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new ThreadSafeEnumerator<T>( m_inner, m_lock );
        }

        #endregion

        #region Helper Methods
        /// <summary>
        /// Returns the first item that matches the predicate. Otherwise it calls valueFetcher and
        /// adds the result, all under one upgradeable read lock so that two callers cannot both
        /// miss and both add. On an empty collection the predicate is never called, and the fetched
        /// value becomes the only item.
        /// </summary>
        public T FindFirstOrAdd( Predicate<T> predicate, Func<T> valueFetcher )
        {
            m_lock.EnterUpgradeableReadLock();

            try
            {
                foreach ( T item in m_inner )
                {
                    if ( predicate( item ) )
                    {
                        return item;
                    }
                }

                // Reached only when no item matched. Upgrading without releasing keeps the scan
                // result valid, and valueFetcher runs while the write lock is held.
                m_lock.EnterWriteLock();

                try
                {
                    T newItem = valueFetcher();

                    m_inner.Add( newItem );

                    return newItem;
                }
                finally
                {
                    m_lock.ExitWriteLock();
                }
            }
            finally
            {
                m_lock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Same check-then-add pattern as FindFirstOrAdd, but it tests equality through Contains.
        /// It returns true only when the item was added, and false when an equal item was already
        /// present.
        /// </summary>
        public bool AddIfDoesNotExists( T item )
        {
            m_lock.EnterUpgradeableReadLock();

            try
            {
                if ( !m_inner.Contains( item ) )
                {
                    m_lock.EnterWriteLock();

                    try
                    {
                        m_inner.Add( item );

                        return true;

                    }
                    finally
                    {
                        m_lock.ExitWriteLock();
                    }
                }
            }
            finally
            {
                m_lock.ExitUpgradeableReadLock();
            }

            return false;
        }
        #endregion
    }
}
