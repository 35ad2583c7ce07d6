/*
 * Converts between dictionaries and a flat XML form: a root element holding one item element per
 * entry, with the key and value stored as attributes. The caller supplies delegates that turn keys
 * and values into attribute text and parse them back. FormatXml writes with XmlTextWriter.
 * ParseXml loads the text into an XmlDocument and selects the item elements with a path built once
 * in the constructor. For a root named settings and items named item, the entry a→1 becomes an
 * item element with key="a" and value="1" inside settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace DORRINIA.Core.Xml {
	public sealed class DictionaryXmlFormatter<TKey, TValue> {
		private readonly Func<TKey, string> m_keyFormatter;
		private readonly Func<string, TKey> m_keyParser;
		private readonly Func<TValue, string> m_valueFormatter;
		private readonly Func<string, TValue> m_valueParser;

		private readonly string m_itemsXPath;
		private readonly string m_rootElementName;
		private readonly string m_itemElementsName;
		private readonly string m_keyAttributeName;
		private readonly string m_valueAttributeName;

		/// <summary>
		/// Uses "key" and "value" as the attribute names.
		/// </summary>
		public DictionaryXmlFormatter(
				string rootElementName,
				string itemElementsName,
				Func<TKey, string> keyFormatter,
				Func<string, TKey> keyParser,
				Func<TValue, string> valueFormatter,
				Func<string, TValue> valueParser
			) : this( rootElementName, itemElementsName, "key", "value", keyFormatter, keyParser, valueFormatter, valueParser ) {
		}

		public DictionaryXmlFormatter(
				string rootElementName,
				string itemElementsName,
				string keyAttributeName,
				string valueAttributeName,
				Func<TKey, string> keyFormatter,
				Func<string, TKey> keyParser,
				Func<TValue, string> valueFormatter,
				Func<string, TValue> valueParser
			) {

			if( rootElementName == null ) {
				throw new ArgumentNullException( "rootElementName" );
			}
			if( itemElementsName == null ) {
				throw new ArgumentNullException( "itemElementsName" );
			}
			if( keyAttributeName == null ) {
				throw new ArgumentNullException( "keyAttributeName" );
			}
			if( valueAttributeName == null ) {
				throw new ArgumentNullException( "valueAttributeName" );
			}
			if( keyFormatter == null ) {
				throw new ArgumentNullException( "keyFormatter" );
			}
			if( keyParser == null ) {
				throw new ArgumentNullException( "keyParser" );
			}
			if( valueFormatter == null ) {
				throw new ArgumentNullException( "valueFormatter" );
			}
			if( valueParser == null ) {
				throw new ArgumentNullException( "valueParser" );
			}

			m_rootElementName = rootElementName;
			m_itemElementsName = itemElementsName;
			m_keyAttributeName = keyAttributeName;
			m_valueAttributeName = valueAttributeName;
			m_keyFormatter = keyFormatter;
			m_keyParser = keyParser;
			m_valueFormatter = valueFormatter;
			m_valueParser = valueParser;
			// This must run after the name fields are set, because it reads them through the
			// properties. For root settings and items item the path is "settings/item", which
			// matches only item elements that are direct children of the root element.
			m_itemsXPath = string.Format(
				"{0}/{1}",
				RootElementName,
				ItemElementsName
			);
		}

		public string RootElementName {
			get { return m_rootElementName; }
		}

		public string ItemElementsName {
			get { return m_itemElementsName; }
		}

		public string KeyAttributeName {
			get { return m_keyAttributeName; }
		}

		public string ValueAttributeName {
			get { return m_valueAttributeName; }
		}

		public string FormatXml( IDictionary<TKey, TValue> items ) {
			// The cast picks the sequence overload; without it, the call would resolve back to
			// this method.
			return FormatXml( (IEnumerable<KeyValuePair<TKey, TValue>>)items );
		}

		public string FormatXml( IEnumerable<KeyValuePair<TKey, TValue>> items ) {
			var builder = new StringBuilder();

			using( var stringWriter = new StringWriter( builder ) ) {
				using( var xmlWriter = new XmlTextWriter( stringWriter ) ) {
					// No XML declaration is written, since WriteStartDocument is never called.
					xmlWriter.WriteStartElement( RootElementName );

					// A null sequence is not an error: it yields just an empty root element.
					if( items != null ) {
						foreach( var item in items ) {
							var itemKey = m_keyFormatter( item.Key );
							var itemValue = m_valueFormatter( item.Value );

							xmlWriter.WriteStartElement( ItemElementsName );

							// The writer escapes the formatted key and value text as attribute
							// values, so characters such as quotes or ampersands round-trip
							// through ParseXml.
							xmlWriter.WriteAttributeString( KeyAttributeName, itemKey );
							xmlWriter.WriteAttributeString( ValueAttributeName, itemValue );

							xmlWriter.WriteEndElement();
						}
					}

					xmlWriter.WriteEndElement();

					return builder.ToString();
				}
			}
		}

		public IDictionary<TKey, TValue> ParseXml( string xml ) {
			// A null comparer makes the dictionary use the default equality comparer for TKey.
			return ParseXml( xml, null );
		}

		public IDictionary<TKey, TValue> ParseXml(
				string xml,
				IEqualityComparer<TKey> keyComparer
			) {

			// Null or empty text skips parsing and returns an empty dictionary that still uses the
			// given comparer.
			if( xml != null && xml.Length > 0 ) {
				var document = new XmlDocument();
				// Clearing the resolver stops LoadXml from fetching any external DTD or entity the
				// text refers to.
				document.XmlResolver = null;

				document.LoadXml( xml );

				// Item elements elsewhere, or a root with another name, are not selected and are
				// silently ignored.
				var itemNodes = document.SelectNodes( m_itemsXPath );
				var results = new Dictionary<TKey, TValue>(
					itemNodes.Count,
					keyComparer
				);

				for( var i = 0; i < itemNodes.Count; i++ ) {
					var itemElement = itemNodes[i];
					var itemKeyAttribute = itemElement.Attributes[ KeyAttributeName ];
					TKey itemKey;

					if( itemKeyAttribute != null ) {
						itemKey = m_keyParser( itemKeyAttribute.Value );
					} else {
						// An item without a key attribute aborts the whole parse, so no partial
						// dictionary is returned.
						throw new XmlException( "The key attribute is missing." );
					}

					var itemValueAttribute = itemElement.Attributes[ ValueAttributeName ];
					TValue itemValue;

					if( itemValueAttribute != null ) {
						itemValue = m_valueParser( itemValueAttribute.Value );
					} else {
						throw new XmlException( "The value attribute is missing." );
					}

					// Add throws ArgumentException when two items parse to keys that the comparer
					// treats as equal.
					results.Add( itemKey, itemValue );
				}

				return results;
			}

			return new Dictionary<TKey, TValue>( keyComparer );
		}

	}
}
