using System.Collections.Generic;
using System.Threading;

namespace DORRINIA.Core.Collections.Concurrent {
	/// <summary>
	/// This queue implements the standard FIFO queue but uses a monitor primitive to enforce the locking on the
	/// condition variable.
	/// </summary>
	public sealed class MonitorQueue<T> : IConcurrentQueue<T> {
		/// <summary>
		/// Unbounded FIFO counterpart of BoundedMonitorQueue: same locking on m_queue and PulseAll
		/// on each change.
		/// </summary>
		readonly Queue<T> m_queue;

		public MonitorQueue() : this( 0 ) {
		}

		bool m_disposed /*= false*/;

		public MonitorQueue( int initialCapacity ) {
			m_queue = new Queue<T>( initialCapacity );
		}

		/// <summary>
		/// tear down the resources any threads blocking on the object
		/// </summary>
		public void Dispose() {
			Monitor.Enter( m_queue );
			try {
				if( !m_disposed ) {
					m_disposed = true;
					m_queue.Clear();
					Monitor.PulseAll( m_queue );
				}
			} finally {
				Monitor.Exit( m_queue );
			}
		}

		/// <summary>
		/// Try to enqueue an item into the concurrent queue.  This method should never block
		/// and should always succeed.
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public bool TryEnqueue( T item ) {
			// Never blocks; fails only after Dispose.
			Monitor.Enter( m_queue );
			try {
				if( !m_disposed ) {
					m_queue.Enqueue( item );
					// Wakes every waiting consumer; if only one item arrived, the others find the
					// queue empty and wait again.
					Monitor.PulseAll( m_queue );
					return true;
				}
			} finally {
				Monitor.Exit( m_queue );
			}

			return false;
		}

		/// <summary>
		/// This method trys to dequeue items from the thread safe insertion queue
		/// </summary>
		public bool TryDequeue( out T item ) {
			Monitor.Enter( m_queue );
			try {
				if( !m_disposed ) {
					if( m_queue.Count > 0 ) {
						item = m_queue.Dequeue();
						Monitor.PulseAll( m_queue );
						return true;
					}
				}
			} finally {
				Monitor.Exit( m_queue );
			}

			item = default( T );
			return false;
		}

		/// <summary>
		/// Try to dequeue an item from the queue but wait no longer than the millisecondsTimeout value.  
		/// </summary>
		/// <param name="item"></param>
		/// <param name="millisecondsTimeout"></param>
		/// <returns></returns>
		public bool TryDequeue( out T item, int millisecondsTimeout ) {
			// Monitor.Wait treats Timeout.Infinite (-1) as no limit, so that value waits until an
			// item arrives or the queue is disposed.
			Monitor.Enter( m_queue );
			try {
				if( !m_disposed ) {
					// Recheck the count because another consumer may take the item first; each
					// wake-up restarts the timeout, so the total wait can exceed
					// millisecondsTimeout.
					while( m_queue.Count == 0 ) {
						if( !Monitor.Wait( m_queue, millisecondsTimeout ) ) {
							item = default( T );
							return false;
						}

						// the queue was disposed while waiting
						if( m_disposed ) {
							item = default( T );
							return false;
						}
					}

					item = m_queue.Dequeue();
					Monitor.PulseAll( m_queue );
					return true;
				}
			} finally {
				Monitor.Exit( m_queue );
			}

			item = default( T );
			return false;
		}

		/// <summary>
		/// Gets the count of the thread safe queues
		/// </summary>
		public int Count {
			get {
				Monitor.Enter( m_queue );
				try {
					return m_queue.Count;
				} finally {
					Monitor.Exit( m_queue );
				}
			}
		}

		/// <summary>
		/// Get the queue next to be processed
		/// </summary>
		public bool TryPeek( out T item ) {
			Monitor.Enter( m_queue );
			try {
				if( m_queue.Count > 0 ) {
					item = m_queue.Peek();
					return true;
				} else {
					item = default( T );
					return false;
				}
			} finally {
				Monitor.Exit( m_queue );
			}
		}

		/// <summary>
		/// this method converts the queue into an array copy
		/// </summary>
		public T[] ToArray() {
			Monitor.Enter( m_queue );
			try {
				return m_queue.ToArray();
			} finally {
				Monitor.Exit( m_queue );
			}
		}

		/// <summary>
		/// Clear the contents of the queue elements
		/// </summary>
		public void Clear() {
			Monitor.Enter( m_queue );
			try {
				m_queue.Clear();
			} finally {
				Monitor.Exit( m_queue );
			}
		}
	}
}
