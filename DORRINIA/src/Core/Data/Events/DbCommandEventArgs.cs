using System.Data;

namespace DORRINIA.Core.Data.Events {
	
	/// <summary>
	/// Implements event related functionality that is common to
	/// events whose argument contains a db command.
	/// </summary>
	public abstract class DbCommandEventArgs : System.EventArgs {

		private readonly IDbCommand m_command;

		protected DbCommandEventArgs( IDbCommand command ) {

			// A null command is rejected here, so handlers can read Command without a null check.
			if( command == null ) {
				throw new System.ArgumentNullException( "command" );
			}

			m_command = command;
		}

		/// <summary>
		/// The command associated with the event.
		/// </summary>
		public IDbCommand Command {
			get { return m_command; }
		}
	}
}
