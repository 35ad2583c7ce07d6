/*
 * Extends IDatabase with reader queries over a SqlTextCommand that add sorting, paging through
 * PagingInfo, or load-more paging by page size. It also exposes an IQueryFormatter.
 */
using System.Collections.Generic;
using System.Data;

namespace DORRINIA.LP.LayeredArch.Data {
	public interface IExtendedDatabase : IDatabase {
		IDataReader ExecuteReaderQuery( SqlTextCommand command, IEnumerable<SortingInfo> sortingInfo );
		IDataReader ExecuteReaderQuery( SqlTextCommand command, IEnumerable<LoadMoreSortingInfo> sortingInfo );
		IDataReader ExecutePagedReaderQuery( SqlTextCommand command, PagingInfo pagingInfo, IEnumerable<SortingInfo> sortInfo );
		IDataReader ExecuteLoadMorePagingReaderQuery( SqlTextCommand command, int pageSize, IEnumerable<LoadMoreSortingInfo> sortingInfo );
		IQueryFormatter QueryFormatter { get; }
	}
}
