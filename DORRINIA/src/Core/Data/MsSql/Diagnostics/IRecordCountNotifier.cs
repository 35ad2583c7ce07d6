/*
 * Exposes the ReaderClosed event, carrying record count arguments, to subscribers.
 */
using System;

namespace DORRINIA.Core.Data.MsSql.Diagnostics
{
	public interface IRecordCountNotifier
	{
		event EventHandler< RecordCountEventArgs > ReaderClosed;
	}
}
