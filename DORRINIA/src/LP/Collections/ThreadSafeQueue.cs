using System.Collections.Generic;

namespace DORRINIA.LP.Collections {

	/// <summary>
	/// Represents a thread safe queue.
	/// Actual queue implementation is based on System.Collections.Generic.Queue<T> 
	/// and concurrency is implemented using combination of reader/writer locks
	/// where writes (such as Enqueue and Dequeue operations) hold write lock 
	/// while data is being modified and reads such as Contains, CopyTo and 
	/// explicit iteration hold read lock whilst reading data. 
	/// If you require to lock the queue over multiple operations please 
	/// use EnterReadLock, EnterWriteLock, ExitReadLock and ExitWriteLock methods.
	/// </summary>
	/// <typeparam name="T">The type of items in the queue.</typeparam>
	public sealed class ThreadSafeQueue<T> : IEnumerable<T> {
		#region Instance members

		/// <summary>
		/// A non thread safe queue.
		/// </summary>
		private global::System.Collections.Generic.Queue<T> m_inner;

		/// <summary>
		/// A lock.
		/// </summary>
		private DORRINIA.Core.Threading.IReaderWriterLock m_lock;

		/// <summary>
		/// Initializes a new instance of the Queue class that is empty, has the default initial capacity, and uses the default equality comparer for the type.
		/// </summary>
		public ThreadSafeQueue() {
			this.m_inner = new global::System.Collections.Generic.Queue<T>();
			this.m_lock = new DORRINIA.Core.Threading.ReaderWriterLockSlimAdapter( new System.Threading.ReaderWriterLockSlim() );
		}

		/// <summary>
		/// Initializes a new instance of the Queue class that contains elements copied from the specified collection and has sufficient capacity to accommodate the number of elements copied.
		/// </summary>
		/// <param name="collection">The collection whose elements are copied to the new Queue.Parameters</param> 
		public ThreadSafeQueue( global::System.Collections.Generic.IEnumerable<T> collection ) {
			if( collection == null ) {
				throw new global::System.ArgumentNullException( "collection" );
			}
			this.m_inner = new global::System.Collections.Generic.Queue<T>( collection );
			this.m_lock = new DORRINIA.Core.Threading.ReaderWriterLockSlimAdapter( new System.Threading.ReaderWriterLockSlim() );
		}

		/// <summary>
		/// Initializes a new instance of the Queue class that is empty, has the specified initial capacity, and uses the default equality comparer for the type.
		/// </summary>
		/// <param name="capacity">The initial number of elements that the Queue can contain.</param>
		public ThreadSafeQueue( int capacity ) {
			this.m_inner = new global::System.Collections.Generic.Queue<T>( capacity );
			this.m_lock = new DORRINIA.Core.Threading.ReaderWriterLockSlimAdapter( new System.Threading.ReaderWriterLockSlim() );
		}

		/// <summary>
		/// Initializes a new instance of the Queue class that is empty, has the default initial capacity, and uses the default equality comparer for the type.
		/// </summary>
		/// <param name="readerWriterLock">An <see cref="IReaderWriterLock"/>
		/// instance to explicitly lock this instance</param>
		public ThreadSafeQueue(
				DORRINIA.Core.Threading.IReaderWriterLock readerWriterLock
		) {
			if( readerWriterLock == null ) {
				throw new System.ArgumentNullException( "readerWriterLock" );
			}

			m_inner = new global::System.Collections.Generic.Queue<T>();
			m_lock = readerWriterLock;
		}

		/// <summary>
		/// Initializes a new instance of the Queue class that contains elements copied from the specified collection and has sufficient capacity to accommodate the number of elements copied.
		/// </summary>
		/// <param name="collection">The collection whose elements are copied to the new Queue.Parameters</param> 
		/// <param name="readerWriterLock">An <see cref="IReaderWriterLock"/>
		/// instance to explicitly lock this instance</param>
		public ThreadSafeQueue(
				global::System.Collections.Generic.IEnumerable<T> collection,
				DORRINIA.Core.Threading.IReaderWriterLock readerWriterLock
		) {
			if( collection == null ) {
				throw new global::System.ArgumentNullException( "collection" );
			}
			if( readerWriterLock == null ) {
				throw new System.ArgumentNullException( "readerWriterLock" );
			}

			m_inner = new global::System.Collections.Generic.Queue<T>( collection );
			m_lock = readerWriterLock;
		}

		/// <summary>
		/// Initializes a new instance of the Queue class that is empty, has the specified initial capacity, and uses the default equality comparer for the type.
		/// </summary>
		/// <param name="capacity">The initial number of elements that the Queue can contain.</param>
		/// <param name="readerWriterLock">An <see cref="IReaderWriterLock"/>
		/// instance to explicitly lock this instance</param>
		public ThreadSafeQueue(
				int capacity,
				DORRINIA.Core.Threading.IReaderWriterLock readerWriterLock
		) {
			if( readerWriterLock == null ) {
				throw new System.ArgumentNullException( "readerWriterLock" );
			}

			m_inner = new global::System.Collections.Generic.Queue<T>( capacity );
			m_lock = readerWriterLock;
		}

		/// <summary>
		/// Adds an object to the end of the Queue.
		/// </summary>
		/// <param name="item">The object to add to the Queue. 
		/// The value can be null for reference types.</param>
		public void Enqueue( T item ) {
			this.m_lock.EnterWriteLock();
			try {
				m_inner.Enqueue( item );
			} finally {
				this.m_lock.ExitWriteLock();
			}
		}

		#endregion Instance members

		#region ICollection<T> Members

		/// <summary>
		/// Removes all objects from the Queue.
		/// </summary>
		public void Clear() {
			this.m_lock.EnterWriteLock();
			try {
				m_inner.Clear();
			} finally {
				this.m_lock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Determines whether the Queue contains a specific value.
		/// </summary>
		/// <param name="item">The object to locate in the Queue. 
		/// The value can be null for reference types.</param>
		/// <returns>true if item is found in the Queue; otherwise, false.</returns>
		public bool Contains( T item ) {
			this.m_lock.EnterReadLock();
			try {
				return m_inner.Contains( item );
			} finally {
				this.m_lock.ExitReadLock();
			}
		}

		/// <summary>
		/// Copies the Queue elements to an existing one-dimensional Array, 
		/// starting at the specified array index.
		/// </summary>
		/// <param name="array">The one-dimensional Array that is the 
		/// destination of the elements copied from the Queue. 
		/// The Array must have zero-based indexing.</param>
		/// <param name="arrayIndex">The zero-based index in array at 
		/// which copying begins.</param>
		public void CopyTo( T[] array, int arrayIndex ) {
			this.m_lock.EnterReadLock();
			try {
				m_inner.CopyTo( array, arrayIndex );
			} finally {
				this.m_lock.ExitReadLock();
			}
		}

		#endregion ICollection<T> Members

		/// <summary>
		/// Gets the number of items contained in the queue.
		/// </summary>
		public int Count {
			get {
                this.m_lock.EnterReadLock();
				try {
					return m_inner.Count;
				} finally {
					this.m_lock.ExitReadLock();
				}
			}
		}

		#region IQueue<T> Members

		/// <summary>
		/// Dequeues an item from the queue.
		/// </summary>
		/// <returns>The item removed from the head of the queue.</returns>
		public T Dequeue() {
			this.m_lock.EnterWriteLock();
			try {
				return m_inner.Dequeue();
			} finally {
				this.m_lock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Tries to dequeue an item from the queue.
		/// </summary>
		/// <param name="item">This method will set <paramref name="item"/> to
		/// the dequeued item if any items are on the queue.</param>
		/// <returns>true if an item was dequeued; otherwise, false.</returns>
		public bool TryDequeue( out T item ) {
			this.m_lock.EnterUpgradeableReadLock();
			try {
				if( m_inner.Count > 0 ) {
					this.m_lock.EnterWriteLock();
					try {
						item = m_inner.Dequeue();
						return true;
					} finally {
						this.m_lock.ExitWriteLock();
					}
				}

				item = default( T );
				return false;
			} finally {
				this.m_lock.ExitUpgradeableReadLock();
			}
		}

		/// <summary>
		/// Returns the value at the head of the queue without removing it from the queue.
		/// </summary>
		/// <returns>The value at the head of the queue.</returns>
		public T Peek() {
			this.m_lock.EnterReadLock();
			try {
				return m_inner.Peek();
			} finally {
				this.m_lock.ExitReadLock();
			}
		}

		#endregion IQueue<T> Members

		#region Utilities

		/// <summary>
		/// Sets the capacity to the actual number of elements in the Queue, if that number is less than 90 percent of current capacity.
		/// </summary>
		public void TrimExcess() {
			this.m_lock.EnterWriteLock();
			try {
				m_inner.TrimExcess();
			} finally {
				this.m_lock.ExitWriteLock();
			}
		}

		#endregion Utilities

		#region IEnumerable<T> Members

		/// <summary>
		/// Returns an <see cref="IEnumerator{T}"/> that can be used to iterate
		/// this collection.
		/// </summary>
		/// <returns>An <see cref="IEnumerator{T}"/> that can be used to iterate
		/// this collection.</returns>
		/// <remarks>
		/// <para>
		/// The <see cref="IEnumerator{T}"/> returned by this method is a
		/// wrapper around the actual <see cref="IEnumerator{T}"/>. This way
		/// when the user calls <see cref="IEnumerator{T}.Reset"/>, thread
		/// safety of the enumeration is maintained.
		/// </para>
		/// <para>
		/// <b>NOTE:</b> calling this method takes the read lock at once, before
		/// the actual <see cref="IEnumerator{T}"/> is made; it is released when
		/// the returned enumerator is disposed.
		/// </para>
		/// </remarks>
		public IEnumerator<T> GetEnumerator() {
			return new ThreadSafeEnumerator<T>(
				m_inner,
				m_lock
			);
		}

		#endregion IEnumerable<T> Members

		#region IEnumerable

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return new ThreadSafeEnumerator<T>(
				m_inner,
				m_lock
			);
		}
		#endregion IEnumerable
	}
}
