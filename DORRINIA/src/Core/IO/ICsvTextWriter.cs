/*
 * Contract for writing values as CSV text. Each numeric, char and bool type has four forms: plain
 * and nullable, each with and without an appendSeperator flag. Strings and objects have a flagged
 * and an unflagged form. Composite format overloads take one to three arguments or a params array.
 * EncodingCsvTextWriter implements it by encoding each value before writing.
 */
namespace DORRINIA.Core.IO {
	public interface ICsvTextWriter {
		void Write( decimal? value, bool appendSeperator );
		void Write( char? value, bool appendSeperator );
		void Write( double? value, bool appendSeperator );
		void Write( int? value, bool appendSeperator );
		void Write( float? value, bool appendSeperator );
		void Write( bool? value, bool appendSeperator );
		void Write( int value, bool appendSeperator );
		void Write( float value, bool appendSeperator );
		void Write( long value, bool appendSeperator );
		void Write( ulong value, bool appendSeperator );
		void Write( uint value, bool appendSeperator );
		/// <summary>
		/// Write(string, bool) and Write(string format, object) differ only in the second
		/// parameter's type; a bool argument binds to the flagged form by identity conversion
		/// instead of boxing.
		/// </summary>
		void Write( string format, object arg0 );
		void Write( string value, bool appendSeperator );
		void Write( string format, object arg0, object arg1 );
		void Write( string format, params object[] arg );
		void Write( string format, object arg0, object arg1, object arg2 );
		void Write( string value );
		void Write( uint? value, bool appendSeperator );
		void Write( long? value, bool appendSeperator );
		void Write( ulong? value, bool appendSeperator );
		void Write( object value, bool appendSeperator );
		void Write( object value );
		void Write( uint value );
		void Write( long value );
		void Write( ulong value );
		void Write( char? value );
		void Write( bool? value );
		void Write( int value );
		void Write( char value );
		void Write( bool value );
		void Write( decimal value );
		void Write( float value );
		void Write( double value );
		void Write( bool value, bool appendSeperator );
		void Write( ulong? value );
		void Write( char value, bool appendSeperator );
		void Write( double value, bool appendSeperator );
		void Write( decimal value, bool appendSeperator );
		void Write( uint? value );
		void Write( double? value );
		void Write( decimal? value );
		void Write( float? value );
		void Write( long? value );
		void Write( int? value );

		/// <summary>
		/// The separator and the line end can be written on their own, apart from any value.
		/// </summary>
		void WriteCsvSeperator();
		void WriteLine();
	}
}
