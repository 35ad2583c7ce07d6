/*
 * Checks the general-purpose extension methods by calling them on small literal inputs and
 * asserting the results. The facts are grouped by area: type inspection, dictionary and collection
 * edits, typed reads from a data reader, string trimming and line endings, invariant-culture
 * formatting and parsing, sequence counting and joining, and stream, settings and byte helpers.
 * Facts share no state, except that the culture fact swaps the thread's current culture and puts
 * it back in a finally block. The last two facts pin down edge cases: counts compared against
 * zero, and joins that contain empty strings.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

namespace DORRINIA.Tests.Core {
	public class ExtensionsTests {
		[Fact]
		public void TypeInspection() {
			// List<int> implements many interfaces, but only the closed IEnumerable<int> matches
			// the open IEnumerable<> definition, so exactly one type is expected.
			Assert.Equal( new[] { typeof( IEnumerable<int> ) }, typeof( List<int> ).FindGenericInterfaces( typeof( IEnumerable<> ) ) );
			Assert.True( typeof( int? ).IsNullable() );
			Assert.False( typeof( int ).IsNullable() );
			Assert.True( typeof( List<string> ).IsGenericTypeOf( typeof( List<> ) ) );
			Assert.False( typeof( string ).IsGenericTypeOf( typeof( List<> ) ) );
		}

		[Fact]
		public void DictionaryAndCollectionHelpers() {
			var dictionary = new Dictionary<string, object>();
			// Keys are the strings themselves and values are their lengths boxed to object, so the
			// dictionary starts as a=1, bb=2.
			dictionary.AddRange( new[] { "a", "bb" }, s => s, s => (object)s.Length );
			Assert.Equal( 2, dictionary.GetValue( "bb", 0 ) );
			Assert.Equal( -1, dictionary.GetValue( "zz", -1 ) );
			// Key "a" holds an int, so asking for a string returns the given default instead of
			// failing on a cast.
			Assert.Equal( "none", dictionary.GetValue( "a", "none" ) );
			Assert.Equal( 7, dictionary.GetValueOrAdd( "c", () => (object)7 ) );
			// "c" holds 7, the predicate 7 > 8 fails, so the stored value is replaced by the
			// factory's 9 and 9 is returned.
			Assert.Equal( 9, dictionary.GetValueOrReplace<string, object, int>( "c", i => i > 8, () => 9 ) );
			// Here the replacement is chosen by type: "a" holds an int, not a string, so it
			// becomes "x".
			Assert.Equal( "x", dictionary.GetValueOrReplace<string, object, string>( "a", () => "x" ) );
			Assert.False( dictionary.AddIfKeyDoesNotExist( "a", 0 ) );
			Assert.True( dictionary.AddIfKeyDoesNotExist( "d", 0 ) );
			// The absent key is passed to show that removal skips it without throwing; only "d"
			// goes.
			dictionary.RemoveRange( new[] { "d", "missing" } );
			Assert.Equal( new[] { "a", "bb", "c" }, dictionary.Keys.OrderBy( k => k ) );

			ICollection<int> collection = new List<int> { 1 };
			// The collection becomes 1, 2, 3, 2; RemoveRange then takes out one 2, the first, and
			// ignores 4, leaving 1, 3, 2.
			collection.AddRange( new[] { 2, 3, 2 } );
			collection.RemoveRange( new[] { 2, 4 } );
			Assert.Equal( new[] { 1, 3, 2 }, collection );

			// Grouping by first character gives 'a' → a, ab and 'b' → b; a missing key yields
			// false and a null out value.
			var lookup = new[] { "a", "b", "ab" }.ToLookup( s => s[0] );
			var groups = lookup.ToDictionary();
			Assert.Equal( new[] { "a", "ab" }, groups['a'] );
			Assert.True( lookup.TryGetValue( 'b', out var bs ) && bs.Single() == "b" );
			Assert.False( lookup.TryGetValue( 'z', out var none ) );
			Assert.Null( none );
		}

		[Fact]
		public void TypedRecordReadsAndCommandParameters() {
			var table = new DataTable();
			table.Columns.Add( "id", typeof( int ) );
			table.Columns.Add( "name", typeof( string ) );
			table.Rows.Add( 5, DBNull.Value );
			// Column "name" holds DBNull, so the reads of it show how a database null turns into
			// null or into the supplied default.
			using( var reader = table.CreateDataReader() ) {
				Assert.True( reader.Read() );
				Assert.Equal( 5, reader.Get<int>( "id" ) );
				Assert.Null( reader.Get<string>( "name" ) );
				Assert.Equal( "none", reader.Get( "name", "none" ) );
				Assert.Null( reader.Get<int?>( 1 ) );
				// The id column holds an int; reading it as long throws instead of widening the
				// value.
				Assert.Throws<InvalidCastException>( () => reader.Get<long>( "id" ) );
			}

			using( var command = new System.Data.SqlClient.SqlCommand() ) {
				// A null value is stored as DBNull.Value, the parameter is added to the command,
				// and Input is the direction when none is given.
				var parameter = command.CreateParameter( "@p", null, DbType.Int32 );
				Assert.Same( parameter, command.Parameters[0] );
				Assert.Equal( DBNull.Value, parameter.Value );
				Assert.Equal( ParameterDirection.Input, parameter.Direction );
				Assert.Equal( ParameterDirection.Output, command.CreateParameter( "@o", 1, DbType.Int32, ParameterDirection.Output ).Direction );
			}
		}

		[Fact]
		public void StringHelpers() {
			Assert.True( ((string)null).IsNullOrEmpty() );
			Assert.Null( "  ".TrimToNull() );
			Assert.Equal( "a", " a ".TrimToNull() );
			Assert.Null( "xx".TrimToNull( 'x' ) );
			Assert.Equal( "a ", " a ".TrimStartToEmpty() );
			Assert.Equal( "", ((string)null).TrimToEmpty() );
			Assert.Equal( "ab", "ab,".TrimLastCharacter() );
			Assert.Equal( "a,", "a,,".TrimLastCharacter( ',' ) );
			Assert.Equal( "ab", "ab".TrimLastCharacter( ',' ) );
			// Each of \r\n, \n\r and a lone \r counts as one break and becomes \r\n.
			Assert.Equal( "a\r\nb\r\nc\r\nd", "a\r\nb\n\rc\rd".NormalizeLineEndings() );
			Assert.Equal( "abc", "a1b2c".StripCharacters( char.IsDigit ) );

			// The reader moves to the Item start tag, then to the empty b element, which is not an
			// end element, then to Item's end tag. That end tag matches whatever the letter case
			// of the name, and also when an empty namespace is given.
			using( var reader = XmlReader.Create( new StringReader( "<Item><b/></Item>" ) ) ) {
				reader.Read();
				reader.Read();
				Assert.False( reader.IsEndElement() );
				reader.Read();
				Assert.True( reader.IsEndElement( "ITEM" ) );
				Assert.True( reader.IsEndElement( "item", "" ) );
			}
		}

		[Fact]
		public void CultureNeutralFormattingAndParsing() {
			var culture = System.Globalization.CultureInfo.CurrentCulture;
			// German formatting uses a comma as decimal separator, so any result that picked up
			// the current culture would read 1,5 instead of 1.5.
			System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo( "de-DE" );
			try {
				Assert.Equal( "1.5 and 2", "{0} and {1}".FormatInvariant( 1.5, 2 ) );
				Assert.Equal( "1.5", 1.5.ToStringInvariant() );
				Assert.Equal( "1000000", 1000000.ToStringInvariant() );
				Assert.True( "-12".TryParseInvariantInt32( out var i ) && i == -12 );
				Assert.True( "9000000000".TryParseInvariantInt64( out var l ) && l == 9000000000L );
				// Nine billion fits in a long but exceeds Int32.MaxValue (2147483647), so only the
				// 64-bit parse accepts it.
				Assert.False( "9000000000".TryParseInvariantInt32( out _ ) );
				// The invariant 32-bit parse does not accept a separator, so "1.000" fails instead
				// of being read as one or as one thousand.
				Assert.False( "1.000".TryParseInvariantInt32( out _ ) );
			} finally {
				// Restoring the culture in finally keeps the German culture from leaking into
				// other tests that run on this thread.
				System.Globalization.CultureInfo.CurrentCulture = culture;
			}
		}

		[Fact]
		public void SequenceHelpers() {
			var items = new[] { 1, 2, 3 };
			Assert.True( items.CountIsGreaterThan( 2 ) );
			Assert.True( items.CountIsLessThan( 4 ) );
			Assert.True( items.CountIsEqualTo( 3 ) );
			// Only 3 passes i > 2, and a count of 1 is <= 1.
			Assert.True( items.CountIsLessThanOrEqualTo( 1, i => i > 2 ) );
			// Both 2 and 3 pass i > 1, which is a count of 2.
			Assert.True( items.CountIsGreaterThanOrEqualTo( 2, i => i > 1 ) );
			Assert.True( items.Exists( i => i == 2 ) );
			Assert.Equal( new[] { 1, 2, 3, 4, 5 }, items.Concat( 4, 5 ) );
			Assert.Equal( "1-2-3", items.ToString( "-" ) );
			Assert.Equal( "x1,x2,x3", items.ToString( ",", i => "x" + i ) );
			Assert.False( items.TryGetSingle( out _ ) );
			Assert.True( new[] { 7 }.TryGetSingle( out var single ) && single == 7 );
			Assert.True( items.TryGetFirst( i => i > 1, out var first ) && first == 2 );
			Assert.False( new int[0].TryGetFirst( out _ ) );
			// Partition cuts the items into chunks of at most 2, with a shorter last chunk; Buffer
			// yields the same elements back.
			Assert.Equal( new[] { new[] { 1, 2 }, new[] { 3 } }, items.Partition( 2 ) );
			Assert.Equal( items, items.Buffer( 2 ) );
			// The zero size is reported only once the result is enumerated, which is why ToArray
			// sits inside the lambda.
			Assert.Throws<ArgumentOutOfRangeException>( () => items.Buffer( 0 ).ToArray() );
			// Under OrdinalIgnoreCase "a" and "A" count as one element; the key-selector overload
			// reduces the lengths 1, 2, 2 to the set {1, 2}.
			Assert.Single( DotNetExtensions.ToHashSet( new[] { "a", "A" }, StringComparer.OrdinalIgnoreCase ) );
			Assert.Equal( new[] { 1, 2 }, DotNetExtensions.ToHashSet( new[] { "a", "bb", "cc" }, s => s.Length ) );
			IEnumerable<object> covariant = new[] { "s" }.AsCovariant<string, object>();
			Assert.Equal( new object[] { "s" }, covariant );
			var seen = new List<int>();
			// Enumerate drives the lazy Select to completion, so its side effect runs before
			// ForEach adds the negatives.
			items.Select( i => { seen.Add( i ); return i; } ).Enumerate();
			items.ForEach( i => seen.Add( -i ) );
			Assert.Equal( new[] { 1, 2, 3, -1, -2, -3 }, seen );
		}

		[Fact]
		public void StreamSettingsAndByteHelpers() {
			// The array holds 70000 bytes, each index cast to byte so the values wrap every 256;
			// the second read stops after 100 bytes.
			var data = Enumerable.Range( 0, 70000 ).Select( i => (byte)i ).ToArray();
			Assert.Equal( data, new MemoryStream( data ).ReadAllBytes() );
			Assert.Equal( data.Take( 100 ), new MemoryStream( data ).ReadAllBytes( 100 ) );

			var settings = new NameValueCollection { { "n", "42" }, { "bad", "x" } };
			Assert.True( settings.TryGet( "n", out var text ) && text == "42" );
			Assert.False( settings.TryGet( "missing", out string _ ) );
			// The parse delegate is int.TryParse; on a value it rejects, the out result is left at
			// 0.
			Assert.True( settings.TryGet<int>( "n", int.TryParse, out var n ) && n == 42 );
			Assert.False( settings.TryGet<int>( "bad", int.TryParse, out var bad ) );
			Assert.Equal( 0, bad );

			// The Guid fills bytes 2–17, the int 18–21 and the long 22–29, which ends the 30-byte
			// buffer exactly; the reads expect the same byte order as BitConverter.
			var bytes = new byte[30];
			var guid = Guid.NewGuid();
			guid.GetBytes( bytes, 2 );
			0x01020304.GetBytes( bytes, 18 );
			5L.GetBytes( bytes, 22 );
			Assert.Equal( guid, new Guid( bytes.Skip( 2 ).Take( 16 ).ToArray() ) );
			Assert.Equal( 0x01020304, BitConverter.ToInt32( bytes, 18 ) );
			Assert.Equal( 5L, BitConverter.ToInt64( bytes, 22 ) );
		}

		[Fact]
		public void CountIsGreaterThanOrEqualToZeroIsAlwaysTrue() {
			// At least zero items is true even for an empty sequence and with a predicate, while
			// strictly fewer than zero is false.
			Assert.True( new int[0].CountIsGreaterThanOrEqualTo( 0 ) );
			Assert.True( new int[0].CountIsGreaterThanOrEqualTo( 0, i => true ) );
			Assert.True( new[] { 1 }.CountIsGreaterThanOrEqualTo( 1 ) );
			Assert.False( new[] { 1 }.CountIsGreaterThanOrEqualTo( 2 ) );
			Assert.False( new[] { 1, 2 }.CountIsGreaterThanOrEqualTo( 1, i => i > 5 ) );
			Assert.True( new int[0].CountIsLessThanOrEqualTo( 0 ) );
			Assert.False( new int[0].CountIsGreaterThan( 0 ) );
			Assert.False( new int[0].CountIsLessThan( 0 ) );
		}

		[Fact]
		public void ToStringKeepsSeparatorsOfEmptyItems() {
			// Empty strings still get separators around them, so leading, inner and trailing
			// empties stay visible; no items give an empty string, and a null separator throws.
			Assert.Equal( ",a", new[] { "", "a" }.ToString( "," ) );
			Assert.Equal( ",,a", new[] { "", "", "a" }.ToString( "," ) );
			Assert.Equal( "a,,b", new[] { "a", "", "b" }.ToString( "," ) );
			Assert.Equal( "a,", new[] { "a", "" }.ToString( "," ) );
			Assert.Equal( "", new string[0].ToString( "," ) );
			Assert.Throws<ArgumentNullException>( () => new[] { "a" }.ToString( null ) );
		}
	}
}
