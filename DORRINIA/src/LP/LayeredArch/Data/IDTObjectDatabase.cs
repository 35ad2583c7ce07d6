/*
 * Declares a database contract that turns result rows into typed objects, on top of the raw
 * reader, scalar and non-query calls inherited from IDatabase. Most read operations come in two
 * overloads: one takes a Converter delegate from IDataRecord to TObject, and the other takes an
 * IConverterFactory for the same mapping. Single-object reads, sequences, sorted queries, paged
 * queries and multi-result-set reads all follow this pattern. QueryFormatter is exposed for
 * building ORDER BY clauses.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace DORRINIA.LP.LayeredArch.Data {
	public interface IDTObjectDatabase : IDatabase {
		/// <summary>
		/// Reads one object produced by cmd through the converter, with defaultValue as the
		/// caller-supplied fallback result.
		/// </summary>
		TObject ReadObject<TObject>( SqlCommandBase cmd, System.Converter<System.Data.IDataRecord,TObject> converter, TObject defaultValue );
		TObject ReadObject<TObject>( SqlCommandBase cmd, IConverterFactory<System.Data.IDataRecord,TObject> factory, TObject defaultValue );
		/// <summary>
		/// The bool return lets a caller tell "no value produced" apart from a produced value that
		/// happens to equal a default, which ReadObject's defaultValue cannot show.
		/// </summary>
		bool TryReadObject<TObject>( SqlCommandBase cmd, System.Converter<System.Data.IDataRecord,TObject> converter, out TObject value );
		bool TryReadObject<TObject>( SqlCommandBase cmd, IConverterFactory<System.Data.IDataRecord,TObject> factory, out TObject value );
		/// <summary>
		/// Returns a sequence of converted objects for the records of cmd, with one converter call
		/// per IDataRecord.
		/// </summary>
		System.Collections.Generic.IEnumerable<TObject> GetObjectReader<TObject>( SqlCommandBase cmd, System.Converter<System.Data.IDataRecord,TObject> converter );
		System.Collections.Generic.IEnumerable<TObject> GetObjectReader<TObject>( SqlCommandBase cmd, IConverterFactory<System.Data.IDataRecord,TObject> factory );
		/// <summary>
		/// Unlike the overloads above, these accept only a SqlTextCommand. The SortingInfo sequence
		/// is the same type that IQueryFormatter.AppendOrderByClause takes to build an ORDER BY
		/// clause.
		/// </summary>
		IEnumerable<TObject> GetObjectReader<TObject>( SqlTextCommand cmd, IEnumerable<SortingInfo> sortingInfo, System.Converter<System.Data.IDataRecord,TObject> converter );
		IEnumerable<TObject> GetObjectReader<TObject>( SqlTextCommand cmd, IEnumerable<SortingInfo> sortingInfo, IConverterFactory<System.Data.IDataRecord,TObject> factory );
		/// <summary>
		/// Same as the SortingInfo forms, but takes LoadMoreSortingInfo, the sorting type that
		/// GetLoadMorePagingObjectReader also uses.
		/// </summary>
		IEnumerable<TObject> GetObjectReader<TObject>( SqlTextCommand cmd, IEnumerable<LoadMoreSortingInfo> sortingInfo, System.Converter<System.Data.IDataRecord,TObject> converter );
		IEnumerable<TObject> GetObjectReader<TObject>( SqlTextCommand cmd, IEnumerable<LoadMoreSortingInfo> sortingInfo, IConverterFactory<System.Data.IDataRecord,TObject> factory );
		/// <summary>
		/// Takes a PagingInfo along with sorting and returns an IPagedResult instead of a plain
		/// sequence. Its command, paging and sorting arguments match
		/// IExtendedDatabase.ExecutePagedReaderQuery.
		/// </summary>
		IPagedResult<TObject> GetPagedObjectResult<TObject>( SqlTextCommand cmd, PagingInfo pagingInfo, IEnumerable<SortingInfo> sortingInfo, System.Converter<System.Data.IDataRecord,TObject> converter );
		IPagedResult<TObject> GetPagedObjectResult<TObject>( SqlTextCommand cmd, PagingInfo pagingInfo, IEnumerable<SortingInfo> sortingInfo, IConverterFactory<System.Data.IDataRecord,TObject> factory );
		/// <summary>
		/// Takes an int pageSize instead of a PagingInfo, and returns a plain IEnumerable rather
		/// than an IPagedResult. Its arguments match
		/// IExtendedDatabase.ExecuteLoadMorePagingReaderQuery.
		/// </summary>
		IEnumerable<TObject> GetLoadMorePagingObjectReader<TObject>( SqlTextCommand command, int pageSize, IEnumerable<LoadMoreSortingInfo> sortingInfo, Converter<IDataRecord, TObject> converter );
		IEnumerable<TObject> GetLoadMorePagingObjectReader<TObject>( SqlTextCommand command, int pageSize, IEnumerable<LoadMoreSortingInfo> sortingInfo, IConverterFactory<IDataRecord, TObject> factory );

		/// <summary>
		/// Reads a command that yields consecutive result sets: converterFactory1 maps rows of the
		/// first set to T1, and converterFactory2 maps rows of the second set to T2. Only factory
		/// overloads exist here, with no Converter delegate forms. The returned IResultSet gives an
		/// IResultEnumerator whose NextResult moves to the next set.
		/// </summary>
		IResultSet<T1,T2> GetResultSet<T1,T2>(
			SqlCommandBase cmd,
			IConverterFactory<System.Data.IDataRecord, T1> converterFactory1,
			IConverterFactory<System.Data.IDataRecord, T2> converterFactory2
		);

		/// <summary>
		/// Each added type parameter adds one factory, in the same position as its result set, and
		/// one more link in the IResultEnumerator chain.
		/// </summary>
		IResultSet<T1,T2,T3> GetResultSet<T1,T2,T3>(
			SqlCommandBase cmd,
			IConverterFactory<System.Data.IDataRecord, T1> converterFactory1,
			IConverterFactory<System.Data.IDataRecord, T2> converterFactory2,
			IConverterFactory<System.Data.IDataRecord, T3> converterFactory3
		);

		IResultSet<T1,T2,T3,T4> GetResultSet<T1,T2,T3,T4>(
			SqlCommandBase cmd,
			IConverterFactory<System.Data.IDataRecord, T1> converterFactory1,
			IConverterFactory<System.Data.IDataRecord, T2> converterFactory2,
			IConverterFactory<System.Data.IDataRecord, T3> converterFactory3,
			IConverterFactory<System.Data.IDataRecord, T4> converterFactory4
		);

		IResultSet<T1,T2,T3,T4,T5> GetResultSet<T1,T2,T3,T4,T5>(
			SqlCommandBase cmd,
			IConverterFactory<System.Data.IDataRecord, T1> converterFactory1,
			IConverterFactory<System.Data.IDataRecord, T2> converterFactory2,
			IConverterFactory<System.Data.IDataRecord, T3> converterFactory3,
			IConverterFactory<System.Data.IDataRecord, T4> converterFactory4,
			IConverterFactory<System.Data.IDataRecord, T5> converterFactory5
		);

		/// <summary>
		/// For example, in this six-set form, converterFactory4 maps the fourth result set to T4,
		/// which the caller reaches by following NextResult three times from the T1 enumerator.
		/// </summary>
		IResultSet<T1,T2,T3,T4,T5,T6> GetResultSet<T1,T2,T3,T4,T5,T6>(
			SqlCommandBase cmd,
			IConverterFactory<System.Data.IDataRecord, T1> converterFactory1,
			IConverterFactory<System.Data.IDataRecord, T2> converterFactory2,
			IConverterFactory<System.Data.IDataRecord, T3> converterFactory3,
			IConverterFactory<System.Data.IDataRecord, T4> converterFactory4,
			IConverterFactory<System.Data.IDataRecord, T5> converterFactory5,
			IConverterFactory<System.Data.IDataRecord, T6> converterFactory6
		);

		IResultSet<T1,T2,T3,T4,T5,T6,T7> GetResultSet<T1,T2,T3,T4,T5,T6,T7>(
			SqlCommandBase cmd,
			IConverterFactory<System.Data.IDataRecord, T1> converterFactory1,
			IConverterFactory<System.Data.IDataRecord, T2> converterFactory2,
			IConverterFactory<System.Data.IDataRecord, T3> converterFactory3,
			IConverterFactory<System.Data.IDataRecord, T4> converterFactory4,
			IConverterFactory<System.Data.IDataRecord, T5> converterFactory5,
			IConverterFactory<System.Data.IDataRecord, T6> converterFactory6,
			IConverterFactory<System.Data.IDataRecord, T7> converterFactory7
		);

		IResultSet<T1,T2,T3,T4,T5,T6,T7,T8> GetResultSet<T1,T2,T3,T4,T5,T6,T7,T8>(
			SqlCommandBase cmd,
			IConverterFactory<System.Data.IDataRecord, T1> converterFactory1,
			IConverterFactory<System.Data.IDataRecord, T2> converterFactory2,
			IConverterFactory<System.Data.IDataRecord, T3> converterFactory3,
			IConverterFactory<System.Data.IDataRecord, T4> converterFactory4,
			IConverterFactory<System.Data.IDataRecord, T5> converterFactory5,
			IConverterFactory<System.Data.IDataRecord, T6> converterFactory6,
			IConverterFactory<System.Data.IDataRecord, T7> converterFactory7,
			IConverterFactory<System.Data.IDataRecord, T8> converterFactory8
		);

		IResultSet<T1,T2,T3,T4,T5,T6,T7,T8,T9> GetResultSet<T1,T2,T3,T4,T5,T6,T7,T8,T9>(
			SqlCommandBase cmd,
			IConverterFactory<System.Data.IDataRecord, T1> converterFactory1,
			IConverterFactory<System.Data.IDataRecord, T2> converterFactory2,
			IConverterFactory<System.Data.IDataRecord, T3> converterFactory3,
			IConverterFactory<System.Data.IDataRecord, T4> converterFactory4,
			IConverterFactory<System.Data.IDataRecord, T5> converterFactory5,
			IConverterFactory<System.Data.IDataRecord, T6> converterFactory6,
			IConverterFactory<System.Data.IDataRecord, T7> converterFactory7,
			IConverterFactory<System.Data.IDataRecord, T8> converterFactory8,
			IConverterFactory<System.Data.IDataRecord, T9> converterFactory9
		);

		/// <summary>
		/// Ten-set form, the largest arity declared. Its GetResults returns the ten-parameter
		/// IResultEnumerator, and its NextResult chain ends at IResultEnumerator&lt;T10&gt;.
		/// </summary>
		IResultSet<T1,T2,T3,T4,T5,T6,T7,T8,T9,T10> GetResultSet<T1,T2,T3,T4,T5,T6,T7,T8,T9,T10>(
			SqlCommandBase cmd,
			IConverterFactory<System.Data.IDataRecord, T1> converterFactory1,
			IConverterFactory<System.Data.IDataRecord, T2> converterFactory2,
			IConverterFactory<System.Data.IDataRecord, T3> converterFactory3,
			IConverterFactory<System.Data.IDataRecord, T4> converterFactory4,
			IConverterFactory<System.Data.IDataRecord, T5> converterFactory5,
			IConverterFactory<System.Data.IDataRecord, T6> converterFactory6,
			IConverterFactory<System.Data.IDataRecord, T7> converterFactory7,
			IConverterFactory<System.Data.IDataRecord, T8> converterFactory8,
			IConverterFactory<System.Data.IDataRecord, T9> converterFactory9,
			IConverterFactory<System.Data.IDataRecord, T10> converterFactory10
		);
		
		/// <summary>
		/// The same member appears on IExtendedDatabase; it appends ORDER BY clauses from
		/// SortingInfo to a SqlCommandBuilder or a StringBuilder.
		/// </summary>
		IQueryFormatter QueryFormatter { get; }
	}
}
