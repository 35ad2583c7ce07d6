/*
 * Exposes the QueryExecuted event, carrying query plan arguments, to subscribers.
 */
using System;

namespace DORRINIA.Core.Data.MsSql.Diagnostics
{
	public interface IQueryPlanNotifier
	{
		event EventHandler< QueryPlanEventArgs > QueryExecuted;
	}
}
