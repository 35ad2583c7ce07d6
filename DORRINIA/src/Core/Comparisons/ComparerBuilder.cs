/*
 * Builds an IComparer<T> from a chain of key-based orderings. Each OrderBy or OrderByDescending
 * call wraps a key selector and a key comparer in a Comparison<T> delegate, appends it to a shared
 * list in call order, and returns the same builder so calls can be chained. CreateComparer hands
 * that list to CompositeComparer to produce the final comparer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORRINIA.Core.Comparisons
{
    public sealed class ComparerBuilder<T>
    {
        public ComparerBuilder()
        {
        }

        public ComparerBuilder<T> OrderBy<TKey>(
            Func<T, TKey> keySelector,
            IComparer<TKey> comparer
        )
        {
            // Keys are not cached, so the selector runs on both items at every comparison.
            Comparison<T> comparison =
                delegate( T one, T two )
                    {
                        TKey oneKey = keySelector( one );
                        TKey twoKey = keySelector( two );
                        int result = comparer.Compare( oneKey, twoKey );
                        return result;
                    };

            m_comparisons.Add( comparison );
            return this;
        }

        public ComparerBuilder<T> OrderByDescending<TKey>(
            Func<T, TKey> keySelector,
            IComparer<TKey> comparer
        )
        {
            Comparison<T> comparison =
                delegate( T one, T two )
                    {
                        TKey oneKey = keySelector( one );
                        TKey twoKey = keySelector( two );
                        // Descending order comes from swapping the arguments rather than negating
                        // the result. This avoids overflow when a comparer returns int.MinValue.
                        // For example, with keys 3 and 5 it computes Compare(5, 3) > 0, so 3 sorts
                        // after 5.
                        int result = comparer.Compare( twoKey, oneKey );
                        return result;
                    };

            m_comparisons.Add( comparison );
            return this;
        }

        public ComparerBuilder<T> OrderBy<TKey>(
            Func<T, TKey> keySelector
        )
        {
            // Comparer<TKey>.Default uses the key type's IComparable<TKey> or IComparable
            // implementation.
            return this.OrderBy(
                keySelector,
                Comparer<TKey>.Default
            );
        }

        public ComparerBuilder<T> OrderByDescending<TKey>(
            Func<T, TKey> keySelector
        )
        {
            return this.OrderByDescending(
                keySelector,
                Comparer<TKey>.Default
            );
        }

        public ComparerBuilder<T> OrderBy<TKey>(
            Func<T, TKey> keySelector,
            bool descending
        )
        {
            // Lets the direction come from a runtime flag; both branches append exactly one
            // comparison.
            if ( descending )
            {
                return this.OrderByDescending( keySelector );
            }
            else
            {
                return this.OrderBy( keySelector );
            }
        }

        public ComparerBuilder<T> OrderBy<TKey>(
            Func<T, TKey> keySelector,
            IComparer<TKey> comparer,
            bool descending
        )
        {
            if ( descending )
            {
                return this.OrderByDescending( keySelector, comparer );
            }
            else
            {
                return this.OrderBy( keySelector, comparer );
            }
        }

        public IComparer<T> CreateComparer()
        {
            IComparer<T> comparer = new CompositeComparer<T>( m_comparisons );

            return comparer;
        }

        /// <summary>
        /// Comparisons are kept in the order they were added and are passed as a whole to
        /// CompositeComparer.
        /// </summary>
        private readonly List<Comparison<T>> m_comparisons = new List<Comparison<T>>();
    }
}
