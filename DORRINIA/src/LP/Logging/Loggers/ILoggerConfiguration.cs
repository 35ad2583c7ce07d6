/*
 * Exposes an enabled flag for each of the five levels, plus whether stack traces are included.
 */
namespace DORRINIA.LP.Logging.Loggers {
	public interface ILoggerConfiguration {
		bool IsDebugEnabled { get; }
		bool IsInfoEnabled { get; }
		bool IsWarnEnabled { get; }
		bool IsErrorEnabled { get; }
		bool IsFatalEnabled { get; }
		bool IsStackTraceIncluded { get; }
	}
}
