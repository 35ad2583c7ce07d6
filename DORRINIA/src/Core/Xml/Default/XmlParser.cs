using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Text.RegularExpressions;

namespace DORRINIA.Core.Xml.Default {

	internal class XmlParser : IXmlParser {

		/// <summary>
		/// A regex that tests whether an Xml document begins with a less-than sign (optionally
		/// preceded by whitespace).  This can be used to speed up the checking of whether a string
		/// looks like an XML string.  It can definitely confirm whether it is not an XML document
		/// or definitely might be one.
		/// </summary>
		private static Regex m_xmlPrefix = new Regex(
			"^[ \\t\\r\\n]*<",
			RegexOptions.IgnoreCase | RegexOptions.CultureInvariant | RegexOptions.Compiled
		);

		#region IXmlParser Members

		/// <summary>
		/// Parses a string and returns an XML document object that can be queried & manipulated.
		/// </summary>
		/// <param name="xml">The well-formed XML document to be parsed.</param>
		/// <returns>An XML document that can be queried & manipulated.</returns>
		public XDocument Parse( string xml ) {

			XDocument document = ParseSafely( xml );

			return document;

		}

		/// <summary>
		/// Parses a string and returns an XML document object that can be queried & manipulated if
		/// the string is, in fact, XML and is truly parseable.  Returns <code>false</code> otherwise.
		/// </summary>
		/// <param name="xml">A string that potentially contains an xml document.</param>
		/// <param name="document">An out parameter that will contain the document if it is successfully
		/// parsed (result is <code>true</code>), otherwise it will be set to <code>null</code>.</param>
		/// <returns><code>true</code> if <code>xml</code> represents an XML document that was successfully parsed,
		/// <code>false</code> otherwise.</returns>
		public bool TryParse( string xml, out XDocument document ) {

			// The regex only rules strings out: a string that fails it is never parsed, while one
			// that passes may still fail in ParseSafely.
			bool shouldParse = m_xmlPrefix.IsMatch( xml );

			if ( !shouldParse ) {

				document = null;
				return false;

			} else {

				// Any exception from parsing maps to false with a null document, so TryParse
				// reports parse failures instead of throwing them.
				try {

					// If the parsing fails, we assume it wasn't valid xml
					document = ParseSafely( xml );
					return true;

				} catch ( Exception ) {

					document = null;
					return false;

				}

			}

		}

		#endregion

		/// <summary>
		/// With XmlResolver set to null, DTDs are still processed but no external entities or DTD
		/// files are fetched; whitespace-only nodes are dropped from the result.
		/// </summary>
		private static XDocument ParseSafely( string xml ) {

			var settings = new XmlReaderSettings {
				DtdProcessing = DtdProcessing.Parse,
				XmlResolver = null,
				IgnoreWhitespace = true
			};

			// Both readers are disposed when the method returns or throws, since XDocument.Load
			// has read the whole input by then.
			using ( var stringReader = new StringReader( xml ) )
			using ( XmlReader reader = XmlReader.Create( stringReader, settings ) ) {

				return XDocument.Load( reader );

			}

		}

	}

}
