/*
 * Puts an encoding step in front of a CsvTextWriter. Each Write overload hands its value to the
 * IEncoder, then passes the TEncoding result to the matching CsvTextWriter call, keeping the
 * appendSeperator flag. Typed overloads give Encode an explicit type argument, so nullable values
 * reach the encoder's nullable overload and plain values its plain one. Object values go through
 * Encode with the type inferred as object. Format overloads encode only their arguments, never the
 * format string. WriteCsvSeperator and WriteLine pass through unchanged, and no state is kept
 * beyond the two collaborators.
 */
using System;
using System.Linq;
using DORRINIA.Core.IO;

namespace DORRINIA.Core.IO.ValueEncoding {
	public sealed class EncodingCsvTextWriter<TEncoding> : ICsvTextWriter {
		/// <summary>
		/// Receives every encoded value, as well as separators and line ends.
		/// </summary>
		private readonly CsvTextWriter m_writer;
		/// <summary>
		/// Turns each written value into TEncoding before it reaches m_writer.
		/// </summary>
		private readonly IEncoder<TEncoding> m_encoder;
		/// <summary>
		/// Neither argument is checked for null; a null one fails when it is first used.
		/// </summary>
		public EncodingCsvTextWriter( CsvTextWriter writer, IEncoder<TEncoding> encoder ) {
			m_writer = writer;
			m_encoder = encoder;
		}

		#region ICsvTextWriter Members
		/// <summary>
		/// With T given as decimal and a decimal? argument, only the Encode overload taking T?
		/// applies, so a null value is passed to the encoder's nullable overload to decide its
		/// encoding.
		/// </summary>
		public void Write( decimal? value, bool appendSeperator ) {
			var valueToWrite = m_encoder.Encode<decimal>( value );
			m_writer.Write( valueToWrite, appendSeperator );
		}

		public void Write( char? value, bool appendSeperator ) {
			var valueToWrite = m_encoder.Encode<char>( value );
			m_writer.Write( valueToWrite, appendSeperator );
		}

		public void Write( double? value, bool appendSeperator ) {
			var valueToWrite = m_encoder.Encode<double>( value );
			m_writer.Write( valueToWrite, appendSeperator );
		}

		public void Write( int? value, bool appendSeperator ) {
			var valueToWrite = m_encoder.Encode<int>( value );
			m_writer.Write( valueToWrite, appendSeperator );
		}

		public void Write( float? value, bool appendSeperator ) {
			var valueToWrite = m_encoder.Encode<float>( value );
			m_writer.Write( valueToWrite, appendSeperator );
		}

		public void Write( bool? value, bool appendSeperator ) {
			var valueToWrite = m_encoder.Encode<bool>( value );
			m_writer.Write( valueToWrite, appendSeperator );
		}

		/// <summary>
		/// For a plain int both Encode overloads apply, but the identity conversion to int beats
		/// the conversion to int?, so the non-nullable overload is used.
		/// </summary>
		public void Write( int value, bool appendSeperator ) {
			var valueToWrite = m_encoder.Encode<int>( value );
			m_writer.Write( valueToWrite, appendSeperator );
		}

		public void Write( float value, bool appendSeperator ) {
			var valueToWrite = m_encoder.Encode<float>( value );
			m_writer.Write( valueToWrite, appendSeperator );
		}

		public void Write( long value, bool appendSeperator ) {
			var valueToWrite = m_encoder.Encode<long>( value );
			m_writer.Write( valueToWrite, appendSeperator );
		}

		public void Write( ulong value, bool appendSeperator ) {
			var valueToWrite = m_encoder.Encode<ulong>( value );
			m_writer.Write( valueToWrite, appendSeperator );
		}

		public void Write( uint value, bool appendSeperator ) {
			var valueToWrite = m_encoder.Encode<uint>( value );
			m_writer.Write( valueToWrite, appendSeperator );
		}

		/// <summary>
		/// Only arg0 is encoded; the format string is passed to m_writer unchanged along with the
		/// encoded argument.
		/// </summary>
		public void Write( String format, Object arg0 ) {
			var valueToWrite = m_encoder.Encode( arg0 );
			m_writer.Write( format, valueToWrite );
		}

		public void Write( String value, bool appendSeperator ) {
			var valueToWrite = m_encoder.Encode<string>( value );
			m_writer.Write( valueToWrite, appendSeperator );
		}

		public void Write( String format, Object arg0, Object arg1 ) {
			var valueToWrite0 = m_encoder.Encode( arg0 );
			var valueToWrite1 = m_encoder.Encode( arg1 );
			m_writer.Write( format, valueToWrite0, valueToWrite1 );
		}

		/// <summary>
		/// Each argument is encoded in order and cast to object to build a new array for m_writer;
		/// a null args array makes Select throw ArgumentNullException.
		/// </summary>
		public void Write( String format, params Object[] args ) {
			var valuesToWrite = args.Select( arg => (object)m_encoder.Encode( arg ) ).ToArray();
			m_writer.Write( format, valuesToWrite );
		}

		public void Write( String format, Object arg0, Object arg1, Object arg2 ) {
			var valueToWrite0 = m_encoder.Encode( arg0 );
			var valueToWrite1 = m_encoder.Encode( arg1 );
			var valueToWrite2 = m_encoder.Encode( arg2 );
			m_writer.Write( format, valueToWrite0, valueToWrite1, valueToWrite2 );
		}

		/// <summary>
		/// Unlike in the format overloads, this string is itself encoded as the value to write.
		/// </summary>
		public void Write( string value ) {
			var valueToWrite = m_encoder.Encode<string>( value );
			m_writer.Write( valueToWrite );
		}

		public void Write( uint? value, bool appendSeperator ) {
			var valueToWrite = m_encoder.Encode<uint>( value );
			m_writer.Write( valueToWrite, appendSeperator );
		}

		public void Write( long? value, bool appendSeperator ) {
			var valueToWrite = m_encoder.Encode<long>( value );
			m_writer.Write( valueToWrite, appendSeperator );
		}

		public void Write( ulong? value, bool appendSeperator ) {
			var valueToWrite = m_encoder.Encode<ulong>( value );
			m_writer.Write( valueToWrite, appendSeperator );
		}

		/// <summary>
		/// Encode's type argument is inferred as object here, so a boxed int goes through
		/// Encode&lt;object&gt;, not Encode&lt;int&gt;.
		/// </summary>
		public void Write( object value, bool appendSeperator ) {
			var valueToWrite = m_encoder.Encode( value );
			m_writer.Write( valueToWrite, appendSeperator );
		}

		public void Write( object value ) {
			var valueToWrite = m_encoder.Encode( value );
			m_writer.Write( valueToWrite );
		}

		public void Write( uint value ) {
			var valueToWrite = m_encoder.Encode<uint>( value );
			m_writer.Write( valueToWrite );
		}

		public void Write( long value ) {
			var valueToWrite = m_encoder.Encode<long>( value );
			m_writer.Write( valueToWrite );
		}

		public void Write( ulong value ) {
			var valueToWrite = m_encoder.Encode<ulong>( value );
			m_writer.Write( valueToWrite );
		}

		public void Write( char? value ) {
			var valueToWrite = m_encoder.Encode<char>( value );
			m_writer.Write( valueToWrite );
		}

		public void Write( bool? value ) {
			var valueToWrite = m_encoder.Encode<bool>( value );
			m_writer.Write( valueToWrite );
		}

		public void Write( int value ) {
			var valueToWrite = m_encoder.Encode<int>( value );
			m_writer.Write( valueToWrite );
		}

		public void Write( char value ) {
			var valueToWrite = m_encoder.Encode<char>( value );
			m_writer.Write( valueToWrite );
		}

		public void Write( bool value ) {
			var valueToWrite = m_encoder.Encode<bool>( value );
			m_writer.Write( valueToWrite );
		}

		public void Write( decimal value ) {
			var valueToWrite = m_encoder.Encode<decimal>( value );
			m_writer.Write( valueToWrite );
		}

		public void Write( float value ) {
			var valueToWrite = m_encoder.Encode<float>( value );
			m_writer.Write( valueToWrite );
		}

		public void Write( double value ) {
			var valueToWrite = m_encoder.Encode<double>( value );
			m_writer.Write( valueToWrite );
		}

		public void Write( bool value, bool appendSeperator ) {
			var valueToWrite = m_encoder.Encode<bool>( value );
			m_writer.Write( valueToWrite, appendSeperator );
		}

		public void Write( ulong? value ) {
			var valueToWrite = m_encoder.Encode<ulong>( value );
			m_writer.Write( valueToWrite );
		}

		public void Write( char value, bool appendSeperator ) {
			var valueToWrite = m_encoder.Encode<char>( value );
			m_writer.Write( valueToWrite, appendSeperator );
		}

		public void Write( double value, bool appendSeperator ) {
			var valueToWrite = m_encoder.Encode<double>( value );
			m_writer.Write( valueToWrite, appendSeperator );
		}

		public void Write( decimal value, bool appendSeperator ) {
			var valueToWrite = m_encoder.Encode<decimal>( value );
			m_writer.Write( valueToWrite, appendSeperator );
		}

		public void Write( uint? value ) {
			var valueToWrite = m_encoder.Encode<uint>( value );
			m_writer.Write( valueToWrite );
		}

		public void Write( double? value ) {
			var valueToWrite = m_encoder.Encode<double>( value );
			m_writer.Write( valueToWrite );
		}

		public void Write( decimal? value ) {
			var valueToWrite = m_encoder.Encode<decimal>( value );
			m_writer.Write( valueToWrite );
		}

		public void Write( float? value ) {
			var valueToWrite = m_encoder.Encode<float>( value );
			m_writer.Write( valueToWrite );
		}

		public void Write( long? value ) {
			var valueToWrite = m_encoder.Encode<long>( value );
			m_writer.Write( valueToWrite );
		}

		public void Write( int? value ) {
			var valueToWrite = m_encoder.Encode<int>( value );
			m_writer.Write( valueToWrite );
		}

		/// <summary>
		/// Separators and line ends bypass the encoder and go straight to m_writer.
		/// </summary>
		public void WriteCsvSeperator() {
			m_writer.WriteCsvSeperator();
		}

		public void WriteLine() {
			m_writer.WriteLine();
		}
		#endregion
	}
}
