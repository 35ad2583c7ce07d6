/*
 * Each Create call returns a new default XmlParser typed as IXmlParser.
 */
using DORRINIA.Core.Xml.Default;

namespace DORRINIA.Core.Xml
{
    public class XmlParserFactory
    {
        public IXmlParser Create()
        {
            IXmlParser xmlParser = new XmlParser();

            return xmlParser;
        }
    }
}
