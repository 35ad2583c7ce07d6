/*
 * Yields each item of a wrapped sequence with its zero-based index and whether it is first or
 * last, reading one item ahead to find the last. Each GetEnumerator call enumerates the source
 * afresh.
 */
using System.Collections.Generic;

namespace DORRINIA.Core.Collections {

	internal sealed class PositionEnumerable<T> : IEnumerable<PositionInfo<T>> {
		public PositionEnumerable( IEnumerable<T> enumerable ) {
			m_enumerable = enumerable;
		}

		public IEnumerator<PositionInfo<T>> GetEnumerator() {
			var i = 0;
			using( var enumerator = m_enumerable.GetEnumerator() ) {

				if ( !enumerator.MoveNext() ) {
					yield break;
				}

				var isFirst = true;

				for( ; true; i += 1 ) {
					var current = enumerator.Current;
					
					// Look-ahead: for a, b, c this yields (0, first, a), (1, b), (2, last, c). A
					// single item is both first and last, and an empty source yields nothing.
					if ( !enumerator.MoveNext() ) {
						yield return new PositionInfo<T>( i, isFirst, true, current );
						yield break;
					}
					yield return new PositionInfo<T>( i, isFirst, false, current );

					isFirst = false;
				}
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}

		private readonly IEnumerable<T> m_enumerable;
	}

}
