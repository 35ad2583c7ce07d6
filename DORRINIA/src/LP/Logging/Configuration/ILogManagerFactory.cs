/*
 * Builds an ILogManager from a configuration string.
 */
using DORRINIA.LP.Logging.Loggers;

namespace DORRINIA.LP.Logging.Configuration {
	public interface ILogManagerFactory {
		ILogManager Create( string configuration );
	}
}
