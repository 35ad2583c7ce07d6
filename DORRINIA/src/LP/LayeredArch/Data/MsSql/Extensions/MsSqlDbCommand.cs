/*
 * Adapts a SqlClient SqlCommand to IDbCommand by forwarding each member to the wrapped command.
 * Parameters and CreateParameter are the only members that change what callers get back: they hand
 * out a collection wrapper and parameter wrappers built over the inner command's objects.
 */
using System;
using System.Data;

namespace DORRINIA.LP.LayeredArch.Data.MsSql.Extensions {
	using System.Data.SqlClient;

	/// <summary>
	/// Encapsulates a specialized <see cref="IDbCommand"/> that is specific
	/// to Microsoft SQL Server databases.
	/// </summary>
	internal sealed class MsSqlDbCommand : IDbCommand {
		private readonly SqlCommand m_inner;
		private readonly MsSqlDataParameterCollection m_params;

		internal MsSqlDbCommand( SqlCommand inner ) {
			m_inner = inner;
			// The collection wrapper is built once here, so every read of Parameters returns this
			// same object rather than the inner SqlParameterCollection.
			m_params = new MsSqlDataParameterCollection( inner.Parameters );
		}

		IDbConnection IDbCommand.Connection {
			get {
				return m_inner.Connection;
			}
			// SqlCommand.Connection is typed SqlConnection, so the IDbConnection value is set
			// through SqlCommand's own IDbCommand implementation.
			set {
				( (IDbCommand)m_inner ).Connection = value;
			}
		}

		IDbTransaction IDbCommand.Transaction {
			get {
				return m_inner.Transaction;
			}
			// The same cast lets a plain IDbTransaction be assigned.
			set {
				( (IDbCommand)m_inner ).Transaction = value;
			}
		}

		string IDbCommand.CommandText {
			get {
				return m_inner.CommandText;
			}
			set {
				m_inner.CommandText = value;
			}
		}

		int IDbCommand.CommandTimeout {
			get {
				return m_inner.CommandTimeout;
			}
			set {
				m_inner.CommandTimeout = value;
			}
		}

		CommandType IDbCommand.CommandType {
			get {
				return m_inner.CommandType;
			}
			set {
				m_inner.CommandType = value;
			}
		}

		IDataParameterCollection IDbCommand.Parameters {
			get {
				return m_params;
			}
		}

		UpdateRowSource IDbCommand.UpdatedRowSource {
			get {
				return m_inner.UpdatedRowSource;
			}
			set {
				m_inner.UpdatedRowSource = value;
			}
		}

		IDataReader IDbCommand.ExecuteReader( CommandBehavior behavior ) {
			return m_inner.ExecuteReader( behavior );
		}

		void IDbCommand.Prepare() {
			m_inner.Prepare();
		}

		void IDbCommand.Cancel() {
			m_inner.Cancel();
		}

		IDbDataParameter IDbCommand.CreateParameter() {
			SqlParameter innerParam = m_inner.CreateParameter();
			// Each new SqlParameter is wrapped before it is returned, so callers only see the
			// IDbDataParameter wrapper.
			IDbDataParameter param = new MsSqlDbDataParameter( innerParam );
			return param;
		}

		int IDbCommand.ExecuteNonQuery() {
			return m_inner.ExecuteNonQuery();
		}

		IDataReader IDbCommand.ExecuteReader() {
			return m_inner.ExecuteReader();
		}

		object IDbCommand.ExecuteScalar() {
			return m_inner.ExecuteScalar();
		}

		void IDisposable.Dispose() {
			m_inner.Dispose();
		}
	}
}
