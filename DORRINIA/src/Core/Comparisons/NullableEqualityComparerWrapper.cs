using System.Collections.Generic;

namespace DORRINIA.Core.Comparisons
{
    /// <summary>
    /// Wraps an equality comparer ensuring that two null references are equal.
    /// </summary>
    /// <typeparam name="T">The type of object being compared.</typeparam>
    public sealed class NullableEqualityComparerWrapper<T>
        : IEqualityComparer<T>
    {
        private readonly IEqualityComparer<T> m_comparer;

        /// <summary>Constructs a new instance.</summary>
        /// <param name="nonNullComparer">The comparer to wrap.</param>
        public NullableEqualityComparerWrapper( IEqualityComparer<T> nonNullComparer )
        {
            m_comparer = nonNullComparer;
        }

        bool IEqualityComparer<T>.Equals( T x, T y )
        {
            // Null handling is left to NullableComparer.AreEqual; the wrapped comparer is used for
            // the rest.
            var areEqual = NullableComparer.AreEqual( x, y, m_comparer );
            return areEqual;
        }

        int IEqualityComparer<T>.GetHashCode( T obj )
        {
            // Null hashes to 0, so the wrapped comparer never sees null here.
            if( obj == null )
            {
                return 0;
            }

            var hashCode = m_comparer.GetHashCode( obj );
            return hashCode;
        }
    }
}
