/*
 * Decorates an IDbCommand: every member is implemented explicitly and forwards to the wrapped
 * command, so callers must use the wrapper through the IDbCommand interface. ExecuteNonQuery,
 * ExecuteScalar and ExecuteReader first write a debug entry and then run the inner command. That
 * entry holds the command type, the trimmed text and each parameter's name and value. Disposing
 * the wrapper disposes the inner command, so the wrapper owns it.
 */
using System;
using System.Text;
using DORRINIA.LP.Logging;

namespace DORRINIA.LP.LayeredArch.Data.Ado {

	public class LoggingDbCommandWrapper : System.Data.IDbCommand {

		private readonly System.Data.IDbCommand m_inner;
		private readonly ILogger m_log;

		public LoggingDbCommandWrapper(System.Data.IDbCommand inner, ILogger log) {
			m_inner = inner;
			m_log = log;
		}

		System.Data.IDbConnection System.Data.IDbCommand.Connection {
			get {
				return m_inner.Connection;
			}
			set {
				m_inner.Connection = value;
			}
		}

		System.Data.IDbTransaction System.Data.IDbCommand.Transaction {
			get {
				return m_inner.Transaction;
			}
			set {
				m_inner.Transaction = value;
			}
		}

		string System.Data.IDbCommand.CommandText {
			get {
				return m_inner.CommandText;
			}
			set {
				m_inner.CommandText = value;
			}
		}

		int System.Data.IDbCommand.CommandTimeout {
			get {
				return m_inner.CommandTimeout;
			}
			set {
				m_inner.CommandTimeout = value;
			}
		}

		System.Data.CommandType System.Data.IDbCommand.CommandType {
			get {
				return m_inner.CommandType;
			}
			set {
				m_inner.CommandType = value;
			}
		}

		System.Data.IDataParameterCollection System.Data.IDbCommand.Parameters {
			get { return m_inner.Parameters; }
		}

		System.Data.UpdateRowSource System.Data.IDbCommand.UpdatedRowSource {
			get {
				return m_inner.UpdatedRowSource;
			}
			set {
				m_inner.UpdatedRowSource = value;
			}
		}

		void System.Data.IDbCommand.Prepare() {
			m_inner.Prepare();
		}

		void System.Data.IDbCommand.Cancel() {
			m_inner.Cancel();
		}

		System.Data.IDbDataParameter System.Data.IDbCommand.CreateParameter() {
			return m_inner.CreateParameter();
		}

		int System.Data.IDbCommand.ExecuteNonQuery() {
			// The message is built only when debug logging is on, so the string work is skipped
			// otherwise.
			if( m_log.IsDebugEnabled ) {
				var sb = new StringBuilder();
				sb.Append("Executing non query ( ");
				sb.Append( m_inner.CommandType );
				sb.Append( " ):\n\n" );
				// Only the logged copy is trimmed; the inner command's text is unchanged.
				sb.Append( m_inner.CommandText.Trim() );
				AppendDataParameters( sb, m_inner.Parameters );
				m_log.Debug( sb.ToString() );
			}

			// Logging runs before execution, so a command that then throws still leaves its log
			// entry.
			return m_inner.ExecuteNonQuery();
		}

		System.Data.IDataReader System.Data.IDbCommand.ExecuteReader() {
			// Routes through the interface overload with CommandBehavior.Default, so all reader
			// logging lives in one place. A text command is then logged as "Executing reader query
			// ( Text - Default ):".
			return ( (System.Data.IDbCommand)this ).ExecuteReader( System.Data.CommandBehavior.Default );
		}

		System.Data.IDataReader System.Data.IDbCommand.ExecuteReader( System.Data.CommandBehavior behavior ) {
			if( m_log.IsDebugEnabled ) {
				var sb = new StringBuilder();
				sb.Append("Executing reader query ( ");
				sb.Append( m_inner.CommandType );
				sb.Append( " - " );
				sb.Append( behavior );
				sb.Append( " ):\n\n" );
				sb.Append( m_inner.CommandText.Trim() );
				AppendDataParameters( sb, m_inner.Parameters );
				m_log.Debug( sb.ToString() );
			}

			return m_inner.ExecuteReader( behavior );
		}

		object System.Data.IDbCommand.ExecuteScalar() {
			if( m_log.IsDebugEnabled ) {
				var sb = new StringBuilder();
				sb.Append("Executing scalar query ( ");
				sb.Append( m_inner.CommandType );
				sb.Append( " ):\n\n" );
				sb.Append( m_inner.CommandText.Trim() );
				AppendDataParameters( sb, m_inner.Parameters );
				m_log.Debug( sb.ToString() );
			}

			return m_inner.ExecuteScalar();
		}

		void IDisposable.Dispose() {
			m_inner.Dispose();
		}

		private static void AppendDataParameters( StringBuilder sb, System.Data.IDataParameterCollection @params ) {

			if( @params.Count > 0 ) {

				sb.Append( "\n\n" );

				foreach ( System.Data.IDataParameter param in @params ) {
					var paramValue = param.Value;
					sb.Append( "@" );
					sb.Append( param.ParameterName );
					sb.Append( ": " );
					sb.Append( paramValue != null
						? paramValue.ToString()
						: "NULL" );
					sb.Append( "\n" );
				}
			}
		}
	}
}
