/*
 * Orders two sequences element by element with a stored element comparison. The first non-zero
 * result decides. When one sequence is a prefix of the other, the shorter one sorts first.
 */
using System;
using System.Collections.Generic;

namespace DORRINIA.Core.Comparisons
{
    public sealed class EnumerableComparer<T> : IComparer<IEnumerable<T>>
    {
        private Comparison<T> m_comparison;

        /// <summary>
        /// With no argument the element order falls back to Comparer&lt;T&gt;.Default.
        /// </summary>
        public EnumerableComparer()
            : this( Comparer<T>.Default.Compare )
        {
        }

        public EnumerableComparer( Comparison<T> comparison )
        {
            if( comparison == null ) throw new ArgumentNullException( "comparison" );

            m_comparison = comparison;
        }

        public EnumerableComparer( IComparer<T> comparer )
        {
            if( comparer == null ) throw new ArgumentNullException( "comparer" );

            m_comparison = comparer.Compare;
        }


        #region IComparer<IEnumerable<T>> Members
        /// <summary>
        /// Example: {1,2} against {1,2,3}. The pairs 1/1 and 2/2 give 0, then only the right side
        /// advances, so the result is -1. Each sequence is walked once and both enumerators are
        /// disposed. A null x or y is not checked and fails at GetEnumerator.
        /// </summary>
        public int Compare( IEnumerable<T> x, IEnumerable<T> y )
        {
            using ( IEnumerator<T> left = x.GetEnumerator() )
            using ( IEnumerator<T> right = y.GetEnumerator() )
            {
                while ( true )
                {
                    // Both enumerators advance on every pass, so the branches below decide by
                    // which side ran out first.
                    bool hasLeft = left.MoveNext();
                    bool hasRight = right.MoveNext();
                    if ( hasLeft && hasRight )
                    {
                        int comparison = m_comparison( left.Current, right.Current );
                        if ( comparison != 0 ) return comparison;
                    }
                    else if ( hasLeft )
                    {
                        // rhs is shorter
                        return 1;
                    }
                    else if ( hasRight )
                    {
                        // lhs is shorter
                        return -1;
                    }
                    else
                    {
                        // we're at the end and equal
                        return 0;
                    }
                }
            }
        }
        #endregion
    }
}
