/*
 * Wraps a SqlConnection as an IDbConnection. Every member is forwarded to the inner connection
 * except CreateCommand, which wraps each new SqlCommand in MsSqlDbCommand. All members are
 * explicit implementations, so they are reachable only through the IDbConnection interface.
 */
using System;
using System.Data;


namespace DORRINIA.LP.LayeredArch.Data.MsSql.Extensions {
	using System.Data.SqlClient;

	internal sealed class MsSqlDbConnection : IDbConnection {
		private readonly SqlConnection m_inner;

		internal MsSqlDbConnection( SqlConnection dbCn ) {
			m_inner = dbCn;
		}

		#region IDbConnection Members
		string IDbConnection.ConnectionString {
			get { return ( (IDbConnection)m_inner ).ConnectionString; }
			set { ( (IDbConnection)m_inner ).ConnectionString = value; }
		}

		int IDbConnection.ConnectionTimeout {
			get { return ( (IDbConnection)m_inner ).ConnectionTimeout; }
		}

		string IDbConnection.Database {
			get { return ( (IDbConnection)m_inner ).Database; }
		}

		ConnectionState IDbConnection.State {
			get { return ( (IDbConnection)m_inner ).State; }
		}

		void IDbConnection.Close() {
			( (IDbConnection)m_inner ).Close();
		}

		void IDbConnection.Open() {
			( (IDbConnection)m_inner ).Open();
		}

		/// <summary>
		/// Transactions come back as the inner connection's own objects, not wrapped.
		/// </summary>
		IDbTransaction IDbConnection.BeginTransaction() {
			return ( (IDbConnection)m_inner ).BeginTransaction();
		}

		IDbTransaction IDbConnection.BeginTransaction( IsolationLevel il ) {
			return ( (IDbConnection)m_inner ).BeginTransaction( il );
		}

		void IDbConnection.ChangeDatabase( string databaseName ) {
			( (IDbConnection)m_inner ).ChangeDatabase( databaseName );
		}

		/// <summary>
		/// Commands created through this wrapper are MsSqlDbCommand objects around a SqlCommand
		/// already tied to the inner connection.
		/// </summary>
		IDbCommand IDbConnection.CreateCommand() {
			SqlCommand dbCommand = m_inner.CreateCommand();
			IDbCommand dbc = new MsSqlDbCommand( dbCommand );
			return dbc;
		}

		/// <summary>
		/// Disposing the wrapper disposes the SqlConnection it was given, so the wrapper owns that
		/// connection.
		/// </summary>
		void IDisposable.Dispose() {
			( (IDisposable)m_inner ).Dispose();
		}
		#endregion
	}
}
