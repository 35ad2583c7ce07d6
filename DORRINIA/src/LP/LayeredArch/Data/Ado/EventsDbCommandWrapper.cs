using System;
using System.Data;

namespace DORRINIA.LP.LayeredArch.Data.Ado {

	/// <summary>
	/// Decorator over an IDbCommand that raises events after ExecuteNonQuery and ExecuteScalar; all
	/// other members forward to the wrapped command.
	/// </summary>
	public class EventsDbCommandWrapper : IDbCommand {
		private readonly IDbCommand m_inner;
		private EventHandler<EventArgs> m_executedNonQuery = null;
		private EventHandler<EventArgs> m_executedScalar = null;

		/// <summary>
		/// This constructor takes in the command to wrap
		/// </summary>
		/// <param name="command"></param>
		public EventsDbCommandWrapper( IDbCommand command ) {
			m_inner = command;
		}

		/// <summary>
		/// Raised after a non-query command has been executed
		/// </summary>
		public event EventHandler<EventArgs> ExecutedNonQuery {
			add {
				EventHandler<EventArgs> originalValue;
				EventHandler<EventArgs> comparand;

				// Lock-free add: retry until the field is swapped from exactly the value read, so
				// concurrent subscriptions are never lost.
				do {
					comparand = m_executedNonQuery;
					EventHandler<EventArgs> newValue = (EventHandler<EventArgs>)Delegate.Combine( comparand, value );
					originalValue = System.Threading.Interlocked.CompareExchange( ref m_executedNonQuery, newValue, comparand );
				} while( originalValue != comparand );
			}

			remove {
				EventHandler<EventArgs> originalValue;
				EventHandler<EventArgs> comparand;

				// Same compare-and-swap loop for removal; removing a handler that was never added
				// leaves the list unchanged.
				do {
					comparand = m_executedNonQuery;
					EventHandler<EventArgs> newValue = (EventHandler<EventArgs>)Delegate.Remove( comparand, value );
					originalValue = System.Threading.Interlocked.CompareExchange( ref m_executedNonQuery, newValue, comparand );
				} while( originalValue != comparand );
			}
		}

		/// <summary>
		/// Raised after a scalar command has been executed
		/// </summary>
		public event EventHandler<EventArgs> ExecutedScalar {
			add {
				EventHandler<EventArgs> originalValue;
				EventHandler<EventArgs> comparand;

				do {
					comparand = m_executedScalar;
					EventHandler<EventArgs> newValue = (EventHandler<EventArgs>)Delegate.Combine( comparand, value );
					originalValue = System.Threading.Interlocked.CompareExchange( ref m_executedScalar, newValue, comparand );
				} while( originalValue != comparand );
			}

			remove {
				EventHandler<EventArgs> originalValue;
				EventHandler<EventArgs> comparand;

				do {
					comparand = m_executedScalar;
					EventHandler<EventArgs> newValue = (EventHandler<EventArgs>)Delegate.Remove( comparand, value );
					originalValue = System.Threading.Interlocked.CompareExchange( ref m_executedScalar, newValue, comparand );
				} while( originalValue != comparand );
			}
		}



		#region IDbCommand Members

		/// <summary>
		/// This method cancels the current operation
		/// </summary>
		public void Cancel() {
			m_inner.Cancel();
		}

		/// <summary>
		/// This method returns the current command text
		/// </summary>
		public string CommandText {
			get {
				return m_inner.CommandText;
			}
			set {
				m_inner.CommandText = value;
			}
		}

		/// <summary>
		/// This method gets the timeout of the command
		/// </summary>
		public int CommandTimeout {
			get {
				return m_inner.CommandTimeout;
			}
			set {
				m_inner.CommandTimeout = value;
			}
		}

		/// <summary>
		/// This method returns the type of command being execued
		/// </summary>
		public CommandType CommandType {
			get {
				return m_inner.CommandType;
			}
			set {
				m_inner.CommandType = value;
			}
		}

		/// <summary>
		/// This method returns the database connection
		/// </summary>
		public IDbConnection Connection {
			get {
				return m_inner.Connection;
			}
			set {
				m_inner.Connection = value;
			}
		}

		/// <summary>
		/// This method creates a db specific parameter
		/// </summary>
		/// <returns></returns>
		public IDbDataParameter CreateParameter() {
			return m_inner.CreateParameter();
		}

		/// <summary>
		/// This method executes the command and raises the non-query event
		/// </summary>
		/// <returns></returns>
		public int ExecuteNonQuery()
		{
			int result = m_inner.ExecuteNonQuery();
			// Raised only after the inner call returns; if it throws, no event is raised. An
			// exception from a handler propagates and the result is not returned.
			this.OnExecutedNonQuery( EventArgs.Empty );
			return( result );
		}

		/// <summary>
		/// This method returns the underlying database reader
		/// </summary>
		/// <param name="behavior"></param>
		/// <returns></returns>
		public IDataReader ExecuteReader( CommandBehavior behavior ) {
			// Reader executions raise no event.
			return m_inner.ExecuteReader( behavior );
		}

		/// <summary>
		/// This method executes the command and returns a database reader
		/// </summary>
		/// <returns></returns>
		public IDataReader ExecuteReader() {
			return m_inner.ExecuteReader();
		}

		/// <summary>
		/// This method executes the command and raises the scalar event
		/// </summary>
		/// <returns></returns>
		public object ExecuteScalar() {
			object result = m_inner.ExecuteScalar();
			this.OnExecutedScalar( EventArgs.Empty );
			return( result );
		}

		/// <summary>
		/// This mehtod gets the parameters to be passed to the database call
		/// </summary>
		public IDataParameterCollection Parameters {
			get { return m_inner.Parameters; }
		}

		/// <summary>
		/// This method prepares the command on the data source
		/// </summary>
		public void Prepare() {
			m_inner.Prepare();
		}

		/// <summary>
		/// This method gets the current database transaction
		/// </summary>
		public IDbTransaction Transaction {
			get {
				return m_inner.Transaction;
			}
			set {
				m_inner.Transaction = value;
			}
		}

		/// <summary>
		/// This method gets the current row source updated from the database
		/// </summary>
		public UpdateRowSource UpdatedRowSource {
			get {
				return m_inner.UpdatedRowSource;
			}
			set {
				m_inner.UpdatedRowSource = value;
			}
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Tidy up
		/// </summary>
		public void Dispose() {
			// Disposes the wrapped command; subscribers stay attached.
			m_inner.Dispose();
		}

		#endregion

		/// <summary>
		/// Two wrappers are equal when their wrapped commands are equal, and the hash code follows
		/// the wrapped command so Equals and GetHashCode agree.
		/// </summary>
		public override bool Equals( object obj ) {
			if( obj is EventsDbCommandWrapper ) {
				var other = (EventsDbCommandWrapper)obj;
				return m_inner.Equals( other.m_inner );
			}
			return base.Equals( obj );
		}

		public override int GetHashCode() {
			return m_inner.GetHashCode();
		}

		public override string ToString() {
			return m_inner.ToString();
		}


		/// <summary>
		/// Raises the ExecutedNonQuery event
		/// </summary>
		protected virtual void OnExecutedNonQuery( EventArgs args ) {
			// Read once, so a handler removed on another thread is not invoked as null.
			var handler = m_executedNonQuery;
			if( handler != null ) {
				handler( this, args );
			}
		}

		/// <summary>
		/// Raises the ExecutedScalar event
		/// </summary>
		protected virtual void OnExecutedScalar( EventArgs args )
		{
			var handler = m_executedScalar;
			if( handler != null )
			{
				handler( this, args );
			}
		}


	}
}
