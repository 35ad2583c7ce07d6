/*
 * Keeps a first-in, first-out queue of at most MaximumSize items that several threads can share,
 * guarded by the monitor of the inner Queue<T>. Every member takes that monitor first. Each
 * successful enqueue, dequeue, Clear and Dispose calls PulseAll, so threads blocked in the timed
 * TryEnqueue (waiting for room) or the timed TryDequeue (waiting for an item) wake up and check
 * their condition again. Dispose sets a flag and empties the queue, and from then on enqueue and
 * dequeue calls return false.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace DORRINIA.Core.Collections.Concurrent {
	public sealed class BoundedMonitorQueue<T> : IBoundedConcurrentQueue<T> {
		readonly Queue<T> m_queue;
		/// <summary>
		/// Upper bound on Count that every enqueue path checks; the constructor makes it at least
		/// 1.
		/// </summary>
		readonly int m_maximumSize;

		public BoundedMonitorQueue( int maximumSize )
			: this( maximumSize, 0 ) {
		}

		bool m_disposed /*= false*/;

		public BoundedMonitorQueue( int maximumSize, int initialCapacity ) {
			// A maximumSize of 1 is the smallest accepted value; zero or a negative value throws.
			if( maximumSize < 1 ) {
				throw new ArgumentOutOfRangeException( "maximumSize", "The maximum pool size cannot be less than zero." );
			}

			m_maximumSize = maximumSize;
			// initialCapacity only presizes the inner queue and has no effect on the maximum size.
			m_queue = new Queue<T>( initialCapacity );
		}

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

		public bool TryEnqueue( T item ) {
			Monitor.Enter( m_queue );
			try {
				if( !m_disposed ) {
					if( m_queue.Count < m_maximumSize ) {
						m_queue.Enqueue( item );
						// Wakes threads waiting in the timed TryDequeue for an item to arrive.
						Monitor.PulseAll( m_queue );
						return true;
					}
				}
			} finally {
				Monitor.Exit( m_queue );
			}

			return false;
		}

		public bool TryDequeue( out T item ) {
			Monitor.Enter( m_queue );
			try {
				if( !m_disposed ) {
					if( m_queue.Count > 0 ) {
						item = m_queue.Dequeue();
						// Wakes threads waiting in the timed TryEnqueue, because a slot has just
						// been freed.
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

		public bool TryDequeue( out T item, int millisecondsTimeout ) {
			Monitor.Enter( m_queue );
			try {
				if( !m_disposed ) {
					while( m_queue.Count == 0 ) {
						// Wait gives up the monitor while blocked, takes it back before returning,
						// and returns false when the timeout passes; Timeout.Infinite waits
						// without limit. The loop checks the count again because another woken
						// thread may already have taken the item.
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

		public T[] ToArray() {
			Monitor.Enter( m_queue );
			try {
				return m_queue.ToArray();
			} finally {
				Monitor.Exit( m_queue );
			}
		}

		public bool TryEnqueue( T item, int millisecondsTimeout ) {
			Monitor.Enter( m_queue );
			try {
				if( !m_disposed ) {
					// Blocks until another thread frees a slot, with the same timeout and disposal
					// checks as the timed TryDequeue.
					while( !( m_queue.Count < m_maximumSize ) ) {
						if( !Monitor.Wait( m_queue, millisecondsTimeout ) ) {
							return false;
						}

						// the queue was disposed while waiting
						if( m_disposed ) {
							return false;
						}
					}

					m_queue.Enqueue( item );
					Monitor.PulseAll( m_queue );
					return true;
				}
			} finally {
				Monitor.Exit( m_queue );
			}

			return false;
		}

		public int MaximumSize {
			get { return m_maximumSize; }
		}

		public void Clear() {
			Monitor.Enter( m_queue );
			try {
				m_queue.Clear();
				// Pulsing here lets enqueuers that are waiting for room see the emptied queue.
				Monitor.PulseAll( m_queue );
			} finally {
				Monitor.Exit( m_queue );
			}
		}
	}
}
