using System;
using System.Globalization;
using System.Xml.Linq;

namespace DORRINIA.Core.Xml.Linq {
	/// <summary>
	/// Provides a set of static extension methods for the
	/// <see cref="XElement"/> which makes extracting
	/// values from attributes much simpler.
	/// </summary>
	/// <remarks>
	/// <para>Compare:
	/// </para>
	/// <para><code><![CDATA[
	/// var value = `XAttribute.Parse`(element.Attribute("value").Value);
	///
	/// -OR-
	/// 
	/// XAttribute attribute = element.Attribute("value");
	/// Int32 value;
	/// if (attribute != null) {
	///		value = XmlConvert.ToInt32(`attribute.Value`);
	/// } else {
	///		value = defaultValue;			// We have no value
	/// }
	/// 
	/// -OR-
	/// 
	/// var value = element.ParseAttribute("value", 0);
	/// ]]></code></para>
	/// </remarks>
	public static class XElementParseExtensions {
		/// <summary>
		/// Gets an attribute value from an XML element, if present, or
		/// a default value if it is not present.
		/// </summary>
		/// <typeparam name="T">The type of the value to parse.</typeparam>
		/// <param name="element">The <see cref="XElement"/> to parse from.</param>
		/// <param name="attributeName">The value identifying the qualified name of
		/// the attribute.</param>
		/// <param name="parseFunction">The parse function to use as a means of
		/// converting the attribute value from its serialized string format
		/// into the type described by <typeparamref name="T"/>.</param>
		/// <param name="defaultValue">The default value to return if the attribute
		/// is not present or the value's format cannot be parsed.</param>
		/// <returns>The resulting value; or <paramref name="defaultValue" />.</returns>
		/// <seealso cref="TryParseAttribute{T}(XElement, XName, TryGetFunc{string, T},
		///	out T)"/>
		public static T ParseAttribute<T>( this XElement element, XName attributeName, TryGetFunc<string, T> parseFunction, T defaultValue ) {
			T value;
			AttributeParseResult result = TryParseAttribute<T>( element, attributeName, parseFunction, out value );

			if ( result == AttributeParseResult.Parsed ) {
				return value;
			} else {
				return defaultValue;
			}
		}

		/// <summary>
		/// Gets an attribute value from an XML element, if present, without
		/// throwing an exception if the attribute's format is invalid.
		/// </summary>
		/// <typeparam name="T">The type of the value to parse.</typeparam>
		/// <param name="element">The <see cref="XElement"/> to parse from.</param>
		/// <param name="attributeName">The value identifying the qualified name of
		/// the attribute.</param>
		/// <param name="parseFunction">The parse function to use as a means of
		/// converting the attribute value from its serialized string format
		/// into the type described by <typeparamref name="T"/>.</param>
		/// <param name="value">The resulting value; or <c>default(T)</c> if the attribute
		/// is not present or the format is invalid.</param>
		/// <returns>If the attribute is present <see cref="AttributeParseResult.Parsed"/>;
		/// otherwise the reason it could not be parsed.</returns>
		/// <seealso cref="ParseAttribute{T}(XElement, XName, TryGetFunc{string, T}, T)"/>
		public static AttributeParseResult TryParseAttribute<T>( this XElement element, XName attributeName, TryGetFunc<string, T> parseFunction, out T value ) {
			// A missing attribute is reported separately from a bad format; an empty attribute
			// value is passed to the parser.
			XAttribute attribute = element.Attribute( attributeName );
			if ( attribute == null ) {
				value = default( T );
				return AttributeParseResult.AttributeMissing;
			} else if ( !parseFunction( attribute.Value, out value ) ) {
				// The parser's out value is reset so a failed parse never leaks a partial result.
				value = default( T );
				return AttributeParseResult.InvalidFormat;
			} else
				return AttributeParseResult.Parsed;
		}

		/// <SAME-AS cref="ParseAttribute{T}(XElement, XName, TryGetFunc{string, T}, T)" />
		public static bool ParseAttribute( this XElement element, XName attributeName, bool defaultValue ) {
			// bool.TryParse accepts only "True" and "False", in any case and with surrounding
			// whitespace; XML's "1" and "0" fall back to the default.
			bool value = element.ParseAttribute<bool>( attributeName, bool.TryParse, defaultValue );
			return value;
		}

		/// <SAME-AS cref="TryParseAttribute{T}(XElement, XName, TryGetFunc{string, T},out T)" />
		public static AttributeParseResult TryParseAttribute( this XElement element, XName attributeName, out bool value ) {
			AttributeParseResult result = element.TryParseAttribute<bool>( attributeName, bool.TryParse, out value );
			return result;
		}

		/// <SAME-AS cref="ParseAttribute{T}(XElement, XName, TryGetFunc{string, T}, T)" />
		public static int ParseAttribute( this XElement element, XName attributeName, int defaultValue ) {
			// int.TryParse uses the current culture, so parsing of signs and whitespace follows
			// the culture rather than the XML rules.
			int value = element.ParseAttribute<int>( attributeName, int.TryParse, defaultValue );
			return value;
		}

		/// <SAME-AS cref="TryParseAttribute{T}(XElement, XName, TryGetFunc{string, T},out T)" />
		public static AttributeParseResult TryParseAttribute( this XElement element, XName attributeName, out int value ) {
			AttributeParseResult result = element.TryParseAttribute<int>( attributeName, int.TryParse, out value );
			return result;
		}

		/// <SAME-AS cref="ParseAttribute{T}(XElement, XName, TryGetFunc{string, T}, T)" />
		public static long ParseAttribute( this XElement element, XName attributeName, long defaultValue ) {
			long value = element.ParseAttribute<long>( attributeName, long.TryParse, defaultValue );
			return value;
		}

		/// <SAME-AS cref="TryParseAttribute{T}(XElement, XName, TryGetFunc{string, T},out T)" />
		public static AttributeParseResult TryParseAttribute( this XElement element, XName attributeName, out long value ) {
			AttributeParseResult result = element.TryParseAttribute<long>( attributeName, long.TryParse, out value );
			return result;
		}

		/// <SAME-AS cref="ParseAttribute{T}(XElement, XName, TryGetFunc{string, T}, T)" />
		public static double ParseAttribute( this XElement element, XName attributeName, double defaultValue ) {
			// The value is read with the invariant culture, as XML writes it, so "1.5" is 1.5 also
			// where the culture's decimal separator is a comma.
			double value = element.ParseAttribute<double>( attributeName, TryParseInvariant, defaultValue );
			return value;
		}

		/// <SAME-AS cref="TryParseAttribute{T}(XElement, XName, TryGetFunc{string, T},out T)" />
		public static AttributeParseResult TryParseAttribute( this XElement element, XName attributeName, out double value ) {
			AttributeParseResult result = element.TryParseAttribute<double>( attributeName, TryParseInvariant, out value );
			return result;
		}

		/// <SAME-AS cref="ParseAttribute{T}(XElement, XName, TryGetFunc{string, T}, T)" />
		public static decimal ParseAttribute( this XElement element, XName attributeName, decimal defaultValue ) {
			// Read with the invariant culture too, so results do not depend on the host locale.
			decimal value = element.ParseAttribute<decimal>( attributeName, TryParseInvariant, defaultValue );
			return value;
		}

		/// <SAME-AS cref="TryParseAttribute{T}(XElement, XName, TryGetFunc{string, T},out T)" />
		public static AttributeParseResult TryParseAttribute( this XElement element, XName attributeName, out decimal value ) {
			AttributeParseResult result = element.TryParseAttribute<decimal>( attributeName, TryParseInvariant, out value );
			return result;
		}

		/// <summary>
		/// Parses with the styles of double.TryParse( string, out double ) in the invariant culture.
		/// </summary>
		private static bool TryParseInvariant( string text, out double value ) {
			return double.TryParse( text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value );
		}

		/// <summary>
		/// Parses with the styles of decimal.TryParse( string, out decimal ) in the invariant culture.
		/// </summary>
		private static bool TryParseInvariant( string text, out decimal value ) {
			return decimal.TryParse( text, NumberStyles.Number, CultureInfo.InvariantCulture, out value );
		}
	}
}
