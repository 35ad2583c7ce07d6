using System;
using System.Data;
using System.Data.SqlTypes;
using System.Xml;

namespace DORRINIA.LP.LayeredArch.Data
{
	/// <summary>
	/// Wraps XML text for database parameters; the attribute routes conversion through the nested
	/// DbTypeConverter.
	/// </summary>
	[Serializable]
	[DbTypeConverter( typeof( Xml.DbTypeConverter ) )]
	public class Xml
		: IEquatable<string>, IEquatable<Xml>
	{
		private readonly string m_value;

		#region Constructors

		public Xml( string value )
		{
			// Null is rejected here; the conversion operators below map null to a null reference
			// instead of calling this.
			if( value == null )
				throw new ArgumentNullException( "value" );

			m_value = value;
		}

		#endregion

		#region Properties

		public string Value
		{
			get { return m_value; }
		}

		#endregion

		#region Methods

		public override string ToString()
		{
			return Value.ToString();
		}

		#endregion

		#region IEquatable<string> Members & Helpers

		public bool Equals( string other )
		{
			// Comparison is ordinal string equality on the raw text, so XML that differs only in
			// whitespace or attribute order is unequal.
			return Value.Equals( other );
		}

		#endregion

		#region IEquatable<Xml> Members & Helpers

		public bool Equals( Xml other )
		{
			return Value.Equals( other.Value );
		}

		#endregion

		#region object Overrides

		/// <summary>
		/// The hash is the string's hash, consistent with equality against both Xml and string.
		/// </summary>
		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}

		public override bool Equals( object obj )
		{
			if( obj is Xml )
				return Equals( (Xml)obj);
			if( obj is string )
				return Equals( (string)obj );

			// Any other type falls back to reference equality, which is always false here.
			return base.Equals( obj );
		}

		#endregion

		#region Operators

		/// <summary>
		/// Convert string to XML.
		/// </summary>
		/// <remarks>
		/// Returns null if string is null.
		/// </remarks>
		public static implicit operator Xml( string value )
		{
			return value != null ? new Xml( value ) : null;
		}

		/// <summary>
		/// Convert an XML Node to database XML representation.
		/// </summary>
		/// <remarks>
		/// Returns null if node is null.
		/// </remarks>
		public static implicit operator Xml( XmlNode value )
		{
			// The node's OuterXml is copied as text, so later changes to the node are not
			// reflected.
			return value != null ? new Xml( value.OuterXml ) : null;
		}

		/// <summary>
		/// Returns the string value of the XML object.
		/// </summary>
		/// <remarks>
		/// Returns null if XML object null.
		/// </remarks>
		public static implicit operator string( Xml value )
		{
			return value != null ? value.Value : null;
		}

		#endregion

		/// <summary>
		/// Converter that transforms XML values into their
		/// Microsoft SQL equivalents.
		/// </summary>
		/// <remarks>
		///	Only supported on SQL Server 2005.
		/// </remarks>
		public class DbTypeConverter
			: Data.DbTypeConverter
		{
			#region Type Converter Methods

			/// <summary>
			/// Returns whether this converter can convert the specified type to the type of this converter.
			/// </summary>
			/// <param name="sourceType">The type to test for conversion</param>
			/// <returns> Returns true if the converter can convert the type; otherwise false </returns>
			public override bool CanConvertFrom( Type sourceType )
			{
				return
					sourceType.Equals( typeof( string ) ) ||
					sourceType.Equals( typeof( SqlXml ) );
			}

			/// <summary> Converts the specified value to an instance of Xml </summary>
			/// <param name="value">The value to convert</param>
			/// <returns>An instance of Xml, or null</returns>
			/// <remarks>Throws a System.NotSupportedException if the value is not convertible to Xml </remarks>
			public override object ConvertFrom( object value )
			{
				if( value is string )
				{
					string xml = (string)value;
					return new Xml( xml );
				}
				if( value is SqlXml )
				{
					var sqlXml = (SqlXml)value;
					// A database NULL becomes a null reference, not an Xml with empty text.
					return sqlXml.IsNull ? null : new Xml( sqlXml.Value );
				}
				if( value == null )
					return null;

				string message = string.Format( "This converter cannot convert from type {0}.", value.GetType().FullName );
				throw new NotSupportedException( message );
			}

			/// <summary> 
			/// Returns whether this converter can convert the type of this convert to 
			/// an acceptable database type.
			/// </summary>
			/// <param name="valueType">The type test</param>
			/// <param name="dbType">The database type to convert to. This value will be 
			/// System.Data.DbType.AnsiString if this converter class returns false.</param> 
			/// <param name="dbValueType">The .NET type to convert to. This value will be null if this converter 
			/// class returns false.</param> 
			public override bool CanConvertToDb( Type valueType, out DbType dbType, out Type dbValueType )
			{
				bool canConvert = valueType.Equals( typeof( Xml ) );
				if( canConvert )
				{
					dbType = DbType.Xml;
					// The value reaches the provider as a string tagged DbType.Xml.
					dbValueType = typeof( string );
					return true;
				}
				else
				{
					dbType = DbType.AnsiString;
					dbValueType = null;
					return false;
				}
			}

			/// <summary> 
			/// Converts the value supplied into the value and type to be passed to the database 
			/// provider.
			/// </summary>
			public override void ConvertToDb( object value, out DbType sqlDbType, out object sqlDbValue )
			{
				if( value is Xml )
				{
					sqlDbType = DbType.Xml;
					sqlDbValue = ((Xml)value).Value;
					return;
				}
				if( value == null )
				{
					sqlDbType = DbType.Xml;
					// A null value is sent as DBNull with the Xml type kept.
					sqlDbValue = DBNull.Value;
					return;
				}
				else
				{
					string message = string.Format( "This converter cannot convert objects of type {0} to an SqlDbType.", value.GetType().FullName );
					throw new NotSupportedException( message );
				}
			}
			#endregion
		}
	}
}
