using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using DORRINIA.Core.Data;

namespace DORRINIA.LP.LayeredArch.Data.MsSql {

	/// <summary>
	/// Adds sorted, paged and load-more reads on top of MsSqlDatabase. Every query must start with
	/// SELECT after trimming, or ArgumentException is thrown.
	/// </summary>
	public class MsSqlExtendedDatabase : MsSqlDatabase, IExtendedDatabase {

		private readonly MsSqlQueryFormatter m_queryFormatter;

		public MsSqlExtendedDatabase( string connectionString )
			: base( connectionString ) {
			m_queryFormatter = new MsSqlQueryFormatter( this );
		}

		public MsSqlExtendedDatabase(
			string connectionString,
			Func<IDbConnection, IDbConnection> connectionWrapper
		) : base( connectionString, connectionWrapper ) {
			m_queryFormatter = new MsSqlQueryFormatter( this );
		}

		public IQueryFormatter QueryFormatter {
			get { return m_queryFormatter; }
		}
		
		public IDataReader ExecuteReaderQuery(
			SqlTextCommand command,
			IEnumerable<SortingInfo> sortingInfo
		) {

			if( sortingInfo == null ) {
				throw new ArgumentNullException( "sortingInfo" );
			}

			IDbCommand cmd = CreateCommand( command );
			string originalSql = cmd.CommandText.Trim();
			// The check only looks at the leading keyword, so a query starting with WITH or a
			// comment is rejected.
			bool queryIsSelect = originalSql.StartsWith( "SELECT", StringComparison.InvariantCultureIgnoreCase );

			if ( !queryIsSelect ) {
				throw new ArgumentException( "The sql command does not define a select statement." );
			}

			var sql = new StringBuilder( originalSql.Length + 100 );

			// We wrap the query in a sub-select because the ORDER BY
			// contract is not guaranteed, especially in the face of joins.
			sql.Append( "SELECT __WRP.* FROM (" );
			sql.Append( originalSql );
			sql.Append( " ) __WRP" );

			QueryFormatter.AppendOrderByClause( sql, sortingInfo );
			cmd.CommandText = sql.ToString();

			// CloseConnection ties the connection's lifetime to the returned reader, so the caller
			// must dispose the reader.
			return ExecuteReader( cmd, CommandBehavior.SingleResult | CommandBehavior.CloseConnection );
		}

		public IDataReader ExecuteReaderQuery(
			SqlTextCommand command,
			IEnumerable<LoadMoreSortingInfo> sortingInfo
		) {

			if( sortingInfo == null ) {
				throw new ArgumentNullException( "sortingInfo" );
			}

			var sortingInfoArray = sortingInfo.ToArray();

			IDbCommand cmd = CreateCommand( command );
			string originalSql = cmd.CommandText.Trim();
			bool queryIsSelect = originalSql.StartsWith( "SELECT", StringComparison.InvariantCultureIgnoreCase );

			if ( !queryIsSelect ) {
				throw new ArgumentException( "The sql command does not define a select statement." );
			}

			var sql = new StringBuilder( originalSql.Length + 100 );

			// We wrap the query in a sub-select because the ORDER BY
			// contract is not guaranteed, especially in the face of joins.
			sql.Append( "SELECT __WRP.* FROM (" );
			sql.Append( originalSql );
			sql.Append( " ) __WRP" );

			if ( sortingInfoArray.Length > 0 ) {
				// The sorting info must specify values for all or none of the sort fields
				AppendLoadMoreSortingWhereClause( cmd, sql, sortingInfoArray );
			}

			// The WHERE clause must be appended before ORDER BY so the final text stays valid SQL.
			QueryFormatter.AppendOrderByClause( sql, sortingInfoArray.AsCovariant<LoadMoreSortingInfo, SortingInfo>() );
			cmd.CommandText = sql.ToString();

			return ExecuteReader( cmd, CommandBehavior.SingleResult | CommandBehavior.CloseConnection );
		}

		public IDataReader ExecutePagedReaderQuery(
			SqlTextCommand command,
			PagingInfo pagingInfo,
			IEnumerable<SortingInfo> sortInfo
		) {

			if( pagingInfo == null ) {
				throw new ArgumentNullException( "pagingInfo" );
			}

			if( sortInfo == null ) {
				throw new ArgumentNullException( "sortInfo" );
			}

			IDbCommand cmd = CreateCommand( command );
			string originalSql = cmd.CommandText.Trim();

			bool queryIsSelect = originalSql.StartsWith( "SELECT", StringComparison.InvariantCultureIgnoreCase );

			if ( !queryIsSelect ) {
				throw new ArgumentException( "The sql command does not define a select statement." );
			}
			
			// Turn the query into 2 queries nested together, which should be compatible with paging and working
			// around bugs in SQL Server's query optimizer. The first query
			// counts how many rows there are with this query and the second query fetches
			// just those rows.

			// counting query

			var sql = new StringBuilder( originalSql.Length + 100 );

			// Query multiple result sets - so we can get the total count.

			sql.Append( "SELECT COUNT( 1 ) AS TotalCount FROM (" );
			sql.Append( originalSql );
			sql.Append( " ) __TMP;" );


			/*
			* This is an alternative to the traditional method of paging - by using
			* the ROW_NUMBER() function MS SQL Server 2005 and higher support, we can
			* eliminate the need for a subquery and subquery alias - which gives us
			* greater compatibility with any query.
			*/

			// query rows

			sql.Append( "SELECT * FROM ( SELECT TOP (@__RowEnd) ROW_NUMBER() OVER (" );
			QueryFormatter.AppendOrderByClause( sql, sortInfo );
			sql.Append( ") AS __ROW, __TMP1.* FROM ( " );
			sql.Append( originalSql );
			sql.Append( " ) __TMP1 ) __TMP2 WHERE __ROW BETWEEN @__RowStart AND @__RowEnd ORDER BY __ROW ASC" );
			cmd.CommandText = sql.ToString();

			// One-based page numbers: page 3 with size 20 gives rows 41 to 60. TOP uses rowEnd so
			// the inner query stops early.
			int rowStart = ( pagingInfo.PageNumber - 1 ) * pagingInfo.PageSize + 1;
			int rowEnd = pagingInfo.PageNumber * pagingInfo.PageSize;

			IDbDataParameter startParam = cmd.CreateParameter();
			startParam.ParameterName = "__RowStart";
			startParam.Value = rowStart;
			cmd.Parameters.Add( startParam );

			IDbDataParameter endParam = cmd.CreateParameter();
			endParam.ParameterName = "__RowEnd";
			endParam.Value = rowEnd;
			cmd.Parameters.Add( endParam );

			return ExecuteReader( cmd, CommandBehavior.Default );
		}

		public IDataReader ExecuteLoadMorePagingReaderQuery(
			SqlTextCommand command,
			int pageSize,
			IEnumerable<LoadMoreSortingInfo> sortingInfo
		) {

			if( sortingInfo == null ) {
				throw new ArgumentNullException( "sortingInfo" );
			}

			var sortingInfoArray = sortingInfo.ToArray();

			IDbCommand cmd = CreateCommand( command );
			string originalSql = cmd.CommandText.Trim();

			bool queryIsSelect = originalSql.StartsWith( "SELECT", StringComparison.InvariantCultureIgnoreCase );

			if ( !queryIsSelect ) {
				throw new ArgumentException( "The sql command does not define a select statement." );
			}

			var sql = new StringBuilder( originalSql.Length + 100 );

			// We wrap the query in a sub-select because the ORDER BY
			// contract is not guaranteed, especially in the face of joins.
			sql.Append( "SELECT TOP (@__PageSize) __WRP.* FROM (" );
			sql.Append( originalSql );
			sql.Append( " ) __WRP" );

			if ( sortingInfoArray.Length > 0 ) {
				// The sorting info must specify values for all or none of the sort fields
				AppendLoadMoreSortingWhereClause( cmd, sql, sortingInfoArray );
			}

			QueryFormatter.AppendOrderByClause( sql, sortingInfoArray.AsCovariant<LoadMoreSortingInfo, SortingInfo>() );
			cmd.CommandText = sql.ToString();

			// The page size is bound as a parameter rather than inlined, matching the @__PageSize
			// placeholder in TOP.
			cmd.CreateParameter( "__PageSize", pageSize, DbType.Int32, ParameterDirection.Input );

			return ExecuteReader( cmd, CommandBehavior.SingleResult | CommandBehavior.CloseConnection );
		}

		/// <summary>
		/// The where clause here is to implement a Load-More style control for loading paged data
		/// </summary>
		private void AppendLoadMoreSortingWhereClause(
			IDbCommand cmd,
			StringBuilder sql,
			LoadMoreSortingInfo[] sortFields
		) {
			var loadMoreSortingConditions = new List<LoadMoreSortingCondition>( sortFields.Length );

			for( int i = 0; i < sortFields.Length; i++ ) {
				LoadMoreSortingInfo loadMore = sortFields[i];

				object value;
				if( loadMore.TryGetExclusiveValue( out value ) ) {
					DbType dbType;
					object dbValue;
					MapDatabaseParameter( loadMore.ValueType, value, out dbType, out dbValue );

					var condition = new LoadMoreSortingCondition( loadMore.SortField, loadMore.IsAscending, dbType, dbValue );
					loadMoreSortingConditions.Add( condition );
				}
			}

			// Partial cursors are rejected: every sort field needs an exclusive value, or none of
			// them does.
			bool validSortingInfo = loadMoreSortingConditions.Count == 0
					|| loadMoreSortingConditions.Count == sortFields.Length;

			if( !validSortingInfo ) {
				throw new ArgumentException(
					"The sorting info must either specify exclusive values for all sort fields, or for none."
				);
			}

			if ( loadMoreSortingConditions.Count > 0 ) {

				sql.Append( " WHERE ( " );

				for ( int i = 0; i < loadMoreSortingConditions.Count; ++i ) {
					LoadMoreSortingCondition cur = loadMoreSortingConditions[i];
					string paramName = "__Arg" + i.ToStringInvariant();

					if ( i > 0 )
						sql.Append( "OR " );

					sql.Append( "( " );

					for ( int j = 0; j < i; ++j ) {
						LoadMoreSortingCondition prev = loadMoreSortingConditions[j];

						sql.Append( "( " );
						sql.Append( "[" ).Append( EscapeIdentifier( prev.SortField ) ).Append( "]" );
						// Equality cannot match NULL, so an earlier field whose cursor value is
						// null uses IS NULL.
						if( prev.HasNullDbValue ) {
							sql.Append( " IS NULL" );
						} else {
							sql.Append( " = @__Arg" ).Append( j.ToStringInvariant() );
						}
						sql.Append( " ) AND " );
					}

					sql.Append( "( " );

					if ( cur.IsAscending ) {
						sql.Append( "[" ).Append( EscapeIdentifier( cur.SortField ) ).Append( "]" );
						// In ascending order NULLs sort first in SQL Server, so after a null
						// cursor every non-null row follows.
						if( cur.HasNullDbValue ) {
							sql.Append( " IS NOT NULL" );
						} else {
							sql.Append( " > @" ).Append( paramName );
						}
					}
					else {
						if( cur.HasNullDbValue ) {
							// If true, we're only looking at descending objects
							// null of those objects has already been sorted
							sql.Append( "1 = 0" );
						} else {
							// NULLs sort after every value when descending, so they are still
							// ahead of a non-null cursor.
							sql.Append( "( " );
							sql.Append( "[" ).Append( EscapeIdentifier( cur.SortField ) ).Append( "]" );
							sql.Append( " IS NULL" );
							sql.Append( ") OR (" );
							sql.Append( "[" ).Append( EscapeIdentifier( cur.SortField ) ).Append( "]" );
							sql.Append( " < @" ).Append( paramName );
							sql.Append( " )" );
						}
					}

					sql.Append( " )" );

					// Parameter __ArgN is created once per condition; earlier terms reuse @__ArgJ,
					// which was added in an earlier iteration.
					cmd.CreateParameter( paramName, cur.DbValue, cur.DbType, ParameterDirection.Input );

					sql.Append( " ) " );
				}

				sql.Append( " )" );
			}
		}

		private static string EscapeIdentifier( string identifier ) {
			if( identifier == null ) {
				return null;
			}
			// Doubling ] keeps a field name inside its [ ] quoting.
			return identifier.Replace( "]", "]]" );
		}

		private sealed class LoadMoreSortingCondition {
			internal readonly string SortField;
			internal readonly bool IsAscending;
			internal readonly DbType DbType;
			internal readonly object DbValue;

			internal LoadMoreSortingCondition( string sortField, bool isAscending, DbType dbType, object dbValue ) {
				SortField = sortField;
				IsAscending = isAscending;
				DbType = dbType;
				DbValue = dbValue;
			}

			internal bool HasNullDbValue {
				get {
					bool hasNullDbValue = DbValue == null || DbValue == DBNull.Value;
					return hasNullDbValue;
				}
			}
		}

	}
}
