/*
 * Creates an ILogger for a given Type.
 */
using System;

namespace DORRINIA.LP.Logging.Loggers {
	public interface ILoggerFactory {
		ILogger Create( Type type );
	}
}
