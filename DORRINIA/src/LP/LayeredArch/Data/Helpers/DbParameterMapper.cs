/*
 * Maps .NET parameter types and values to ADO.NET DbType values and database values. Each lookup
 * tries a fixed table of primitive, nullable, string, Guid, DateTime and DataTable types first.
 * Enums and nullable enums come next, through the table entry of their underlying type. Last comes
 * a DbTypeConverter found through DbTypeDescriptor. TryMapParameterType reports whether and how a
 * type maps, and MapParameter converts an actual value, throwing NotSupportedException where no
 * route exists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace DORRINIA.LP.LayeredArch.Data.Helpers
{
	/// <summary>
	/// Maps parameter .NET types to database types.
	/// </summary>
	public static class DbParameterMapper
	{
		/// <summary>
		/// Field initializers run before this body, so the dictionary already exists. Nullable and
		/// non-nullable forms share one DbType, and char and char[] map to String like string does.
		/// </summary>
		static DbParameterMapper()
		{
			m_builtInMappings.Add( typeof( byte ), DbType.Byte );
			m_builtInMappings.Add( typeof( byte? ), DbType.Byte );
			m_builtInMappings.Add( typeof( byte[] ), DbType.Binary );
			m_builtInMappings.Add( typeof( bool ), DbType.Boolean );
			m_builtInMappings.Add( typeof( bool? ), DbType.Boolean );
			m_builtInMappings.Add( typeof( short ), DbType.Int16 );
			m_builtInMappings.Add( typeof( short? ), DbType.Int16 );
			m_builtInMappings.Add( typeof( int ), DbType.Int32 );
			m_builtInMappings.Add( typeof( int? ), DbType.Int32 );
			m_builtInMappings.Add( typeof( long ), DbType.Int64 );
			m_builtInMappings.Add( typeof( long? ), DbType.Int64 );
			m_builtInMappings.Add( typeof( ushort ), DbType.UInt16 );
			m_builtInMappings.Add( typeof( ushort? ), DbType.UInt16 );
			m_builtInMappings.Add( typeof( uint ), DbType.UInt32 );
			m_builtInMappings.Add( typeof( uint? ), DbType.UInt32 );
			m_builtInMappings.Add( typeof( ulong ), DbType.UInt64 );
			m_builtInMappings.Add( typeof( ulong? ), DbType.UInt64 );
			m_builtInMappings.Add( typeof( char ), DbType.String );
			m_builtInMappings.Add( typeof( char? ), DbType.String );
			m_builtInMappings.Add( typeof( char[] ), DbType.String );
			m_builtInMappings.Add( typeof( string ), DbType.String );
			m_builtInMappings.Add( typeof( double ), DbType.Double );
			m_builtInMappings.Add( typeof( double? ), DbType.Double );
			m_builtInMappings.Add( typeof( decimal ), DbType.Decimal );
			m_builtInMappings.Add( typeof( decimal? ), DbType.Decimal );
			m_builtInMappings.Add( typeof( float ), DbType.Single );
			m_builtInMappings.Add( typeof( float? ), DbType.Single );
			m_builtInMappings.Add( typeof( Guid ), DbType.Guid );
			m_builtInMappings.Add( typeof( Guid? ), DbType.Guid );
			m_builtInMappings.Add( typeof( DateTime ), DbType.DateTime );
			m_builtInMappings.Add( typeof( DateTime? ), DbType.DateTime );
			m_builtInMappings.Add( typeof( DataTable ), DbType.Object );
		}

		/// <summary>
		/// Determines if a given .NET type can be used as a database
		/// parameter.
		/// </summary>
		/// <param name="valueType">The .NET type.</param>
		/// <param name="dbType">The database type that the .NET type maps to.</param>
		/// <param name="dbValueType">The .NET type of the equivalent database value.</param>
		/// <returns>True if the .NET type can be converted to a database parameter.</returns>
		public static bool TryMapParameterType( Type valueType, out DbType dbType, out Type dbValueType )
		{
			DbType mappedDbType;
			if( m_builtInMappings.TryGetValue( valueType, out mappedDbType ) )
			{
				dbType = mappedDbType;

				// For a nullable entry the inner type is reported, so int? gives Int32 and int.
				// Types such as byte[] or string are not Nullable<T>, so GetUnderlyingType returns
				// null and the type itself is reported.
				Type underlyingValueType = Nullable.GetUnderlyingType( valueType );
				if( underlyingValueType != null )
				{
					dbValueType = underlyingValueType;
				}
				else
				{
					dbValueType = valueType;
				}

				return true;
			}
			else if( valueType.IsEnum && TryMapEnumParameterType( valueType, out dbType, out dbValueType ) )
			{
				return true;
			}
			else if( valueType.IsGenericType )
			{
				// A nullable enum is generic, and its inner enum is mapped, so a nullable
				// int-backed enum yields Int32 with dbValueType int.
				Type underlyingValueType = Nullable.GetUnderlyingType( valueType );
				if( underlyingValueType != null && underlyingValueType.IsEnum && TryMapEnumParameterType( underlyingValueType, out dbType, out dbValueType ) )
				{
					return true;
				}
			}

			DbTypeConverter converter;
			// This converter step handles types outside the table, and the converter must also
			// agree through CanConvertToDb. An enum whose underlying type is not in the table,
			// such as one backed by sbyte, also reaches this step.
			if( TryGetDbTypeConverter( valueType, out converter ) && converter.CanConvertToDb( valueType, out dbType, out dbValueType ) )
			{
				return true;
			}

			// On failure the outputs are AnsiString and null, so callers should go by the return
			// value.
			dbType = DbType.AnsiString;
			dbValueType = null;
			return false;
		}

		/// <summary>
		/// Maps the database type for parameter based on its value type.
		/// </summary>
		/// <param name="valueType">The type of the parameter.</param>
		/// <param name="value">The value of the parameter.</param>
		/// <param name="dbType">The database type for the parameter.</param>
		/// <param name="dbValue">The database value for the prameter.</param>
		public static void MapParameter( Type valueType, object value, out DbType dbType, out object dbValue )
		{
			if( m_builtInMappings.TryGetValue( valueType, out dbType ) )
			{
				// A null value becomes DBNull.Value, and other values pass through unchanged, so a
				// char stays a char although its DbType is String.
				dbValue = value ?? DBNull.Value;
			}
			else if( valueType.IsEnum )
			{
				// Unlike TryMapParameterType, an enum whose underlying type is not in the table
				// throws here rather than trying a converter.
				MapEnumParameter( valueType, value, out dbType, out dbValue );
			}
			else
			{
				if( valueType.IsGenericType )
				{
					Type underlyingValueType = Nullable.GetUnderlyingType( valueType );
					if( underlyingValueType != null && underlyingValueType.IsEnum )
					{
						MapEnumParameter( underlyingValueType, value, out dbType, out dbValue );
						// Returning here skips the converter lookup below for nullable enums.
						return;
					}
				}

				DbTypeConverter converter;
				if( TryGetDbTypeConverter( valueType, out converter ) )
				{
					converter.ConvertToDb( value, out dbType, out dbValue );
				}
				else
				{
					string message = string.Format( "The type \"{0}\" is not supported.", valueType.FullName );
					throw new NotSupportedException( message );
				}
			}
		}

		private static void MapEnumParameter( Type enumType, object value, out DbType dbType, out object dbValue )
		{
			// The enum's integral type, for example int for a default enum, picks the DbType from
			// the table.
			Type underlyingType = Enum.GetUnderlyingType( enumType );
			if( m_builtInMappings.TryGetValue( underlyingType, out dbType ) )
			{
				if( value != null )
				{
					// A null value becomes DBNull.Value instead of going through EnumUtility.
					dbValue = DORRINIA.Core.Reflection.EnumUtility.GetUnderylingValue( value );
				}
				else
				{
					dbValue = DBNull.Value;
				}
			}
			else
			{
				string message = string.Format( "The type \"{0}\" is not supported.", enumType.FullName );
				throw new NotSupportedException( message );
			}
		}

		private static bool TryMapEnumParameterType( Type enumType, out DbType dbType, out Type dbValueType )
		{
			Type enumValueType = Enum.GetUnderlyingType( enumType );
			DbType mappedDbType;
			if( m_builtInMappings.TryGetValue( enumValueType, out mappedDbType ) )
			{
				dbType = mappedDbType;
				// The reported value type is the integral type, not the enum.
				dbValueType = enumValueType;
				return true;
			}

			dbType = DbType.AnsiString;
			dbValueType = null;
			return false;
		}

		//Attempts to find a DbTypeConverter for a given .NET type.
		private static bool TryGetDbTypeConverter( Type valueType, out DbTypeConverter converter )
		{
			// The lock guards the shared static converter dictionary against concurrent callers.
			lock( m_typeConverters )
			{
				converter = m_typeConverters.GetValueOrAdd( valueType, delegate
				{
					DbTypeConverter converter2;
					if( DbTypeDescriptor.TryGetConverter( valueType, out converter2 ) )
					{
						return converter2;
					}
					// Null stands for no converter and turns into false below.
					return null;
				} );
			}

			return converter != null;
		}

		private static Dictionary<Type, DbType> m_builtInMappings = new Dictionary<Type, DbType>();
		private static Dictionary<Type, DbTypeConverter> m_typeConverters = new Dictionary<Type, DbTypeConverter>();
	}
}
