using System;
using System.Configuration;

namespace DORRINIA.LP.Logging.Configuration {
	/// <summary><para>Creates a <see cref="ILogManager"/> given hints from the configuration file.</para>
	/// <para>Below is a sample of the configuration file section:</para>
	/// <code>
	///		&lt;dorrinia.lp.logging&gt;
	///			&lt;logManagerFactory type="DORRINIA.LP.Logging.NullLogManager" /&gt;
	///		&lt;/dorrinia.lp.logging&gt;
	///	</code>
	/// </summary>
	public class ConfigurationLogManagerFactory {

		internal const string ConfigurationSection = "dorrinia.lp.logging";

		/// <summary>
		/// Returns the created <see cref="ILogManager"/>, if successful.  If an
		/// exception is encountered, "out" returns null and the return values is false.
		/// </summary>
		/// <param name="logManager"></param>
		/// <returns></returns>
		internal bool TryCreate( out ILogManager logManager ) {
			// Returns null when the section is absent. The "as" cast then yields null, and the
			// method returns false without throwing.
			object configuration = ConfigurationManager.GetSection( ConfigurationSection );
			LoggingConfigurationSection loggingSection = configuration as LoggingConfigurationSection;
			if( loggingSection != null ) {
				LogManagerFactoryConfigurationElement factory = loggingSection.LogManagerFactory;
				if( factory != null ) {
					return TryCreateLogManager( factory, out logManager );
				}
			}
			logManager = null;
			return false;
		}

		/// <summary>
		/// Returns the created <see cref="ILogManager"/>, if successful.  If an
		/// exception is encountered, "out" returns null and the return values is false.
		/// </summary>
		/// <param name="element"></param>
		/// <param name="logManager"></param>
		/// <returns></returns>
		public bool TryCreateLogManager( LogManagerFactoryConfigurationElement element, out ILogManager logManager ) {
			// Passing false makes an unresolvable type name give null instead of throwing.
			// Activator and the factory's Create can still throw, and those exceptions are not
			// caught here.
			Type type = Type.GetType( element.Type, false );
			if( type != null ) {
				object instance = Activator.CreateInstance( type );
				if( instance is ILogManager ) {
					logManager = (ILogManager)instance;
					return true;
				} else if( instance is ILogManagerFactory ) {
					ILogManagerFactory factory = (ILogManagerFactory)instance;
					logManager = factory.Create( element.Configuration );
					return true;
				}
			}

			logManager = null;
			return false;
		}
	}	// end of class ConfigurationLogManagerFactory
}
