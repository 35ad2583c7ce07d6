/*
 * Implements IDbConnection by forwarding each member to an inner connection. The one change is
 * CreateCommand, which wraps every command the inner connection creates in a
 * LoggingDbCommandWrapper that gets this wrapper's logger.
 */
using System;
using System.Data;

namespace DORRINIA.LP.LayeredArch.Data.Ado {

	public class LoggingDbConnectionWrapper
		: IDbConnection {

		/// <summary>
		/// Dispose forwards here, so disposing the wrapper disposes the inner connection. Commands
		/// created directly on this connection are not wrapped.
		/// </summary>
		private readonly IDbConnection m_inner;

		private readonly LP.Logging.ILogger m_log;

		public LoggingDbConnectionWrapper(
			IDbConnection connection,
			LP.Logging.ILogger log
		) {

			m_inner = connection;
			m_log = log;

		}

		#region IDbConnection Members

		/// <summary>
		/// Members are explicit interface implementations, so callers reach them only through an
		/// IDbConnection reference.
		/// </summary>
		string IDbConnection.ConnectionString {
			get {
				return m_inner.ConnectionString;
			}
			set {
				m_inner.ConnectionString = value;
			}
		}

		int IDbConnection.ConnectionTimeout {
			get {
				return m_inner.ConnectionTimeout;
			}
		}

		string IDbConnection.Database {
			get {
				return m_inner.Database;
			}
		}

		ConnectionState IDbConnection.State {
			get {
				return m_inner.State;
			}
		}

		IDbTransaction IDbConnection.BeginTransaction() {
			return m_inner.BeginTransaction();
		}
		IDbTransaction IDbConnection.BeginTransaction( IsolationLevel il ) {
			return m_inner.BeginTransaction( il );
		}

		void IDbConnection.Close() {
			m_inner.Close();
		}
		void IDbConnection.ChangeDatabase( string databaseName ) {
			m_inner.ChangeDatabase( databaseName );
		}

		IDbCommand IDbConnection.CreateCommand() {
			IDbCommand c = m_inner.CreateCommand();
			return new LoggingDbCommandWrapper( c, m_log );
		}

		void IDbConnection.Open() {
			m_inner.Open();
		}
		#endregion

		#region IDisposable Members
		void IDisposable.Dispose() {
			m_inner.Dispose();
		}
		#endregion

	}

}
