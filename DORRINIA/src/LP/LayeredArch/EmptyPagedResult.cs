using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DORRINIA.LP.LayeredArch {
	/// <summary>
	/// An immutable implementation of <see cref="IPagedResult&lt;T>"/> and
	/// <see cref="IPagedResult"/> that always return an empty collection.
	/// </summary>
	/// <typeparam name="T">The type of object to return.</typeparam>
	public class EmptyPagedResult<T> : IPagedResult<T> {
		/// <summary>
		/// Only paging values are stored; the counts are fixed at zero, so TotalCount is 0 even for
		/// a page past the end.
		/// </summary>
		private readonly int m_pageNumber;
		private readonly int m_pageSize;

		/// <summary>
		/// Constructor.
		/// </summary>
		public EmptyPagedResult( PagingInfo pagingInfo ) {
			// pagingInfo is dereferenced directly, so a null argument throws
			// NullReferenceException rather than ArgumentNullException.
			m_pageNumber = pagingInfo.PageNumber;
			m_pageSize = pagingInfo.PageSize;
		}

		/// <summary>
		/// The actual number of objects stored in the collection.
		/// </summary>
		public long ObjectCount { get { return 0; } }

		/// <summary>
		/// The objects stored in the collection.
		/// </summary>
		public IEnumerable<T> Objects { get { return Enumerable.Empty<T>(); } }

		/// <summary>
		/// The total number of objects.
		/// </summary>
		/// <remarks>
		/// This is not the same as the ObjectCount. This is the total
		/// number of objects availble without any paging restrictions.
		/// </remarks>
		public long TotalCount { get { return 0; } }

		/// <summary>
		/// The page number.
		/// </summary>
		/// <remarks>
		/// The first page is 1.
		/// </remarks>
		public int PageNumber { get { return m_pageNumber; } }

		/// <summary>
		/// The page size.
		/// </summary>
		/// <remarks>
		/// This may be different from the number of items returned.
		/// </remarks>
		public int PageSize { get { return m_pageSize; } }

		/// <summary>
		/// The objects stored in the collection.
		/// </summary>
		public IEnumerable ObjectCollection { get { return Enumerable.Empty<T>(); } }
	}
}
