/*
 * Decorates an IDbCommand so that every execution is timed and reported to a publisher, while all
 * other members pass straight through to the wrapped command. Each Execute method starts a
 * stopwatch and runs the inner call. In its finally block it builds event args for that kind of
 * execution and hands them to PublishEvent, which publishes with this wrapper as sender. Because
 * publishing sits in finally, an execution that throws is still reported, with the time it took to
 * fail, before the exception propagates.
 */
using System;
using System.Data;
using System.Diagnostics;

namespace DORRINIA.Core.Data.Events
{
    public class EventPublishingDbCommandWrapper
        : IDbCommand
    {
        /// <summary>
        /// The real command receives every property read and write, so the wrapper keeps no state
        /// of its own besides the publisher.
        /// </summary>
        private readonly IDbCommand m_inner;
        private readonly IDbCommandEventPublisher m_publisher;

        public EventPublishingDbCommandWrapper(
            IDbCommand command,
            IDbCommandEventPublisher publisher
            )
        {
            // Both arguments are checked here so that later forwarding and publishing never meet a
            // null.
            if( command == null )
            {
                throw new ArgumentNullException( "command" );
            }
            if( publisher == null )
            {
                throw new ArgumentNullException( "publisher" );
            }

            m_inner = command;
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
            var stopwatch = Stopwatch.StartNew();
            try
            {
                return m_inner.ExecuteNonQuery();
            }
            finally
            {
                // Stopping before the args are built makes the reported time cover only the inner
                // call, not event creation or publishing.
                stopwatch.Stop();

                // The args carry the inner command rather than the wrapper, so listeners see its
                // text, parameters and connection as executed.
                var e = new NonQueryEventArgs( m_inner, stopwatch.Elapsed );

                PublishEvent( e );
            }
        }

        IDataReader IDbCommand.ExecuteReader()
        {
            var stopwatch = Stopwatch.StartNew();
            try
            {
                // The measured time covers only obtaining the reader, and the reader is returned
                // unwrapped, so rows read from it afterwards are not timed.
                return m_inner.ExecuteReader();
            }
            finally
            {
                stopwatch.Stop();

                // The parameterless overload reports CommandBehavior.Default as its behavior.
                var e = new ReaderQueryEventArgs(
                    m_inner,
                    CommandBehavior.Default,
                    stopwatch.Elapsed
                );

                PublishEvent( e );
            }
        }

        IDataReader IDbCommand.ExecuteReader( CommandBehavior behavior )
        {
            var stopwatch = Stopwatch.StartNew();
            try
            {
                return m_inner.ExecuteReader( behavior );
            }
            finally
            {
                stopwatch.Stop();

                var e = new ReaderQueryEventArgs( m_inner, behavior, stopwatch.Elapsed );

                PublishEvent( e );
            }
        }

        object IDbCommand.ExecuteScalar()
        {
            var stopwatch = Stopwatch.StartNew();
            try
            {
                return m_inner.ExecuteScalar();
            }
            finally
            {
                stopwatch.Stop();

                var e = new ScalarQueryEventArgs( m_inner, stopwatch.Elapsed );

                PublishEvent( e );
            }
        }

        void IDisposable.Dispose()
        {
            // Disposal goes to the inner command and publishes nothing.
            m_inner.Dispose();
        }

        /// <summary>
        /// Every execution path funnels through here, so the sender passed to listeners is always
        /// this wrapper.
        /// </summary>
        private void PublishEvent( DbCommandEventArgs args )
        {
            m_publisher.Publish( this, args );
        }
    }
}
