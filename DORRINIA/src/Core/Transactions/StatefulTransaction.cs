/*
 * Holds per-transaction state keyed by string and raises Completed when the transaction finishes:
 * Commit raises it with Commit, and Dispose raises it with Rollback when no commit came first.
 * Every member takes m_lock, and once committed or disposed, each state call and each subscription
 * change throws. Handler exceptions are gathered so that every handler runs. They are then logged
 * and thrown as one TransactionException, or as a CompositeTransactionException when several
 * handlers failed.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DORRINIA.LP.Logging;

namespace DORRINIA.Core.Transactions {

	public sealed class StatefulTransaction : IStatefulTransaction {

		private static readonly ILogger m_log = LogManager.GetLogger( MethodBase.GetCurrentMethod().DeclaringType );

		private readonly object m_lock = new object();

		private bool m_committed = false;
		private bool m_disposed = false;

		/// <summary>
		/// The invariant-culture comparer matches keys the same way under any thread culture and
		/// stays case-sensitive, so "Key" and "key" are separate entries.
		/// </summary>
		private readonly Dictionary<string, object> m_state = new Dictionary<string,object>( StringComparer.InvariantCulture );
		/// <summary>
		/// Backing delegate for the custom Completed event, so add and remove can reject changes
		/// under the lock after commit or dispose.
		/// </summary>
		private EventHandler<TransactionActionEventArgs> m_completed = null;

		[Obsolete( "Use a stored procedure or application level locking instead" )]
		public StatefulTransaction() {
			// do nothing
		}

		private StatefulTransaction( string dummy ) {
			// do nothing
		}

		internal static StatefulTransaction Create() {

#pragma warning disable 612, 618
			var instance = new StatefulTransaction( dummy: null );
#pragma warning restore 612, 618
			return instance;
		}

		public event EventHandler<TransactionActionEventArgs> Completed {

			add {
				lock( m_lock ) {
					if( m_disposed ) {
						throw new ObjectDisposedException( "transaction", "The transaction has already been disposed." );
					}

					if( m_committed ) {
						throw new TransactionException( "The transaction has already been committed." );
					}

					m_completed += value;
				}

			}

			remove {
				lock( m_lock ) {
					if( m_disposed ) {
						throw new ObjectDisposedException( "transaction", "The transaction has already been disposed." );
					}

					if( m_committed ) {
						throw new TransactionException( "The transaction has already been committed." );
					}

					m_completed -= value;
				}

			}

		}

		public void Commit() {

			lock( m_lock ) {
				if( m_disposed ) {
					throw new ObjectDisposedException( "transaction", "The transaction has already been disposed." );
				}

				if( m_committed ) {
					throw new TransactionException( "The transaction has already been committed." );
				}

				if( !m_committed ) {
					try {
						OnCompleted( TransactionActions.Commit );
					}
					finally {
						// Set in finally so that a throwing handler still leaves the transaction
						// committed, and a later Dispose does not raise a Rollback as well.
						m_committed = true;
					}
				}
			}
		}

		public bool TryGetState( string key, out object state ) {

			if( key == null ) {
				throw new ArgumentNullException( "key" );
			}

			lock( m_lock ) {
				if( m_disposed ) {
					throw new ObjectDisposedException( "transaction", "The transaction has already been disposed." );
				}

				if( m_committed ) {
					throw new TransactionException( "The transaction has already been committed." );
				}

				return m_state.TryGetValue( key, out state );
			}
		}

		public object GetState( string key, Func<object> getter ) {

			if( key == null ) {
				throw new ArgumentNullException( "key" );
			}

			object state;

			lock( m_lock ) {
				if( m_disposed ) {
					throw new ObjectDisposedException( "transaction", "The transaction has already been disposed." );
				}

				if( m_committed ) {
					throw new TransactionException( "The transaction has already been committed." );
				}

				if( !m_state.TryGetValue( key, out state ) ) {
					// The getter runs under the lock and only on a cache miss, and its result is
					// cached even when it is null. A second call with the same key returns the
					// first result without calling its getter.
					state = getter();
					m_state.Add( key, state );
				}

				return state;
			}
		}

		public void Dispose() {
			lock( m_lock ) {
				if( !m_disposed ) {
					try {
						if( !m_committed ) {
							OnCompleted( TransactionActions.Rollback );
						}
					}
					finally {
						// Marked disposed and emptied even if rollback handlers throw, so a repeat
						// Dispose does nothing.
						m_disposed = true;
						m_state.Clear();
					}
				}
			}
		}

		private void OnCompleted( TransactionActions action ) {
			if( m_completed != null ) {

				TransactionActionEventArgs args = new TransactionActionEventArgs( action );
				List<Exception> errors = null;

				// Each handler is invoked separately from this list. If the second of three
				// handlers throws, the first and third still run, and the single error is then
				// wrapped as the inner exception of a TransactionException.
				Delegate[] invocationListForm = m_completed.GetInvocationList();
				foreach( EventHandler<TransactionActionEventArgs> handler in invocationListForm ) {

					try {
						handler( this, args );
					}
					catch( Exception ex ) {
						if( errors == null ) {
							errors = new List<Exception>();
						}

						errors.Add( ex );
					}
				}

				if( errors != null && errors.Count > 0 ) {

					string errorMessage;
					Exception error;

					if( errors.Count == 1 ) {
						errorMessage = string.Format(
							"The transaction \"{0}\" action failed. See inner exception for details.",
							action
						);

						error = new TransactionException( errorMessage, errors[ 0 ] );
					}
					else {

						errorMessage = string.Format(
							"The transaction \"{0}\" action failed. See inner exceptions for details.",
							action
						);

						error = new CompositeTransactionException( errorMessage, errors );
					}

					if( m_log.IsErrorEnabled ) {
						m_log.Error( errorMessage, error );
					}

					throw error;
				}
			}
		}
	}
}
