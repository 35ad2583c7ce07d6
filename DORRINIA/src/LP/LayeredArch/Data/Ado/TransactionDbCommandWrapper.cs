using System;
using System.Data;
using DORRINIA.Core.Transactions;

namespace DORRINIA.LP.LayeredArch.Data.Ado {
	/// <summary>
	/// An <see cref="IDbCommand"/> wrapper that helps us provide guaranteed valid connections
	/// to other code but also support database transactions.
	/// </summary>
	internal class TransactionDbCommandWrapper : IDbCommand {
		/// <summary>
		/// All wrappers share this single key, so every command in one stateful transaction reuses
		/// one database transaction.
		/// </summary>
		private const string StateKey = "DORRINIA.LP.LayeredArch.Data.Ado.Transaction";

		private readonly IDbCommand m_inner;
		private readonly IStatefulTransaction m_transaction;

		internal TransactionDbCommandWrapper( IDbCommand inner, IStatefulTransaction transaction ) {
			// Both arguments are required; BeginTransaction dereferences each of them.
			if ( inner == null ) {
				throw new ArgumentNullException( "inner" );
			}
			if ( transaction == null ) {
				throw new ArgumentNullException( "transaction" );
			}

			m_inner = inner;
			m_transaction = transaction;
		}

		#region IDbCommand Interface

		IDbConnection IDbCommand.Connection {
			get {
				return m_inner.Connection;
			}
			set {
				m_inner.Connection = value;
			}
		}

		IDbTransaction IDbCommand.Transaction {
			get {
				return m_inner.Transaction;
			}
			set {
				m_inner.Transaction = value;
			}
		}

		String IDbCommand.CommandText {
			get {
				return m_inner.CommandText;
			}
			set {
				m_inner.CommandText = value;
			}
		}

		Int32 IDbCommand.CommandTimeout {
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
				return m_inner.Parameters;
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

		void IDbCommand.Prepare() {
			m_inner.Prepare();
		}

		void IDbCommand.Cancel() {
			m_inner.Cancel();
		}

		IDbDataParameter IDbCommand.CreateParameter() {
			return m_inner.CreateParameter();
		}

		Int32 IDbCommand.ExecuteNonQuery() {
			this.BeginTransaction();
			return m_inner.ExecuteNonQuery();
		}

		IDataReader IDbCommand.ExecuteReader() {
			this.BeginTransaction();
			return m_inner.ExecuteReader();
		}

		/// <summary>
		/// Called with ExecuteReader(SqlCommandBase)'s default of SingleResult|CloseConnection,
		/// this leaves SingleResult only.
		/// </summary>
		IDataReader IDbCommand.ExecuteReader( CommandBehavior behavior ) {
			// We have to stip the CloseConnection off of our behavior or else the
			// transaction will implicitly commit when the connection closes and
			// the caller will not be able to perform any more operations in that
			// logical connection (that is, our transaction).
			behavior &= ~CommandBehavior.CloseConnection;

			this.BeginTransaction();
			return m_inner.ExecuteReader( behavior );
		}

		Object IDbCommand.ExecuteScalar() {
			this.BeginTransaction();

			// Return the results to the caller
			return m_inner.ExecuteScalar();
		}

		void IDisposable.Dispose() {
			m_inner.Dispose();
		}

		#endregion

		/// <summary>
		/// Determines whether the specified object is equal to the current object.
		/// </summary>
		/// <param name="obj">The object to compare with the current object.</param>
		/// <returns><c>true</c> if the specified object is equal to the current object; otherwise,
		/// <c>false</c>.</returns>
		public override bool Equals( object obj ) {
			// Equality is by reference, while the hash comes from the inner command; equal objects
			// still share a hash.
			return ReferenceEquals( this, obj );
		}

		/// <summary>
		/// Serves as a hash function for a particular type. <see cref="M:System.Object.GetHashCode" />
		/// is suitable for use in hashing algorithms and data structures like a hash table.
		/// </summary>
		/// <returns>A hash code for the current <see cref="T:System.Object" />.</returns>
		public override int GetHashCode() {
			return m_inner.GetHashCode();
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>A <see cref="System.String"/> that represents this instance.</returns>
		public override string ToString() {
			return m_inner.ToString();
		}

		// Opens the database transaction if a current one is not already in-scope
		private void BeginTransaction() {
			// A command that already carries a transaction is left as it is, so repeated
			// executions do not start it again.
			if ( m_inner.Transaction == null ) {
				// Begin our transaction if we don't have one in-progress. When we create a transaction
				// and return it to the caller we will attach an event handler to be notified when the
				// transaction state completes so we may commit or rollback our grouped data base commands.
				var dbTrans = m_transaction.GetState( StateKey, () => {
					// Open the transaction and setup an event for when we should commit or rollback
					IDbTransaction trans = m_inner.Connection.BeginTransaction();
					// The handler is attached only inside the factory, so it runs once per shared
					// transaction, not once per command.
					m_transaction.Completed += ( sender, e ) => this.OnTransactionCompleted( trans, e.Action );
					return trans;
				} );

				// We need to pass our current transaction and database connection to subsequent calls or else
				// our commands may not atomically act within the context of the transaction and the connection
				// they are attached to. Some database systems may hang indefinitely if we interleave our commands
				// across connections you would create in your own code.
				var transaction = (IDbTransaction)dbTrans;
				IDbConnection conn = transaction.Connection;

				// Connection strings must match exactly, because the command is moved onto the
				// transaction's connection; a different string would run on the wrong database.
				Boolean notNestingXAs = m_inner.Connection.ConnectionString.Equals( conn.ConnectionString, StringComparison.InvariantCulture );
				if ( notNestingXAs ) {
					IDbConnection ownConnection = m_inner.Connection;
					m_inner.Transaction = transaction;
					m_inner.Connection = transaction.Connection;
					// The command leaves the connection that was created and opened for it for the
					// transaction's one, so that connection is closed here instead of leaking.
					if ( !ReferenceEquals( ownConnection, transaction.Connection ) ) {
						ownConnection.Close();
					}
				} else {
					var msg = "The transaction cannot be shared accross multiple database connections.";
					throw new TransactionException( msg );
				}
			}
		}

		/// <summary>
		/// Called when a transaction has been completed and we need to commit or rollback
		/// a database transaction.
		/// </summary>
		/// <param name="trans">The database transaction instance to perform the action on.</param>
		/// <param name="action">The transaction action requested by the caller.</param>
		/// <exception cref="NotImplementedException">If the transaction action is not supported.
		/// </exception>
		protected virtual void OnTransactionCompleted( IDbTransaction trans, TransactionActions action ) {
			IDbConnection conn = null;
			try {
				// The connection is read before Commit or Rollback, since ADO.NET transactions
				// clear Connection once they complete.
				conn = trans.Connection;

				switch ( action ) {
					case TransactionActions.Commit:
						trans.Commit();
						break;
					case TransactionActions.Rollback:
						trans.Rollback();
						break;
					default:
						String msg = "This method has not been implemented for the {0} action.".FormatInvariant( action );
						throw new NotImplementedException( msg );
				}
			} finally {
				// Nested finally blocks make sure the connection is closed even if Dispose throws.
				try {
					trans.Dispose();
				} finally {
					if ( conn != null ) {
						conn.Close();
					}
				}
			}
		}
	}
}
