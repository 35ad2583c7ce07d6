/*
 * Relays query plan notifications through one shared instance. Publish rejects null arguments,
 * then raises QueryExecuted synchronously for the handlers subscribed at that moment.
 */
using System;

namespace DORRINIA.Core.Data.MsSql.Diagnostics {
    public sealed class QueryPlanBroadcaster : IQueryPlanNotifier, IQueryPlanPublisher {
        #region Singleton

        public static readonly QueryPlanBroadcaster Instance = new QueryPlanBroadcaster();

        #endregion

        public event EventHandler<QueryPlanEventArgs> QueryExecuted;

        private QueryPlanBroadcaster() {
        }

        public void Publish( object sender, QueryPlanEventArgs args ) {
            if ( args == null ) {
                throw new ArgumentNullException( "args" );
            }

            // Copying to a local keeps the null check and the call on the same delegate, even if
            // handlers unsubscribe concurrently.
            EventHandler<QueryPlanEventArgs> queryExecuted = QueryExecuted;
            if ( queryExecuted != null ) {
                queryExecuted( sender, args );
            }
        }
    }
}
