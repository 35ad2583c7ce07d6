using System;
using System.Collections.Generic;
using System.Data;

namespace DORRINIA.LP.LayeredArch.Data.Dto {

	/// <summary>
	/// An IDatabase wrapper that adds helpers to read Objects.  Users are not
	/// expected to implement this interface, instead <see cref="SqlCommandBase"/> and
	/// <see cref="SqlFileCommandBase"/> require an instance of this interface with
	/// the Execute methods.
	/// </summary>
	public class DTObjectDatabase : IDTObjectDatabase, IDatabase {

		private readonly IExtendedDatabase m_database;

		public DTObjectDatabase( IExtendedDatabase database ) {
			m_database = database;
		}

		/// <summary>
		/// Reads a single object using the provided command and converter.
		/// </summary>
		/// <typeparam name="TObject">The type of the data object to read from the database.</typeparam>
		/// <param name="cmd">The database command to execute.</param>
		/// <param name="converter">The converter to transform the data from the reader into an object.</param>
		/// <returns>The newly created object with the data in the command's ArrangedResults.</returns>
		public TObject ReadObject<TObject>( SqlCommandBase cmd, Converter<IDataRecord, TObject> converter ) {
			// The plain converter is wrapped as a factory so that every overload shares one read
			// path.
			return ReadObject( cmd, new ConverterFactoryWrapper<IDataRecord, TObject>( converter ) );
		}

		/// <summary>
		/// Reads a single object using the provided command and converter.
		/// </summary>
		/// <typeparam name="TObject">The type of the data object to read from the database.</typeparam>
		/// <param name="cmd">The database command to execute.</param>
		/// <param name="converter">The converter to transform the data from the reader into an object.</param>
		/// <param name="defaultValue">The default value to return if the command returned no data.</param>
		/// <returns>The newly created object with the data in the command's ArrangedResults.</returns>
		public TObject ReadObject<TObject>( SqlCommandBase cmd, Converter<IDataRecord, TObject> converter, TObject defaultValue ) {
			return ReadObject( cmd, new ConverterFactoryWrapper<IDataRecord, TObject>( converter ), defaultValue );
		}

		/// <summary>
		/// Reads a single object using the provided command and converter.
		/// </summary>
		/// <typeparam name="TObject">The type of the data object to read from the database.</typeparam>
		/// <param name="cmd">The database command to execute.</param>
		/// <param name="factory">The converter factory to create the converter with which to transform the
		/// data from the reader into an object.</param>
		/// <returns>The newly created object with the data in the command's ArrangedResults.</returns>
		public TObject ReadObject<TObject>( SqlCommandBase cmd, IConverterFactory<IDataRecord, TObject> factory ) {
			// Throws DataException when the command returns no rows; use the defaultValue overload
			// to allow an empty result.
			TObject value;
			if( TryReadObject( cmd, factory, out value ) ) {
				return value;
			}
			throw new DataException( "No data returned from sql command." );
		}

		/// <summary>
		/// Reads a single object using the provided command and converter.
		/// </summary>
		/// <typeparam name="TObject">The type of the data object to read from the database.</typeparam>
		/// <param name="cmd">The database command to execute.</param>
		/// <param name="factory">The converter factory to create the converter with which to transform the
		/// data from the reader into an object.</param>
		/// <param name="defaultValue">The default value to use if the command returned no rows.</param>
		/// <returns>The newly created object with the data in the command's ArrangedResults.</returns>
		public TObject ReadObject<TObject>( SqlCommandBase cmd, IConverterFactory<IDataRecord, TObject> factory, TObject defaultValue ) {
			// An empty result gives defaultValue instead of an exception.
			TObject value;
			if( TryReadObject( cmd, factory, out value ) ) {
				return value;
			}
			return defaultValue;
		}

		/// <summary>
		/// Reads a single object using the provided command and converter.
		/// </summary>
		/// <typeparam name="TObject">The type of the data object to read from the database.</typeparam>
		/// <param name="cmd">The database command to execute.</param>
		/// <param name="converter">The converter to transform the data from the reader into an object.</param>
		/// <param name="value">The value read from the command.</param>
		/// <returns>Whether or not data was returned from the command.</returns>
		public bool TryReadObject<TObject>( SqlCommandBase cmd, Converter<IDataRecord, TObject> converter, out TObject value ) {
			return TryReadObject( cmd, new ConverterFactoryWrapper<IDataRecord, TObject>( converter ), out value );
		}

		/// <summary>
		/// Attempts to read a single object using the provided command and converter.
		/// </summary>
		/// <typeparam name="TObject">The type of the data object to read from the database.</typeparam>
		/// <param name="cmd">The database command to execute.</param>
		/// <param name="factory">The converter factory to create the converter with which to transform the
		/// data from the reader into an object.</param>
		/// <param name="ret">The value read from the command.</param>
		/// <returns>Whether or not data was returned from the command.</returns>
		public bool TryReadObject<TObject>( SqlCommandBase cmd, IConverterFactory<IDataRecord, TObject> factory, out TObject ret ) {
			// SingleResult and SingleRow let the provider stop after the first row.
			// CloseConnection closes the connection when the reader is disposed, so nothing stays
			// open after the first row is read.
			CommandBehavior commandBehavior = CommandBehavior.SingleResult | CommandBehavior.SingleRow | CommandBehavior.CloseConnection;
			using( IDataReader reader = m_database.ExecuteReader( cmd, commandBehavior ) ) {
				if( reader.Read() ) {
					// The converter is built from the open reader so it can look at the columns
					// before the first conversion.
					Converter<IDataRecord, TObject> converter = factory.Create( reader );
					ret = converter( reader );
					return true;
				}
				// When there is no row, ret is set to default(TObject) and false is returned; the
				// factory is never called.
				ret = default( TObject );
				return false;
			}
		}

		/// <summary>
		/// Returns a query result enumerator from executing the SQL as-is.
		/// </summary>
		/// <typeparam name="TObject">The type of the data object to read from the database.</typeparam>
		/// <param name="cmd">The command in which to execute.</param>
		/// <param name="converter">The convert to transform the data from the reader into an object.</param>
		/// <returns>A <see cref="IEnumerable[T]" /> to iterate over the result.</returns>
		public IEnumerable<TObject> GetObjectReader<TObject>( SqlCommandBase cmd, Converter<IDataRecord, TObject> converter ) {
			// Nothing runs here. The command runs each time the returned sequence is enumerated.
			return new SqlCommandObjectEnumerable<TObject>( this, cmd, new ConverterFactoryWrapper<IDataRecord, TObject>( converter ) );
		}

		/// <summary>
		/// Returns a query result enumerator from executing the SQL as-is.
		/// </summary>
		/// <typeparam name="TObject">The type of the data object to read from the database.</typeparam>
		/// <param name="cmd">The command in which to execute.</param>
		/// <param name="factory">The converter factory to create the converter with with which to transform the
		/// data from the reader into an object.</param>
		/// <returns>A <see cref="IEnumerable[T]" /> to iterate over the result.</returns>
		public IEnumerable<TObject> GetObjectReader<TObject>( SqlCommandBase cmd, IConverterFactory<IDataRecord, TObject> factory ) {
			return new SqlCommandObjectEnumerable<TObject>( this, cmd, factory );
		}

		/// <summary>
		/// Returns a sorted query result enumerator from executing the SQL as-is.
		/// </summary>
		/// <typeparam name="TObject">The type of the data object to read from the database.</typeparam>
		/// <param name="cmd">The command in which to execute.</param>
		/// <param name="sortingInfo">The sorting info to use to sort the results of this query.</param>
		/// <param name="converter">The convert to transform the data from the reader into an object.</param>
		/// <returns>A <see cref="IEnumerable[T]" /> to iterate over the result.</returns>
		public IEnumerable<TObject> GetObjectReader<TObject>( SqlTextCommand cmd, IEnumerable<SortingInfo> sortingInfo, Converter<IDataRecord, TObject> converter ) {
			return GetObjectReader( cmd, sortingInfo, new ConverterFactoryWrapper<IDataRecord, TObject>( converter ) );
		}

		/// <summary>
		/// Returns a sorted query result enumerator from executing the SQL as-is.
		/// </summary>
		/// <typeparam name="TObject">The type of the data object to read from the database.</typeparam>
		/// <param name="cmd">The command in which to execute.</param>
		/// <param name="sortingInfo">The sorting info to use to sort the results of this query.</param>
		/// <param name="factory">The converter factory to create the converter with with which to transform the
		/// data from the reader into an object.</param>
		/// <returns>A <see cref="IEnumerable[T]" /> to iterate over the result.</returns>
		public IEnumerable<TObject> GetObjectReader<TObject>( SqlTextCommand cmd, IEnumerable<SortingInfo> sortingInfo, IConverterFactory<IDataRecord, TObject> factory ) {
			// The query runs inside a delegate, so it runs once per enumeration and not at this
			// call.
			return new DelegatedDataReaderObjectEnumerable<TObject>(
				() => m_database.ExecuteReaderQuery( cmd, sortingInfo ),
				factory );
		}

		/// <summary>
		/// Returns a sorted query result enumerator from executing the SQL as-is.
		/// </summary>
		/// <typeparam name="TObject">The type of the data object to read from the database.</typeparam>
		/// <param name="cmd">The command in which to execute.</param>
		/// <param name="sortingInfo">The sorting info to use to sort the results of this query.</param>
		/// <param name="converter">The convert to transform the data from the reader into an object.</param>
		/// <returns>A <see cref="IEnumerable[T]" /> to iterate over the result.</returns>
		public IEnumerable<TObject> GetObjectReader<TObject>( SqlTextCommand cmd, IEnumerable<LoadMoreSortingInfo> sortingInfo, Converter<IDataRecord, TObject> converter ) {
			return GetObjectReader( cmd, sortingInfo, new ConverterFactoryWrapper<IDataRecord, TObject>( converter ) );
		}

		/// <summary>
		/// Returns a sorted query result enumerator from executing the SQL as-is.
		/// </summary>
		/// <typeparam name="TObject">The type of the data object to read from the database.</typeparam>
		/// <param name="cmd">The command in which to execute.</param>
		/// <param name="sortingInfo">The sorting info to use to sort the results of this query.</param>
		/// <param name="factory">The converter factory to create the converter with with which to transform the
		/// data from the reader into an object.</param>
		/// <returns>A <see cref="IEnumerable[T]" /> to iterate over the result.</returns>
		public IEnumerable<TObject> GetObjectReader<TObject>( SqlTextCommand cmd, IEnumerable<LoadMoreSortingInfo> sortingInfo, IConverterFactory<IDataRecord, TObject> factory ) {
			return new DelegatedDataReaderObjectEnumerable<TObject>(
				() => m_database.ExecuteReaderQuery( cmd, sortingInfo ),
				factory );
		}

		/// <summary>
		/// Returns a page query result from executing the SQL paged using the provided paging options.
		/// </summary>
		/// <param name="cmd">The command in which to execute.</param>
		/// <param name="pagingInfo">The paging info containing the page number and number of items per page.</param>
		/// <param name="sortingInfo">The sorting info to use to sort the results of this query.</param>
		/// <param name="converter">The converter to use with the data in the objectReader.</param>
		/// <typeparam name="TObject">The type of the data object to read from the database.</typeparam>
		/// <returns>
		/// A <see cref="IPagedResult[TObject]" /> containing information about the pages in the query in addition to the current page of items.
		/// </returns>
		public IPagedResult<TObject> GetPagedObjectResult<TObject>( SqlTextCommand cmd, PagingInfo pagingInfo, IEnumerable<SortingInfo> sortingInfo, Converter<IDataRecord, TObject> converter ) {
			return GetPagedObjectResult( cmd, pagingInfo, sortingInfo, new ConverterFactoryWrapper<IDataRecord, TObject>( converter ) );
		}

		/// <summary>
		/// Returns a page query result from executing the SQL paged using the provided paging options.
		/// </summary>
		/// <param name="cmd">The command in which to execute.</param>
		/// <param name="pagingInfo">The paging info containing the page number and number of items per page.</param>
		/// <param name="sortingInfo">The sorting info to use to sort the results of this query.</param>
		/// <param name="factory">The converter factory to create the converter with with which to transform the
		/// data from the reader into an object.</param>
		/// <typeparam name="TObject">The type of the data object to read from the database.</typeparam>
		/// <returns>
		/// A <see cref="IPagedResult[TObject]" /> containing information about the pages in the query in addition to the current page of items.
		/// </returns>
		public IPagedResult<TObject> GetPagedObjectResult<TObject>( SqlTextCommand cmd, PagingInfo pagingInfo, IEnumerable<SortingInfo> sortingInfo, IConverterFactory<IDataRecord, TObject> factory ) {
			long totalCount;
			// The list's starting capacity is the page size, since a page never holds more rows
			// than that.
			IList<TObject> newValues = new List<TObject>( pagingInfo.PageSize );
			// The paged query must return two result sets: first a single row holding the total
			// count, then the rows of the page.
			using( IDataReader reader = m_database.ExecutePagedReaderQuery( cmd, pagingInfo, sortingInfo ) ) {
				if( reader.Read() ) {
					// Convert.ToInt64 accepts an int or a bigint count column. For example, a
					// COUNT(*) of 42 gives totalCount = 42.
					totalCount = Convert.ToInt64( reader[0] );
				} else {
					// A first result set with no rows is treated as a malformed query rather than
					// an empty page.
					throw new DataException( "The total count was not returned in the first result set." );
				}
				// If there is no second result set the page is left empty, but the total count is
				// still reported.
				if( reader.NextResult() ) {
					// The converter is built only after moving to the second result set, so it
					// sees the item columns and not the count column.
					Converter<IDataRecord, TObject> converter = factory.Create( reader );
					while( reader.Read() ) {
						TObject obj = converter( reader );
						newValues.Add( obj );
					}
				}
			}
			// The page number and size are copied from the request, not read from the database.
			var result = new PagedResult<TObject>( totalCount, pagingInfo.PageNumber, pagingInfo.PageSize, newValues );
			return result;
		}

		/// <summary>
		/// Returns a query result enumerator from executing the SQL as paged load-more query.
		/// </summary>
		/// <typeparam name="TObject">The type of the data object to read from the database.</typeparam>
		/// <param name="command">The command in which to execute.</param>
		/// <param name="pageSize">The page size of the web page you intend to use this data with.</param>
		/// <param name="sortingInfo">The sorting info to use to sort the results of this query.</param>
		/// <param name="converter">The converter to use with the data in the objectReader.</param>
		/// <returns>A <see cref="IEnumerable[T]" /> to iterate over the result.</returns>
		public IEnumerable<TObject> GetLoadMorePagingObjectReader<TObject>( SqlTextCommand command, int pageSize, IEnumerable<LoadMoreSortingInfo> sortingInfo, Converter<IDataRecord, TObject> converter ) {
			return GetLoadMorePagingObjectReader( command, pageSize, sortingInfo, new ConverterFactoryWrapper<IDataRecord, TObject>( converter ) );
		}

		/// <summary>
		/// Returns a query result enumerator from executing the SQL as paged load-more query.
		/// </summary>
		/// <typeparam name="TObject">The type of the data object to read from the database.</typeparam>
		/// <param name="command">The command in which to execute.</param>
		/// <param name="pageSize">The page size of the web page you intend to use this data with.</param>
		/// <param name="sortingInfo">The sorting info to use to sort the results of this query.</param>
		/// <param name="factory">The converter factory to create the converter with with which to transform the
		/// data from the reader into an object.</param>
		/// <returns>A <see cref="IEnumerable[T]" /> to iterate over the result.</returns>
		public IEnumerable<TObject> GetLoadMorePagingObjectReader<TObject>( SqlTextCommand command, int pageSize, IEnumerable<LoadMoreSortingInfo> sortingInfo, IConverterFactory<IDataRecord, TObject> factory ) {
			// The query runs lazily on each enumeration. pageSize is passed on to the load-more
			// query and is not checked here.
			return new DelegatedDataReaderObjectEnumerable<TObject>(
				() => m_database.ExecuteLoadMorePagingReaderQuery( command, pageSize, sortingInfo ),
				factory );
		}

		/// <summary>
		/// Builds a reader over several result sets read in order, one converter factory for each
		/// set. Like the other readers, nothing runs until the results are read.
		/// </summary>
		public IResultSet<T1, T2> GetResultSet<T1, T2>( SqlCommandBase dbCmd, IConverterFactory<IDataRecord, T1> converterFactory1, IConverterFactory<IDataRecord, T2> converterFactory2 ) {
			return new SqlCommandObjectResultSet<T1, T2>( this, dbCmd, converterFactory1, converterFactory2 );
		}

		public IResultSet<T1, T2, T3> GetResultSet<T1, T2, T3>( SqlCommandBase dbCmd, IConverterFactory<IDataRecord, T1> converterFactory1, IConverterFactory<IDataRecord, T2> converterFactory2, IConverterFactory<IDataRecord, T3> converterFactory3 ) {
			return new SqlCommandObjectResultSet<T1, T2, T3>( this, dbCmd, converterFactory1, converterFactory2, converterFactory3 );
		}

		public IResultSet<T1, T2, T3, T4> GetResultSet<T1, T2, T3, T4>( SqlCommandBase dbCmd, IConverterFactory<IDataRecord, T1> converterFactory1, IConverterFactory<IDataRecord, T2> converterFactory2, IConverterFactory<IDataRecord, T3> converterFactory3, IConverterFactory<IDataRecord, T4> converterFactory4 ) {
			return new SqlCommandObjectResultSet<T1, T2, T3, T4>( this, dbCmd, converterFactory1, converterFactory2, converterFactory3, converterFactory4 );
		}

		public IResultSet<T1, T2, T3, T4, T5> GetResultSet<T1, T2, T3, T4, T5>( SqlCommandBase dbCmd, IConverterFactory<IDataRecord, T1> converterFactory1, IConverterFactory<IDataRecord, T2> converterFactory2, IConverterFactory<IDataRecord, T3> converterFactory3, IConverterFactory<IDataRecord, T4> converterFactory4, IConverterFactory<IDataRecord, T5> converterFactory5 ) {
			return new SqlCommandObjectResultSet<T1, T2, T3, T4, T5>( this, dbCmd, converterFactory1, converterFactory2, converterFactory3, converterFactory4, converterFactory5 );
		}

		public IResultSet<T1, T2, T3, T4, T5, T6> GetResultSet<T1, T2, T3, T4, T5, T6>( SqlCommandBase cmd, IConverterFactory<IDataRecord, T1> converterFactory1, IConverterFactory<IDataRecord, T2> converterFactory2, IConverterFactory<IDataRecord, T3> converterFactory3, IConverterFactory<IDataRecord, T4> converterFactory4, IConverterFactory<IDataRecord, T5> converterFactory5, IConverterFactory<IDataRecord, T6> converterFactory6 ) {
			return new SqlCommandObjectResultSet<T1, T2, T3, T4, T5, T6>( this, cmd, converterFactory1, converterFactory2, converterFactory3, converterFactory4, converterFactory5, converterFactory6 );
		}

		public IResultSet<T1, T2, T3, T4, T5, T6, T7> GetResultSet<T1, T2, T3, T4, T5, T6, T7>( SqlCommandBase cmd, IConverterFactory<IDataRecord, T1> converterFactory1, IConverterFactory<IDataRecord, T2> converterFactory2, IConverterFactory<IDataRecord, T3> converterFactory3, IConverterFactory<IDataRecord, T4> converterFactory4, IConverterFactory<IDataRecord, T5> converterFactory5, IConverterFactory<IDataRecord, T6> converterFactory6, IConverterFactory<IDataRecord, T7> converterFactory7 ) {
			return new SqlCommandObjectResultSet<T1, T2, T3, T4, T5, T6, T7>( this, cmd, converterFactory1, converterFactory2, converterFactory3, converterFactory4, converterFactory5, converterFactory6, converterFactory7 );
		}

		public IResultSet<T1, T2, T3, T4, T5, T6, T7, T8> GetResultSet<T1, T2, T3, T4, T5, T6, T7, T8>( SqlCommandBase cmd, IConverterFactory<IDataRecord, T1> converterFactory1, IConverterFactory<IDataRecord, T2> converterFactory2, IConverterFactory<IDataRecord, T3> converterFactory3, IConverterFactory<IDataRecord, T4> converterFactory4, IConverterFactory<IDataRecord, T5> converterFactory5, IConverterFactory<IDataRecord, T6> converterFactory6, IConverterFactory<IDataRecord, T7> converterFactory7, IConverterFactory<IDataRecord, T8> converterFactory8 ) {
			return new SqlCommandObjectResultSet<T1, T2, T3, T4, T5, T6, T7, T8>( this, cmd, converterFactory1, converterFactory2, converterFactory3, converterFactory4, converterFactory5, converterFactory6, converterFactory7, converterFactory8 );
		}

		public IResultSet<T1, T2, T3, T4, T5, T6, T7, T8, T9> GetResultSet<T1, T2, T3, T4, T5, T6, T7, T8, T9>( SqlCommandBase cmd, IConverterFactory<IDataRecord, T1> converterFactory1, IConverterFactory<IDataRecord, T2> converterFactory2, IConverterFactory<IDataRecord, T3> converterFactory3, IConverterFactory<IDataRecord, T4> converterFactory4, IConverterFactory<IDataRecord, T5> converterFactory5, IConverterFactory<IDataRecord, T6> converterFactory6, IConverterFactory<IDataRecord, T7> converterFactory7, IConverterFactory<IDataRecord, T8> converterFactory8, IConverterFactory<IDataRecord, T9> converterFactory9 ) {
			return new SqlCommandObjectResultSet<T1, T2, T3, T4, T5, T6, T7, T8, T9>( this, cmd, converterFactory1, converterFactory2, converterFactory3, converterFactory4, converterFactory5, converterFactory6, converterFactory7, converterFactory8, converterFactory9 );
		}

		public IResultSet<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> GetResultSet<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10>( SqlCommandBase cmd, IConverterFactory<IDataRecord, T1> converterFactory1, IConverterFactory<IDataRecord, T2> converterFactory2, IConverterFactory<IDataRecord, T3> converterFactory3, IConverterFactory<IDataRecord, T4> converterFactory4, IConverterFactory<IDataRecord, T5> converterFactory5, IConverterFactory<IDataRecord, T6> converterFactory6, IConverterFactory<IDataRecord, T7> converterFactory7, IConverterFactory<IDataRecord, T8> converterFactory8, IConverterFactory<IDataRecord, T9> converterFactory9, IConverterFactory<IDataRecord, T10> converterFactory10 ) {
			return new SqlCommandObjectResultSet<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10>( this, cmd, converterFactory1, converterFactory2, converterFactory3, converterFactory4, converterFactory5, converterFactory6, converterFactory7, converterFactory8, converterFactory9, converterFactory10 );
		}

		#region IDatabase Members

		/// <summary>
		/// The IDatabase members pass calls straight through to the wrapped database, so this class
		/// can be used wherever an IDatabase is expected.
		/// </summary>
		public IDataReader ExecuteReader( SqlCommandBase command, CommandBehavior commandBehavior ) {
			return m_database.ExecuteReader( command, commandBehavior );
		}

		public IDataReader ExecuteReader( SqlCommandBase command ) {
			return m_database.ExecuteReader( command );
		}

		public T ExecuteScalar<T>( SqlCommandBase command ) {
			return m_database.ExecuteScalar<T>( command );
		}

		public T ExecuteScalar<T>( SqlCommandBase command, T defaultValue ) {
			return m_database.ExecuteScalar( command, defaultValue );
		}

		public int ExecuteNonQuery( SqlCommandBase command ) {
			return m_database.ExecuteNonQuery( command );
		}

		#endregion


		#region IQueryFormatter Members

		public IQueryFormatter QueryFormatter {
			get { return m_database.QueryFormatter; }
		}

		#endregion
	}
}
