using System;

namespace DORRINIA.Core.Transactions
{
	/// <summary>
	/// Defines somthing that is a transaction and it
	/// allows arbritary state to be stored in the transaction.
	/// </summary>
	public interface IStatefulTransaction : IDisposable
	{
		/// <summary>
		/// Raised once the transaction ends, carrying whether it was committed or rolled back.
		/// </summary>
		event EventHandler< TransactionActionEventArgs > Completed;
		void Commit();

		/// <summary>
		/// Returns false and no state when the key has never been stored.
		/// </summary>
		bool TryGetState( string key, out object state );

		/// <summary>
		/// Gets the specefied state in a thread safe way.  If state does not exist in
		/// the context the getter will be called to set the state.  The returned
		/// object will be that of the inital get value.
		/// </summary>
		/// <param name="key">he key to get.</param>
		/// <param name="getter">The callback that will set the specified state to be set if not already done.</param>
		/// <returns>The get state object.</returns>
		object GetState( string key, Func< object > getter );
	}
}
