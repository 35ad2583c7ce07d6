/*
 * Gives access to a logger factory and to logging contexts at global, thread and logical-thread
 * scope, and can be disposed.
 */
using System;
using DORRINIA.LP.Logging.Contexts;
using DORRINIA.LP.Logging.Loggers;

namespace DORRINIA.LP.Logging {
	public interface ILogManager : IDisposable {
		ILoggerFactory LoggerFactory { get; }
		ILoggingContext Global { get; }
		ILoggingContext CurrentThread { get; }
		ILoggingContext CurrentLogicalThread { get; }
	}
}
