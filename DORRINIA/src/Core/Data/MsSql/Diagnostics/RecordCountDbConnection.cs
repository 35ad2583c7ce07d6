/*
 * Wraps an IDbConnection so that CreateCommand returns each inner command wrapped in a
 * RecordCountDbCommand bound to this connection's publisher. All other members, including Open,
 * Close, transactions, database changes and Dispose, pass straight through to the inner
 * connection.
 */
using System;
using System.Data;

namespace DORRINIA.Core.Data.MsSql.Diagnostics
{
    public sealed class RecordCountDbConnection : IDbConnection
    {
        /// <summary>
        /// The wrapped connection does all the real work and is disposed together with this
        /// wrapper.
        /// </summary>
        private readonly IDbConnection m_inner;
        private readonly IRecordCountPublisher m_publisher;

        public RecordCountDbConnection(IDbConnection inner, IRecordCountPublisher publisher)
        {
            m_inner = inner;
            m_publisher = publisher;
        }

        string IDbConnection.ConnectionString
        {
            get { return m_inner.ConnectionString; }
            set { m_inner.ConnectionString = value; }
        }
        int IDbConnection.ConnectionTimeout
        {
            get { return m_inner.ConnectionTimeout; }
        }
        string IDbConnection.Database
        {
            get { return m_inner.Database; }
        }
        ConnectionState IDbConnection.State
        {
            get { return m_inner.State; }
        }

        void IDbConnection.Close()
        {
            m_inner.Close();
        }
        void IDbConnection.Open()
        {
            m_inner.Open();
        }

        IDbTransaction IDbConnection.BeginTransaction()
        {
            return m_inner.BeginTransaction();
        }
        IDbTransaction IDbConnection.BeginTransaction(IsolationLevel il)
        {
            return m_inner.BeginTransaction(il);
        }

        void IDbConnection.ChangeDatabase(string databaseName)
        {
            m_inner.ChangeDatabase(databaseName);
        }

        IDbCommand IDbConnection.CreateCommand()
        {
            var cmd = m_inner.CreateCommand();
            // Besides the first inner command, the wrapper gets a delegate that creates further
            // commands on the inner connection directly, and the publisher that every command from
            // this connection shares.
            cmd = new RecordCountDbCommand(cmd, ()=> this.m_inner.CreateCommand(), m_publisher);
            return cmd;
        }

        void IDisposable.Dispose()
        {
            m_inner.Dispose();
        }
    }
}
