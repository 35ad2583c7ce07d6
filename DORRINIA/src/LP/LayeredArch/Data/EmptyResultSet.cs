/*
 * Provides a result set with no rows for each count of type parameters from two to ten. Each class
 * has a private constructor and one static Instance. GetResults builds a ResultEnumeratorAdapter
 * over zero-length arrays, one per type argument. The classes keep no state apart from Instance,
 * and every GetResults call allocates a new enumerator, so separate enumerations never share a
 * position.
 */
namespace DORRINIA.LP.LayeredArch.Data
{
    public class EmptyResultSet<T1, T2> : IResultSet<T1, T2>
    {
        /// <summary>
        /// A static field is initialized once per closed generic type, so EmptyResultSet&lt;int,
        /// string&gt; and EmptyResultSet&lt;string, int&gt; each have their own instance.
        /// </summary>
        public static readonly EmptyResultSet<T1, T2> Instance = new EmptyResultSet<T1, T2>();

        /// <summary>
        /// With the constructor private, Instance is the only way to get an object.
        /// </summary>
        private EmptyResultSet()
        {
        }

        #region IResultSet Members

        /// <summary>
        /// Each call allocates a new adapter and new zero-length arrays, passed in the same order
        /// as the type parameters.
        /// </summary>
        public IResultEnumerator<T1, T2> GetResults()
        {
            return new ResultEnumeratorAdapter<T1, T2>( new T1[0], new T2[0] );
        }

        #endregion
    }

    /// <summary>
    /// Same pattern with three slots; T3 adds a third empty array.
    /// </summary>
    public class EmptyResultSet<T1, T2, T3> : IResultSet<T1, T2, T3>
    {
        public static readonly EmptyResultSet<T1, T2, T3> Instance = new EmptyResultSet<T1, T2, T3>();

        private EmptyResultSet()
        {
        }

        #region IResultSet Members

        public IResultEnumerator<T1, T2, T3> GetResults()
        {
            return new ResultEnumeratorAdapter<T1, T2, T3>( new T1[0], new T2[0], new T3[0] );
        }

        #endregion
    }

    /// <summary>
    /// Same pattern with four slots, one empty array per type argument.
    /// </summary>
    public class EmptyResultSet<T1, T2, T3, T4> : IResultSet<T1, T2, T3, T4>
    {
        public static readonly EmptyResultSet<T1, T2, T3, T4> Instance = new EmptyResultSet<T1, T2, T3, T4>();

        private EmptyResultSet()
        {
        }

        #region IResultSet Members

        public IResultEnumerator<T1, T2, T3, T4> GetResults()
        {
            return new ResultEnumeratorAdapter<T1, T2, T3, T4>( new T1[0], new T2[0], new T3[0], new T4[0] );
        }

        #endregion
    }

    /// <summary>
    /// Five-slot variant built the same way, with five empty arrays.
    /// </summary>
    public class EmptyResultSet<T1, T2, T3, T4, T5> : IResultSet<T1, T2, T3, T4, T5>
    {
        public static readonly EmptyResultSet<T1, T2, T3, T4, T5> Instance = new EmptyResultSet<T1, T2, T3, T4, T5>();

        private EmptyResultSet()
        {
        }

        #region IResultSet Members

        public IResultEnumerator<T1, T2, T3, T4, T5> GetResults()
        {
            return new ResultEnumeratorAdapter<T1, T2, T3, T4, T5>( new T1[0], new T2[0], new T3[0], new T4[0], new T5[0] );
        }

        #endregion
    }

    /// <summary>
    /// Six-slot variant; again one zero-length array per type argument, in order.
    /// </summary>
    public class EmptyResultSet<T1, T2, T3, T4, T5, T6> : IResultSet<T1, T2, T3, T4, T5, T6>
    {
        public static readonly EmptyResultSet<T1, T2, T3, T4, T5, T6> Instance = new EmptyResultSet<T1, T2, T3, T4, T5, T6>();

        private EmptyResultSet()
        {
        }

        #region IResultSet Members

        public IResultEnumerator<T1, T2, T3, T4, T5, T6> GetResults()
        {
            return new ResultEnumeratorAdapter<T1, T2, T3, T4, T5, T6>( new T1[0], new T2[0], new T3[0], new T4[0], new T5[0], new T6[0] );
        }

        #endregion
    }

    /// <summary>
    /// Seven-slot variant following the identical singleton and empty-array pattern.
    /// </summary>
    public class EmptyResultSet<T1, T2, T3, T4, T5, T6, T7> : IResultSet<T1, T2, T3, T4, T5, T6, T7>
    {
        public static readonly EmptyResultSet<T1, T2, T3, T4, T5, T6, T7> Instance = new EmptyResultSet<T1, T2, T3, T4, T5, T6, T7>();

        private EmptyResultSet()
        {
        }

        #region IResultSet Members

        public IResultEnumerator<T1, T2, T3, T4, T5, T6, T7> GetResults()
        {
            return new ResultEnumeratorAdapter<T1, T2, T3, T4, T5, T6, T7>( new T1[0], new T2[0], new T3[0], new T4[0], new T5[0], new T6[0], new T7[0] );
        }

        #endregion
    }

    /// <summary>
    /// Eight-slot variant; the only change is the extra T8 array.
    /// </summary>
    public class EmptyResultSet<T1, T2, T3, T4, T5, T6, T7, T8> : IResultSet<T1, T2, T3, T4, T5, T6, T7, T8>
    {
        public static readonly EmptyResultSet<T1, T2, T3, T4, T5, T6, T7, T8> Instance = new EmptyResultSet<T1, T2, T3, T4, T5, T6, T7, T8>();

        private EmptyResultSet()
        {
        }

        #region IResultSet Members

        public IResultEnumerator<T1, T2, T3, T4, T5, T6, T7, T8> GetResults()
        {
            return new ResultEnumeratorAdapter<T1, T2, T3, T4, T5, T6, T7, T8>( new T1[0], new T2[0], new T3[0], new T4[0], new T5[0], new T6[0], new T7[0], new T8[0] );
        }

        #endregion
    }

    /// <summary>
    /// Nine-slot variant built the same way.
    /// </summary>
    public class EmptyResultSet<T1, T2, T3, T4, T5, T6, T7, T8, T9> : IResultSet<T1, T2, T3, T4, T5, T6, T7, T8, T9>
    {
        public static readonly EmptyResultSet<T1, T2, T3, T4, T5, T6, T7, T8, T9> Instance = new EmptyResultSet<T1, T2, T3, T4, T5, T6, T7, T8, T9>();

        private EmptyResultSet()
        {
        }

        #region IResultSet Members

        public IResultEnumerator<T1, T2, T3, T4, T5, T6, T7, T8, T9> GetResults()
        {
            return new ResultEnumeratorAdapter<T1, T2, T3, T4, T5, T6, T7, T8, T9>( new T1[0], new T2[0], new T3[0], new T4[0], new T5[0], new T6[0], new T7[0], new T8[0], new T9[0] );
        }

        #endregion
    }

    /// <summary>
    /// Ten-slot variant, the widest here, with ten empty arrays passed in type-parameter order.
    /// </summary>
    public class EmptyResultSet<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> : IResultSet<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10>
    {
        public static readonly EmptyResultSet<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> Instance = new EmptyResultSet<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10>();

        private EmptyResultSet()
        {
        }

        #region IResultSet Members

        public IResultEnumerator<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> GetResults()
        {
            return new ResultEnumeratorAdapter<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10>( new T1[0], new T2[0], new T3[0], new T4[0], new T5[0], new T6[0], new T7[0], new T8[0], new T9[0], new T10[0] );
        }

        #endregion
    }
}
