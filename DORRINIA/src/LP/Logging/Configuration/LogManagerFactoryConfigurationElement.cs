using System;
using System.Configuration;
using System.Xml;

namespace DORRINIA.LP.Logging.Configuration {
	/// <summary>
	/// A concrete model of the XML-based element from application configuration file.
	/// </summary>
	/// <remarks>
	/// <para>The syntax of the XML-based element is described below.</para>
	/// <para>&lt;dorriniaLogging&gt;</para>
	/// <para>	&lt;logManagerFactory type="value1"&gt;value2&lt;/logManagerFactory&gt;</para>
	/// <para>&lt;/dorriniaLogging&gt;</para>
	/// <para>---------</para>
	/// <para>- value1 shall contain the type name of the log manager factory to use and must contain an
	/// implemetation of the DORRINIA.LP.Logging.LogProviderFactory abstract class.</para>
	/// <para>- value2 shall contain the configuration to pass when creating the log manager.</para>
	/// </remarks>
	public class LogManagerFactoryConfigurationElement : ConfigurationElement {
		/// <summary>
		/// Gets the provider factory type name.
		/// </summary>
		[ConfigurationProperty( "type", IsRequired = true )]
		public string Type {
			get {
				// The attribute is required, so deserialization fails before this getter can run
				// when "type" is missing.
				string type = (string)base[ "type" ];
				return type;
			}
		}

		/// <summary>
		/// Gets the provider configuration.
		/// </summary>
		public string Configuration {
			get {
				return m_configuration;
			}
		}

		/// <summary>
		/// Called when deserialization has encountered an element
		/// that it does not recognize.
		/// </summary>
		/// <param name="elementName"><see cref="XmlReader.Name"/></param>
		/// <param name="reader">The <see cref="XmlReader"/> being used
		/// to deserialize this configuration element.</param>
		/// <returns>
		/// <c>true</c> if the unrecognized element is otherwise
		/// deserialized by this method.
		/// </returns>
		protected override bool OnDeserializeUnrecognizedElement( string elementName, XmlReader reader ) {
			const StringComparison c = StringComparison.InvariantCulture;

			// Only a child named exactly "configuration" is taken, with an ordinal-like invariant
			// comparison, so "Configuration" is not matched.
			if ( elementName.Equals( "configuration", c ) ) {
				// ReadInnerXml keeps the child's markup as raw text for the factory to interpret
				// and advances the reader past the element.
				m_configuration = reader.ReadInnerXml();
				return true;
			} else {
				// Instead of returning true, return what our base class does.
				return base.OnDeserializeUnrecognizedElement( elementName, reader );
			}
		}

		/// <summary>
		/// Parses the <see cref="LogManagerFactoryConfigurationElement"/> instance
		/// from an XML element where the <c>XML.Name.LocalName</c> is equal to
		/// {logManagerFactory}.
		/// </summary>
		/// <param name="xmlR">The XML stream.</param>
		/// <returns>
		/// A new <see cref="LogManagerFactoryConfigurationElement"/> instance
		/// that was instantiated from the XML element.
		/// </returns>
		public static LogManagerFactoryConfigurationElement Parse( XmlReader xmlR ) {
			var result = new LogManagerFactoryConfigurationElement();
			// The second argument is false, so the element is read as a full element rather than
			// only for its key.
			result.DeserializeElement( xmlR, false );
			return result;
		}

		/// <summary>
		/// Starts empty so Configuration is never null when the child element is absent.
		/// </summary>
		private string m_configuration = string.Empty;
	}
}
