/*
 * Event data that carries a query plan string, unchanged, to the event's handlers.
 */
using System;

namespace DORRINIA.Core.Data.MsSql.Diagnostics {

	public sealed class QueryPlanEventArgs : EventArgs {

		private readonly string m_queryPlan;

		public QueryPlanEventArgs( string queryPlan ) {
			m_queryPlan = queryPlan;
		}

		public string QueryPlan {
			get { return m_queryPlan; }
		}
	}
}
