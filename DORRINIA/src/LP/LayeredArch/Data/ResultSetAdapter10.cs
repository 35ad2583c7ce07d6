using System;
using System.Collections.Generic;

namespace DORRINIA.LP.LayeredArch.Data {
	/// <summary>
	/// Adapts a set of enumerable results to a result set.
	/// Used to unit test code that consumes result sets.
	/// </summary>
	/// <typeparam name="T1">Type of a result.</typeparam>
	/// <typeparam name="T2">Type of a result.</typeparam>
	/// <typeparam name="T3">Type of a result.</typeparam>
	/// <typeparam name="T4">Type of a result.</typeparam>
	/// <typeparam name="T5">Type of a result.</typeparam>
	/// <typeparam name="T6">Type of a result.</typeparam>
	/// <typeparam name="T7">Type of a result.</typeparam>
	/// <typeparam name="T8">Type of a result.</typeparam>
	/// <typeparam name="T9">Type of a result.</typeparam>
	/// <typeparam name="T10">Type of a result.</typeparam>
	public class ResultSetAdapter<T1,T2,T3,T4,T5,T6,T7,T8,T9,T10> : IResultSet<T1,T2,T3,T4,T5,T6,T7,T8,T9,T10> {

		/// <summary>
		/// The ten sequences are held as given, not copied, so changes to a backing list show up in
		/// later enumerations.
		/// </summary>
		private readonly IEnumerable<T1> m_first;
		private readonly IEnumerable<T2> m_second;
		private readonly IEnumerable<T3> m_third;
		private readonly IEnumerable<T4> m_forth;
		private readonly IEnumerable<T5> m_fifth;
		private readonly IEnumerable<T6> m_sixth;
		private readonly IEnumerable<T7> m_seventh;
		private readonly IEnumerable<T8> m_eighth;
		private readonly IEnumerable<T9> m_ninth;
		private readonly IEnumerable<T10> m_tenth;

		/// <summary>
		/// Every argument must be non-null; pass an empty sequence for a result set that should
		/// return no rows.
		/// </summary>
		public ResultSetAdapter( IEnumerable<T1> first, IEnumerable<T2> second, IEnumerable<T3> third, IEnumerable<T4> forth, IEnumerable<T5> fifth, IEnumerable<T6> sixth, IEnumerable<T7> seventh, IEnumerable<T8> eighth, IEnumerable<T9> ninth, IEnumerable<T10> tenth ) {
			if( first == null ) {
				throw new ArgumentNullException( "first" );
			}
			if( second == null ) {
				throw new ArgumentNullException( "second" );
			}
			if( third == null ) {
				throw new ArgumentNullException( "third" );
			}
			if( forth == null ) {
				throw new ArgumentNullException( "forth" );
			}
			if( fifth == null ) {
				throw new ArgumentNullException( "fifth" );
			}
			if( sixth == null ) {
				throw new ArgumentNullException( "sixth" );
			}
			if( seventh == null ) {
				throw new ArgumentNullException( "seventh" );
			}
			if( eighth == null ) {
				throw new ArgumentNullException( "eighth" );
			}
			if( ninth == null ) {
				throw new ArgumentNullException( "ninth" );
			}
			if( tenth == null ) {
				throw new ArgumentNullException( "tenth" );
			}
			m_first = first;
			m_second = second;
			m_third = third;
			m_forth = forth;
			m_fifth = fifth;
			m_sixth = sixth;
			m_seventh = seventh;
			m_eighth = eighth;
			m_ninth = ninth;
			m_tenth = tenth;
		}

		/// <summary>
		/// Each call builds a new enumerator over the same stored sequences, so a test can read the
		/// results more than once.
		/// </summary>
		public IResultEnumerator<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> GetResults() {
			return new ResultEnumeratorAdapter<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10>(
				m_first,
				m_second,
				m_third,
				m_forth,
				m_fifth,
				m_sixth,
				m_seventh,
				m_eighth,
				m_ninth,
				m_tenth );
		}
	}
}
