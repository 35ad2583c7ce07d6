using System;
using System.Globalization;

namespace DORRINIA {
	/// <summary>
	/// Provides some extension methods for culture-invariant formatting and parsing
	/// </summary>
	public static class InvariantFormattingExtensions {

		/// <summary>
		/// Converts the numeric value of this instance to its equivalent string representation
		/// using the formatting conventions of the invariant culture.
		/// </summary>
		/// <param name="value">The value to convert to a string</param>
		/// <returns>A string representation of this value, formatted using the invariant culture</returns>
		public static string ToStringInvariant( this byte value ) {
			// The invariant culture keeps output independent of the current thread culture, so
			// text written on one machine reads back the same on another.
			return value.ToString( CultureInfo.InvariantCulture );
		}

		/// <summary>
		/// Converts the numeric value of this instance to its equivalent string representation
		/// using the formatting conventions of the invariant culture.
		/// </summary>
		/// <param name="value">The value to convert to a string</param>
		/// <returns>A string representation of this value, formatted using the invariant culture</returns>
		public static string ToStringInvariant( this Int16 value ) {
			return value.ToString( CultureInfo.InvariantCulture );
		}

		/// <summary>
		/// Converts the numeric value of this instance to its equivalent string representation
		/// using the formatting conventions of the invariant culture.
		/// </summary>
		/// <param name="value">The value to convert to a string</param>
		/// <returns>A string representation of this value, formatted using the invariant culture</returns>
		public static string ToStringInvariant( this Int32 value ) {
			return value.ToString( CultureInfo.InvariantCulture );
		}

		/// <summary>
		/// Converts the numeric value of this instance to its equivalent string representation
		/// using the formatting conventions of the invariant culture.
		/// </summary>
		/// <param name="value">The value to convert to a string</param>
		/// <returns>A string representation of this value, formatted using the invariant culture</returns>
		public static string ToStringInvariant( this Int64 value ) {
			return value.ToString( CultureInfo.InvariantCulture );
		}

		/// <summary>
		/// Converts the numeric value of this instance to its equivalent string representation
		/// using the formatting conventions of the invariant culture.
		/// </summary>
		/// <param name="value">The value to convert to a string</param>
		/// <returns>A string representation of this value, formatted using the invariant culture</returns>
		public static string ToStringInvariant( this float value ) {
			// Float output uses the default format, which may round; parsing the text back need
			// not return the same bits.
			return value.ToString( CultureInfo.InvariantCulture );
		}

		/// <summary>
		/// Converts the numeric value of this instance to its equivalent string representation
		/// using the formatting conventions of the invariant culture.
		/// </summary>
		/// <param name="value">The value to convert to a string</param>
		/// <returns>A string representation of this value, formatted using the invariant culture</returns>
		public static string ToStringInvariant( this double value ) {
			// Double output uses the default format, which may round; parsing the text back need
			// not return the same bits.
			return value.ToString( CultureInfo.InvariantCulture );
		}

		/// <summary>
		/// Converts the numeric value of this instance to its equivalent string representation
		/// using the formatting conventions of the invariant culture.
		/// </summary>
		/// <param name="value">The value to convert to a string</param>
		/// <returns>A string representation of this value, formatted using the invariant culture</returns>
		public static string ToStringInvariant( this decimal value ) {
			// Decimal keeps trailing zeros of its scale, so 1.50m formats as "1.50", not "1.5".
			return value.ToString( CultureInfo.InvariantCulture );
		}

		/// <summary>
		/// Converts the string representation of a number, formatted using the invariant culture,
		/// to its 64-bit signed integer equivalent.
		/// Returns a value indicating whether the conversion succeeded or failed.
		/// </summary>
		/// <param name="value">The string containing the value to convert.</param>
		/// <param name="ret">
		/// When this method returns, contains a 64-bit signed integer equivalent to the number contained
		/// in <c>value</c> if the conversion succeeded, or undefined if the conversion failed.
		/// The conversion fails if the <c>value</c> is null or empty, is not of the correct format,
		/// or represents a number that is less than <see cref="Int64.MinValue"/>
		/// or greater than <see cref="Int64.MaxValue"/>.
		/// </param>
		/// <returns>
		/// true if the value parameter was converted successfully; otherwise, false.
		/// </returns>
		public static bool TryParseInvariantInt64( this string value, out long ret ) {
			// NumberStyles.Integer allows leading and trailing white space and a leading sign, but
			// no thousands separators or decimal point, so " -42 " parses and "1,000" fails.
			return long.TryParse( value, NumberStyles.Integer, CultureInfo.InvariantCulture, out ret );
		}

		/// <summary>
		/// Converts the string representation of a number, formatted using the invariant culture,
		/// to its 32-bit signed integer equivalent.
		/// Returns a value indicating whether the conversion succeeded or failed.
		/// </summary>
		/// <param name="value">The string containing the value to convert.</param>
		/// <param name="ret">
		/// When this method returns, contains a 32-bit signed integer equivalent to the number contained
		/// in <c>value</c> if the conversion succeeded, or undefined if the conversion failed.
		/// The conversion fails if the <c>value</c> is null or empty, is not of the correct format,
		/// or represents a number that is less than <see cref="Int32.MinValue"/>
		/// or greater than <see cref="Int32.MaxValue"/>.
		/// </param>
		/// <returns>
		/// true if the value parameter was converted successfully; otherwise, false.
		/// </returns>
		public static bool TryParseInvariantInt32( this string value, out int ret ) {
			// Same rules as the 64-bit parse; a value such as "2147483648" fails here because it
			// exceeds Int32.MaxValue, and ret is then 0.
			return int.TryParse( value, NumberStyles.Integer, CultureInfo.InvariantCulture, out ret );
		}
	}
}
