/*
 * Hands record count event arguments to listeners together with a sender.
 */
namespace DORRINIA.Core.Data.MsSql.Diagnostics
{
	public interface IRecordCountPublisher
	{
		void Publish( object sender, RecordCountEventArgs args );
	}
}
