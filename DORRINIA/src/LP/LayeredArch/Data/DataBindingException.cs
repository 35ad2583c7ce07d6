using System;

namespace DORRINIA.LP.LayeredArch.Data {
	/// <summary>
	/// An error occurred in data conversion.
	/// </summary>
	public class DataBindingException : DataException {
		public DataBindingException() { }

		/// <summary>
		/// A subtype, so handlers for DataException also catch it.
		/// </summary>
		public DataBindingException( string message ) : base( message ) { }

		public DataBindingException( string message, Exception innerException ) : base( message, innerException ) { }
	}
}
