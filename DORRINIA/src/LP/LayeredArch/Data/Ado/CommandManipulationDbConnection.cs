/*
 * Decorates an IDbConnection so that every command it creates passes through a caller-supplied
 * action before it is returned. All other members forward unchanged to the wrapped connection.
 * Every member is an explicit interface implementation, so callers reach them only through
 * IDbConnection.
 */
using System;
using System.Data;

namespace DORRINIA.LP.LayeredArch.Data.Ado
{
    public class CommandManipulationDbConnection : IDbConnection
    {
        #region Fields

        private readonly IDbConnection m_inner;
        private readonly Action<IDbCommand> m_commandManipulator;

        #endregion

        public CommandManipulationDbConnection( IDbConnection inner, Action<IDbCommand> commandManipulator )
        {
            if( inner == null ) throw new ArgumentNullException( "inner" );
            if( commandManipulator == null ) throw new ArgumentNullException( "commandManipulator" );

            m_inner = inner;
            m_commandManipulator = commandManipulator;
        }

        #region IDbConnection Methods

        /// <summary>
        /// Reading or setting the connection string goes straight to the wrapped connection.
        /// </summary>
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

        /// <summary>
        /// Transactions come straight from the wrapped connection and are not wrapped themselves.
        /// </summary>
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

        /// <summary>
        /// The manipulator runs on each new command before the caller gets it; if the manipulator
        /// throws, the command is never returned.
        /// </summary>
        IDbCommand IDbConnection.CreateCommand()
        {
            IDbCommand command = m_inner.CreateCommand();

            m_commandManipulator( command );

            return command;
        }

        void IDbConnection.Open()
        {
            m_inner.Open();
        }

        /// <summary>
        /// Disposing the wrapper disposes the wrapped connection, so the wrapper takes ownership of
        /// it.
        /// </summary>
        void IDisposable.Dispose()
        {
            m_inner.Dispose();
        }
        #endregion
    }
}
