using System;
using System.Collections.Generic;
using DORRINIA.Core.Reflection;

namespace DORRINIA.LP.LayeredArch.Data.Helpers {
	/// <summary>
	/// Provides methods for converting database values into other values based on
	/// their compatible types.
	/// </summary>
	public class DataConverter {
		/// <summary>
		/// Gets a singleton instance of the <see cref="DataConverter"/> class.
		/// </summary>
		public static readonly DataConverter Instance = new DataConverter();

		/// <summary>
		/// Converters are cached per source and target type pair; a null entry records that no
		/// conversion exists, so the lookup is not repeated.
		/// </summary>
		private readonly Dictionary<string, Converter<Object, Object>> m_converters =
			new Dictionary<string, Converter<Object, Object>>( StringComparer.InvariantCulture );

		private DataConverter() {
		}

		/// <summary>
		/// Converts the database value into another value based on
		/// their compatible types.
		/// </summary>
		/// <typeparam name="T">The type of value to convert the database value into.</typeparam>
		/// <param name="value">The database value to convert.</param>
		/// <returns>If our conversion is successful, the value is returned as the type identified
		/// by <typeparamref name="T"/>.</returns>
		/// <exception cref="InvalidCastException">If the caller attempts to convert a <c>NULL</c> database value
		/// into a <c>System.ValueType</c> object, such as an <see cref="Int32"/>.</exception>
		public T ConvertValue<T>( Object value ) {
			var result = (T)this.ConvertValue( value, typeof( T ) );
			return result;
		}

		/// <summary>
		/// Converts the database value into another value based on
		/// their compatible types.
		/// </summary>
		/// <param name="value">The database value to convert.</param>
		/// <param name="preferredType">The type of value to convert the database value into.</param>
		/// <returns>If our conversion is successful, the value is returned as the type identified
		/// by <paramref name="preferredType"/>.</returns>
		/// <exception cref="InvalidCastException">If the caller attempts to convert a <c>NULL</c> database value
		/// into a <c>System.ValueType</c> object, such as an <see cref="Int32"/>.</exception>
		public Object ConvertValue( Object value, Type preferredType ) {
			// Quick return some primitive value types
			Boolean isPrimitiveType = preferredType.IsPrimitive;

			// Check for a NULL database value
			if ( value == DBNull.Value || value == null ) {
				// A value type that isn't Nullable rejects NULL; a Nullable or reference target yields null.
				if ( preferredType.IsValueType && Nullable.GetUnderlyingType( preferredType ) == null ) {
					throw new InvalidCastException( string.Format( "Cannot cast NULL to {0}", preferredType.Name ) );
				} else {
					return null;
				}
			}

			// Convert the value
			if ( !isPrimitiveType ) {
				// Primitive targets skip conversion and the value is returned unchanged, so a long
				// stays a long and the caller's cast may fail.
				Type sourceType = value.GetType();

				// Check for nullable type conversions
				Converter<Object, Object> converter;
				if ( TryGetDbTypeConverter( preferredType, sourceType, out converter ) ) {
					return converter( value );
				}
			}

			return value;
		}

		private Boolean TryGetDbTypeConverter( Type preferredType, Type valueType, out Converter<Object, Object> converter ) {
			var converterKey = FormatDbTypeConverterKey( preferredType, valueType );

			// The lock spans the lookup, the creation and the Add, so two threads cannot both add
			// the same key.
			lock ( m_converters ) {
				if ( !m_converters.TryGetValue( converterKey, out converter ) ) {
					converter = CreateDbTypeConverter( preferredType, valueType );
					m_converters.Add( converterKey, converter );
				}
			}

			// A cached null means no converter; the caller then returns the value unchanged.
			return ( converter != null );
		}

		/*
		 * Consider the scenario:
		 * (1) valueType = System.Long,   preferredType = System.Int32         & value = System.Long(5)
		 * -OR-
		 * (2) valueType = System.String, preferredType = System.TimeSpan      & value = System.String("01:23:45")
		 * -OR-
		 * (3) valueType = System.String, preferredType = System.Nullable<System.TimeSpan> & value = System.String("01:23:45")
		 * -OR-
		 * (4) valueType = System.Guid,   preferredType = System.Guid?         & value = System.Guid(...)
		 * -OR-
		 * (5) valueType = System.String, preferredType = System.Int32?        & value = System.String("5")
		 * 
		 * In scenario (1) we may be able to use a simple cast to Int32 or IConvertible.ToInt32 method
		 * In scenario (2) we cannot convert a String to a TimeSpan but we can for scenario (3). But why should this matter?
		 */
		private static Converter<Object, Object> CreateDbTypeConverter( Type preferredType, Type valueType ) {
			// Find our underlying type of a Nullable type
			Type underlyingType = Nullable.GetUnderlyingType( preferredType );

			// A Nullable whose underlying type already equals the value type, as in scenario (4),
			// takes the plain branch below and looks up a converter for the Nullable type itself.
			if ( ( underlyingType != null ) && ( !underlyingType.Equals( valueType ) ) ) {
				// The value is being assigned to a Nullable-type. For example, if we are in
				// a scenario like scenario (5) above then we need to convert a String into
				// an Int32 and then into an Int32?. If we are in a scenario like scenario (4)
				// above then we can use our Guid to Guid? converter defined in the Convert
				// class.
				DbTypeConverter dbTypeConverter;

				// Convert our value based on the underlying-type. In scenarios like
				// scenario (3) above an intermediary convertor cannot convert a
				// System.String("1:23:45") into a System.TimeSpan struct. In that
				// case we need our value to remain unchanged for the nullable cast
				// in the next step. So we use a no-op converter which will return the
				// exact same value. We still need to lookup the converter in case
				// the type converter defines custom conversions such as from
				// System.Double to System.Decimal using a rounding to the nearest
				// decimal digit instead of the culture's default number of decimal digits.
				Converter<Object, Object> intermConverter = ( inner => inner );

				// When no converter for the underlying type accepts the source, the identity
				// function is kept and the nullable step receives the raw value.
				if ( DbTypeDescriptor.TryGetConverter( underlyingType, out dbTypeConverter ) ) {
					if ( dbTypeConverter.CanConvertFrom( valueType ) ) {
						intermConverter = dbTypeConverter.ConvertFrom;
					}
				}

				// Now convert our value to a Nullable type. If we are in a
				// scenario like scenario (4) above then our underlying converter
				// was no-op so the value is a Guid struct again.
				Converter<Object, Object> nullableConverter = NullableFactory.CreateConverter( underlyingType );

				// Order matters: the value is converted to the underlying type first, then wrapped
				// as Nullable.
				Converter<Object, Object> converter = ( value => {
					value = intermConverter( value );
					value = nullableConverter( value );

					return value;
				} );

				return converter;
			} else {
				// The value is not being assigned to a Nullable-type. For example, if we
				// are in a scenario like scenario (1) above then we need to convert a
				// System.Long(...) into System.Int32(...). If we are in a scenario like
				// scenario (2) above then we need to convert a System.String into a
				// System.TimeSpan type.
				DbTypeConverter dbTypeConverter;

				if ( DbTypeDescriptor.TryGetConverter( preferredType, out dbTypeConverter ) ) {
					if ( dbTypeConverter.CanConvertFrom( valueType ) ) {
						return dbTypeConverter.ConvertFrom;
					}
				}
			}

			// Reached when neither branch finds a usable converter; this null is cached too.
			return null;
		}

		private static string FormatDbTypeConverterKey( Type preferredType, Type valueType ) {
			// Assembly-qualified names keep same-named types from different assemblies apart; for
			// example, a long read into an int produces "System.Int64, mscorlib, ...>System.Int32,
			// mscorlib, ...".
			string key = valueType.AssemblyQualifiedName + ">" + preferredType.AssemblyQualifiedName;
			return key;
		}

		/// <summary>
		/// Gets a converter that can be used to convert a database type to another type based
		/// on their compatible types. This allows other code to cache types they may repeatedly
		/// convert.
		/// </summary>
		/// <param name="valueType">The type of the database value.</param>
		/// <param name="preferredType">The type of value to convert the database value into.</param>
		/// <returns>A converter instance.</returns>
		public Func<Object, Object> GetValueConverter( Type valueType, Type preferredType ) {
			// Primitive targets get only the NULL-to-null pass-through, the same as ConvertValue
			// returning the value unchanged.
			if ( !preferredType.IsPrimitive ) {
				Converter<Object, Object> converter;
				if ( this.TryGetDbTypeConverter( preferredType, valueType, out converter ) ) {
					Func<Object, Object> entryConverter = ( value ) => {
						if ( value == DBNull.Value || value == null ) {
							// Unlike ConvertValue, NULL turns into null here even for value
							// targets; the caller's unboxing decides what happens next.
							return null;	// Short-circuit SQL NULL conversions
						}

						return converter( value );
					};

					return entryConverter;
				}
			}

			return delegate( Object value ) {
				// Convert SQL NULL values into .NET nulls
				if ( value == DBNull.Value || value == null ) {
					return null;
				}

				// We knew a base conversion element that was for this type mapping. Return the value
				// as this is the best we can handle it.
				return value;
			};
		}
	}
}
