// Stand-in for Microsoft SQL Server, which can't run here: a transaction on a stand-in connection;
// the server counts its commits and rollbacks.
using System;
using System.Data;

namespace SqlServerStandIn {
	internal sealed class StandInTransaction : IDbTransaction {
		private StandInConnection m_connection;
		private readonly IsolationLevel m_isolationLevel;

		internal StandInTransaction( StandInConnection connection, IsolationLevel isolationLevel ) {
			m_connection = connection;
			m_isolationLevel = isolationLevel;
		}

		/// <summary>
		/// The connection, until the transaction completes.
		/// </summary>
		public IDbConnection Connection {
			get { return m_connection; }
		}

		public IsolationLevel IsolationLevel {
			get { return m_isolationLevel; }
		}

		public void Commit() {
			Complete().Commits++;
		}

		public void Rollback() {
			Complete().Rollbacks++;
		}

		public void Dispose() {
			if( m_connection != null ) {
				Rollback();
			}
		}

		private SqlServer Complete() {
			if( m_connection == null ) {
				throw new InvalidOperationException( "This SqlTransaction has completed; it is no longer usable." );
			}
			var server = m_connection.Server;
			m_connection = null;
			return server;
		}
	}
}
