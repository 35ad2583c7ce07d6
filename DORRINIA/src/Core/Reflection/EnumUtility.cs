using System;
using System.Collections.Generic;

namespace DORRINIA.Core.Reflection {
	/// <summary>
	/// Utility methods for working with Enums.
	/// </summary>
	public static class EnumUtility {

		/// <summary>
		/// Only the eight integral types an enum may be based on are mapped; each lambda unboxes
		/// the enum as its underlying primitive.
		/// </summary>
		static EnumUtility() {
			m_enumConverters = new Dictionary<Type, Converter<object, object>>();
			m_enumConverters.Add( typeof( SByte ), ( value ) => (SByte)value );
			m_enumConverters.Add( typeof( Byte ), ( value ) => (Byte)value );
			m_enumConverters.Add( typeof( Int16 ), ( value ) => (Int16)value );
			m_enumConverters.Add( typeof( UInt16 ), ( value ) => (UInt16)value );
			m_enumConverters.Add( typeof( Int32 ), ( value ) => (Int32)value );
			m_enumConverters.Add( typeof( UInt32 ), ( value ) => (UInt32)value );
			m_enumConverters.Add( typeof( Int64 ), ( value ) => (Int64)value );
			m_enumConverters.Add( typeof( UInt64 ), ( value ) => (UInt64)value );
		}

		/// <summary>
		/// Gets the underyling struct/primtive value of an enum
		/// </summary>
		public static object GetUnderylingValue( object value ) {

			// check for null
			if ( value == null ) {
				// A null value yields null instead of an error, unlike a non-enum value, which
				// throws.
				return null;
			}

			// get type
			var type = value.GetType();

			// check if it's an enum
			if ( type.IsEnum ) {

				// get underlying type
				var underlyingType = Enum.GetUnderlyingType( type );

				// find converter
				Converter<Object, Object> converter;
				// A lookup miss is not expected for a real enum, but it surfaces as an
				// ArgumentException rather than a null result.
				if ( m_enumConverters.TryGetValue( underlyingType, out converter ) ) {
					return converter( value );
				} else {
					throw new ArgumentException( "Unsupported enum type." );
				}

			} else {
				throw new ArgumentException( "The value is not an enum." );
			}

		}

		/// <summary>
		/// Gets enums values.
		/// </summary>
		public static TEnum[] GetValues<TEnum>()
			where TEnum : struct {

			// validate the type
			var type = typeof( TEnum );
			if ( !type.IsEnum ) {
				throw new ArgumentException( "The type is not an enum." );
			}

			// get the values
			var values = Enum.GetValues( type );

			// The cast works because Enum.GetValues returns an array typed with the enum itself.
			var results = (TEnum[])values;
			return results;
		}

		/// <summary>
		/// Parses an enumeration value name or returns the specified default value.
		/// </summary>
		public static TEnum ParseOrDefault<TEnum>( string value, TEnum defaultValue )
			where TEnum : struct{

			// Matching is case-sensitive in this overload.
			var result = ParseOrDefault<TEnum>( value, false, defaultValue );
			return result;
		}

		/// <summary>
		/// Parses an enumeration value name or returns the specified default value.
		/// </summary>
		public static TEnum ParseOrDefault<TEnum>( string value, bool ignoreCase, TEnum defaultValue )
			where TEnum : struct {

			// attempt to parse it
			TEnum result;
			// Enum.TryParse also accepts numeric strings, including numbers that match no defined
			// member, so the result need not be a named value.
			if ( Enum.TryParse( value, ignoreCase, out result ) ) {
				return result;
			} else {
				// Null, empty or unmatched input falls back here rather than throwing.
				return defaultValue;
			}
		}

		private static Dictionary<Type, Converter<object, object>> m_enumConverters;

	}

}
