/*
 * Decorates an IDbConnection so that commands it creates publish execution events. Every member
 * forwards to the wrapped connection except CreateCommand, which wraps the new command in an
 * EventPublishingDbCommandWrapper that shares this connection's publisher. Commands built some
 * other way and then pointed at this connection are not wrapped.
 */
using System;
using System.Data;

namespace DORRINIA.Core.Data.Events
{
    public class EventPublishingDbConnectionWrapper
        : IDbConnection
    {
        private readonly IDbConnection m_inner;
        private readonly IDbCommandEventPublisher m_publisher;

        public EventPublishingDbConnectionWrapper(
            IDbConnection connection,
            IDbCommandEventPublisher publisher
            )
        {
            // These checks let CreateCommand pass the publisher on without checking it again.
            if( connection == null )
            {
                throw new ArgumentNullException( "connection" );
            }
            if( publisher == null )
            {
                throw new ArgumentNullException( "publisher" );
            }

            m_inner = connection;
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

        IDbTransaction IDbConnection.BeginTransaction()
        {
            return m_inner.BeginTransaction();
        }

        IDbTransaction IDbConnection.BeginTransaction( IsolationLevel il )
        {
            return m_inner.BeginTransaction( il );
        }

        void IDbConnection.Close()
        {
            m_inner.Close();
        }

        void IDbConnection.ChangeDatabase( string databaseName )
        {
            m_inner.ChangeDatabase( databaseName );
        }

        IDbCommand IDbConnection.CreateCommand()
        {
            // The inner connection creates the command, so it is bound to the real connection;
            // only the returned object is the wrapper, and each call yields a fresh wrapper over a
            // fresh command.
            var command = m_inner.CreateCommand();

            return new EventPublishingDbCommandWrapper( command, m_publisher );
        }

        void IDbConnection.Open()
        {
            m_inner.Open();
        }

        void IDisposable.Dispose()
        {
            m_inner.Dispose();
        }
    }
}
