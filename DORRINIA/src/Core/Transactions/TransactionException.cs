using System;

namespace DORRINIA.Core.Transactions {
	/// <summary>
	/// An runtime exception thrown when an exception occurs with a transaction.
	/// </summary>
	public class TransactionException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TransactionException"/> class.
		/// </summary>
		/// <param name="message">The exception message.</param>
		public TransactionException(string message)
			: base(message) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TransactionException"/> class.
		/// </summary>
		/// <param name="message">The exception message.</param>
		/// <param name="innerException">The inner exception.</param>
		public TransactionException(string message, Exception innerException)
			: base(message, innerException) {
		}
	}
}
