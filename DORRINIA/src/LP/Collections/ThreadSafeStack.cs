/*
 * Guards a Stack<T> with a reader/writer lock: Contains, CopyTo, Count and Peek take the read
 * lock, while Push, Pop, Clear and TrimExcess take the write lock. TryPop checks the count under
 * the upgradeable read lock and upgrades only when an element exists, so the check and the pop
 * happen under one hold of the lock. The lock is a new ReaderWriterLockSlim adapter unless one is
 * passed in. Enumeration hands the stack and the lock to ThreadSafeEnumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace DORRINIA.LP.Collections
{
    public sealed class ThreadSafeStack<T> : IEnumerable<T>
    {
        private Stack<T> m_inner;
        private Core.Threading.IReaderWriterLock m_lock;

        public ThreadSafeStack()
        {
            m_inner = new Stack<T>();
            m_lock = new Core.Threading.ReaderWriterLockSlimAdapter(new ReaderWriterLockSlim());
        }
        /// <summary>
        /// Items are pushed in sequence order, so the last one becomes the top: built from {1, 2,
        /// 3}, the stack returns 3 on the first Pop.
        /// </summary>
        public ThreadSafeStack(IEnumerable<T> collection)
        {
            if (collection == null) throw new ArgumentNullException("collection");
            m_inner = new Stack<T>(collection);
            m_lock = new Core.Threading.ReaderWriterLockSlimAdapter(new ReaderWriterLockSlim());
        }
        /// <summary>
        /// A negative capacity makes Stack&lt;T&gt; throw ArgumentOutOfRangeException. Capacity
        /// only presizes the array, which still grows past it.
        /// </summary>
        public ThreadSafeStack(int capacity)
        {
            m_inner = new Stack<T>(capacity);
            m_lock = new Core.Threading.ReaderWriterLockSlimAdapter(new ReaderWriterLockSlim());
        }

        public ThreadSafeStack(Core.Threading.IReaderWriterLock readerWriterLock)
        {
            if (readerWriterLock == null) throw new ArgumentNullException("readerWriterLock");
            m_inner = new Stack<T>();
            m_lock = readerWriterLock;
        }
        public ThreadSafeStack(IEnumerable<T> collection, Core.Threading.IReaderWriterLock readerWriterLock)
        {
            if (collection == null) throw new ArgumentNullException("collection");
            if (readerWriterLock == null) throw new ArgumentNullException("readerWriterLock");
            m_inner = new Stack<T>(collection);
            m_lock = readerWriterLock;
        }
        public ThreadSafeStack(int capacity, Core.Threading.IReaderWriterLock readerWriterLock)
        {
            if (readerWriterLock == null) throw new ArgumentNullException("readerWriterLock");
            m_inner = new Stack<T>(capacity);
            m_lock = readerWriterLock;
        }


        public void Push(T item)
        {
            m_lock.EnterWriteLock();
            try { m_inner.Push(item); }
            finally { m_lock.ExitWriteLock(); }
        }
        public void Clear()
        {
            m_lock.EnterWriteLock();
            try { m_inner.Clear(); }
            finally { m_lock.ExitWriteLock(); }
        }
        public bool Contains(T item)
        {
            m_lock.EnterReadLock();
            try { return m_inner.Contains(item); }
            finally { m_lock.ExitReadLock(); }
        }
        /// <summary>
        /// Stack&lt;T&gt; copies top first: after pushing 1, 2 and 3, the array receives 3, 2, 1
        /// from arrayIndex on.
        /// </summary>
        public void CopyTo(T[] array, int arrayIndex)
        {
            m_lock.EnterReadLock();
            try { m_inner.CopyTo(array, arrayIndex); }
            finally { m_lock.ExitReadLock(); }
        }
        public int Count
        {
            get
            {
                m_lock.EnterReadLock();
                try { return m_inner.Count; }
                finally { m_lock.ExitReadLock(); }
            }
        }

        /// <summary>
        /// On an empty stack, Stack&lt;T&gt; throws InvalidOperationException, and finally still
        /// releases the write lock.
        /// </summary>
        public T Pop()
        {
            m_lock.EnterWriteLock();
            try { return m_inner.Pop(); }
            finally { m_lock.ExitWriteLock(); }
        }
        /// <summary>
        /// Peek only reads, so many threads may peek at once. It also throws
        /// InvalidOperationException when the stack is empty.
        /// </summary>
        public T Peek()
        {
            m_lock.EnterReadLock();
            try { return m_inner.Peek(); }
            finally { m_lock.ExitReadLock(); }
        }

        /// <summary>
        /// When the stack is empty, item is default(T), such as 0 for int or null for a class, and
        /// the write lock is never taken.
        /// </summary>
        public bool TryPop(out T item)
        {
            m_lock.EnterUpgradeableReadLock();
            try
            {
                if (m_inner.Count > 0)
                {
                    m_lock.EnterWriteLock();
                    try
                    {
                        item = m_inner.Pop();
                        return true;
                    }
                    finally { m_lock.ExitWriteLock(); }
                }
                else
                {
                    item = default(T);
                    return false;
                }
            }
            finally { m_lock.ExitUpgradeableReadLock(); }
        }
        /// <summary>
        /// TrimExcess may reallocate the backing array, so it needs the write lock even though the
        /// items stay the same.
        /// </summary>
        public void TrimExcess()
        {
            m_lock.EnterWriteLock();
            try { m_inner.TrimExcess(); }
            finally { m_lock.ExitWriteLock(); }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return new ThreadSafeEnumerator<T>(m_inner, m_lock);
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return new ThreadSafeEnumerator<T>(m_inner, m_lock);
        }
    }
}
