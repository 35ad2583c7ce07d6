/*
 * Base data-layer exception whose three constructors simply pass the message and inner exception
 * through to Exception.
 */
using System;

namespace DORRINIA.LP.LayeredArch.Data {
	/// <summary>
	/// 'General' data exception.
	/// </summary>
	public class DataException : Exception {
		public DataException() { }

		public DataException( string message ) : base( message ) { }

		public DataException( string message, Exception innerException ) : base( message, innerException ) { }
	}
}
