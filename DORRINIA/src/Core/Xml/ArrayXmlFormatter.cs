/*
 * Turns a sequence of T into a flat XML string and back, one child element per item, through
 * caller-supplied functions that format an item as text and parse it back. With root "ids", items
 * named "id" and the values 1 and 2, FormatXml writes <ids><id>1</id><id>2</id></ids>, and
 * ParseItemsXml reads that string back as the array {1, 2}.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Collections.Generic;

namespace DORRINIA.Core.Xml {

	public sealed class ArrayXmlFormatter<T> {

		private readonly Func<T, string> m_itemValueFormatter;
		private readonly Func<string, T> m_itemValueParser;
		private readonly string m_itemsXPath;
		private readonly string m_rootElementName;
		private readonly string m_itemElementsName;

		public ArrayXmlFormatter(
			string rootElementName,
			string itemElementsName,
			Func<T, string> itemValueFormatter,
			Func<string, T> itemValueParser
		) {

			if( rootElementName == null ) {
				throw new ArgumentNullException( "rootElementName" );
			}
			if( itemElementsName == null ) {
				throw new ArgumentNullException( "itemElementsName" );
			}
			if( itemValueFormatter == null ) {
				throw new ArgumentNullException( "itemValueFormatter" );
			}
			if( itemValueParser == null ) {
				throw new ArgumentNullException( "itemValueParser" );
			}
			m_rootElementName = rootElementName;
			m_itemElementsName = itemElementsName;
			m_itemValueFormatter = itemValueFormatter;
			m_itemValueParser = itemValueParser;
			// Relative path evaluated from the document node, so only item elements directly under
			// a root with this name are matched.
			m_itemsXPath = string.Format( "{0}/{1}", RootElementName, ItemElementsName );
		}

		public string RootElementName {
			get { return m_rootElementName; }
		}

		public string ItemElementsName {
			get { return m_itemElementsName; }
		}

		public string FormatXml( T[] items ) {
			return FormatXml( (IEnumerable<T>)items );
		}

		public string FormatXml( IEnumerable<T> items ) {
			StringBuilder sb = new StringBuilder();

			using( StringWriter sw = new StringWriter( sb ) ) {
				using( XmlTextWriter xw = new XmlTextWriter( sw ) ) {

					xw.WriteStartElement( RootElementName );

					// A null sequence still produces an empty root element instead of throwing.
					if( items != null ) {
						foreach( T item in items ) {
							string valueString = m_itemValueFormatter( item );
							xw.WriteElementString( ItemElementsName, valueString );
						}
					}

					xw.WriteEndElement();

					return sb.ToString();
				}
			}
		}

		public T[] ParseItemsXml( string xml ) {
			if( xml != null && xml.Length > 0 ) {
				XmlDocument doc = new XmlDocument();
				// With no resolver, loading does not fetch external DTDs or entities that the
				// input refers to.
				doc.XmlResolver = null;
				doc.LoadXml( xml );

				// Elements with other names, or elements under a differently named root, are
				// ignored, and their count sets the array length.
				XmlNodeList itemNodes = doc.SelectNodes( m_itemsXPath );
				T[] items = new T[ itemNodes.Count ];

				for( int i = 0; i < itemNodes.Count; i++ ) {
					items[ i ] = m_itemValueParser( itemNodes[ i ].InnerText );
				}

				return items;

			} else {
				// Null or empty input gives an empty array, not null.
				return new T[ 0 ];
			}
		}
	}
}
