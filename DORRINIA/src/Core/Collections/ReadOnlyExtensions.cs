using System.Collections.Generic;

namespace DORRINIA.Core.Collections {
	/// <summary>
	/// Provides a set of <c>static</c> (<c>Shared</c> in Visual Basic) methods
	/// for casting the elements of an enumerable collection to an enumerable
	/// read-only collection.
	/// </summary>
	public static class ReadOnlyExtensions {
		/// <summary>
		/// Adapts a <see cref="ISet{T}"/> into an <see cref="IReadOnlySet{T}"/>.
		/// </summary>
		/// <typeparam name="T">The type that identifies the data type of elements
		/// from <paramref name="set"/>.</typeparam>
		/// <param name="set">The set to adapt.</param>
		/// <returns>An enumerable whose elements are of type <typeparamref name="T"/> that
		/// is a read-only view of the original <paramref name="set"/>.</returns>
		public static IReadOnlySet<T> AsReadOnlySet<T>(this ISet<T> set) {
			// The adaptor wraps the set rather than copying it, so later changes to the set remain
			// visible through the view.
			return new ReadOnlySetAdaptor<T>(set);
		}

		/// <summary>
		/// Adapts a <see cref="IList{T}"/> into an <see cref="IReadOnlyList{T}"/>.
		/// </summary>
		/// <typeparam name="T">The type that identifies the data type of elements
		/// from <paramref name="list"/>.</typeparam>
		/// <param name="list">The list to adapt.</param>
		/// <returns>An enumerable whose elements are of type <typeparamref name="T"/> that
		/// is a read-only view of the original <paramref name="list"/>.</returns>
		public static IReadOnlyList<T> AsReadOnlyList<T>(this IList<T> list) {
			// An IList only fits the ReadOnlyList constructor that takes a sequence, which copies it.
			return new ReadOnlyList<T>(list);
		}

		/// <summary>
		/// Adapts a <see cref="IList{T}"/> into an <see cref="IReadOnlyList{T}"/>.
		/// </summary>
		/// <typeparam name="T">The type that identifies the data type of elements
		/// from <paramref name="items"/>.</typeparam>
		/// <param name="items">The items to adapt.</param>
		/// <returns>An enumerable whose elements are of type <typeparamref name="T"/> that
		/// is a read-only view of the original <paramref name="items"/>.</returns>
		public static IReadOnlyList<T> AsReadOnlyList<T>(this T[] items) {
			// Arrays go to the params constructor, which wraps the array rather than copying it.
			return new ReadOnlyList<T>(items);
		}
	}
}
