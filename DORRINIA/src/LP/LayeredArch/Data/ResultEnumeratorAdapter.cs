/*
 * Presents a fixed set of up to six sequences as a chain of result enumerators. Each adapter
 * enumerates only its first sequence, and its NextResult property builds a new adapter, one arity
 * smaller, over the remaining sequences. The base class holds the single live enumerator and
 * forwards Current, MoveNext, Reset and Dispose to it. Because NextResult creates a fresh adapter
 * on each read, each read starts a new enumeration of the next sequence, however far the current
 * one has advanced.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DORRINIA.LP.LayeredArch.Data {
    public abstract class ResultEnumeratorAdapterBase<T> : IEnumerator<T> {
        private IEnumerator<T> m_inner;

        /// <summary>
        /// The enumerator is obtained eagerly here. A null sequence, or one that yields a null
        /// enumerator, therefore fails at construction rather than on the first MoveNext. Being
        /// internal, this constructor limits derived classes to this assembly.
        /// </summary>
        internal ResultEnumeratorAdapterBase( IEnumerable<T> enumerable ) {
            if ( enumerable == null ) {
                throw new ArgumentNullException( "enumerable" );
            }
            IEnumerator<T> inner = enumerable.GetEnumerator();
            if ( inner == null ) {
                throw new ArgumentException( "The enumerable returned a null enumerator." );
            }
            m_inner = inner;
        }

        public T Current {
            get { return m_inner.Current; }
        }

        /// <summary>
        /// Only the first sequence's enumerator is disposed; the remaining sequences have not been
        /// enumerated by this adapter.
        /// </summary>
        public void Dispose() {
            m_inner.SafeDispose();
        }

        object IEnumerator.Current {
            get { return m_inner.Current; }
        }

        /// <summary>
        /// Forwards directly, so Current before the first MoveNext or after the end behaves as the
        /// inner enumerator defines.
        /// </summary>
        public bool MoveNext() {
            return m_inner.MoveNext();
        }

        public void Reset() {
            m_inner.Reset();
        }
    }

    public class ResultEnumeratorAdapter<T1> : ResultEnumeratorAdapterBase<T1>, IResultEnumerator<T1> {
        public ResultEnumeratorAdapter( IEnumerable<T1> first )
            : base( first )
        {
        }
    }

    public class ResultEnumeratorAdapter<T1, T2>
        : ResultEnumeratorAdapterBase<T1>
        , IResultEnumerator<T1, T2>
    {
        /// <summary>
        /// Stored as given. A null second sequence is only caught when NextResult is read, by the
        /// base constructor's check.
        /// </summary>
        private readonly IEnumerable<T2> m_second;

        public ResultEnumeratorAdapter( IEnumerable<T1> first, IEnumerable<T2> second )
            : base( first )
        {
            m_second = second;
        }

        /// <summary>
        /// Each read builds a new adapter and calls GetEnumerator again on the second sequence.
        /// Reading the property twice gives two separate enumerators, and the caller must dispose
        /// each one.
        /// </summary>
        public IResultEnumerator<T2> NextResult {
            get { return new ResultEnumeratorAdapter<T2>( m_second ); }
        }
    }

    public class ResultEnumeratorAdapter<T1, T2, T3>
        : ResultEnumeratorAdapterBase<T1>
        , IResultEnumerator<T1, T2, T3>
    {
        private readonly IEnumerable<T2> m_second;
        private readonly IEnumerable<T3> m_third;

        public ResultEnumeratorAdapter( IEnumerable<T1> first, IEnumerable<T2> second, IEnumerable<T3> third )
            : base( first )
        {
            m_second = second;
            m_third = third;
        }

        /// <summary>
        /// Drops the first type argument and shifts the rest down, so a three-result adapter yields
        /// a two-result adapter over the second and third sequences.
        /// </summary>
        public IResultEnumerator<T2, T3> NextResult {
            get { return new ResultEnumeratorAdapter<T2, T3>( m_second, m_third ); }
        }
    }

    public class ResultEnumeratorAdapter<T1, T2, T3, T4>
        : ResultEnumeratorAdapterBase<T1>
        , IResultEnumerator<T1, T2, T3, T4>
    {
        private readonly IEnumerable<T2> m_second;
        private readonly IEnumerable<T3> m_third;
        private readonly IEnumerable<T4> m_forth;

        public ResultEnumeratorAdapter( IEnumerable<T1> first, IEnumerable<T2> second, IEnumerable<T3> third, IEnumerable<T4> forth )
            : base( first )
        {
            m_second = second;
            m_third = third;
            m_forth = forth;
        }

        public IResultEnumerator<T2, T3, T4> NextResult {
            get { return new ResultEnumeratorAdapter<T2, T3, T4>( m_second, m_third, m_forth ); }
        }
    }

    public class ResultEnumeratorAdapter<T1, T2, T3, T4, T5>
        : ResultEnumeratorAdapterBase<T1>
        , IResultEnumerator<T1, T2, T3, T4, T5>
    {
        private readonly IEnumerable<T2> m_second;
        private readonly IEnumerable<T3> m_third;
        private readonly IEnumerable<T4> m_forth;
        private readonly IEnumerable<T5> m_fifth;

        public ResultEnumeratorAdapter( IEnumerable<T1> first, IEnumerable<T2> second, IEnumerable<T3> third, IEnumerable<T4> forth, IEnumerable<T5> fifth )
            : base( first )
        {
            m_second = second;
            m_third = third;
            m_forth = forth;
            m_fifth = fifth;
        }

        public IResultEnumerator<T2, T3, T4, T5> NextResult {
            get { return new ResultEnumeratorAdapter<T2, T3, T4, T5>( m_second, m_third, m_forth, m_fifth ); }
        }
    }

    public class ResultEnumeratorAdapter<T1, T2, T3, T4, T5, T6>
        : ResultEnumeratorAdapterBase<T1>
        , IResultEnumerator<T1, T2, T3, T4, T5, T6>
    {
        private readonly IEnumerable<T2> m_second;
        private readonly IEnumerable<T3> m_third;
        private readonly IEnumerable<T4> m_forth;
        private readonly IEnumerable<T5> m_fifth;
        private readonly IEnumerable<T6> m_sixth;

        public ResultEnumeratorAdapter( IEnumerable<T1> first, IEnumerable<T2> second, IEnumerable<T3> third, IEnumerable<T4> forth, IEnumerable<T5> fifth, IEnumerable<T6> sixth )
            : base( first )
        {
            m_second = second;
            m_third = third;
            m_forth = forth;
            m_fifth = fifth;
            m_sixth = sixth;
        }

        /// <summary>
        /// With six sequences, reading NextResult five times in a row ends at
        /// ResultEnumeratorAdapter&lt;T6&gt;, which enumerates only the sixth sequence.
        /// </summary>
        public IResultEnumerator<T2, T3, T4, T5, T6> NextResult {
            get { return new ResultEnumeratorAdapter<T2, T3, T4, T5, T6>( m_second, m_third, m_forth, m_fifth, m_sixth ); }
        }
    }
}
