/*
 * Guards a HashSet<T> with a reader/writer lock: Contains, CopyTo, Count and IsReadOnly take the
 * read lock, and Add and Clear take the write lock. Remove and FindFirstOrAdd inspect the set
 * under the upgradeable read lock and enter the write lock only when they change it, so the check
 * and the change happen under one hold of the lock. The lock is a new ReaderWriterLockSlim adapter
 * unless the caller passes one in. Enumeration hands the set and the lock to ThreadSafeEnumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace DORRINIA.LP.Collections
{
	public sealed class ThreadSafeHashSet<T> : ICollection<T>
	{
		private HashSet<T> m_inner;
		private Core.Threading.IReaderWriterLock m_lock;

		public ThreadSafeHashSet()
		{
			m_inner = new HashSet<T>();
			m_lock = new Core.Threading.ReaderWriterLockSlimAdapter(new ReaderWriterLockSlim());
		}
		public ThreadSafeHashSet(IEnumerable<T> collection)
		{
			if (collection == null) throw new ArgumentNullException("collection");
			m_inner = new HashSet<T>(collection);
			m_lock = new Core.Threading.ReaderWriterLockSlimAdapter(new ReaderWriterLockSlim());
		}
		/// <summary>
		/// A null comparer makes HashSet use the default equality comparer for T.
		/// </summary>
		public ThreadSafeHashSet(IEqualityComparer<T> comparer)
		{
			m_inner = new HashSet<T>(comparer);
			m_lock = new Core.Threading.ReaderWriterLockSlimAdapter(new ReaderWriterLockSlim());
		}
		public ThreadSafeHashSet(IEnumerable<T> collection, IEqualityComparer<T> comparer)
		{
			if (collection == null) throw new ArgumentNullException("collection");
			m_inner = new HashSet<T>(collection, comparer);
			m_lock = new Core.Threading.ReaderWriterLockSlimAdapter(new ReaderWriterLockSlim());
		}

		/// <summary>
		/// Every operation of this set goes through the given lock, so other code holding the same
		/// lock blocks this set and is blocked by it.
		/// </summary>
		public ThreadSafeHashSet(Core.Threading.IReaderWriterLock readerWriterLock)
		{
			if (readerWriterLock == null) throw new ArgumentNullException("readerWriterLock");
			m_inner = new HashSet<T>();
			m_lock = readerWriterLock;
		}
		public ThreadSafeHashSet(IEnumerable<T> collection, Core.Threading.IReaderWriterLock readerWriterLock)
		{
			if (collection == null) throw new ArgumentNullException("collection");
			if (readerWriterLock == null) throw new ArgumentNullException("readerWriterLock");
			m_inner = new HashSet<T>(collection);
			m_lock = readerWriterLock;
		}
		public ThreadSafeHashSet(IEqualityComparer<T> comparer, Core.Threading.IReaderWriterLock readerWriterLock)
		{
			if (readerWriterLock == null) throw new ArgumentNullException("readerWriterLock");
			m_inner = new HashSet<T>(comparer);
			m_lock = readerWriterLock;
		}
		public ThreadSafeHashSet(IEnumerable<T> collection, IEqualityComparer<T> comparer, Core.Threading.IReaderWriterLock readerWriterLock)
		{
			if (collection == null) throw new ArgumentNullException("collection");
			if (readerWriterLock == null) throw new ArgumentNullException("readerWriterLock");
			m_inner = new HashSet<T>(collection, comparer);
			m_lock = readerWriterLock;
		}


		public bool Add(T item)
		{
			m_lock.EnterWriteLock();
			try { return m_inner.Add(item); }
			finally { m_lock.ExitWriteLock(); }
		}
		void ICollection<T>.Add(T item) { this.Add(item); }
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
		public bool IsReadOnly
		{
			get
			{
				m_lock.EnterReadLock();
				try { return ((ICollection<T>)m_inner).IsReadOnly; }
				finally { m_lock.ExitReadLock(); }
			}
		}
		/// <summary>
		/// An absent item returns false without ever taking the write lock. A present item is
		/// removed after upgrading; with ReaderWriterLockSlim, no other writer can get in between
		/// the check and the removal.
		/// </summary>
		public bool Remove(T item)
		{
			m_lock.EnterUpgradeableReadLock();
			try
			{
				if (m_inner.Contains(item))
				{
					m_lock.EnterWriteLock();
					try { return m_inner.Remove(item); }
					finally { m_lock.ExitWriteLock(); }
				}
			}
			finally { m_lock.ExitUpgradeableReadLock(); }
			return false;
		}

		public IEnumerator<T> GetEnumerator()
		{
			return new ThreadSafeEnumerator<T>(m_inner, m_lock);
		}
		IEnumerator IEnumerable.GetEnumerator()
		{
			return new ThreadSafeEnumerator<T>(m_inner, m_lock);
		}

		/// <summary>
		/// Returns the first item the predicate accepts, in enumeration order. Otherwise it calls
		/// valueFetcher under the write lock, then adds and returns the result. With {2, 5}, x &gt;
		/// 4 returns 5 without writing, while x &gt; 9 adds and returns the fetched value, even if
		/// an equal item is already present. Both delegates run while the lock is held.
		/// </summary>
		public T FindFirstOrAdd(Predicate<T> predicate, Func<T> valueFetcher)
		{
			m_lock.EnterUpgradeableReadLock();
			try
			{
				foreach (var item in m_inner)
				{
					if (predicate(item)) { return item; }
				}

				m_lock.EnterWriteLock();
				try
				{
					var value = valueFetcher();
					m_inner.Add(value);
					return value;
				}
				finally { m_lock.ExitWriteLock(); }
			}
			finally { m_lock.ExitUpgradeableReadLock(); }
		}
	}
}
