/*
 * Builds an IEqualityComparer<T> from an equality delegate or from an IComparer<T>, paired with a
 * caller-supplied hash function; Equals and GetHashCode just forward to the stored delegates.
 */
using System;
using System.Collections.Generic;

namespace DORRINIA.Core.Comparisons {
	public sealed class EqualityComparerAdapter<T> : IEqualityComparer<T> {
		private readonly EqualityComparison<T> m_comparison;
		private readonly Func<T, int> m_hashCodeFetcher;

		public EqualityComparerAdapter(
			EqualityComparison<T> comparison,
			Func<T, int> hashCodeFetcher
		) {
			if ( comparison == null ) {
				throw new ArgumentNullException( "comparison" );
			}
			if ( hashCodeFetcher == null ) {
				throw new ArgumentNullException( "hashCodeFetcher" );
			}

			m_comparison = comparison;
			m_hashCodeFetcher = hashCodeFetcher;
		}

		public EqualityComparerAdapter(
			IComparer<T> comparer,
			Func<T, int> hashCodeFetcher
		) {
			if( comparer == null ) {
				throw new ArgumentNullException( "comparer" );
			}
			if( hashCodeFetcher == null ) {
				throw new ArgumentNullException( "hashCodeFetcher" );
			}

			// Items count as equal when the comparer ranks them zero apart, so the hash function
			// must give equal codes for such items; a case-insensitive comparer, for example,
			// needs a case-insensitive hash.
			this.m_comparison =
				( x, y ) => comparer.Compare( x, y ) == 0;
			this.m_hashCodeFetcher = hashCodeFetcher;
		}

		#region IEqualityComparer<T> Members

		public bool Equals( T x, T y ) {
			return m_comparison( x, y );
		}

		public int GetHashCode( T obj ) {
			return m_hashCodeFetcher( obj );
		}

		#endregion
	}
}
