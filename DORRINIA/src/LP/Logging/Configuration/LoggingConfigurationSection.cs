using System.Configuration;

namespace DORRINIA.LP.Logging.Configuration {
	/// <summary>
	/// Represents the Logging configuration section.
	/// </summary>
	public class LoggingConfigurationSection : ConfigurationSection {
		/// <summary>
		/// The LogManagerFactory configuration.
		/// </summary>
		[ConfigurationProperty( "logManagerFactory", IsRequired = true )]
		public LogManagerFactoryConfigurationElement LogManagerFactory {
			// The cast relies on the "logManagerFactory" property being declared as this element
			// type; IsRequired makes configuration loading fail when the element is absent.
			get { return (LogManagerFactoryConfigurationElement)this[ "logManagerFactory" ]; }
		}
	}
}
