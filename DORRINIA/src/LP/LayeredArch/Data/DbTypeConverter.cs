using System;
using System.Data;

namespace DORRINIA.LP.LayeredArch.Data {
	/// <summary>
	/// Converter used to convert an unsupported .Net type object to one that is supported.
	/// This is required in order to work with various DBMSes that may not support certain .Net types.
	/// </summary>
	public abstract class DbTypeConverter {

		/// <summary>
		/// Indicates if the source type can be converted to a typed object
		/// that is supported by the DBMS.
		/// </summary>
		/// <param name="sourceType"></param>
		/// <returns></returns>
		public abstract bool CanConvertFrom( Type sourceType );

		/// <summary>
		/// Convert an object type to a supported object for the DMBS.
		/// The passed object must be of the type specified in CanConvertFrom.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public abstract object ConvertFrom( object value );

		/// <summary>
		/// Convert the object to an object that is acceptable for the DBMS to use.
		/// </summary>
		/// <param name="value">This object must be of the type returned from a call to ConvertFrom.</param>
		/// <param name="dbType">Indicates the type that should be used to initialize the parameter type.</param>
		/// <param name="dbValue">The value that is acceptable for the given DBType that should be used
		/// to initialize the parameter value.</param>
		/// <returns></returns>
		public abstract void ConvertToDb( object value, out DbType dbType, out object dbValue );

		/// <summary>
		/// Indicates if the ConvertToDb method can convert an object of the specified type.
		/// </summary>
		/// <param name="valueType">Type of value that is passed to the ConvertToDb method.</param>
		/// <param name="dbType">Indicates the type that should be used to initialize the parameter type.</param>
		/// <param name="dbValueType">The type of value that is acceptable for the given DBType that should be used
		/// to initialize the parameter value. If null is returned the value returned from the converter can be
		/// used.</param>
		/// <returns></returns>
		public abstract bool CanConvertToDb( Type valueType, out DbType dbType, out Type dbValueType );
	}
}
