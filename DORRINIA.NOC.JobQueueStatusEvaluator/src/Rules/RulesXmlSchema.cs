/*
 * Loads the rules XML schema once from a resource string and shares it. The Lazy wrapper with
 * ExecutionAndPublication lets only one thread run ReadXmlSchema and caches the result for every
 * later access.
 */
using System;
using System.IO;
using System.Threading;
using System.Xml.Schema;

namespace DORRINIA.NOC.JobQueueStatusEvaluator.Rules {
    internal static class RulesXmlSchema {
        internal static XmlSchema XmlSchema {
            get { return m_xmlSchema.Value; }
        }

        private static XmlSchema ReadXmlSchema() {
            // Rethrowing turns any reported schema problem that carries an exception into a
            // failure of XmlSchema.Read, which surfaces to whoever first reads the property.
            ValidationEventHandler validationEventHandler = delegate( object sender, ValidationEventArgs e ) {
                if( e.Exception != null ) {
                    throw e.Exception;
                }
            };

            using( var schemaStringReader = new StringReader( Resources.RulesXsd ) ) {
                var schema = XmlSchema.Read( schemaStringReader, validationEventHandler );
                return schema;
            }
        }

        private static readonly Lazy<XmlSchema> m_xmlSchema =
            new Lazy<XmlSchema>( ReadXmlSchema, LazyThreadSafetyMode.ExecutionAndPublication );
    }
}
