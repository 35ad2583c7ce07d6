using System.Collections.Generic;

namespace DORRINIA.Core.Collections
{
	/// <summary>
	/// Represents a read-only collection of elements that can be accessed by index.
	/// </summary>
	/// <typeparam name="T">The type of elements in the list. This type parameter is covariant. That is, you can use either the type you specified or any type that is less derived. For more information about covariance and contravariance, see <see href="https://msdn.microsoft.com/en-us/library/dd799517.aspx">Covariance and Contravariance</see> in Generics (C#), <see href="https://msdn.microsoft.com/en-us/library/dd799478.aspx">Covariance and Contravariance</see> in Generics (Visual Basic), or <see href="https://msdn.microsoft.com/en-us/library/ee207193.aspx">Variance in Generic Interfaces (C#)</see>.</typeparam>
	public interface IReadOnlyList< T > :
		IEnumerable< T >
	{
		/// <summary>
		/// Gets the element at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the element to get.</param>
		/// <returns>The element at the specified index.</returns>
		T this[ int index ] { get; }

		/// <summary>
		/// Gets the number of elements contained in the read-only list.
		/// </summary>
		int Count { get; }

		/// <summary>
		/// Copies the elements of this list to a new, one dimensional <see cref="System.Array"/>.
		/// </summary>
		/// <returns>An one dimensional <see cref="System.Array"/> containing copies of the elements of this list.</returns>
		T[] ToArray();

		/// <summary>
		/// Attempts to get the element at the specified index.
		/// </summary>
		/// <param name="index">The index of the element to get.</param>
		/// <param name="value">When this method returns, contains the element at the specified index if the index is valid; otherwise, the default value for type <typeparamref name="T"/>.</param>
		/// <returns><see langword="true"/> if <paramref name="index"/> is a valid index in the list; otherwise, <see langword="false"/>.</returns>
		bool TryGetValue( int index, out T value );
	}
}
