/*
 * Writes CSV fields to a wrapped TextWriter. Numbers, booleans and chars go out as the TextWriter
 * formats them. Strings, objects and formatted text pass through Write(String), which quotes a
 * field when it holds a comma, double quote, CR or LF. Null values write nothing, but the
 * overloads taking appendSeperator still write the comma, so a null keeps its empty field. The
 * caller places separators and row ends itself, through appendSeperator, WriteCsvSeperator and
 * WriteLine; the writer tracks no field or row position.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace DORRINIA.Core.IO {

	/// <summary>
	/// A class which encapsulates a text writer that specifically writes CSV (comma seperated values) data
	/// to text.
	/// </summary>
	/// <remarks>
	/// Implements:
	/// http://tools.ietf.org/html/rfc4180
	/// http://en.wikipedia.org/wiki/Comma-separated_values
	/// </remarks>
	public class CsvTextWriter : MarshalByRefObject, ICsvTextWriter {
		/// <summary>
		/// From here on the writer belongs to this object: disposing this object disposes it.
		/// </summary>
		public CsvTextWriter( TextWriter writer ) {
			if ( writer == null ) {
				throw new ArgumentNullException( "writer" );
			}
			m_writer = writer;
		}

		#region Interface Implementation - IDisposable
		public void Dispose() {
			this.Dispose( disposing: true );
			GC.SuppressFinalize( this );
		}
		protected virtual void Dispose( bool disposing ) {
			// m_disposed makes a second Dispose do nothing, so the inner writer is disposed only
			// once.
			if ( !m_disposed ) {
				if ( disposing ) {
					m_writer.Dispose();
				}
				m_disposed = true;
			}
		}
		#endregion
		#region Interface Implementation - ICsvTextWriter
		#region Write AnyValue
		/// <summary>
		/// These overloads never quote or escape; the text is whatever the matching
		/// TextWriter.Write overload produces.
		/// </summary>
		public virtual void Write( Boolean value ) {
			m_writer.Write( value );
		}
		public virtual void Write( Char value ) {
			m_writer.Write( value );
		}
		public virtual void Write( Decimal value ) {
			m_writer.Write( value );
		}
		public virtual void Write( Double value ) {
			m_writer.Write( value );
		}
		public virtual void Write( Single value ) {
			m_writer.Write( value );
		}
		public virtual void Write( Int32 value ) {
			m_writer.Write( value );
		}
		public virtual void Write( Int64 value ) {
			m_writer.Write( value );
		}
		public virtual void Write( UInt32 value ) {
			m_writer.Write( value );
		}
		public virtual void Write( UInt64 value ) {
			m_writer.Write( value );
		}
		#endregion
		#region Write NullableValue
		public virtual void Write( Boolean? value ) {
			// TextWriter has no overload taking a nullable, so a non-null value is boxed and
			// written through TextWriter.Write(object). A null writes nothing at all.
			if ( value != null ) {
				m_writer.Write( value );
			}
		}
		public virtual void Write( Char? value ) {
			if ( value != null ) {
				m_writer.Write( value );
			}
		}
		public virtual void Write( Decimal? value ) {
			if ( value != null ) {
				m_writer.Write( value );
			}
		}
		public virtual void Write( Double? value ) {
			if ( value != null ) {
				m_writer.Write( value );
			}
		}
		public virtual void Write( Single? value ) {
			if ( value != null ) {
				m_writer.Write( value );
			}
		}
		public virtual void Write( Int32? value ) {
			if ( value != null ) {
				m_writer.Write( value );
			}
		}
		public virtual void Write( Int64? value ) {
			if ( value != null ) {
				m_writer.Write( value );
			}
		}
		public virtual void Write( UInt32? value ) {
			if ( value != null ) {
				m_writer.Write( value );
			}
		}
		public virtual void Write( UInt64? value ) {
			if ( value != null ) {
				m_writer.Write( value );
			}
		}
		#endregion
		#region Write AnyValue,Seperator
		public virtual void Write( Boolean value, bool appendSeperator ) {
			m_writer.Write( value );
			// The comma comes after the value, so Write(1, true) followed by Write(2) gives 1,2.
			if ( appendSeperator ) {
				this.WriteCsvSeperator();
			}
		}
		public virtual void Write( Char value, bool appendSeperator ) {
			m_writer.Write( value );
			if ( appendSeperator ) {
				this.WriteCsvSeperator();
			}
		}
		public virtual void Write( Decimal value, bool appendSeperator ) {
			m_writer.Write( value );
			if ( appendSeperator ) {
				this.WriteCsvSeperator();
			}
		}
		public virtual void Write( Double value, bool appendSeperator ) {
			m_writer.Write( value );
			if ( appendSeperator ) {
				this.WriteCsvSeperator();
			}
		}
		public virtual void Write( Single value, bool appendSeperator ) {
			m_writer.Write( value );
			if ( appendSeperator ) {
				this.WriteCsvSeperator();
			}
		}
		public virtual void Write( Int32 value, bool appendSeperator ) {
			m_writer.Write( value );
			if ( appendSeperator ) {
				this.WriteCsvSeperator();
			}
		}
		public virtual void Write( Int64 value, bool appendSeperator ) {
			m_writer.Write( value );
			if ( appendSeperator ) {
				this.WriteCsvSeperator();
			}
		}
		public virtual void Write( UInt32 value, bool appendSeperator ) {
			m_writer.Write( value );
			if ( appendSeperator ) {
				this.WriteCsvSeperator();
			}
		}
		public virtual void Write( UInt64 value, bool appendSeperator ) {
			m_writer.Write( value );
			if ( appendSeperator ) {
				this.WriteCsvSeperator();
			}
		}
		#endregion
		#region Write NullableValue,Seperator
		public virtual void Write( Boolean? value, bool appendSeperator ) {
			if ( value != null ) {
				m_writer.Write( value );
			}
			// The separator is written even when the value is null. Write((int?)null, true)
			// followed by Write(5) gives ,5, so the column count stays the same.
			if ( appendSeperator ) {
				this.WriteCsvSeperator();
			}
		}
		public virtual void Write( Char? value, bool appendSeperator ) {
			if ( value != null ) {
				m_writer.Write( value );
			}
			if ( appendSeperator ) {
				this.WriteCsvSeperator();
			}
		}
		public virtual void Write( Decimal? value, bool appendSeperator ) {
			if ( value != null ) {
				m_writer.Write( value );
			}
			if ( appendSeperator ) {
				this.WriteCsvSeperator();
			}
		}
		public virtual void Write( Double? value, bool appendSeperator ) {
			if ( value != null ) {
				m_writer.Write( value );
			}
			if ( appendSeperator ) {
				this.WriteCsvSeperator();
			}
		}
		public virtual void Write( Single? value, bool appendSeperator ) {
			if ( value != null ) {
				m_writer.Write( value );
			}
			if ( appendSeperator ) {
				this.WriteCsvSeperator();
			}
		}
		public virtual void Write( Int32? value, bool appendSeperator ) {
			if ( value != null ) {
				m_writer.Write( value );
			}
			if ( appendSeperator ) {
				this.WriteCsvSeperator();
			}
		}
		public virtual void Write( Int64? value, bool appendSeperator ) {
			if ( value != null ) {
				m_writer.Write( value );
			}
			if ( appendSeperator ) {
				this.WriteCsvSeperator();
			}
		}
		public virtual void Write( UInt32? value, bool appendSeperator ) {
			if ( value != null ) {
				m_writer.Write( value );
			}
			if ( appendSeperator ) {
				this.WriteCsvSeperator();
			}
		}
		public virtual void Write( UInt64? value, bool appendSeperator ) {
			if ( value != null ) {
				m_writer.Write( value );
			}
			if ( appendSeperator ) {
				this.WriteCsvSeperator();
			}
		}
		#endregion
		#region Write Object
		public virtual void Write( Object value ) {
			// ignore nulls since writing null won't do any good
			if ( value != null ) {
				// Goes through Write(String), so the ToString text is quoted like any other
				// string. A subclass overriding Write(String) also changes this path.
				this.Write( value.ToString() );
			}
		}
		public virtual void Write( Object value, bool appendSeperator ) {
			// Calls the virtual Write(Object); the comma is appended whether or not the value was
			// null.
			this.Write( value );
			if ( appendSeperator ) {
				this.WriteCsvSeperator();
			}
		}
		#endregion
		#region Write String
		public virtual void Write( String value ) {
			if ( value != null ) {
				// if the value stands alone, no escape
				if ( m_requiresEscape.IsMatch( value ) ) {
					m_writer.Write( "\"" );
					// Each quote is doubled inside the wrapping quotes, so say "hi", ok becomes
					// "say ""hi"", ok". Text such as abc is written unchanged.
					var value2 = value.Replace( "\"", "\"\"" );
					m_writer.Write( value2 );
					m_writer.Write( "\"" );
				} else {
					m_writer.Write( value );
				}
			}
		}
		public virtual void Write( String value, bool appendSeperator ) {
			this.Write( value );
			if ( appendSeperator ) {
				this.WriteCsvSeperator();
			}
		}
		#endregion
		#region Write Format
		public virtual void Write( string format, Object arg0 ) {
			// The arguments are formatted with the inner writer's FormatProvider. The whole result
			// is then escaped as one field, so any commas the format produces get quoted.
			var value = string.Format( m_writer.FormatProvider, format, arg0 );
			this.Write( value );
		}
		public virtual void Write( string format, Object arg0, Object arg1 ) {
			var value = string.Format( m_writer.FormatProvider, format, arg0, arg1 );
			this.Write( value );
		}
		public virtual void Write( string format, Object arg0, Object arg1, Object arg2 ) {
			var value = string.Format( m_writer.FormatProvider, format, arg0, arg1, arg2 );
			this.Write( value );
		}
		public virtual void Write( string format, params Object[] args ) {
			var value = string.Format( m_writer.FormatProvider, format, args );
			this.Write( value );
		}
		#endregion
		#region Write Unescaped
		/// <summary>
		/// The separator is a fixed comma written raw. The escape pattern also lists the comma, so
		/// changing one means changing the other.
		/// </summary>
		public virtual void WriteCsvSeperator() {
			m_writer.Write( "," );
		}
		#endregion
		#region Write Format
		public virtual void WriteLine() {
			// Ends the row with the inner writer's NewLine and removes no trailing separator. A
			// last field written with appendSeperator true therefore leaves an empty field at the
			// end of the row.
			m_writer.WriteLine();
		}
		#endregion
		#endregion

		private readonly TextWriter m_writer;

		private bool m_disposed;

		/// <summary>
		/// Shared by every instance. IsMatch is true when any single character of the value,
		/// anywhere in the string, is one of the four listed.
		/// </summary>
		private static readonly Regex m_requiresEscape = new Regex(
			@"[,""\r\n]",
			RegexOptions.Singleline | RegexOptions.Compiled
		);

	}

}
