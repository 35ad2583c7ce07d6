using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Schema;
using DORRINIA.Core.Xml.Serialization;
using DORRINIA.LP.LayeredArch.Data;

namespace DORRINIA {
	/// <summary>
	/// Represents date and time values that are always UTC.
	/// </summary>
	[Serializable]
	[DORRINIA.Core.Xml.Serialization.XmlSerializer( typeof( UtcDateTime.XmlSerializer ) )]
	[DbTypeConverterAttribute(typeof(UtcDateTime.DbTypeConverter))]
	public struct UtcDateTime : IComparable, IComparable<UtcDateTime>, IEquatable<UtcDateTime> {
		/// <summary>
		/// The backing field for the actual <see cref="UtcDateTime" />.
		/// </summary>
		private readonly DateTime m_dateTime;
		/// <summary>
		/// Represents the maximum valid <see cref="UtcDateTime"/>.
		/// </summary>
		public static readonly UtcDateTime MaxValue = new UtcDateTime( DateTime.MaxValue );
		/// <summary>
		/// A <see cref="UtcDateTime" /> representing the current time now in UTC.
		/// </summary>
		public static UtcDateTime Now {
			get { return new UtcDateTime( DateTime.UtcNow ); }
		}


		/// <summary>
		/// Represents the minimum valid <see cref="UtcDateTime"/>.
		/// </summary>
		public static readonly UtcDateTime MinValue = new UtcDateTime( DateTime.MinValue );

		/// <summary>
		/// Create a <see cref="UtcDateTime"/> from a <see cref="DateTime"/>.
		/// </summary>
		/// <param name="dateTime">The <see cref="DateTime"/> to use
		/// to initialize this <see cref="UtcDateTime"/>.</param>
		public UtcDateTime( DateTime dateTime ) {
			// Rebuilds the value from its parts with millisecond precision. This drops
			// sub-millisecond ticks and resets Kind to Unspecified, whatever Kind the input had.
			// No time-zone conversion happens here, so a local DateTime keeps its wall-clock
			// value.
			m_dateTime = new DateTime( dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, dateTime.Millisecond );
		}
		
		/// <summary>
		/// Create a <see cref="UtcDateTime"/> from a <see cref="Int64"/> number of ticks.
		/// </summary>
		/// <param name="ticks">The number of ticks that define the time.</param>
		public UtcDateTime( long ticks ) {
			// Unlike the DateTime constructor above, this keeps full tick precision, so two values
			// that print the same may still compare unequal.
			m_dateTime = new DateTime( ticks );
		}

		/// <summary>
		/// Create a <see cref="UtcDateTime"/> from a year, month, and day.
		/// </summary>
		/// <param name="year">The year.</param>
		/// <param name="month">The month.</param>
		/// <param name="day">The day.</param>
		public UtcDateTime( int year, int month, int day ) {
			m_dateTime = new DateTime( year, month, day );
		}

		/// <summary>
		/// Create a <see cref="UtcDateTime"/> from a year, month, day, hour, minute,
		/// and second.
		/// </summary>
		/// <param name="year">The year.</param>
		/// <param name="month">The month.</param>
		/// <param name="day">The day.</param>
		/// <param name="hour">The hour.</param>
		/// <param name="minute">The minute.</param>
		/// <param name="second">The second.</param>
		public UtcDateTime( int year, int month, int day, int hour, int minute,
			int second ) {
			m_dateTime = new DateTime( year, month, day, hour, minute, second );
		}

		/// <summary>
		/// Create a <see cref="UtcDateTime"/> from a year, month, day, hour, minute,
		/// second, and millisecond.
		/// </summary>
		/// <param name="year">The year.</param>
		/// <param name="month">The month.</param>
		/// <param name="day">The day.</param>
		/// <param name="hour">The hour.</param>
		/// <param name="minute">The minute.</param>
		/// <param name="second">The second.</param>
		/// <param name="millisecond">The millisecond.</param>
		public UtcDateTime( int year, int month, int day, int hour, int minute,
			int second, int millisecond ) {
			m_dateTime = new DateTime( year, month, day, hour, minute, second, millisecond );
		}

		/// <summary>
		/// Get the day of the week.
		/// </summary>
		public DayOfWeek DayOfWeek {
			get { return m_dateTime.DayOfWeek; }
		}

		/// <summary>
		/// Get the day of the year.
		/// </summary>
		public int DayOfYear {
			get { return m_dateTime.DayOfYear; }
		}

		/// <summary>
		/// Get the number of ticks.
		/// </summary>
		public long Ticks {
			get { return m_dateTime.Ticks; }
		}

		/// <summary>
		/// Get the year.
		/// </summary>
		public int Year {
			get { return m_dateTime.Year; }
		}

		/// <summary>
		/// Get the month.
		/// </summary>
		public int Month {
			get {return m_dateTime.Month; }
		}

		/// <summary>
		/// Get the day of the month.
		/// </summary>
		public int Day {
			get { return m_dateTime.Day; }
		}

		/// <summary>
		/// Get the hour.
		/// </summary>
		public int Hour {
			get { return m_dateTime.Hour; }
		}

		/// <summary>
		/// Get the minute.
		/// </summary>
		public int Minute {
			get { return m_dateTime.Minute; }
		}

		/// <summary>
		/// Get the second.
		/// </summary>
		public int Second {
			get { return m_dateTime.Second; }
		}

		/// <summary>
		/// Get the millisecond.
		/// </summary>
		public int Millisecond {
			get { return m_dateTime.Millisecond; }
		}
		
		/// <summary>
		/// Get the time of day.
		/// </summary>
		public TimeSpan TimeOfDay {
			get { return m_dateTime.TimeOfDay; }
		}

		/// <summary>
		/// Get the date
		/// </summary>
		public UtcDateTime Date {
			// Truncates to midnight of the same day.
			get { return new UtcDateTime( Year, Month, Day ); }
		}

		/// <summary>
		/// Add a <see cref="TimeSpan" /> to this <see cref="UtcDateTime" />.
		/// </summary>
		/// <param name="value">The <see cref="TimeSpan" /> to add to this
		/// <see cref="UtcDateTime" />.</param>
		/// <returns>A <see cref="UtcDateTime" /> whose value started at this
		/// <see cref="UtcDateTime" /> and then has a <see cref="TimeSpan" /> added to
		/// it.</returns>
		public UtcDateTime Add( TimeSpan value ) {
			// Each arithmetic result goes back through the DateTime constructor, so it is
			// truncated to whole milliseconds. For example, adding 0.5 ms to 12:00:00.000 gives
			// 12:00:00.000.
			return new UtcDateTime( m_dateTime.Add( value ) );
		}

		/// <summary>
		/// Add a number of years to this UtcDateTime.
		/// </summary>
		/// <param name="value">The number of years to add.</param>
		/// <returns>A <see cref="UtcDateTime" /> whose value started this
		/// <see cref="UtcDateTime" /> and then has the appropriate number of years
		/// added.</returns>
		public UtcDateTime AddYears( int value ) {
			return new UtcDateTime( m_dateTime.AddYears( value ) );
		}

		/// <summary>
		/// Add a number of months to this UtcDateTime.
		/// </summary>
		/// <param name="months">The number of months to add.</param>
		/// <returns>A <see cref="UtcDateTime" /> whose value started this
		/// <see cref="UtcDateTime" /> and then has the appropriate number of months
		/// added.</returns>
		public UtcDateTime AddMonths( int months) {
			return new UtcDateTime( m_dateTime.AddMonths( months ) );
		}

		/// <summary>
		/// Add a number of days to this UtcDateTime.
		/// </summary>
		/// <param name="value">The number of days to add.</param>
		/// <returns>A <see cref="UtcDateTime" /> whose value started this
		/// <see cref="UtcDateTime" /> and then has the appropriate number of days
		/// added.</returns>
		public UtcDateTime AddDays( double value ) {
			// A fractional value is allowed. AddDays(1.5) moves the time forward by 36 hours.
			return new UtcDateTime( m_dateTime.AddDays( value ) );
		}

		/// <summary>
		/// Add a number of hours to this UtcDateTime.
		/// </summary>
		/// <param name="value">The number of hours to add.</param>
		/// <returns>A <see cref="UtcDateTime" /> whose value started this
		/// <see cref="UtcDateTime" /> and then has the appropriate number of hours
		/// added.</returns>
		public UtcDateTime AddHours( double value ) {
			return new UtcDateTime( m_dateTime.AddHours( value ) );
		}

		/// <summary>
		/// Add a number of minutes to this UtcDateTime.
		/// </summary>
		/// <param name="value">The number of minutes to add.</param>
		/// <returns>A <see cref="UtcDateTime" /> whose value started this
		/// <see cref="UtcDateTime" /> and then has the appropriate number of minutes
		/// added.</returns>
		public UtcDateTime AddMinutes( double value ) {
			return new UtcDateTime( m_dateTime.AddMinutes( value ) );
		}

		/// <summary>
		/// Add a number of seconds to this UtcDateTime.
		/// </summary>
		/// <param name="value">The number of seconds to add.</param>
		/// <returns>A <see cref="UtcDateTime" /> whose value started this
		/// <see cref="UtcDateTime" /> and then has the appropriate number of seconds
		/// added.</returns>
		public UtcDateTime AddSeconds( double value ) {
			return new UtcDateTime( m_dateTime.AddSeconds( value ) );
		}

		/// <summary>
		/// Add a number of milliseconds to this UtcDateTime.
		/// </summary>
		/// <param name="value">The number of milliseconds to add.</param>
		/// <returns>A <see cref="UtcDateTime" /> whose value started this
		/// <see cref="UtcDateTime" /> and then has the appropriate number of
		/// milliseconds added.</returns>
		public UtcDateTime AddMilliseconds( double value ) {
			return new UtcDateTime( m_dateTime.AddMilliseconds( value ) );
		}

		/// <summary>
		/// Get a <see cref="TimeSpan" /> that represents the difference between this
		/// <see cref="UtcDateTime" /> and <paramref name="value" />.
		/// </summary>
		/// <param name="value">The <see cref="UtcDateTime" /> to determine the
		/// difference between.</param>
		/// <returns>A <see cref="TimeSpan" /> that represents the difference between
		/// these <see cref="UtcDateTime" /> objects.</returns>
		public TimeSpan Subtract( UtcDateTime value ) {
			return m_dateTime.Subtract( value.m_dateTime );
		}

		/// <summary>
		/// Subtract <paramref name="value" /> from this <see cref="UtcDateTime" />.
		/// </summary>
		/// <param name="value">The time to subtract.</param>
		/// <returns>A <see cref="UtcDateTime" /> that has the value of this
		/// <see cref="UtcDateTime" /> with <paramref name="value" /> subtracted.
		/// </returns>
		public UtcDateTime Subtract( TimeSpan value ) {
			return new UtcDateTime( m_dateTime.Subtract( value ) );
		}

		/// <summary>
		/// Returns a DateTime equivalent to the <see cref="UtcDateTime"/>.
		/// </summary>
		/// <returns>A DateTime representing the same time as the <see cref="UtcDateTime"/>.</returns>
		public DateTime ToDateTime() {
			return m_dateTime;
		}

		#region IComparable Members

		/// <summary>
		/// Compare this <see cref="UtcDateTime" /> to another object.
		/// </summary>
		/// <param name="value">The <see cref="UtcDateTime" /> to compare together
		/// with this value.</param>
		/// <returns>-1 if this instance is less than
		/// <paramref name="value" />, 0 if this instance is equal to
		/// <paramref name="value" />, and +1 if this instance is greater than
		/// <paramref name="value" />.</returns>
		int IComparable.CompareTo( object value ) {
			if( ! ( value is UtcDateTime ) ) {
				throw new ArgumentException( "value must be of type UtcDateTime" );
			}
			UtcDateTime dt = (UtcDateTime)value;
			int result = Compare( this, dt );
			return result;
		}	// end of method CompareTo

		#endregion

		#region IComparable<UtcDateTime> Members

		/// <summary>
		/// Compare this <see cref="UtcDateTime" /> to another <see cref="UtcDateTime" />.
		/// </summary>
		/// <param name="value">The <see cref="UtcDateTime" /> to compare together
		/// with this <see cref="UtcDateTime" />.</param>
		/// <returns>-1 if this instance is less than
		/// <paramref name="value" />, 0 if this instance is equal to
		/// <paramref name="value" />, and +1 if this instance is greater than
		/// <paramref name="value" />.</returns>
		public int CompareTo( UtcDateTime value ) {
			int result = Compare( this, value );
			return result;
		}	// end of method CompareTo

		#endregion

		/// <summary>
		/// Determines if this instance is equal to another.
		/// </summary>
		/// <param name="value">The instance to determine if it is equal to this one.
		/// </param>
		public bool Equals( UtcDateTime value ) {
			bool isEqual = Equals( this, value );
			return isEqual;
		}	// end of method Equals

		#region Object overrides
		/// <summary>
		/// Determines if this instance is equal to another.
		/// </summary>
		/// <param name="value">The instance to determine if it is equal to this one.
		/// </param>
		public override bool Equals( object value ) {
			if( value is UtcDateTime ) {
				UtcDateTime dt = (UtcDateTime)value;
				bool isEqual = Equals( this, dt );
				return isEqual;
			} else
				return false;
		}	// end of method Equals

		/// <summary>
		/// Determines the value of the hash code of this <see cref="UtcDateTime" />.
		/// </summary>
		/// <returns>An Int32 value representing the hash code of this
		/// <see cref="UtcDateTime" />.</returns>
		public override int GetHashCode() {
			return m_dateTime.GetHashCode();
		}	// end of method GetHashCode

		/// <summary>
		/// Convert this <see cref="UtcDateTime" /> to a String.
		/// </summary>
		/// <returns></returns>
		public override string ToString() {
			// The double braces are escaped literal braces. The text looks like
			// "{utcdatetime:U2020-01-02T03:04:05.006}", which is not the form Parse accepts.
			string formatted = "{{utcdatetime:{0}}}".FormatInvariant(ToParseableString());
			return formatted;
		}
		#endregion

		#region Helper operators methods
		/// <summary>
		/// Add a <see cref="TimeSpan" /> the the <see cref="UtcDateTime" />
		/// <paramref name="d" />.
		/// </summary>
		/// <param name="d">The <see cref="UtcDateTime" /> to add <paramref name="t" />
		/// to.</param>
		/// <param name="t">The <see cref="TimeSpan" /> to add to the
		/// <see cref="UtcDateTime" /> <paramref name="d" />.</param>
		/// <returns>A <see cref="UtcDateTime" /> that contains the value of
		/// <paramref name="d" /> with <paramref name="t" /> added to it.</returns>
		public static UtcDateTime operator +( UtcDateTime d, TimeSpan t ) {
			return new UtcDateTime( d.m_dateTime + t );
		}	//	end of operator +

		/// <summary>
		/// Find the amount of time between two <see cref="UtcDateTime" />s.
		/// </summary>
		/// <param name="d1">The one <see cref="UtcDateTime" /> to determine the time
		/// between.</param>
		/// <param name="d2">The other <see cref="UtcDateTime" /> to determine the time
		/// between.</param>
		/// <returns>The amount of time between <paramref name="d1" /> and
		/// <paramref name="d2" />.</returns>
		public static TimeSpan operator -( UtcDateTime d1, UtcDateTime d2 ) {
			return d1.m_dateTime - d2.m_dateTime;
		}

		/// <summary>
		/// Subtract a <see cref="TimeSpan" /> from a <see cref="UtcDateTime" />.
		/// </summary>
		/// <param name="d">The <see cref="UtcDateTime" /> to subtract a time from.
		/// </param>
		/// <param name="t">The time to subtract.</param>
		/// <returns>A <see cref="UtcDateTime" /> that contains the value of
		/// <paramref name="d" /> with <paramref name="t" /> subtracted from it.
		/// </returns>
		public static UtcDateTime operator -( UtcDateTime d, TimeSpan t ) {
			return new UtcDateTime( d.m_dateTime - t );
		}

		/// <summary>
		/// Check if two <see cref="UtcDateTime" />s are equal.
		/// </summary>
		/// <param name="d1">The first <see cref="UtcDateTime" /> to check for
		/// equality.</param>
		/// <param name="d2">The second <see cref="UtcDateTime" /> to check for
		/// equality.</param>
		/// <returns><c>True</c> if <paramref name="d1" /> and <paramref name="d2" />
		/// are equal.
		/// </returns>
		public static bool operator ==( UtcDateTime d1, UtcDateTime d2 ) {
			bool isEqual = Equals( d1, d2 );
			return isEqual;
		}	// end of method ==

		/// <summary>
		/// Check if two <see cref="UtcDateTime" />s are different.
		/// </summary>
		/// <param name="d1">The first <see cref="UtcDateTime" /> to check for
		/// inequality.</param>
		/// <param name="d2">The second <see cref="UtcDateTime" /> to check for
		/// inequality.</param>
		/// <returns><c>True</c> if <paramref name="d1" /> and <paramref name="d2" />
		/// are not equal.
		/// </returns>
		public static bool operator !=( UtcDateTime d1, UtcDateTime d2 ) {
			bool isEqual = Equals( d1, d2 );
			return ! isEqual;
		}	// end of method !=

		/// <summary>
		/// Check if one <see cref="UtcDateTime" /> is less than another.
		/// </summary>
		/// <param name="d1">The <see cref="UtcDateTime" /> to determine if it is less
		/// than <paramref name="d2" />.</param>
		/// <param name="d2">The <see cref="UtcDateTime" /> to compare with
		/// <paramref name="d1" />.</param>
		/// <returns><c>True</c> if <paramref name="d1" /> is less than
		/// <paramref name="d2" /> and <c>False</c> otherwise.</returns>
		public static bool operator <( UtcDateTime d1, UtcDateTime d2 ) {
			int result = Compare( d1, d2 );
			return result < 0;
		}	// end of method <

		/// <summary>
		/// Check if one <see cref="UtcDateTime" /> is less than or equal to another.
		/// </summary>
		/// <param name="d1">The <see cref="UtcDateTime" /> to determine if it is less
		/// than or equal to <paramref name="d2" />.</param>
		/// <param name="d2">The <see cref="UtcDateTime" /> to compare with
		/// <paramref name="d1" />.</param>
		/// <returns><c>True</c> if <paramref name="d1" /> is less than or equal to
		/// <paramref name="d2" /> and <c>False</c> otherwise.</returns>
		public static bool operator <=( UtcDateTime d1, UtcDateTime d2 ) {
			int result = Compare( d1, d2 );
			return result <= 0;
		}	// end of method <=

		/// <summary>
		/// Check if one <see cref="UtcDateTime" /> is greater than another.
		/// </summary>
		/// <param name="d1">The <see cref="UtcDateTime" /> to determine if it is greater
		/// than <paramref name="d2" />.</param>
		/// <param name="d2">The <see cref="UtcDateTime" /> to compare with
		/// <paramref name="d1" />.</param>
		/// <returns><c>True</c> if <paramref name="d1" /> is greater than
		/// <paramref name="d2" /> and <c>False</c> otherwise.</returns>
		public static bool operator >( UtcDateTime d1, UtcDateTime d2 ) {
			int result = Compare( d1, d2 );
			return result > 0;
		}	// end of method >

		/// <summary>
		/// Check if one <see cref="UtcDateTime" /> is greater than or equal to
		/// another.
		/// </summary>
		/// <param name="d1">The <see cref="UtcDateTime" /> to determine if it is greater
		/// than or equal to <paramref name="d2" />.</param>
		/// <param name="d2">The <see cref="UtcDateTime" /> to compare with
		/// <paramref name="d1" />.</param>
		/// <returns><c>True</c> if <paramref name="d1" /> is greater than or equal to
		/// <paramref name="d2" /> and <c>False</c> otherwise.</returns>
		public static bool operator >=( UtcDateTime d1, UtcDateTime d2 ) {
			int result = Compare( d1, d2 );
			return result >= 0;
		}	// end of method >=
		#endregion

		#region Conversion Functions
		#region Custom format

		/// <summary>
		/// Matches only the exact form made by ToParseableString: a leading "U", fixed-width
		/// fields, and exactly three fraction digits with no zone suffix.
		/// </summary>
		private static Regex m_pattern = new Regex(
			"^U(?<year>[0-9]{4})-(?<month>[0-9]{2})-(?<day>[0-9]{2})"
			+ "T(?<hour>[0-9]{2}):(?<minute>[0-9]{2}):(?<second>[0-9]{2})\\.(?<millis>[0-9]{3})$",
			RegexOptions.Compiled | RegexOptions.CultureInvariant );
		
		/// <summary>
		/// Convert the <see cref="UtcDateTime" /> to a String representation that
		/// can be parsed.
		/// </summary>
		/// <remarks><see cref="Parse" /> and <see cref="TryParse" /> can parse this
		/// string representation.</remarks>
		/// <returns>The new String representation.</returns>
		public string ToParseableString() {
			// The "U" prefix marks the string as this custom format. Invariant culture keeps the
			// digits and separators the same on every machine.
			string iso
				= "U" + m_dateTime.ToString(
					"yyyy-MM-ddTHH:mm:ss.fff",
					CultureInfo.InvariantCulture
				);
			return iso;
		}

		/// <summary>
		/// Convert a String into a <see cref="UtcDateTime" /> and determine if it
		/// was successful.
		/// </summary>
		/// <remarks>A <see cref="UtcDateTime" /> is valid according to this function
		/// if it is in the format "U" followed by ISO 8601 down to fractions of a
		/// second with a decimal point.</remarks>
		/// <param name="s">The String representation of the
		/// <see cref="UtcDateTime" />.</param>
		/// <param name="result">The parsed <see cref="UtcDateTime" /> if
		/// successful.</param>
		/// <returns><c>True</c> if the <paramref name="s" /> was a valid
		/// <see cref="UtcDateTime" />.</returns>
		public static bool TryParse( string s, out UtcDateTime result ) {
			// A null s makes Regex.Match throw ArgumentNullException instead of returning false.
			var match = m_pattern.Match( s );
			if( match.Success ) {
				// Each group holds only ASCII digits of fixed width, so these int.Parse calls
				// cannot fail. Range errors such as month 13 surface in the constructor below.
				int year = int.Parse( match.Groups[ "year" ].Value );
				int month = int.Parse( match.Groups[ "month" ].Value );
				int day = int.Parse( match.Groups[ "day" ].Value );
				int hour = int.Parse( match.Groups[ "hour" ].Value );
				int minute = int.Parse( match.Groups[ "minute" ].Value );
				int second = int.Parse( match.Groups[ "second" ].Value );
				int millis = int.Parse( match.Groups[ "millis" ].Value );
				try {
					result = new UtcDateTime( year, month, day, hour, minute, second, millis );
					return true;
				} catch( Exception ) {
					result = new UtcDateTime();
					return false;
				}
			} else {
				result = new UtcDateTime();
				return false;
			}
		}	// end of method TryParse

		/// <summary>
		/// Convert a String into a <see cref="UtcDateTime" />.  Throws an exception
		/// if it is not valid.
		/// </summary>
		/// <remarks>A <see cref="UtcDateTime" /> is valid according to this function
		/// if it is in the format "U" followed by ISO 8601 down to fractions of a
		/// second with a decimal point.</remarks>
		/// <param name="s">The String representation of the
		/// <see cref="UtcDateTime" />.</param>
		/// <exception cref="ArgumentException">Thrown if the string
		/// representation of the <see cref="UtcDateTime" /> is not valid.</exception>
		/// <returns>The parsed <see cref="UtcDateTime" />.</returns>
		public static UtcDateTime Parse( string s ) {
			UtcDateTime result;
			if( ! TryParse( s, out result ) ) {
				throw new ArgumentException( "s must be a valid date in the format yyyy-MM-ddTHH:mm:ss.fff" );
			}
			return result;
		}
		#endregion

		#region ISO 8601

		/// <summary>
		/// Convert the <see cref="UtcDateTime" /> to a String representation
		/// according to ISO 8601.
		/// </summary>
		/// <remarks>This function and <see cref="TryParseISO" /> can handle
		/// switching back and forth to this String representation.  However, do not
		/// assume that other functions can parse this String representation.
		/// </remarks>
		/// <returns>The new String representation.</returns>
		public string ToISOString() {
			// The literal "Z" is written without any conversion. The stored value is assumed to
			// already be UTC.
			string iso = m_dateTime.ToString( "yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture );
			return iso;
		}	// end of method ToISOString

		/// <summary>
		/// Parses a <see cref="UtcDateTime" /> from an ISO 8601 string representation.
		/// </summary>
		/// <remarks>
		/// Either &quot;Z&quot; or &quot;-0000&quot; or &quot;+0000&quot; can be used to denote UTC.
		/// Any other time offset is considered locale time. In that case the result will be converted
		/// to UTC and the returned object will reflect the time in UTC equivalent to what was passed in in another time offset.
		/// </remarks>
		/// <param name="s">The ISO 8601 string to parse.</param>
		/// <param name="result">The parsed <see cref="UtcDateTime" /> if successful.</param>
		/// <returns><c>True</c> if the <paramref name="s" /> was a valid ISO 8601 string representation.</returns>
		public static bool TryParseISO(string s, out UtcDateTime result) {
			DateTime dateTime;
			// "K" accepts "Z", an offset, or nothing. AdjustToUniversal shifts an offset into UTC.
			// Exactly three fraction digits are required, so "…05Z" without a fraction fails.
			if (DateTime.TryParseExact(s, "yyyy-MM-ddTHH:mm:ss.fffK", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out dateTime)) {
				// The UtcDateTime constructor then drops the Kind, keeping only the adjusted
				// wall-clock parts.
				result = new UtcDateTime(dateTime);
				return true;
			} else {
				result = new UtcDateTime();
				return false;
			}
		}	// end of method TryParseISO

		/// <summary>
		/// Parses a <see cref="UtcDateTime" /> from an ISO 8601 string representation.
		/// </summary>
		/// <remarks>
		/// Either &quot;Z&quot; or &quot;-0000&quot; or &quot;+0000&quot; can be used to denote UTC.
		/// Any other time offset is considered locale time. In that case the result will be converted
		/// to UTC and the returned object will reflect the time in UTC equivalent to what was passed in in another time offset.
		/// </remarks>
		/// <param name="value">The ISO 8601 string representation of the <see cref="UtcDateTime" />.</param>
		/// <exception cref="ArgumentException">Thrown if the string representation of the <see cref="UtcDateTime" /> is not valid.</exception>
		/// <returns>The parsed <see cref="UtcDateTime" />.</returns>
		public static UtcDateTime ParseISO(string value) {
			UtcDateTime result;
			if (!TryParseISO(value, out result)) {
				throw new ArgumentException("The string must be a valid date in the format yyyy-MM-ddTHH:mm:ss.fffZ");
			}
			
			return result;
		}	// end of method ParseISO

		#endregion

		#region Helper static methods
		/// <summary>
		/// Compare two <see cref="UtcDateTime" />s.
		/// </summary>
		/// <param name="t1">One <see cref="UtcDateTime" /> to compare.</param>
		/// <param name="t2">One <see cref="UtcDateTime" /> to compare.</param>
		/// <returns>
		/// -1 if <paramref name="t1" /> is less than <paramref name="t2" />, 0 if
		/// <paramref name="t1" /> is equa to <paramref name="t2" />, and +1 if
		/// <paramref name="t1" /> is greater than <paramref name="t2" />.
		/// </returns>
		public static int Compare( UtcDateTime t1, UtcDateTime t2 ) {
			// Compares ticks only. Kind is always Unspecified after the DateTime constructor, but
			// the tick constructor keeps full precision.
			return DateTime.Compare( t1.m_dateTime, t2.m_dateTime );
		}	// end of method Compare

		/// <summary>
		/// Determine if two <see cref="UtcDateTime" />s are equal.
		/// </summary>
		/// <param name="t1">One <see cref="UtcDateTime" /> to compare.</param>
		/// <param name="t2">The other <see cref="UtcDateTime" /> to compare.</param>
		/// <returns>True if <paramref name="t1" /> is equal to
		/// <paramref name="t2" />.</returns>
		public static bool Equals( UtcDateTime t1, UtcDateTime t2 ) {
			// This static Equals hides object.Equals(object, object) for these arguments. The
			// instance Equals methods and the == operator all route here.
			return DateTime.Equals( t1.m_dateTime, t2.m_dateTime );
		}	// end of method Equals
		#endregion
		#endregion

		/// <summary>
		/// Enables serializing DateTimes as blocks of strings, which preserve appropriate time-zone data.
		/// </summary>
		public sealed class XmlSerializer : IXmlSerializer {
			#region IXmlSerializer Members

			/// <summary>
			/// Gets a value of null--this isn't a real serializer, instances
			/// of this class are just used to help extract string data from
			/// existing serializers.
			/// </summary>
			/// <seealso cref="IXmlSerializer.GetSchema"/>
			public XmlSchema GetSchema( object item ) {
				return null;
			}
			
			/// <summary>
			/// Reads in the string data from the XML and converts it to a
			/// DateTime.
			/// </summary>
			/// <seealso cref="IXmlSerializer.ReadXml"/>
			public object ReadXml( XmlReader reader ) {
				string dateTimeString = reader.ReadElementContentAsString();
				// An empty element reads back as null, which matches WriteXml writing nothing for
				// an empty UtcDateTime?.
				if( dateTimeString.Length > 0 ) {
					// Only the "U…" parseable form is accepted here. ISO text from elsewhere
					// throws ArgumentException.
					return UtcDateTime.Parse( dateTimeString );
				} else
					return null;
			}
			
			/// <summary>
			/// Writes out the DateTime as a text string, with an approriate 
			/// level of timezone precision.
			/// </summary>
			/// <seealso cref="IXmlSerializer.WriteXml"/>
			public void WriteXml( XmlWriter writer, object item ) {
				// A boxed UtcDateTime? with a value boxes as a plain UtcDateTime, so this first
				// branch handles it. A null boxes as null and matches neither branch.
				if( item is UtcDateTime ) {
					UtcDateTime dt = (UtcDateTime)item;
					writer.WriteString( dt.ToParseableString() );
				} else 
				if( item is UtcDateTime? ) {
					UtcDateTime? dt = (UtcDateTime?)item;
					if( dt.HasValue )
						writer.WriteString( dt.Value.ToParseableString() );
				}
			}
			#endregion
		}

		/// <summary>
		/// Enables serializing and deserializing DateTimes as DB type values.
		/// </summary>
		public class DbTypeConverter : DORRINIA.LP.LayeredArch.Data.DbTypeConverter
		{

			/// <summary>
			/// Checks the type if it is convertible from DateTime or DateTime?
			/// </summary>
			/// <param name="sourceType"></param>
			/// <returns></returns>
			public override bool CanConvertFrom( Type sourceType ) {
				if (sourceType.Equals(typeof(DateTime)) || sourceType.Equals(typeof(DateTime?)))
				{
					return true;
				}

				return false;
			}

			/// <summary>
			/// Convert the object of type DateTime, DateTime? to UtcDateTime, UtcDateTime?
			/// </summary>
			/// <param name="value"></param>
			/// <returns></returns>
			public override object ConvertFrom( object value ) {
				if( value is DateTime ) {
					DateTime dt = (DateTime)value;
					return new UtcDateTime( dt );
				}

				if( value is DateTime? ) {
					DateTime? dt = (DateTime?)value;
					// A boxed DateTime? with a value is caught by the DateTime check above, and a
					// null one is null, so a null value never reaches this point. It reaches the
					// message line below, and value.GetType() throws NullReferenceException there.
					return (dt == null) ? null : new UtcDateTime?( new UtcDateTime( dt.Value ) );
				}

				string msg = "This converter cannot convert from type {0}.".FormatInvariant( value.GetType().FullName );
				throw new NotSupportedException( msg );
			}

			/// <summary>
			/// Checks the if the value type is convertible to DateTime type.
			/// </summary>
			/// <param name="valueType"></param>
			/// <param name="dbType"></param>
			/// <param name="dbValueType"></param>
			/// <returns></returns>
			public override bool CanConvertToDb( Type valueType, out DbType dbType, out Type dbValueType ) {
				bool isConvertible = valueType.Equals( typeof(UtcDateTime) ) || valueType.Equals( typeof(UtcDateTime?) );
				if( isConvertible ) {
					dbType = DbType.DateTime;
					dbValueType = typeof(DateTime);
					return true;
				}

				// On failure the out values are placeholders that callers should ignore.
				// AnsiString carries no meaning here.
				dbType = DbType.AnsiString;
				dbValueType = null;
				return false;
			}

			/// <summary>
			/// Extracts the DateTime/ DateTime? from UtcDateTime/UtcDateTime? object value.
			/// </summary>
			/// <param name="value"></param>
			/// <param name="dbType"></param>
			/// <param name="dbValue"></param>
			/// <returns></returns>
			public override void ConvertToDb( object value, out DbType dbType, out object dbValue ) {
				if( value is UtcDateTime ) {
					UtcDateTime udt = (UtcDateTime)value;
					dbType = DbType.DateTime;
					dbValue = udt.ToDateTime();
					return;
				}

				if( value is UtcDateTime? ) {
					UtcDateTime? udt = (UtcDateTime?)value;
					dbType = DbType.DateTime;
					dbValue = ( udt == null ) ? DBNull.Value : udt.Value.ToDateTime();
					return;
				}

				// Boxed null UtcDateTime? arrives here, not in the branch above, and is written as
				// DBNull.
				if( value == null ) {
					dbType = DbType.DateTime;
					dbValue = DBNull.Value;
					return;
				}

				string msg = "This converter cannot convert objects of type {0} to a DbType.".FormatInvariant( value.GetType().FullName );
				throw new NotSupportedException( msg );
			}
		}
	}	// end of class UtcDateTime
}
