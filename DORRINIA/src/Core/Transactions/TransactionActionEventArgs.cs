using System;

namespace DORRINIA.Core.Transactions {
	/// <summary>
	/// Describes the transaction action that resulted in the event.
	/// </summary>
	public class TransactionActionEventArgs : EventArgs
	{
		private readonly TransactionActions m_action;

		/// <summary>
		/// Initializes a new instance of the <see cref="TransactionActionEventArgs"/> class.
		/// </summary>
		/// <param name="action">The action.</param>
		public TransactionActionEventArgs( TransactionActions action ) {
			// The action is fixed at construction; the transaction wrapper commits or rolls back
			// based on it.
			m_action = action;
		}

		/// <summary>
		/// Gets the action.
		/// </summary>
		/// <value>The action.</value>
		public TransactionActions Action {
            get {
                return m_action;
            }
        }
	}
}
