using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DORRINIA.LP.LayeredArch {

	/// <summary>
	/// A simple immutable implementation of <see cref="IPagedResult&lt;T>"/> and <see cref="IPagedResult"/>.
	/// </summary>
	/// <typeparam name="T">The type of object to return.</typeparam>
	public class PagedResult<T> : IPagedResult<T> {
		/// <summary>
		/// Depending on the constructor this is either a materialized array or the caller's
		/// enumerable exactly as supplied.
		/// </summary>
		private readonly IEnumerable<T> m_objects;
		private readonly long m_objectCount;
		private readonly long m_totalCount;
		private readonly int m_pageNumber;
		private readonly int m_pageSize;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="totalCount">The total number of results found without paging restrictions.</param>
		/// <param name="pageNumber">The page number of the objects. First page is 1.</param>
		/// <param name="pageSize">The max size of the page.</param>
		/// <param name="objects">The objects that form the paged result.</param>
		/// <exception cref="ArgumentNullException"><c>objects</c> is null.</exception>
		public PagedResult(
			long totalCount,
			int pageNumber,
			int pageSize,
			IEnumerable<T> objects
		) {
			if( objects == null ) {
				throw new ArgumentNullException( "objects" );
			}

			m_totalCount = totalCount;
			m_pageNumber = pageNumber;
			m_pageSize = pageSize;

			// resolve the requested enumerable at most once
			var resolvedEnumerable = objects.ToArray();
			m_objectCount = resolvedEnumerable.Length;
			m_objects = resolvedEnumerable;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="totalCount">The total number of results found without paging restrictions.</param>
		/// <param name="pageNumber">The page number of the objects. First page is 1.</param>
		/// <param name="pageSize">The max size of the page.</param>
		/// <param name="objectCount">The actual number of objects stored in the collection.</param>
		/// <param name="objects">The objects that form the paged result.</param>
		/// <exception cref="ArgumentNullException"><c>objects</c> is null.</exception>
		public PagedResult(
			long totalCount,
			int pageNumber,
			int pageSize,
			long objectCount,
			IEnumerable<T> objects
		) {
			// Unlike the first constructor, this one keeps objects unmaterialized and trusts
			// objectCount; nothing checks that the two agree.
			if( objects == null ) {
				throw new ArgumentNullException( "objects" );
			}

			m_totalCount = totalCount;
			m_pageNumber = pageNumber;
			m_pageSize = pageSize;

			// Taken on trust from the caller, so a query that is already counted need not be
			// enumerated here.
			m_objectCount = objectCount;
			m_objects = objects;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="totalCount">The total number of results found without paging restrictions.</param>
		/// <param name="pageNumber">The page number of the objects. First page is 1.</param>
		/// <param name="pageSize">The max size of the page.</param>
		/// <param name="objectCount">The actual number of objects stored in the collection.</param>
		/// <param name="objects">The objects that form the paged result.</param>
		/// <exception cref="ArgumentNullException"><c>objects</c> is null.</exception>
		public PagedResult(
			long totalCount,
			int pageNumber,
			int pageSize,
			long objectCount,
			IEnumerable objects
		) : this(
			totalCount: totalCount,
			pageNumber: pageNumber,
			pageSize: pageSize,
			objectCount: objectCount,
			objects: objects.Cast<T>()
		) { }

		/// <summary>
		/// The objects stored in the collection.
		/// </summary>
		public IEnumerable<T> Objects { get { return m_objects; } }

		/// <summary>
		/// The objects stored in the collection.
		/// </summary>
		public IEnumerable ObjectCollection { get { return m_objects; } }

		/// <summary>
		/// The actual number of objects stored in the collection.
		/// </summary>
		public long ObjectCount { get { return m_objectCount; } }

		/// <summary>
		/// The total number of objects.
		/// </summary>
		/// <remarks>
		/// This is not the same as the ObjectCount. This is the total
		/// number of objects available without any paging restrictions.
		/// </remarks>
		public long TotalCount { get { return m_totalCount; } }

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
	}
}
