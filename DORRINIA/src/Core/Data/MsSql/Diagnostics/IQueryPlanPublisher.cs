/*
 * Hands query plan arguments to listeners; QueryPlanDataReader calls it once per plan.
 */
namespace DORRINIA.Core.Data.MsSql.Diagnostics
{
	public interface IQueryPlanPublisher
	{
		void Publish( object sender, QueryPlanEventArgs args );
	}
}
