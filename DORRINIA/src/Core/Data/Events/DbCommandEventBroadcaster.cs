/*
 * Process-wide singleton implementing both the notifier and the publisher interface, so code that
 * publishes command results and code that subscribes to CommandExecuted meet on one shared
 * Instance.
 */
using System;

namespace DORRINIA.Core.Data.Events {

	public sealed class DbCommandEventBroadcaster : IDbCommandEventNotifier, IDbCommandEventPublisher {

		public static readonly DbCommandEventBroadcaster Instance = new DbCommandEventBroadcaster();

		private DbCommandEventBroadcaster() {
			// do nothing
		}

		public event EventHandler<DbCommandEventArgs> CommandExecuted;

		public void Publish( object sender, DbCommandEventArgs args ) {
			if( args == null ) {
				throw new ArgumentNullException( "args" );
			}

			var handler = CommandExecuted;
			if( handler != null ) {
				handler( sender, args );
			}
		}
	}
}
