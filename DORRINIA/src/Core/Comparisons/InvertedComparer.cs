/*
 * Reverses the order given by another comparer, for example to sort descending with an ascending
 * comparer.
 */
using System.Collections.Generic;

namespace DORRINIA.Core.Comparisons {
	public sealed class InvertedComparer<T> : IComparer<T> {
		private readonly IComparer<T> m_comparer;

		public InvertedComparer( IComparer<T> comparer ) {
			m_comparer = comparer;
		}

		int IComparer<T>.Compare( T x, T y ) {
			// If the inner comparer ranks 1 before 2, this returns a positive value for (1, 2).
			// Swapping the arguments instead of negating keeps a result of int.MinValue correct.
			var result = m_comparer.Compare( y, x ); // note: inverted params

			return result;
		}
	}
}
