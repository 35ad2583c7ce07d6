using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace DORRINIA.Core.IO {
	/// <summary>
	/// This is a quick and dirty implementation of a CSV reader. It is based
	///  loosely on the RFC for CSVs; http://tools.ietf.org/html/rfc4180
	///
	/// The major assumption is that all records in the file have the same
	///  length; that is, the same number of fields in each record. This
	///  assumption gives us two nice properties:
	///
	/// 1) One (and only one) record can be contained on each line of the CSV.
	///    This is the default behaviour of every modern CSV reader I've
	///    encountered. Making this assumption means that we don't have to
	///    read the whole file, but can process each line as we read it.
	/// 2) Knowing how many columns each record needs to have allows us to throw
	///    an error when a given line fails to have enough columns.
	///
	/// Within a quoted field, a doubled quote is read as a single quote.
	/// </summary>
	public sealed class CsvTextReader : MarshalByRefObject, IDisposable, ICsvTextReader {

		const int BufferSize = 4096;

		readonly TextReader m_reader;

		bool m_disposed;

		/// <summary>
		/// Text is read in 4096-char blocks into m_buffer. m_bufferIndex marks how far the current
		/// record has consumed it.
		/// </summary>
		readonly char[] m_readBuffer = new char[ BufferSize ];
		readonly StringBuilder m_buffer = new StringBuilder();
		int m_bufferIndex = 0;

		public CsvTextReader( TextReader reader ) {
			if( reader == null ) {
				throw new ArgumentNullException( "reader" );
			}

			m_reader = reader;
		}

		public void Dispose() {
			if( !m_disposed ) {
				m_reader.SafeDispose();
				m_disposed = true;
			}
		}

		// ICsvReader
		public string[] ReadLine() {
			string line;
			return ReadLine( false, out line );
		}

		// ICsvReader
		public string[] ReadLine( out string line ) {
			return ReadLine( true, out line );
		}

		/// <summary>
		/// Parses one record. It returns null only when the stream and the buffer are both
		/// exhausted. An empty line yields one empty field, not null.
		/// </summary>
		string[] ReadLine( bool returnLine, out string line ) {
			var values = new List<string>();
			var sb = new StringBuilder();
			bool inField = false;
			bool inQuotedField = false;

			while( true ) {

				// The buffer is refilled only once every buffered char has been consumed, so a
				// record may span several blocks.
				if( m_bufferIndex == m_buffer.Length ) {
					// need to read more text to move on
					int lenRead = ReadIntoBuffer();

					if( lenRead == 0 ) {
						// all text has been consumed

						if( sb.Length > 0 || values.Count > 0) {
							// got here because we're missing a line
							// ending; shortcut the remainders of the
							// function for efficiency and simplicity
							var value = sb.ToString();
							// A final line with no newline may still end in a carriage return,
							// which is dropped here just as it is for a normal line ending.
							value = value.TrimLastCharacter( '\r' );
							values.Add( value );
						}

						if( m_bufferIndex > 0 ) {
							// there is still text in the buffer, so return
							// what has been consumed so far
							line = returnLine ? m_buffer.ToString( 0, m_bufferIndex ) : null;
							m_buffer.Remove( 0, m_bufferIndex );
							m_bufferIndex = 0;
							return values.ToArray();
						} else {
							// there is no text in the buffer either, which
							// means that there is nothing left in the stream
							line = null;
							return null;
						}
					}
				}

				// The index is advanced before the char is handled. The quote branch below peeks
				// at the char now at m_bufferIndex.
				char next = m_buffer[ m_bufferIndex++ ];

				if( inField ) {
					if( inQuotedField ) {
						if( next == '"' ) {
							// we need the character after this quote to decide
							//  if the quote terminated the field or if it is an
							//  escaped quote
							int peekIndex = m_bufferIndex;
							int available = m_buffer.Length - peekIndex;
							// A quote that is the last buffered char forces one more read, so the
							// following char can decide between an escaped and a closing quote.
							if( available <= 0 ) {
								available = ReadIntoBuffer();
							}

							if( available == 0 ) {
								// the stream ends right after the quote, so the
								//  field and the record end here
								values.Add( sb.ToString() );
								line = returnLine ? m_buffer.ToString( 0, m_bufferIndex ) : null;
								m_buffer.Remove( 0, m_bufferIndex );
								m_bufferIndex = 0;
								return values.ToArray();
							}

							// Example: the text "a""b" yields a"b. Two quotes append one quote,
							// and the index skips the second one.
							switch( m_buffer[ peekIndex ] ) {
								case '"':
									// we found an escaped quote, add the quote to
									//  the field and skip the second one
									sb.Append( next );
									m_bufferIndex++;
									break;
								case ',':
									// we found a quote followed by a comma, which
									//  indicates the end of a field

									inField = false;
									inQuotedField = false;
									values.Add( sb.ToString() );
									sb.Clear();

									// start the next read after this comma
									m_bufferIndex++;
									break;
								case '\n':
								case '\r':
									// we found a quote at the end of a line, end
									//  the quoted part and let the parser continue
									//  to deal with the end of the line
									inQuotedField = false;
									break;
								default:
									// we are in the middle of the quoted field,
									//  and still haven't found the end; save the
									//  character like normal
									sb.Append( next );
									break;
							}
						} else {
							// this is just a character within a quoted
							//  field, so hold on to it
							sb.Append( next );
						}
					} else {
						switch( next ) {
							case ',':
								// this is the end of the field
								inField = false;
								inQuotedField = false;
								values.Add( sb.ToString() );
								sb.Clear();
								break;
							case '\n':
								// this is the end of the last field and of the line
								var value = sb.ToString();
								// A CRLF line ending leaves a trailing carriage return in the last
								// field, and it is removed here.
								value = value.TrimLastCharacter( '\r' );
								values.Add( value );
								line = returnLine ? m_buffer.ToString( 0, m_bufferIndex ) : null;
								m_buffer.Remove( 0, m_bufferIndex );
								m_bufferIndex = 0;
								return values.ToArray();
							default:
								// this is just a character within a field
								sb.Append( next );
								break;
						}
					}
				} else {
					switch( next ) {
						case '"':
							// this is the start of a quoted field
							inField = true;
							// The opening quote itself is not stored. Only the text inside the
							// quotes reaches the field.
							inQuotedField = true;
							break;
						case ',':
							// this is a vanilla end of field
							inField = false;
							inQuotedField = false;
							values.Add( sb.ToString() );
							sb.Clear();
							break;
						case '\n':
							// this is a vanilla end of line; the line ends with an empty field,
							// after a comma or on an empty line, as it does with CRLF endings
							values.Add( string.Empty );
							line = returnLine ? m_buffer.ToString( 0, m_bufferIndex ) : null;
							m_buffer.Remove( 0, m_bufferIndex );
							m_bufferIndex = 0;
							return values.ToArray();
						default:
							// this is the start of an unquoted field
							inField = true;
							inQuotedField = false;
							sb.Append( next );
							break;
					}
				}
			}
		}

		private int ReadIntoBuffer() {
			// ReadBlock returns 0 only at the end of the stream. That 0 is the end signal for
			// ReadLine.
			int lenRead = m_reader.ReadBlock( m_readBuffer, 0, BufferSize );
			if( lenRead > 0 ) {
				m_buffer.Append( m_readBuffer, 0, lenRead );
			}
			return lenRead;
		}

	}
}
