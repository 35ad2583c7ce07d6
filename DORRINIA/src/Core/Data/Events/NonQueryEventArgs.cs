using System;
using System.Data;

namespace DORRINIA.Core.Data.Events {
	/// <summary>
	/// This class makes the database non-queyr event paramter 
	/// </summary>
	public sealed class NonQueryEventArgs : DbQueryEventArgs {
		/// <summary>
		/// Adds nothing to DbQueryEventArgs; the type alone marks a non-query execution.
		/// </summary>
		public NonQueryEventArgs( IDbCommand command, TimeSpan duration )
			: base( command, duration ) {
		}
	}
}
