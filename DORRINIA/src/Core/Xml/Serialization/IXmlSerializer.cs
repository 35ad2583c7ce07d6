/*
 * Reads and writes an untyped object as XML, and supplies an XmlSchema for an item.
 */
using System.Xml;
using System.Xml.Schema;

namespace DORRINIA.Core.Xml.Serialization
{
	public interface IXmlSerializer
	{
		XmlSchema GetSchema( object item );
		object ReadXml( XmlReader reader );
		void WriteXml( XmlWriter writer, object item );
	}
}
