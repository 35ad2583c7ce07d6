/*
 * Presents two to nine sequences of different element types as one result set, with one generic
 * class for each count of sequences. Each class rejects null sequences in its constructor and
 * keeps them in readonly fields. On every GetResults call it passes them, in parameter order, to a
 * new ResultEnumeratorAdapter with the same type arguments. The classes share no state with each
 * other. Separate calls on one instance share only the sequence objects themselves.
 */
using System;
using System.Collections.Generic;

namespace DORRINIA.LP.LayeredArch.Data
{
	/// <summary>
	/// This is the two-sequence form, and the classes below repeat it for three to nine sequences.
	/// In every form the Nth constructor argument becomes the Nth argument of the enumerator that
	/// GetResults creates.
	/// </summary>
	public class ResultSetAdapter<T1, T2> : IResultSet<T1, T2>
	{
		/// <summary>
		/// Only the reference is kept. The constructor neither copies nor enumerates the sequence,
		/// so the enumerator later receives this same object.
		/// </summary>
		private readonly IEnumerable<T1> m_first;
		private readonly IEnumerable<T2> m_second;

		public ResultSetAdapter(
			IEnumerable<T1> first,
			IEnumerable<T2> second
		)
		{
			// Checks run in parameter order, so when several arguments are null the exception
			// names the earliest one. An empty sequence passes, because only null is rejected.
			if( first == null )
				throw new ArgumentNullException( "first" );

			if( second == null )
				throw new ArgumentNullException( "second" );

			// Fields are assigned only after every check has passed.
			m_first = first;
			m_second = second;
		}

		/// <summary>
		/// Each call builds a new enumerator over the same stored sequences, so results can be
		/// requested more than once. Whether a second pass sees the same items depends on the
		/// sequence object, since a one-shot iterator yields nothing after it has been read once.
		/// </summary>
		public IResultEnumerator<T1, T2> GetResults()
		{
			return new ResultEnumeratorAdapter<T1, T2>( m_first, m_second );
		}
	}

	/// <summary>
	/// Three-sequence form. Null checks run first, second, third, and the enumerator gets the
	/// sequences in that same order.
	/// </summary>
	public class ResultSetAdapter<T1, T2, T3> : IResultSet<T1, T2, T3>
	{
		private readonly IEnumerable<T1> m_first;
		private readonly IEnumerable<T2> m_second;
		private readonly IEnumerable<T3> m_third;

		public ResultSetAdapter(
			IEnumerable<T1> first,
			IEnumerable<T2> second,
			IEnumerable<T3> third
		)
		{
			if( first == null )
				throw new ArgumentNullException( "first" );

			if( second == null )
				throw new ArgumentNullException( "second" );

			// With first and second both non-null and third null, the exception names "third".
			if( third == null )
				throw new ArgumentNullException( "third" );

			m_first = first;
			m_second = second;
			m_third = third;
		}

		/// <summary>
		/// A fresh enumerator is built per call, as in the two-sequence form.
		/// </summary>
		public IResultEnumerator<T1, T2, T3> GetResults()
		{
			return new ResultEnumeratorAdapter<T1, T2, T3>( m_first, m_second, m_third );
		}
	}

	/// <summary>
	/// Four-sequence form. The fourth sequence is held in the field and parameter spelled "forth",
	/// and the null check reports that same name.
	/// </summary>
	public class ResultSetAdapter<T1, T2, T3, T4>
		: IResultSet<T1, T2, T3, T4>
	{
		private readonly IEnumerable<T1> m_first;
		private readonly IEnumerable<T2> m_second;
		private readonly IEnumerable<T3> m_third;
		/// <summary>
		/// Holds the fourth sequence and is passed as the fourth enumerator argument.
		/// </summary>
		private readonly IEnumerable<T4> m_forth;

		public ResultSetAdapter(
			IEnumerable<T1> first,
			IEnumerable<T2> second,
			IEnumerable<T3> third,
			IEnumerable<T4> forth
		)
		{
			if( first == null )
				throw new ArgumentNullException( "first" );

			if( second == null )
				throw new ArgumentNullException( "second" );

			if( third == null )
				throw new ArgumentNullException( "third" );

			// The string passed to the exception matches the parameter's spelling, so the reported
			// name points at the right argument.
			if( forth == null )
				throw new ArgumentNullException( "forth" );

			m_first = first;
			m_second = second;
			m_third = third;
			m_forth = forth;
		}

		public IResultEnumerator<T1, T2, T3, T4> GetResults()
		{
			// The argument order must match the enumerator's type parameters T1 to T4, one
			// sequence per position.
			return new ResultEnumeratorAdapter<T1, T2, T3, T4>(
				m_first,
				m_second,
				m_third,
				m_forth
			);
		}
	}

	/// <summary>
	/// Five-sequence form with the same checks, fields and enumerator hand-off as the smaller
	/// forms.
	/// </summary>
	public class ResultSetAdapter<T1, T2, T3, T4, T5>
		: IResultSet<T1, T2, T3, T4, T5>
	{
		private readonly IEnumerable<T1> m_first;
		private readonly IEnumerable<T2> m_second;
		private readonly IEnumerable<T3> m_third;
		private readonly IEnumerable<T4> m_forth;
		private readonly IEnumerable<T5> m_fifth;

		public ResultSetAdapter(
			IEnumerable<T1> first,
			IEnumerable<T2> second,
			IEnumerable<T3> third,
			IEnumerable<T4> forth,
			IEnumerable<T5> fifth
		)
		{
			if( first == null )
				throw new ArgumentNullException( "first" );

			if( second == null )
				throw new ArgumentNullException( "second" );

			if( third == null )
				throw new ArgumentNullException( "third" );

			if( forth == null )
				throw new ArgumentNullException( "forth" );

			// The fifth sequence is checked last, so it is reported only when the first four are
			// all non-null.
			if( fifth == null )
				throw new ArgumentNullException( "fifth" );

			m_first = first;
			m_second = second;
			m_third = third;
			m_forth = forth;
			m_fifth = fifth;
		}

		public IResultEnumerator<T1, T2, T3, T4, T5> GetResults()
		{
			// All five stored references go to the new enumerator, and none is read here.
			return new ResultEnumeratorAdapter<T1, T2, T3, T4, T5>(
				m_first,
				m_second,
				m_third,
				m_forth,
				m_fifth
			);
		}
	}

	/// <summary>
	/// Six-sequence form following the same pattern.
	/// </summary>
	public class ResultSetAdapter<T1, T2, T3, T4, T5, T6>
		: IResultSet<T1, T2, T3, T4, T5, T6>
	{
		private readonly IEnumerable<T1> m_first;
		private readonly IEnumerable<T2> m_second;
		private readonly IEnumerable<T3> m_third;
		private readonly IEnumerable<T4> m_forth;
		private readonly IEnumerable<T5> m_fifth;
		private readonly IEnumerable<T6> m_sixth;

		public ResultSetAdapter(
			IEnumerable<T1> first,
			IEnumerable<T2> second,
			IEnumerable<T3> third,
			IEnumerable<T4> forth,
			IEnumerable<T5> fifth,
			IEnumerable<T6> sixth
		)
		{
			if( first == null )
				throw new ArgumentNullException( "first" );

			if( second == null )
				throw new ArgumentNullException( "second" );

			if( third == null )
				throw new ArgumentNullException( "third" );

			if( forth == null )
				throw new ArgumentNullException( "forth" );

			if( fifth == null )
				throw new ArgumentNullException( "fifth" );

			// An empty sixth sequence passes this check, just as in every other position.
			if( sixth == null )
				throw new ArgumentNullException( "sixth" );

			m_first = first;
			m_second = second;
			m_third = third;
			m_forth = forth;
			m_fifth = fifth;
			m_sixth = sixth;
		}

		public IResultEnumerator<T1, T2, T3, T4, T5, T6> GetResults()
		{
			// Every call returns a separate enumerator object, so two callers iterating at once
			// each get their own enumerator.
			return new ResultEnumeratorAdapter<T1, T2, T3, T4, T5, T6>(
				m_first,
				m_second,
				m_third,
				m_forth,
				m_fifth,
				m_sixth
			);
		}
	}

	/// <summary>
	/// Seven-sequence form following the same pattern.
	/// </summary>
	public class ResultSetAdapter<T1, T2, T3, T4, T5, T6, T7>
		: IResultSet<T1, T2, T3, T4, T5, T6, T7>
	{
		private readonly IEnumerable<T1> m_first;
		private readonly IEnumerable<T2> m_second;
		private readonly IEnumerable<T3> m_third;
		private readonly IEnumerable<T4> m_forth;
		private readonly IEnumerable<T5> m_fifth;
		private readonly IEnumerable<T6> m_sixth;
		private readonly IEnumerable<T7> m_seventh;

		public ResultSetAdapter(
			IEnumerable<T1> first,
			IEnumerable<T2> second,
			IEnumerable<T3> third,
			IEnumerable<T4> forth,
			IEnumerable<T5> fifth,
			IEnumerable<T6> sixth,
			IEnumerable<T7> seventh
		)
		{
			if( first == null )
				throw new ArgumentNullException( "first" );

			if( second == null )
				throw new ArgumentNullException( "second" );

			if( third == null )
				throw new ArgumentNullException( "third" );

			if( forth == null )
				throw new ArgumentNullException( "forth" );

			if( fifth == null )
				throw new ArgumentNullException( "fifth" );

			if( sixth == null )
				throw new ArgumentNullException( "sixth" );

			// The seventh argument is validated before any field is set, so a throw here stores
			// none of the other six.
			if( seventh == null )
				throw new ArgumentNullException( "seventh" );

			m_first = first;
			m_second = second;
			m_third = third;
			m_forth = forth;
			m_fifth = fifth;
			m_sixth = sixth;
			m_seventh = seventh;
		}

		public IResultEnumerator<T1, T2, T3, T4, T5, T6, T7> GetResults()
		{
			// Sequences are handed over in declaration order, first through seventh.
			return new ResultEnumeratorAdapter<T1, T2, T3, T4, T5, T6, T7>(
				m_first,
				m_second,
				m_third,
				m_forth,
				m_fifth,
				m_sixth,
				m_seventh
			);
		}
	}

	/// <summary>
	/// Eight-sequence form following the same pattern.
	/// </summary>
	public class ResultSetAdapter<T1, T2, T3, T4, T5, T6, T7, T8>
		: IResultSet<T1, T2, T3, T4, T5, T6, T7, T8>
	{
		private readonly IEnumerable<T1> m_first;
		private readonly IEnumerable<T2> m_second;
		private readonly IEnumerable<T3> m_third;
		private readonly IEnumerable<T4> m_forth;
		private readonly IEnumerable<T5> m_fifth;
		private readonly IEnumerable<T6> m_sixth;
		private readonly IEnumerable<T7> m_seventh;
		private readonly IEnumerable<T8> m_eighth;

		public ResultSetAdapter(
			IEnumerable<T1> first,
			IEnumerable<T2> second,
			IEnumerable<T3> third,
			IEnumerable<T4> forth,
			IEnumerable<T5> fifth,
			IEnumerable<T6> sixth,
			IEnumerable<T7> seventh,
			IEnumerable<T8> eighth
		)
		{
			if( first == null )
				throw new ArgumentNullException( "first" );

			if( second == null )
				throw new ArgumentNullException( "second" );

			if( third == null )
				throw new ArgumentNullException( "third" );

			if( forth == null )
				throw new ArgumentNullException( "forth" );

			if( fifth == null )
				throw new ArgumentNullException( "fifth" );

			if( sixth == null )
				throw new ArgumentNullException( "sixth" );

			if( seventh == null )
				throw new ArgumentNullException( "seventh" );

			// The eighth sequence is the last checked in this form, so an all-null call reports
			// "first".
			if( eighth == null )
				throw new ArgumentNullException( "eighth" );

			m_first = first;
			m_second = second;
			m_third = third;
			m_forth = forth;
			m_fifth = fifth;
			m_sixth = sixth;
			m_seventh = seventh;
			m_eighth = eighth;
		}

		public IResultEnumerator<T1, T2, T3, T4, T5, T6, T7, T8> GetResults()
		{
			// Hands over all eight stored sequences without reading them.
			return new ResultEnumeratorAdapter<T1, T2, T3, T4, T5, T6, T7, T8>(
				m_first,
				m_second,
				m_third,
				m_forth,
				m_fifth,
				m_sixth,
				m_seventh,
				m_eighth
			);
		}
	}

	/// <summary>
	/// Nine-sequence form, the largest count provided here.
	/// </summary>
	public class ResultSetAdapter<T1, T2, T3, T4, T5, T6, T7, T8, T9>
		: IResultSet<T1, T2, T3, T4, T5, T6, T7, T8, T9>
	{
		private readonly IEnumerable<T1> m_first;
		private readonly IEnumerable<T2> m_second;
		private readonly IEnumerable<T3> m_third;
		private readonly IEnumerable<T4> m_forth;
		private readonly IEnumerable<T5> m_fifth;
		private readonly IEnumerable<T6> m_sixth;
		private readonly IEnumerable<T7> m_seventh;
		private readonly IEnumerable<T8> m_eighth;
		private readonly IEnumerable<T9> m_ninth;

		public ResultSetAdapter(
			IEnumerable<T1> first,
			IEnumerable<T2> second,
			IEnumerable<T3> third,
			IEnumerable<T4> forth,
			IEnumerable<T5> fifth,
			IEnumerable<T6> sixth,
			IEnumerable<T7> seventh,
			IEnumerable<T8> eighth,
			IEnumerable<T9> ninth
		)
		{
			if( first == null )
				throw new ArgumentNullException( "first" );

			if( second == null )
				throw new ArgumentNullException( "second" );

			if( third == null )
				throw new ArgumentNullException( "third" );

			if( forth == null )
				throw new ArgumentNullException( "forth" );

			if( fifth == null )
				throw new ArgumentNullException( "fifth" );

			if( sixth == null )
				throw new ArgumentNullException( "sixth" );

			if( seventh == null )
				throw new ArgumentNullException( "seventh" );

			if( eighth == null )
				throw new ArgumentNullException( "eighth" );

			// The ninth sequence is checked last. If every argument is null, the exception still
			// names "first".
			if( ninth == null )
				throw new ArgumentNullException( "ninth" );

			m_first = first;
			m_second = second;
			m_third = third;
			m_forth = forth;
			m_fifth = fifth;
			m_sixth = sixth;
			m_seventh = seventh;
			m_eighth = eighth;
			m_ninth = ninth;
		}

		/// <summary>
		/// Each call builds a new nine-way enumerator over the stored sequences.
		/// </summary>
		public IResultEnumerator<T1, T2, T3, T4, T5, T6, T7, T8, T9> GetResults()
		{
			return new ResultEnumeratorAdapter<T1, T2, T3, T4, T5, T6, T7, T8, T9>(
				m_first,
				m_second,
				m_third,
				m_forth,
				m_fifth,
				m_sixth,
				m_seventh,
				m_eighth,
				m_ninth
			);
		}
	}
}
