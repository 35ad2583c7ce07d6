/*
 * Wraps an existing connection so that each member passes straight through to it, except
 * CreateCommand. CreateCommand returns the inner connection's command wrapped in a
 * QueryPlanDbCommand, together with the publisher given at construction. Members are implemented
 * explicitly, so they are reached only through an IDbConnection reference.
 */
using System;
using System.Data;

namespace DORRINIA.Core.Data.MsSql.Diagnostics {
    public sealed class QueryPlanDbConnection : IDbConnection {
        private readonly IDbConnection m_inner;
        private readonly IQueryPlanPublisher m_publisher;

        public QueryPlanDbConnection( IDbConnection inner, IQueryPlanPublisher publisher ) {
            m_inner = inner;
            m_publisher = publisher;
        }

        string IDbConnection.ConnectionString {
            get { return m_inner.ConnectionString; }
            set { m_inner.ConnectionString = value; }
        }

        int IDbConnection.ConnectionTimeout {
            get { return m_inner.ConnectionTimeout; }
        }

        string IDbConnection.Database {
            get { return m_inner.Database; }
        }

        ConnectionState IDbConnection.State {
            get { return m_inner.State; }
        }

        void IDbConnection.Close() {
            m_inner.Close();
        }

        void IDbConnection.Open() {
            m_inner.Open();
        }

        IDbTransaction IDbConnection.BeginTransaction() {
            return m_inner.BeginTransaction();
        }

        IDbTransaction IDbConnection.BeginTransaction( IsolationLevel il ) {
            return m_inner.BeginTransaction( il );
        }

        void IDbConnection.ChangeDatabase( string databaseName ) {
            m_inner.ChangeDatabase( databaseName );
        }

        IDbCommand IDbConnection.CreateCommand() {
            IDbCommand result = m_inner.CreateCommand();

            // The wrapper receives the created command plus a factory that makes further commands
            // from the same inner connection. QueryPlanDbCommand decides how both are used.
            result = new QueryPlanDbCommand(
                result,
                () => m_inner.CreateCommand(),
                m_publisher
            );

            return result;
        }

        /// <summary>
        /// Disposing passes only to the inner connection; the publisher is left untouched.
        /// </summary>
        void IDisposable.Dispose() {
            m_inner.Dispose();
        }
    }
}
