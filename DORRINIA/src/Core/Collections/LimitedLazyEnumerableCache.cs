using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace DORRINIA.Core.Collections {
	/// <summary>
	/// An object that is used to maintain a single cache of a lazy enumerable during the interation of the enumerable.
	/// 
	/// Iterating over the enumerable is an all or nothing operator (you can't cache just the second value, for instance),
	/// so if an enumerator is created and then never disposed, the cache may never be disposed.  This is an unfortunate
	/// tradeoff to maintain the desire to be able to enumerate multiple times over to the source collection (because we
	/// expect to do it).
	/// </summary>
	internal sealed class LimitedLazyEnumerableCache<T> : IEnumerable<T> {

		/// <summary>
		/// One lock guards m_initialized and m_cache, both for GetEnumerator and for the setter
		/// called back from the enumerator.
		/// </summary>
		private readonly object m_lock = new object(); // this lock object is shared between the parent enumerable (this) and the child enumerator

		private readonly IEnumerable<T> m_source;
		private readonly int m_maxCacheSize;

		/// <summary>
		/// The cache is set only once. After that it holds either all items or null for a source
		/// that was too large.
		/// </summary>
		bool m_initialized = false;
		IEnumerable<T> m_cache = null;

		internal LimitedLazyEnumerableCache( IEnumerable<T> source, int maxCacheSize ) {
			m_source = source;
			m_maxCacheSize = maxCacheSize;
		}

		/// <summary>
		/// Thread-safe operation to get an enumerator to the list items
		/// </summary>
		IEnumerator<T> IEnumerable<T>.GetEnumerator() {

			IEnumerator<T> enumerator;
			lock( m_lock ) {
				if( m_initialized ) {
					if( m_cache != null ) {
						// Once a full pass has fit in the limit, every later pass reads the cached
						// array instead of the source.
						return m_cache.GetEnumerator();
					}

					// A null cache means the source was larger than the limit, so each later pass
					// re-enumerates the source.
					return m_source.GetEnumerator();
				} else {
					// Until a pass finishes, every new enumerator reads from the source and tries
					// to build the cache itself. The first one to finish wins.
					enumerator = new Enumerator( m_source.GetEnumerator(), m_maxCacheSize, SetCache );
				}
			}

			return enumerator;
		}

		IEnumerator IEnumerable.GetEnumerator() {
			IEnumerable<T> thisAsIEnumerable = this;
			return thisAsIEnumerable.GetEnumerator();
		}

		/// <summary>
		/// Thread-safe operation to set the cache
		/// </summary>
		private void SetCache( T[] items ) {

			lock( m_lock ) {
				// A later caller cannot overwrite the cache once it has been set.
				if( !m_initialized ) {
					m_initialized = true;
					m_cache = items;
				}
			}
		}

		private sealed class Enumerator : IEnumerator<T> {

			private readonly IEnumerator<T> m_source;
			private readonly Action<T[]> m_cacheSetter;
			private readonly int m_maxCacheSize;

			private bool m_disposed = false;
			private bool m_dontCache = false;
			private readonly List<T> m_cache = new List<T>();

			internal Enumerator(
				IEnumerator<T> source,
				int maxCacheSize,
				Action<T[]> cacheSetter
			) {
				m_source = source;
				m_maxCacheSize = maxCacheSize;
				m_cacheSetter = cacheSetter;
			}

			T IEnumerator<T>.Current {
				get {
					CheckDisposed();
					return m_source.Current;
				}
			}

			void IDisposable.Dispose() {
				// A second Dispose throws ObjectDisposedException.
				CheckDisposed();
				m_source.SafeDispose();
				m_disposed = true;
			}

			object IEnumerator.Current {
				get {
					CheckDisposed();
					return m_source.Current;
				}
			}

			bool IEnumerator.MoveNext() {
				CheckDisposed();

				var hasItems = m_source.MoveNext();
				if( !m_dontCache ) {
					UpdateCache( hasItems );
				}

				return hasItems;
			}

			void IEnumerator.Reset() {
				CheckDisposed();
				m_source.Reset();
				// Reset clears the items collected so far. It does not clear m_dontCache once
				// caching has stopped.
				m_cache.Clear();
			}

			private void UpdateCache( bool newItem ) {
				if( newItem ) {
					// Example: with a limit of 3, the 4th item calls the setter with null, so the
					// source is too large to cache for good.
					if( m_cache.Count >= m_maxCacheSize ) {
						// cache full, don't cache anything else and drop current cache
						m_cacheSetter( null );
						StopCaching();
					} else {
						m_cache.Add( m_source.Current );
					}
				} else {
					// Reaching the end with every item kept publishes them as the cache. An empty
					// source caches an empty array.
					m_cacheSetter( m_cache.ToArray() );
					StopCaching();
				}
			}

			private void StopCaching() {
				m_cache.Clear();
				m_dontCache = true;
			}

			private void CheckDisposed() {
				if( m_disposed ) {
					throw new ObjectDisposedException( "Enumerator" );
				}
			}
		}
	}
}
