/*
 * Runs commands against SQL Server with XML statistics switched on, so the server returns query
 * plans alongside results, and wraps the resulting readers in a QueryPlanDataReader that is given
 * the plan publisher. Configuration members forward to the inner command, but each execution runs
 * a separate text command built by CreateQueryPlanCommand. That command prefixes SET STATISTICS
 * XML ON, turns a stored procedure into an EXEC statement, optionally appends SELECT @@ROWCOUNT,
 * and copies connection, transaction, timeout and parameters from the inner command. The inner
 * command is never executed; output values reach it through SynchronizeOutputParameters, which is
 * passed to each reader as a callback.
 */
using System;
using System.Data;
using System.Text;

namespace DORRINIA.Core.Data.MsSql.Diagnostics
{
    internal sealed class QueryPlanDbCommand
        : IDbCommand
    {
        /// <summary>
        /// This is the column alias of the appended row-count query; ExecuteNonQuery finds that
        /// result set by this name, compared without regard to case.
        /// </summary>
        private const string RowCountField = "__RowCount";

        /// <summary>
        /// Executions that pass no behavior leave the connection open: the library opens and
        /// closes its connections, and a caller's behavior to ExecuteReader is passed on.
        /// </summary>
        private static readonly CommandBehavior CommandBehavior = CommandBehavior.Default;

        private readonly IDbCommand m_inner;
        /// <summary>
        /// The factory makes the command that actually runs, and it receives the inner command's
        /// connection, transaction and parameters.
        /// </summary>
        private readonly Func<IDbCommand> m_commandFactory;
        private readonly IQueryPlanPublisher m_publisher;


        internal QueryPlanDbCommand(
            IDbCommand inner,
            Func<IDbCommand> commandFactory,
            IQueryPlanPublisher publisher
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
            return ExecuteReader( behavior );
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
            // Passing true appends SELECT @@ROWCOUNT, so the batch ends with a one-column result
            // set holding the rows affected by the statement before it.
            using( var cmd = CreateQueryPlanCommand( true ) )
            {
                using( var reader = cmd.ExecuteReader( CommandBehavior ) )
                {
                    using( IDataReader queryPlanReader = new QueryPlanDataReader( reader, m_publisher, () => SynchronizeOutputParameters( cmd, m_inner ) ) )
                    {
                        // Result sets are walked in order, and only the first row of each is
                        // examined. The first set with exactly one column named __RowCount
                        // supplies the return value. Plan sets and the statement's own results are
                        // skipped, and if no set matches, the loop ends in the exception below.
                        do
                        {
                            if( queryPlanReader.Read() )
                            {
                                if( queryPlanReader.FieldCount == 1 )
                                {
                                    var fieldName = queryPlanReader.GetName( 0 );
                                    if( fieldName.Equals( RowCountField, StringComparison.InvariantCultureIgnoreCase ) )
                                    {
                                        var rows = queryPlanReader.GetInt32( 0 );
                                        return rows;
                                    }
                                }
                            }
                        } while( queryPlanReader.NextResult() );
                        throw new InvalidOperationException( "The row count was not returned." );
                    }
                }
            }
        }

        IDataReader IDbCommand.ExecuteReader()
        {
            return ExecuteReader( CommandBehavior );
        }

        object IDbCommand.ExecuteScalar()
        {
            using( var cmd = CreateQueryPlanCommand( false ) )
            {
                using( var reader = cmd.ExecuteReader( CommandBehavior ) )
                {
                    using( IDataReader queryPlanReader = new QueryPlanDataReader( reader, m_publisher, () => SynchronizeOutputParameters( cmd, m_inner ) ) )
                    {
                        // The result is the first column of the first row, or null when there is
                        // no row or no column; later rows and result sets are not read here.
                        if( queryPlanReader.Read() )
                        {
                            if( queryPlanReader.FieldCount > 0 )
                            {
                                var value = queryPlanReader.GetValue( 0 );
                                return value;
                            }
                        }

                        return null;
                    }
                }
            }
        }

        void IDisposable.Dispose()
        {
            m_inner.Dispose();
        }

        /// <summary>
        /// Both ExecuteReader overloads land here. The caller's behavior goes to the new command
        /// unchanged, and the caller receives the QueryPlanDataReader wrapping its reader.
        /// </summary>
        private IDataReader ExecuteReader( CommandBehavior behavior )
        {
            using( var cmd = CreateQueryPlanCommand( false ) )
            {
                var reader = cmd.ExecuteReader( behavior );
                reader = new QueryPlanDataReader( reader, m_publisher, () => SynchronizeOutputParameters( cmd, m_inner ) );
                return reader;
            }
        }

        private IDbCommand CreateQueryPlanCommand( bool selectRowCount )
        {
            // The capacity is only a starting size; the prefix, EXEC wrapping and row-count suffix
            // can exceed it and the builder grows.
            var sql = new StringBuilder( m_inner.CommandText.Length + 64 );

            sql.AppendLine( "SET STATISTICS XML ON;" );

            // For a stored procedure the command text is just the procedure name, so text cannot
            // be prefixed to it; it is rewritten into an EXEC statement, and the new command is
            // sent as text.
            if( m_inner.CommandType == CommandType.StoredProcedure )
            {
                BuildStoreProcedureCommand( m_inner, sql );
            }
            else
            {
                sql.Append( m_inner.CommandText );
            }
            if( selectRowCount )
            {
                sql.AppendLine();
                sql.Append( "SELECT @@ROWCOUNT AS [" );
                sql.Append( RowCountField );
                sql.AppendLine( "];" );
            }

            var cmd = m_commandFactory();
            cmd.Connection = m_inner.Connection;
            cmd.CommandText = sql.ToString();
            cmd.CommandTimeout = m_inner.CommandTimeout;
            cmd.CommandType = CommandType.Text;
            cmd.Transaction = m_inner.Transaction;
            cmd.UpdatedRowSource = m_inner.UpdatedRowSource;

            CopyDbCommandParameters( m_inner, cmd );
            return cmd;
        }

        private static void CopyDbCommandParameters( IDbCommand from, IDbCommand to )
        {
            foreach( IDbDataParameter parameter in from.Parameters )
            {
                var newParam = to.CreateParameter();
                newParam.DbType = parameter.DbType;
                newParam.Direction = parameter.Direction;
                newParam.ParameterName = parameter.ParameterName;
                newParam.Precision = parameter.Precision;
                newParam.Scale = parameter.Scale;
                newParam.Size = parameter.Size;
                newParam.SourceColumn = parameter.SourceColumn;
                newParam.SourceVersion = parameter.SourceVersion;
                newParam.Value = parameter.Value;

                // In EXEC @x = proc the return value is assigned to an ordinary variable, so on
                // the text command that parameter must be Output to receive it.
                if( from.CommandType == CommandType.StoredProcedure )
                {
                    if( parameter.Direction == ParameterDirection.ReturnValue )
                    {
                        newParam.Direction = ParameterDirection.Output;
                    }
                }

                to.Parameters.Add( newParam );
            }
        }

        private static void BuildStoreProcedureCommand( IDbCommand dbCmd, StringBuilder sql )
        {
            sql.Append( "EXEC " );

            foreach( IDbDataParameter parameter in dbCmd.Parameters )
            {
                if( parameter.Direction == ParameterDirection.ReturnValue )
                {
                    sql.Append( "@" );
                    sql.Append( parameter.ParameterName );
                    sql.Append( " = " );
                    // Only the first ReturnValue parameter is bound to the EXEC result.
                    break;
                }
            }

            sql.Append( dbCmd.CommandText );

            // The separator is a space after the procedure name and a comma after each argument;
            // ReturnValue parameters are skipped because they are already bound before the name.
            var sep = " ";
            foreach( IDbDataParameter parameter in dbCmd.Parameters )
            {
                if( parameter.Direction == ParameterDirection.ReturnValue )
                {
                    continue;
                }

                sql.Append( sep );
                sql.Append( "@" );
                sql.Append( parameter.ParameterName );
                sql.Append( " = " );
                sql.Append( "@" );
                sql.Append( parameter.ParameterName );

                var isOutput = parameter.Direction == ParameterDirection.InputOutput
                            || parameter.Direction == ParameterDirection.Output;
                if( isOutput )
                {
                    sql.Append( " OUTPUT" );
                }

                sep = ", ";
            }

            sql.Append( ";" );
        }

        private static void SynchronizeOutputParameters( IDbCommand from, IDbCommand to )
        {
            // Output and input-output values move from the executed command back to the same-named
            // parameters on the inner command, where callers read them. A return value was copied
            // as Output, so it comes back too.
            foreach( IDataParameter fromParameter in from.Parameters )
            {
                var isOutput = fromParameter.Direction == ParameterDirection.InputOutput
                            || fromParameter.Direction == ParameterDirection.Output;
                if( !isOutput )
                {
                    continue;
                }

                // Parameters are matched by ParameterName, and a null lookup result is skipped.
                var toParameter = (IDataParameter)to.Parameters[ fromParameter.ParameterName ];
                if( toParameter != null )
                {
                    toParameter.Value = fromParameter.Value;
                }
            }
        }
    }
}
