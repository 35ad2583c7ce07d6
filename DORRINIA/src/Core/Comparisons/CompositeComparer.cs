using System;
using System.Collections.Generic;
using System.Linq;

namespace DORRINIA.Core.Comparisons
{
	/// <summary>
	/// Represents multiple comparers as a single comparer.
	/// </summary>
	/// <typeparam name="T">The type of objects being compared.</typeparam>
	/// <remarks>
	/// The order in which the comparers are specified is very important.
	/// The result of the comparison will be the result of the first comparer
	/// that returns a non-zero value.
	/// </remarks>
	public sealed class CompositeComparer<T> : IComparer<T>
	{
		/// <summary>
		/// Holds the sequence as given, so a lazy enumerable is re-enumerated on every call to
		/// Compare and any later change to its source is seen.
		/// </summary>
		private IEnumerable<Comparison<T>> m_comparisons;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="comparisons">The comparsions to perform.</param>
		public CompositeComparer( IEnumerable<Comparison<T>> comparisons )
		{
			if( comparisons == null ) {
				throw new ArgumentNullException( "comparisons" );
			}
			m_comparisons = comparisons;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="comparers">The comparers to perform.</param>
		public CompositeComparer( IEnumerable<IComparer<T>> comparers )
		{
			if( comparers == null ) {
				throw new ArgumentNullException( "comparers" );
			}
			// The projection is deferred: each Compare re-runs it over the comparers, and a null
			// element only fails when it is reached during a comparison.
			m_comparisons = comparers.Select( c => new Comparison<T>( c.Compare ) );
		}

		/// <summary>
		/// Compares two objects and returns a value indicating
		/// whether one is less than, equal to, or greater than the other.
		/// </summary>
		/// <param name="x">The first object to compare.</param>
		/// <param name="y">The second object to compare.</param>
		/// <returns>
		/// Less than zero if <paramref name="x"/> is less than <paramref name="y"/>.
		/// Zero if <paramref name="x"/> equals <paramref name="y"/>.
		/// Greater than zero if <paramref name="x"/> is greater than <paramref name="y"/>.
		/// </returns>
		public int Compare( T x, T y )
		{
			// With no comparisons at all the result stays 0, so every pair compares as equal.
			int comparison = 0;
			foreach( var comparer in m_comparisons ) {
				// Later comparisons run only while every earlier one returned 0; for keys (2, "b")
				// against (2, "a") the first gives 0 and the second decides.
				comparison = comparer( x, y );
				if( comparison == 0 ) {
					continue;
				}
				break;
			}
			return comparison;
		}
	}
}
