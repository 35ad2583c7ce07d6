/*
 * Immutable, serializable holders that group two to ten values of possibly different types into
 * one object, so a single result can carry several pieces of data. Each class stores its values in
 * readonly fields set once by the constructor, in argument order, and exposes them through
 * get-only properties named by position. The classes differ only in how many values they hold;
 * nothing is checked, so null values are stored as given.
 */
using System;

namespace DORRINIA.LP.LayeredArch.Data {
	/// <summary>
	/// Holds two values; the [Serializable] attribute makes the runtime serializer write the
	/// private fields, so an instance only serializes when its T1 and T2 values are serializable
	/// too.
	/// </summary>
	[Serializable]
	public class CompositeDTO<T1,T2> {
		/// <summary>
		/// Readonly fields are set only in the constructor, so an instance never changes after
		/// creation, though a mutable object stored in one can still change internally.
		/// </summary>
		private readonly T1 m_first;
		private readonly T2 m_second;

		/// <summary>
		/// Stores the arguments as given, with no null checks; for example new CompositeDTO&lt;int,
		/// string&gt;( 3, null ) yields First 3 and Second null.
		/// </summary>
		public CompositeDTO( T1 first, T2 second ) {
			m_first = first;
			m_second = second;
		}

		public T1 First { get { return m_first; } }
		public T2 Second { get { return m_second; } }
	}

	/// <summary>
	/// Same pattern with three values; positions map one to one, so the third constructor argument
	/// is returned by Third.
	/// </summary>
	[Serializable]
	public class CompositeDTO<T1, T2, T3> {
		private readonly T1 m_first;
		private readonly T2 m_second;
		private readonly T3 m_third;

		public CompositeDTO( T1 first, T2 second, T3 third ) {
			m_first = first;
			m_second = second;
			m_third = third;
		}

		public T1 First { get { return m_first; } }
		public T2 Second { get { return m_second; } }
		public T3 Third { get { return m_third; } }
	}

	/// <summary>
	/// Four values; the fourth is exposed as Forth, and callers must use that spelling.
	/// </summary>
	[Serializable]
	public class CompositeDTO<T1, T2, T3, T4> {
		private readonly T1 m_first;
		private readonly T2 m_second;
		private readonly T3 m_third;
		private readonly T4 m_forth;

		/// <summary>
		/// Arguments land in fields in the order given, so swapping two of the same type, such as
		/// two strings, compiles but returns them through the wrong properties.
		/// </summary>
		public CompositeDTO( T1 first, T2 second, T3 third, T4 forth ) {
			m_first = first;
			m_second = second;
			m_third = third;
			m_forth = forth;
		}

		public T1 First { get { return m_first; } }
		public T2 Second { get { return m_second; } }
		public T3 Third { get { return m_third; } }
		public T4 Forth { get { return m_forth; } }
	}

	/// <summary>
	/// Five values, same rules: no validation, readonly storage, positional getters.
	/// </summary>
	[Serializable]
	public class CompositeDTO<T1, T2, T3, T4, T5> {
		private readonly T1 m_first;
		private readonly T2 m_second;
		private readonly T3 m_third;
		private readonly T4 m_forth;
		private readonly T5 m_fifth;

		public CompositeDTO( T1 first, T2 second, T3 third, T4 forth, T5 fifth ) {
			m_first = first;
			m_second = second;
			m_third = third;
			m_forth = forth;
			m_fifth = fifth;
		}

		public T1 First { get { return m_first; } }
		public T2 Second { get { return m_second; } }
		public T3 Third { get { return m_third; } }
		public T4 Forth { get { return m_forth; } }
		public T5 Fifth { get { return m_fifth; } }
	}

	/// <summary>
	/// Six values; each parameter's position decides which property returns it.
	/// </summary>
	[Serializable]
	public class CompositeDTO<T1, T2, T3, T4, T5, T6> {
		private readonly T1 m_first;
		private readonly T2 m_second;
		private readonly T3 m_third;
		private readonly T4 m_forth;
		private readonly T5 m_fifth;
		private readonly T6 m_sixth;

		public CompositeDTO(
			T1 first,
			T2 second,
			T3 third,
			T4 forth,
			T5 fifth,
			T6 sixth
		) {
			m_first = first;
			m_second = second;
			m_third = third;
			m_forth = forth;
			m_fifth = fifth;
			m_sixth = sixth;
		}

		public T1 First { get { return m_first; } }
		public T2 Second { get { return m_second; } }
		public T3 Third { get { return m_third; } }
		public T4 Forth { get { return m_forth; } }
		public T5 Fifth { get { return m_fifth; } }
		public T6 Sixth { get { return m_sixth; } }
	}

	/// <summary>
	/// Seven values; Seventh returns the last constructor argument.
	/// </summary>
	[Serializable]
	public class CompositeDTO<T1, T2, T3, T4, T5, T6, T7> {
		private readonly T1 m_first;
		private readonly T2 m_second;
		private readonly T3 m_third;
		private readonly T4 m_forth;
		private readonly T5 m_fifth;
		private readonly T6 m_sixth;
		private readonly T7 m_seventh;

		public CompositeDTO(
			T1 first,
			T2 second,
			T3 third,
			T4 forth,
			T5 fifth,
			T6 sixth,
			T7 seventh
		) {
			m_first = first;
			m_second = second;
			m_third = third;
			m_forth = forth;
			m_fifth = fifth;
			m_sixth = sixth;
			m_seventh = seventh;
		}

		public T1 First { get { return m_first; } }
		public T2 Second { get { return m_second; } }
		public T3 Third { get { return m_third; } }
		public T4 Forth { get { return m_forth; } }
		public T5 Fifth { get { return m_fifth; } }
		public T6 Sixth { get { return m_sixth; } }
		public T7 Seventh { get { return m_seventh; } }
	}

	/// <summary>
	/// Eight values; like the rest, it has no Equals override, so two instances with equal contents
	/// are still different objects to Equals.
	/// </summary>
	[Serializable]
	public class CompositeDTO<T1, T2, T3, T4, T5, T6, T7, T8> {
		private readonly T1 m_first;
		private readonly T2 m_second;
		private readonly T3 m_third;
		private readonly T4 m_forth;
		private readonly T5 m_fifth;
		private readonly T6 m_sixth;
		private readonly T7 m_seventh;
		private readonly T8 m_eighth;

		public CompositeDTO(
			T1 first,
			T2 second,
			T3 third,
			T4 forth,
			T5 fifth,
			T6 sixth,
			T7 seventh,
			T8 eighth
		) {
			m_first = first;
			m_second = second;
			m_third = third;
			m_forth = forth;
			m_fifth = fifth;
			m_sixth = sixth;
			m_seventh = seventh;
			m_eighth = eighth;
		}

		public T1 First { get { return m_first; } }
		public T2 Second { get { return m_second; } }
		public T3 Third { get { return m_third; } }
		public T4 Forth { get { return m_forth; } }
		public T5 Fifth { get { return m_fifth; } }
		public T6 Sixth { get { return m_sixth; } }
		public T7 Seventh { get { return m_seventh; } }
		public T8 Eighth { get { return m_eighth; } }
	}

	/// <summary>
	/// Nine values, stored and returned exactly as passed.
	/// </summary>
	[Serializable]
	public class CompositeDTO<T1, T2, T3, T4, T5, T6, T7, T8, T9> {
		private readonly T1 m_first;
		private readonly T2 m_second;
		private readonly T3 m_third;
		private readonly T4 m_forth;
		private readonly T5 m_fifth;
		private readonly T6 m_sixth;
		private readonly T7 m_seventh;
		private readonly T8 m_eighth;
		private readonly T9 m_ninth;

		public CompositeDTO(
			T1 first,
			T2 second,
			T3 third,
			T4 forth,
			T5 fifth,
			T6 sixth,
			T7 seventh,
			T8 eighth,
			T9 ninth
		) {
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

		public T1 First { get { return m_first; } }
		public T2 Second { get { return m_second; } }
		public T3 Third { get { return m_third; } }
		public T4 Forth { get { return m_forth; } }
		public T5 Fifth { get { return m_fifth; } }
		public T6 Sixth { get { return m_sixth; } }
		public T7 Seventh { get { return m_seventh; } }
		public T8 Eighth { get { return m_eighth; } }
		public T9 Ninth { get { return m_ninth; } }
	}

	/// <summary>
	/// Ten values, the most any class here holds; grouping more would need another class or nesting
	/// one instance inside another as a type argument.
	/// </summary>
	[Serializable]
	public class CompositeDTO<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> {
		private readonly T1 m_first;
		private readonly T2 m_second;
		private readonly T3 m_third;
		private readonly T4 m_forth;
		private readonly T5 m_fifth;
		private readonly T6 m_sixth;
		private readonly T7 m_seventh;
		private readonly T8 m_eighth;
		private readonly T9 m_ninth;
		private readonly T10 m_tenth;

		public CompositeDTO(
			T1 first,
			T2 second,
			T3 third,
			T4 forth,
			T5 fifth,
			T6 sixth,
			T7 seventh,
			T8 eighth,
			T9 ninth,
			T10 tenth
		) {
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

		public T1 First { get { return m_first; } }
		public T2 Second { get { return m_second; } }
		public T3 Third { get { return m_third; } }
		public T4 Forth { get { return m_forth; } }
		public T5 Fifth { get { return m_fifth; } }
		public T6 Sixth { get { return m_sixth; } }
		public T7 Seventh { get { return m_seventh; } }
		public T8 Eighth { get { return m_eighth; } }
		public T9 Ninth { get { return m_ninth; } }
		/// <summary>
		/// Tenth returns the last constructor argument; like every getter here, it reads a readonly
		/// field and does no other work.
		/// </summary>
		public T10 Tenth { get { return m_tenth; } }
	}
}
