/*
 * Exposes an event that subscribers attach to for executed database commands.
 */
using System;

namespace DORRINIA.Core.Data.Events
{
	public interface IDbCommandEventNotifier
	{
		event EventHandler< DbCommandEventArgs > CommandExecuted;
	}
}
