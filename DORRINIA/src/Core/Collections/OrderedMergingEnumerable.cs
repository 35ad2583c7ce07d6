using System;
using System.Collections;
using System.Collections.Generic;

namespace DORRINIA.Core.Collections {
	//
	// This IEnumerable takes in as many IEnumerables that
	// are *pre-sorted* and gives you back the results of
	// merging the sequences together such that the final
	// sequence is in the correct (ordered) order.
	//
	// This is an O(n) operation on the size of all the
	// sequences.
	//
	// If this object is disposed, it will dispose all
	// of the underlying IEnumerators, if they support it.
	//
	public sealed class OrderedMergingEnumerable<T> : IEnumerable<T> {
		//
		// Fields
		//
		private readonly IEnumerable<T>[] m_sources;
		/// <summary>
		/// The comparer decides the merge order. Every source must already be sorted by this same
		/// comparer.
		/// </summary>
		private readonly IComparer<T> m_comparer;

		public OrderedMergingEnumerable(
			IComparer<T> comparer,
			params IEnumerable<T>[] sources
		) {
			if( comparer == null ) {
				throw new ArgumentNullException( "comparer" );
			} else if( sources == null ) {
				throw new ArgumentNullException( "sources" );
			} else if( sources.Length < 1 ) {
				// At least one source is required. The inner enumerator repeats this check.
				throw new ArgumentException( "At least one source must be provided.", "sources" );
			}

			m_comparer = comparer;
			m_sources = sources;
		}

		IEnumerator<T> IEnumerable<T>.GetEnumerator() {
			// Each enumeration opens fresh enumerators on every source, so the merged sequence can
			// be enumerated more than once.
			var statefulSources = new StatefulEnumerator[ m_sources.Length ];
			for( int i = 0; i < m_sources.Length; i++ ) {
				var enumerator = m_sources[ i ].GetEnumerator();
				statefulSources[i] = new StatefulEnumerator( enumerator );
			}

			IEnumerator<T> result = new Enumerator( m_comparer, statefulSources );

			return result;
		}

		IEnumerator IEnumerable.GetEnumerator() {
			IEnumerable<T> source = this;
			return source.GetEnumerator();
		}

		//
		// The enumerator that manages us
		//
		private sealed class Enumerator : IEnumerator<T> {

			private readonly IComparer<T> m_comparer;
			private readonly StatefulEnumerator[] m_sources;

			private T m_current;
			/// <summary>
			/// Holds the index of the source that supplied Current, or null before the first
			/// MoveNext and after Reset.
			/// </summary>
			private int? m_currentIndex;

			internal Enumerator(
				IComparer<T> comparer,
				StatefulEnumerator[] sources
			) {
				if( comparer == null ) {
					throw new ArgumentNullException( "comparer" );
				} else if( sources == null ) {
					throw new ArgumentNullException( "sources" );
				} else if( sources.Length < 1 ) {
					throw new ArgumentException( "At least one source must be provided.", "sources" );
				}

				m_comparer = comparer;
				m_sources = sources;
			}

			T IEnumerator<T>.Current {
				get {
					if( m_currentIndex == null ) {
						throw new InvalidOperationException();
					}
					return m_current;
				}
			}

			void IDisposable.Dispose() {
				for( int i = 0; i < m_sources.Length; i++ ) {
					m_sources[i].Dispose();
				}
			}

			object IEnumerator.Current {
				get {
					IEnumerator<T> statefulEnum = this;
					return statefulEnum.Current;
				}
			}

			bool IEnumerator.MoveNext() {
				// Only the source that supplied the last value is advanced. The others keep their
				// head value for the next comparison.
				if( m_currentIndex != null ) {
					// Break the tie between the unreturned Current value
					// and try to pull a new value in.
					var currentEnum = m_sources[m_currentIndex.Value];
					// careful; if the inner enum is lying about its
					// return value for MoveNext, we shouldn't explode
					// because we lost track of the state
					currentEnum.MoveNext();
				} else {
					// First time through the enumerator, need to
					// start everything off.
					for( int i = 0; i < m_sources.Length; i++ ) {
						m_sources[i].MoveNext();
					}
				}

				// Go through the sources and find the one with
				// the minimum value.
				int? minIndex = null;
				for( int i = 0; i < m_sources.Length; i++ ) {
					var sourceEnum = m_sources[i];

					if( !sourceEnum.IsEmpty ) {
						// the specific IEnumerator does not lie about
						// the end condition of the sequence because of
						// how we're using MoveNext above.
						if( minIndex == null ) {
							minIndex = i;
						} else {
							var minEnum = m_sources[minIndex.Value];
							int result = m_comparer.Compare( sourceEnum.Current, minEnum.Current );
							// Only a strictly smaller value replaces the minimum, so on ties the
							// lowest-indexed source wins.
							if( result < 0 ) {
								minIndex = i;
							}
						}
					}
				}

				if( minIndex != null ) {
					m_current = m_sources[minIndex.Value].Current;
					m_currentIndex = minIndex.Value;
					return true;
				} else {
					// When every source is exhausted, m_currentIndex keeps its last value.
					return false;
				}
			}

			void IEnumerator.Reset() {
				m_currentIndex = null;
				m_current = default( T );
				for( int i = 0; i < m_sources.Length; i++ ) {
					m_sources[i].Reset();
				}
			}
		}

		/// <summary>
		/// Wraps a source enumerator and remembers the result of its last MoveNext, through
		/// IsEmpty.
		/// </summary>
		internal sealed class StatefulEnumerator : IEnumerator<T>  {
			private readonly IEnumerator<T> m_inner;
			bool m_isEmpty;

			internal StatefulEnumerator( IEnumerator<T> enumerator ) {
				m_inner = enumerator;
			}

			public T Current {
				get {
					return m_inner.Current;
				}
			}

			public void Dispose() {
				m_inner.Dispose();
			}

			object IEnumerator.Current {
				get { return m_inner.Current; }
			}

			public bool MoveNext() {
				m_isEmpty = !m_inner.MoveNext();
				return !m_isEmpty;
			}

			public void Reset() {
				m_isEmpty = false;
				m_inner.Reset();
			}

			internal bool IsEmpty {
				get {
					return m_isEmpty;
				}
			}
		}
	}
}
