/*
 * Tests for CSV reading and writing. A CsvTextReader returns one string array per record and null
 * once input ends. The ReadAll helper drains it so whole inputs can be compared. A CsvTextWriter
 * output is read back to show the quoting round-trips, the encoding and decoding wrappers
 * transform each field on the way, and CountingTextWriter forwards text to an inner writer while
 * totalling its size in bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DORRINIA.Core.IO;
using DORRINIA.Core.IO.ValueEncoding;
using Xunit;

namespace DORRINIA.Tests.Text {
	public class CsvTests {
		/// <summary>
		/// Reads records until ReadLine returns null; an empty input therefore yields an empty list
		/// rather than one empty record.
		/// </summary>
		private static List<string[]> ReadAll( string text ) {
			var records = new List<string[]>();
			using( var reader = new CsvTextReader( new StringReader( text ) ) ) {
				string[] fields;
				while( (fields = reader.ReadLine()) != null ) {
					records.Add( fields );
				}
			}
			return records;
		}

		[Fact]
		public void ReadsRecordsUntilNull() {
			// The two records end in "\r\n" and "\n". The out overload also returns the record's
			// raw text, with its quotes and line terminator intact.
			using( var reader = new CsvTextReader( new StringReader( "a,\"b,c\"\r\n1,2\n" ) ) ) {
				Assert.Equal( new[] { "a", "b,c" }, reader.ReadLine( out var line ) );
				Assert.Equal( "a,\"b,c\"\r\n", line );
				Assert.Equal( new[] { "1", "2" }, reader.ReadLine() );
				Assert.Null( reader.ReadLine() );
			}
		}

		[Fact]
		public void WritesWhatReadsBackTheSame() {
			// NewLine is fixed to "\n" so the expected string below does not depend on the
			// platform's line ending.
			var text = new StringWriter { NewLine = "\n" };
			var writer = new CsvTextWriter( text );
			// With true the writer appends a separator after the value, so "plain" becomes
			// "plain,"; without it, as for 42, no comma follows.
			writer.Write( "plain", true );
			writer.Write( "with, comma", true );
			writer.Write( "say \"hi\"", true );
			// A null value writes nothing, leaving an empty field between two commas.
			writer.Write( (int?)null, true );
			writer.Write( 42 );
			writer.WriteLine();
			writer.Write( "x", true );
			writer.Write( (string)null );
			writer.WriteLine();
			// The embedded newline forces quoting. The separator written after it makes the reader
			// produce a trailing empty field.
			writer.Write( "two\nlines" );
			writer.WriteCsvSeperator();
			writer.WriteLine();
			Assert.Equal( "plain,\"with, comma\",\"say \"\"hi\"\"\",,42\nx,\n\"two\nlines\",\n", text.ToString() );
			Assert.Equal(
				new[] {
					new[] { "plain", "with, comma", "say \"hi\"", "", "42" },
					new[] { "x", "" },
					new[] { "two\nlines", "" },
				},
				ReadAll( text.ToString() )
			);
		}

		/// <summary>
		/// Test codec: each encoded value is wrapped in brackets, and a null nullable encodes to an
		/// empty string. Decoding trims brackets from both ends, so "" decodes to "".
		/// </summary>
		private sealed class Brackets : IEncoder<string>, IStringDecoder {
			public string Encode<T>( T value ) {
				return "[" + value + "]";
			}

			public string Encode<T>( T? value ) where T : struct {
				return value.HasValue ? "[" + value.Value + "]" : "";
			}

			public string Decode( string value ) {
				return value.Trim( '[', ']' );
			}
		}

		[Fact]
		public void EncodedWriteAndDecodedRead() {
			var text = new StringWriter();
			var writer = new EncodingCsvTextWriter<string>( new CsvTextWriter( text ), new Brackets() );
			writer.Write( 5, true );
			writer.Write( (int?)null, true );
			writer.Write( "a,b" );
			writer.WriteLine();
			// The encoded "[a,b]" contains a comma and is quoted. The default StringWriter ends
			// the line with Environment.NewLine.
			Assert.Equal( "[5],,\"[a,b]\"" + Environment.NewLine, text.ToString() );

			var reader = new DecodingCsvTextReader( new Brackets(), new CsvTextReader( new StringReader( text.ToString() ) ) );
			Assert.Equal( new[] { "5", "", "a,b" }, reader.ReadLine() );
			Assert.Null( reader.ReadLine() );
		}

		[Fact]
		public void CountingWriterForwardsAndCounts() {
			var inner = new StringWriter { NewLine = "\r\n" };
			// BytesCount follows UTF-16: "éx12\r\n" has 6 chars, giving 12 bytes. The null string
			// adds nothing. NewLine is read from the inner writer, and setting it also sets the
			// inner writer's.
			using( var counting = new CountingTextWriter( inner ) ) {
				counting.Write( "é" );
				counting.Write( 'x' );
				counting.Write( (string)null );
				counting.WriteLine( 12 );
				Assert.Equal( "\r\n", counting.NewLine );
				Assert.Equal( "éx12\r\n", inner.ToString() );
				Assert.Equal( (ulong)Encoding.Unicode.GetByteCount( "éx12\r\n" ), counting.BytesCount );

				counting.NewLine = "\n";
				counting.WriteLine();
				Assert.Equal( "\n", inner.NewLine );
				Assert.EndsWith( "12\r\n\n", inner.ToString() );
			}
		}

		[Fact]
		public void ReaderRules() {
			// A trailing comma always yields a final empty field, whether the record ends in "\n",
			// "\r\n" or end of input. Each blank line is one record with a single empty field.
			Assert.Equal( new[] { new[] { "a", "" } }, ReadAll( "a,\n" ) );
			Assert.Equal( new[] { new[] { "a", "" } }, ReadAll( "a,\r\n" ) );
			Assert.Equal( new[] { new[] { "a", "" } }, ReadAll( "a," ) );
			Assert.Equal( new[] { new[] { "", "b", "" } }, ReadAll( ",b,\n" ) );
			Assert.Equal( new[] { new[] { "", "", "" } }, ReadAll( ",," ) );
			Assert.Equal( new[] { new[] { "" }, new[] { "" }, new[] { "z" } }, ReadAll( "\n\r\nz" ) );
			Assert.Equal( new[] { new[] { "q\"uote", "" } }, ReadAll( "\"q\"\"uote\",\"\"\n" ) );
			Assert.Equal( new[] { new[] { "line\r\nbreak", "end" } }, ReadAll( "\"line\r\nbreak\",end\r\n" ) );
			Assert.Equal( new[] { new[] { "last" } }, ReadAll( "\"last\"" ) );
			Assert.Empty( ReadAll( "" ) );

			// The opening quote plus 4094 x's puts the doubled quote at characters 4095 and 4096
			// of the input. The next record is 5000 chars long.
			var longField = new string( 'x', 4094 );
			var records = ReadAll( "\"" + longField + "\"\"y\",z\n" + new string( 'w', 5000 ) + ",v\n" );
			Assert.Equal( new[] { longField + "\"y", "z" }, records[0] );
			Assert.Equal( new[] { new string( 'w', 5000 ), "v" }, records[1] );
			// The quote sits at index 4095 inside an unquoted field. The test only checks that the
			// newline still splits the input into two records.
			var edge = ReadAll( new string( 'a', 4095 ) + "\"b\"\nc" );
			Assert.Equal( 2, edge.Count );
		}
	}
}
