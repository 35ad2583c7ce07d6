using System;

namespace DORRINIA.LP.LayeredArch.Data
{
	/// <summary>
	/// An exception thrown if there is an error binding an interface.
	/// </summary>
	public sealed class InterfaceBinderTypeException : Exception
	{
		/// <summary>
		/// The constructor is internal, so only code in this assembly can raise this exception.
		/// </summary>
		internal InterfaceBinderTypeException( string message )
			: base( message )
		{
		}
	}
}
