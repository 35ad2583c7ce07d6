// Stand-in for Microsoft SQL Server, which can't run here: a connection to the stand-in server,
// wrapped around the library's own connection, whose commands create the parameters.
using System;
using System.Data;

namespace SqlServerStandIn {
	internal sealed class StandInConnection : IDbConnection {
		private readonly SqlServer m_server;
		private readonly IDbConnection m_inner;
		private ConnectionState m_state = ConnectionState.Closed;

		internal StandInConnection( SqlServer server, IDbConnection inner ) {
			m_server = server;
			m_inner = inner;
		}

		internal SqlServer Server {
			get { return m_server; }
		}

		public string ConnectionString {
			get { return m_inner.ConnectionString; }
			set { m_inner.ConnectionString = value; }
		}

		public int ConnectionTimeout {
			get { return m_inner.ConnectionTimeout; }
		}

		public string Database {
			get { return m_inner.Database; }
		}

		public ConnectionState State {
			get { return m_state; }
		}

		public void Open() {
			if( m_state == ConnectionState.Open ) {
				throw new InvalidOperationException( "The connection was not closed. The connection's current state is open." );
			}
			m_state = ConnectionState.Open;
			m_server.Opens++;
		}

		public void Close() {
			if( m_state == ConnectionState.Open ) {
				m_state = ConnectionState.Closed;
				m_server.Closes++;
			}
		}

		public IDbTransaction BeginTransaction() {
			return BeginTransaction( IsolationLevel.ReadCommitted );
		}

		public IDbTransaction BeginTransaction( IsolationLevel il ) {
			if( m_state != ConnectionState.Open ) {
				throw new InvalidOperationException( "BeginTransaction requires an open and available Connection." );
			}
			return new StandInTransaction( this, il );
		}

		/// <summary>
		/// Always throws in this stub, unlike SqlConnection, which switches the open connection to
		/// the named database.
		/// </summary>
		public void ChangeDatabase( string databaseName ) {
			throw new NotSupportedException( "The stand-in has one database." );
		}

		public IDbCommand CreateCommand() {
			return new StandInCommand( this, m_inner.CreateCommand() );
		}

		public void Dispose() {
			Close();
		}
	}
}
