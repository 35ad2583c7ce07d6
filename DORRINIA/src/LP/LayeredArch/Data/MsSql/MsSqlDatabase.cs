/*
 * Specialises the ADO database base for SQL Server. It builds connections from the stored
 * connection string, wraps each in MsSqlDbConnection and optionally in a caller-supplied wrapper,
 * and maps parameter values through DbParameterMapper. It can also render a small set of typed
 * values as inline SQL literals.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DORRINIA.LP.LayeredArch.Data.Ado;
using DORRINIA.LP.LayeredArch.Data.Helpers;
using DORRINIA.LP.LayeredArch.Data.MsSql.Extensions;

namespace DORRINIA.LP.LayeredArch.Data.MsSql {
	public class MsSqlDatabase : AdoDatabaseBase, IDatabase {

		#region Fields

		private readonly string m_connectionString;
		/// <summary>
		/// Optional; when null, connections are returned with only the MsSqlDbConnection wrapping.
		/// </summary>
		private readonly Func<IDbConnection, IDbConnection> m_connectionWrapper;

		#endregion

		#region Constructors

		public MsSqlDatabase( string connectionString ) :
			this( connectionString, connectionWrapper: null ) {
		}

		public MsSqlDatabase(
			string connectionString,
			Func<IDbConnection, IDbConnection> connectionWrapper
		) {
			if( connectionString == null ) {
				throw new ArgumentNullException( "connectionString" );
			}

			m_connectionString = connectionString;
			m_connectionWrapper = connectionWrapper;
		}

		#endregion

		#region Protected Methods

		protected override IDbConnection CreateConnection() {

			var connection = new SqlConnection( m_connectionString );
			IDbConnection dbConnection = new MsSqlDbConnection( connection );

			if( m_connectionWrapper != null ) {
				// Whatever the wrapper returns replaces the connection, so it is what the base
				// class goes on to use.
				dbConnection = m_connectionWrapper( dbConnection );
			}

			return dbConnection;
		}

		protected override void MapDatabaseParameter(
			Type valueType,
			object value,
			out DbType dbType,
			out object dbValue
		) {
			DbParameterMapper.MapParameter( valueType, value, out dbType, out dbValue );
		}

		protected override string FormatInlineDatabaseParameter( DbType dbType, object dbValue ) {
			// A null value renders as the bare NULL keyword, with no quotes.
			if( dbValue == null ) {
				return "NULL";
			}

			switch( dbType ) {
				case DbType.Int16:
					return ( (Int16)dbValue ).ToString();
				case DbType.Int32:
					return ( (Int32)dbValue ).ToString();
				case DbType.Int64:
					return ( (Int64)dbValue ).ToString();
				case DbType.UInt16:
					return ( (UInt16)dbValue ).ToString();
				case DbType.UInt32:
					return ( (UInt32)dbValue ).ToString();
				case DbType.UInt64:
					return ( (UInt64)dbValue ).ToString();
				case DbType.AnsiString:
				case DbType.AnsiStringFixedLength:
					// Embedded single quotes are doubled, so O'Neil becomes 'O''Neil'. The String
					// types below also get an N prefix, giving N'O''Neil'.
					return string.Format( "'{0}'", ( (String)dbValue ).Replace( "'", "''" ) );
				case DbType.String:
				case DbType.StringFixedLength:
					return string.Format( "N'{0}'", ( (String)dbValue ).Replace( "'", "''" ) );
				// Any other DbType, such as Decimal or DateTime, throws NotImplementedException.
				default:
					string message = string.Format( "The type {0} has not been implemented by the LP team. Please request implementation.", dbType );
					throw new NotImplementedException( message );
			}
		}
		#endregion

	}
}
