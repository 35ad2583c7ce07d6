using System.Collections.Generic;

namespace DORRINIA.Core.Collections
{
	/// <summary>
	/// Represents a read-only collection that contains no duplicate elements.
	/// </summary>
	/// <typeparam name="T">The type of elements in the set. This type parameter is covariant. That is, you can use either the type you specified or any type that is less derived. For more information about covariance and contravariance, see <see href="https://msdn.microsoft.com/en-us/library/dd799517.aspx">Covariance and Contravariance</see> in Generics (C#), <see href="https://msdn.microsoft.com/en-us/library/dd799478.aspx">Covariance and Contravariance</see> in Generics (Visual Basic), or <see href="https://msdn.microsoft.com/en-us/library/ee207194.aspx">Variance in Generic Interfaces (C#)</see>.</typeparam>
	public interface IReadOnlySet< T >
		: IEnumerable< T >
	{
		/// <summary>
		/// Gets the number of elements in the read-only set.
		/// </summary>
		int Count { get; }

		/// <summary>
		/// Determines whether the read-only set contains a specific value.
		/// </summary>
		/// <param name="item">The object to locate in the read-only set.</param>
		/// <returns><see langword="true"/> if item is found in the read-only set; otherwise, false.</returns>
		bool Contains( T item );

		/// <summary>
		/// Copies the elements of the read-only set to an <see cref="System.Array"/>, starting at a particular <see cref="System.Array"/> index.
		/// </summary>
		/// <param name="array">The one-dimensional <see cref="System.Array"/> that is the destination of the elements copied from the read-only set. The <see cref="System.Array"/> must have zero-based indexing.</param>
		/// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
		void CopyTo( T[] array, int arrayIndex );

		/// <summary>
		/// Determines whether the read-only set is a proper subset of the specified collection.
		/// </summary>
		/// <param name="other">The collection to compare to the read-only set.</param>
		/// <returns><see langword="true"/> if the read-only set is a proper subset of <paramref name="other"/>; otherwise, <see langword="false"/>.</returns>
		bool IsProperSubsetOf( IEnumerable< T > other );
		
		/// <summary>
		/// Determines whether the read-only set is a proper superset of the specified collection.
		/// </summary>
		/// <param name="other">The collection to compare to the current read-only set.</param>
		/// <returns><see langword="true"/> if the read-only set is a proper superset of <paramref name="other"/>; otherwise, <see langword="false"/>.</returns>
		bool IsProperSupersetOf( IEnumerable< T > other );
		
		/// <summary>
		/// Determines whether a read-only set is a subset of a specified collection.
		/// </summary>
		/// <param name="other">The collection to compare to the current read-only set.</param>
		/// <returns><see langword="true"/> if the read-only set is a subset of <paramref name="other"/>; otherwise, <see langword="false"/>.</returns>
		bool IsSubsetOf( IEnumerable< T > other );
		
		/// <summary>
		/// Determines whether a read-only set is a superset of a specified collection.
		/// </summary>
		/// <param name="other">The collection to compare to the current read-only set.</param>
		/// <returns><see langword="true"/> if the read-only set is a superset of <paramref name="other"/>; otherwise, <see langword="false"/>.</returns>
		bool IsSupersetOf( IEnumerable< T > other );

		/// <summary>
		/// Determines whether the read-only set overlaps with the specified collection.
		/// </summary>
		/// <param name="other">The collection to compare to the current read-only set.</param>
		/// <returns><see langword="true"/> if the read-only set and <paramref name="other"/> share at least one common element; otherwise, <see langword="false"/>.</returns>
		bool Overlaps( IEnumerable< T > other );
		
		/// <summary>
		/// Determines whether the read-only set and the specified collection contain the same elements.
		/// </summary>
		/// <param name="other">The collection to compare to the current read-only set.</param>
		/// <returns><see langword="true"/> if the read-only set is equal to <paramref name="other"/>; otherwise, <see langword="false"/>.</returns>
		bool SetEquals( IEnumerable< T > other );
	}
}
