using System;

namespace DORRINIA.LP.LayeredArch.Data.Helpers {
	/// <summary>
	/// DynamicDataConverter is a helper class that converts an object from one type to another
	/// The expectation is that multiple objects with the same initial type are converted to the same preferred type.
	/// A new DynamicDataConverter should be created each time the initial type or the preferred type changes.
	/// </summary>
	internal sealed class DynamicDataConverter {
		private readonly Type m_initialType;
		private readonly Type m_preferredType;
		private readonly Func<object, object> m_converter;

		/// <summary>
		/// This constructor takes in two types and gets the appropriate value converter
		/// </summary>
		/// <param name="initialType"></param>
		/// <param name="preferredType"></param>
		internal DynamicDataConverter( Type initialType, Type preferredType ) {
			m_initialType = initialType;
			m_preferredType = preferredType;
			// Resolved once here and reused for every value whose runtime type is the initial
			// type.
			m_converter = DataConverter.Instance.GetValueConverter( m_initialType, m_preferredType );
		}

		/// <summary>
		/// This method is used to convert the value.
		/// A dbnull value or a null reference is a special case and returns a null reference.
		/// An type of object being converted is checked against the unchanged type and, if they're the same the conversion is fast.
		/// If they're different the dynamic conversion is done.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		internal object Convert( object value ) {
			// DBNull and null both become a null reference, so value-type targets get null rather
			// than a default value.
			if( value == DBNull.Value || value == null ) {
				return null;
			}
			Type objectType = value.GetType();
			// Exact type match only; a subclass or any other runtime type goes through the
			// per-call ConvertValue path instead.
			if( objectType.Equals( m_initialType ) ) {
				return m_converter( value );
			}
			return DataConverter.Instance.ConvertValue( value, m_preferredType );
		}
	}
}
