/*
 * Tests XML helpers. It checks the parser's Parse and TryParse contracts, round-trips arrays and
 * dictionaries through their formatters, and covers the attribute-parsing extensions with their
 * defaults, result codes and culture handling. It also serialises an XmlSerializable wrapper with
 * the standard XmlSerializer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using DORRINIA.Core.Xml;
using DORRINIA.Core.Xml.Linq;
using DORRINIA.Core.Xml.Serialization;
using Xunit;

namespace DORRINIA.Tests.Text {
	public class XmlTests {
		[Fact]
		public void ParsesXml() {
			// TryParse accepts leading whitespace. On failure it returns false with a null
			// document, while Parse throws XmlException for the same unclosed element.
			var parser = new XmlParserFactory().Create();
			Assert.Equal( "b", parser.Parse( "<a><b/></a>" ).Root.Elements().Single().Name.LocalName );
			Assert.True( parser.TryParse( "  <a/>", out var document ) );
			Assert.Equal( "a", document.Root.Name.LocalName );
			Assert.False( parser.TryParse( "not xml", out document ) );
			Assert.Null( document );
			Assert.False( parser.TryParse( "<a>", out _ ) );
			Assert.Throws<XmlException>( () => parser.Parse( "<a>" ) );
		}

		[Fact]
		public void ListsAndDictionariesToAndFromXml() {
			// A null array formats as an empty root element, and parsing null gives an empty
			// sequence.
			var array = new ArrayXmlFormatter<int>( "ids", "id", i => i.ToString(), int.Parse );
			var arrayXml = array.FormatXml( new[] { 1, 2 } );
			Assert.Equal( "<ids><id>1</id><id>2</id></ids>", arrayXml );
			Assert.Equal( new[] { 1, 2 }, array.ParseItemsXml( arrayXml ) );
			Assert.Empty( array.ParseItemsXml( null ) );
			Assert.Equal( "<ids />", array.FormatXml( (int[])null ) );

			var items = new Dictionary<string, int> { { "a", 1 }, { "b", 2 } };
			// Without explicit names, each entry stores its data in "key" and "value" attributes.
			var plain = new DictionaryXmlFormatter<string, int>( "map", "item", k => k, k => k, v => v.ToString(), int.Parse );
			var plainXml = plain.FormatXml( items );
			Assert.Equal( "<map><item key=\"a\" value=\"1\" /><item key=\"b\" value=\"2\" /></map>", plainXml );
			Assert.Equal( items, plain.ParseXml( plainXml ) );

			// Attribute names "k" and "v" replace the defaults. So reading the default-named XML
			// fails, as does an item missing its value attribute; an empty string gives an empty
			// dictionary.
			var named = new DictionaryXmlFormatter<string, int>( "map", "item", "k", "v", k => k, k => k, v => v.ToString(), int.Parse );
			var namedXml = named.FormatXml( items );
			Assert.Equal( "<map><item k=\"a\" v=\"1\" /><item k=\"b\" v=\"2\" /></map>", namedXml );
			Assert.Equal( items, named.ParseXml( namedXml, StringComparer.OrdinalIgnoreCase ) );
			Assert.Throws<XmlException>( () => named.ParseXml( plainXml ) );
			Assert.Throws<XmlException>( () => plain.ParseXml( "<map><item key=\"a\" /></map>" ) );
			Assert.Empty( plain.ParseXml( "" ) );
		}

		[Fact]
		public void ParsesAttributes() {
			var element = XElement.Parse( "<e n=\"5\" big=\"9000000000\" flag=\"true\" bad=\"x\" d=\"1.5\" />" );
			Assert.Equal( 5, element.ParseAttribute( "n", 0 ) );
			Assert.Equal( -1, element.ParseAttribute( "missing", -1 ) );
			// An unparsable attribute returns the default instead of throwing, just as a missing
			// one does.
			Assert.Equal( -1, element.ParseAttribute( "bad", -1 ) );
			Assert.Equal( 9000000000L, element.ParseAttribute( "big", 0L ) );
			Assert.True( element.ParseAttribute( "flag", false ) );
			Assert.Equal( AttributeParseResult.Parsed, element.TryParseAttribute( "n", out int n ) );
			Assert.Equal( AttributeParseResult.AttributeMissing, element.TryParseAttribute( "missing", out int _ ) );
			Assert.Equal( AttributeParseResult.InvalidFormat, element.TryParseAttribute( "bad", out bool flag ) );
			Assert.False( flag );
			// 9000000000 exceeds the int range, so it reports InvalidFormat and sets the out value
			// to 0, though it parses as long above.
			Assert.Equal( AttributeParseResult.InvalidFormat, element.TryParseAttribute( "big", out int big ) );
			Assert.Equal( 0, big );
			var culture = CultureInfo.CurrentCulture;
			// German culture uses a comma as decimal separator, yet "1.5" still parses as 1.5. The
			// culture is restored in finally so later tests are unaffected.
			CultureInfo.CurrentCulture = new CultureInfo( "de-DE" );
			try {
				Assert.Equal( 1.5, element.ParseAttribute( "d", 0.0 ) );
				Assert.Equal( 1.5m, element.ParseAttribute( "d", 0m ) );
			} finally {
				CultureInfo.CurrentCulture = culture;
			}
			// This generic overload takes any TryParse-shaped delegate for types without a
			// built-in overload.
			Assert.Equal( new Guid( "00000000-0000-0000-0000-000000000001" ),
				XElement.Parse( "<e g=\"00000000-0000-0000-0000-000000000001\"/>" ).ParseAttribute<Guid>( "g", Guid.TryParse, Guid.Empty ) );
		}

		/// <summary>
		/// XmlSerializer needs a public type with public members, which is why the class and its
		/// field are public.
		/// </summary>
		public class Holder {
			public XmlSerializable<UtcDateTime> At;
		}

		[Fact]
		public void PluggableXmlSerialization() {
			var at = new UtcDateTime( 2020, 1, 2, 3, 4, 5, 6 );
			var serializer = new XmlSerializer( typeof( Holder ) );
			var text = new StringWriter();
			serializer.Serialize( text, new Holder { At = at } );
			Assert.Contains( "<At>U2020-01-02T03:04:05.006</At>", text.ToString() );

			var back = (Holder)serializer.Deserialize( new StringReader( text.ToString() ) );
			// The wrapper converts implicitly back to the wrapped UtcDateTime.
			UtcDateTime value = back.At;
			Assert.Equal( at, value );
			// Wrapping int is rejected at construction with NotSupportedException.
			Assert.Throws<NotSupportedException>( () => new XmlSerializable<int>() );
		}
	}
}
