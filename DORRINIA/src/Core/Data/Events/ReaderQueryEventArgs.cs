using System;
using System.Data;

namespace DORRINIA.Core.Data.Events {
	/// <summary>
	/// Event arguments for a reader query, including its command behavior
	/// </summary>
	public sealed class ReaderQueryEventArgs : DbQueryEventArgs {
		private readonly CommandBehavior m_commandBehavior;

		/// <summary>
		/// Also records the CommandBehavior used, so handlers can tell, e.g., a SequentialAccess
		/// read from a CloseConnection read.
		/// </summary>
		public ReaderQueryEventArgs(
			IDbCommand command,
			CommandBehavior commandBehavior,
			TimeSpan duration
			)
			: base( command, duration ) {
			m_commandBehavior = commandBehavior;
		}

		public CommandBehavior CommandBehavior {
			get { return m_commandBehavior; }
		}
	}
}
