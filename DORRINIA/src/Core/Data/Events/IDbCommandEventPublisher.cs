/*
 * Hands database command event arguments to listeners along with a sender.
 */
namespace DORRINIA.Core.Data.Events
{
	public interface IDbCommandEventPublisher
	{
		void Publish( object sender, DbCommandEventArgs args );
	}
}
