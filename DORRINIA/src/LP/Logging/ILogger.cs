/*
 * Declares a logger with five levels, Debug through Fatal. Each level has an enabled flag and two
 * message overloads, one with an exception and one without, so a caller can test the flag before
 * building an expensive message.
 */
using System;

namespace DORRINIA.LP.Logging {
	public interface ILogger {
		bool IsDebugEnabled { get; }
		void Debug( object message );
		void Debug( object message, Exception exception );

		bool IsInfoEnabled { get; }
		void Info( object message );
		void Info( object message, Exception exception );

		bool IsWarnEnabled { get; }
		void Warn( object message );
		void Warn( object message, Exception exception );

		bool IsErrorEnabled { get; }
		void Error( object message );
		void Error( object message, Exception exception );

		bool IsFatalEnabled { get; }
		void Fatal( object message );
		void Fatal( object message, Exception exception );
	}
}
