/*
 * Wraps a command so that the readers it returns are RecordCountDataReader instances, built from
 * the inner command, the real reader and the record-count publisher. Every other member, including
 * ExecuteNonQuery and ExecuteScalar, forwards unchanged. Unlike the query-plan command, the inner
 * command itself executes here, and only the reader it yields is wrapped.
 */
using System;
using System.Data;

namespace DORRINIA.Core.Data.MsSql.Diagnostics
{
    internal sealed class RecordCountDbCommand
        : IDbCommand
    {
        private readonly IDbCommand m_inner;
        private readonly Func<IDbCommand> m_commandFactory;
        private readonly IRecordCountPublisher m_publisher;

        internal RecordCountDbCommand(
            IDbCommand inner,
            Func<IDbCommand> commandFactory,
            IRecordCountPublisher publisher
            )
        {
            m_inner = inner;
            m_commandFactory = commandFactory;
            m_publisher = publisher;
        }

        IDbConnection IDbCommand.Connection
        {
            get { return m_inner.Connection; }
            set { m_inner.Connection = value; }
        }

        IDbTransaction IDbCommand.Transaction
        {
            get { return m_inner.Transaction; }
            set { m_inner.Transaction = value; }
        }

        string IDbCommand.CommandText
        {
            get { return m_inner.CommandText; }
            set { m_inner.CommandText = value; }
        }

        int IDbCommand.CommandTimeout
        {
            get { return m_inner.CommandTimeout; }
            set { m_inner.CommandTimeout = value; }
        }

        CommandType IDbCommand.CommandType
        {
            get { return m_inner.CommandType; }
            set { m_inner.CommandType = value; }
        }

        IDataParameterCollection IDbCommand.Parameters
        {
            get { return m_inner.Parameters; }
        }

        UpdateRowSource IDbCommand.UpdatedRowSource
        {
            get { return m_inner.UpdatedRowSource; }
            set { m_inner.UpdatedRowSource = value; }
        }

        IDataReader IDbCommand.ExecuteReader( CommandBehavior behavior )
        {
            // Execution happens on the inner command first, so a failure throws before any wrapper
            // is created; both ExecuteReader overloads then go through CreateRecordCountReader.
            var reader = m_inner.ExecuteReader( behavior );
            return CreateRecordCountReader( reader );
        }

        void IDbCommand.Prepare()
        {
            m_inner.Prepare();
        }

        void IDbCommand.Cancel()
        {
            m_inner.Cancel();
        }

        IDbDataParameter IDbCommand.CreateParameter()
        {
            return m_inner.CreateParameter();
        }

        int IDbCommand.ExecuteNonQuery()
        {
            // These executions return no reader to wrap, so they never involve the publisher.
            return m_inner.ExecuteNonQuery();
        }

        IDataReader IDbCommand.ExecuteReader()
        {
            var reader = m_inner.ExecuteReader();
            return CreateRecordCountReader( reader );
        }

        object IDbCommand.ExecuteScalar()
        {
            return m_inner.ExecuteScalar();
        }

        void IDisposable.Dispose()
        {
            m_inner.Dispose();
        }

        private IDataReader CreateRecordCountReader( IDataReader reader )
        {
            // The reader receives the inner command rather than this wrapper, along with the
            // reader it produced and the publisher.
            var recordCountReader = new RecordCountDataReader(
                m_inner,
                reader,
                m_publisher
            );

            return recordCountReader;
        }
    }
}
