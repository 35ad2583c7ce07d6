using System;
using System.Globalization;

namespace DORRINIA.LP.Logging
{
	/// <summary>
	/// Provides extensions to <see cref="ILogger"/> for logging at arbitrary levels.
	/// </summary>
	public static class ILoggerExtensions
	{
		/// <summary>
		/// Logs the given message at the specified log level.
		/// </summary>
		/// <param name="logger">The logger.</param>
		/// <param name="level">The log level.</param>
		/// <param name="message">The object to log as a message.</param>
		/// <exception cref="System.NotSupportedException">If no method is defined for the log level.</exception>
		public static void Log( this ILogger logger, LogLevels level, object message ) {
			// Only the five named levels are mapped. Any other value, such as a cast integer or a
			// future enum member, throws instead of being logged at a guessed level.
			switch( level ) {
				case LogLevels.Debug:
					logger.Debug( message );
					break;
				case LogLevels.Info:
					logger.Info( message );
					break;
				case LogLevels.Warn:
					logger.Warn( message );
					break;
				case LogLevels.Error:
					logger.Error( message );
					break;
				case LogLevels.Fatal:
					logger.Fatal( message );
					break;
				default:
					throw new NotSupportedException( "Unsupported log level." );
			}
		}

		/// <summary>
		/// Logs the specified exception at the specified log level.
		/// </summary>
		/// <param name="logger">The logger.</param>
		/// <param name="level">The log level.</param>
		/// <param name="message">The object to log as a message.</param>
		/// <param name="exception">The exception to log.</param>
		/// <exception cref="System.NotSupportedException">If no method is defined for the log level.</exception>
		public static void Log( this ILogger logger, LogLevels level, object message, Exception exception ) {
			// Same mapping as the message-only overload, but the exception is passed through so
			// the logger can record it with the message.
			switch( level ) {
				case LogLevels.Debug:
					logger.Debug( message, exception );
					break;
				case LogLevels.Info:
					logger.Info( message, exception );
					break;
				case LogLevels.Warn:
					logger.Warn( message, exception );
					break;
				case LogLevels.Error:
					logger.Error( message, exception );
					break;
				case LogLevels.Fatal:
					logger.Fatal( message, exception );
					break;
				default:
					throw new NotSupportedException( "Unsupported log level." );
			}
		}

		/// <summary>
		/// Logs the given message at the specified log level, using the invariant
		/// culture to do string formatting.
		/// </summary>
		/// <remarks>
		/// In general, this should be avoided in favor of <see cref="ILogger.Info(object)"/>,
		/// so that using strings for serializeable types can be avoided.
		/// </remarks>
		/// <param name="logger">The logger.</param>
		/// <param name="level">The log level.</param>
		/// <param name="format">A <see cref="string.Format(string,object[])"/> format string.</param>
		/// <param name="args">Arguments to format into the message.</param>
		/// <exception cref="System.NotSupportedException">If no method is defined for the log level.</exception>
		/// <seealso cref="CultureInfo.InvariantCulture"/>
		public static void LogFormat( this ILogger logger, LogLevels level, string format, params object[] args ) {
			// Dispatches to the invariant-culture overloads below. Formatting therefore does not
			// follow the thread's current culture.
			switch( level ) {
				case LogLevels.Debug:
					logger.DebugFormat( format, args );
					break;
				case LogLevels.Info:
					logger.InfoFormat( format, args );
					break;
				case LogLevels.Warn:
					logger.WarnFormat( format, args );
					break;
				case LogLevels.Error:
					logger.ErrorFormat( format, args );
					break;
				case LogLevels.Fatal:
					logger.FatalFormat( format, args );
					break;
				default:
					throw new NotSupportedException( "Unsupported log level." );
			}
		}

		/// <summary>
		/// Logs the given message at the specified log level.
		/// </summary>
		/// <param name="logger">The logger.</param>
		/// <param name="level">The log level.</param>
		/// <param name="exception">The exception to log.</param>
		/// <param name="format">A <see cref="string.Format(string,object[])"/> format string.</param>
		/// <param name="args">Arguments to format into the message.</param>
		/// <exception cref="System.NotSupportedException">If no method is defined for the log level.</exception>
		public static void LogFormat( this ILogger logger, LogLevels level, Exception exception, string format, params object[] args ) {
			// Exception-carrying variant of the dispatch above, with the same rule that unknown
			// levels throw.
			switch( level ) {
				case LogLevels.Debug:
					logger.DebugFormat( exception, format, args );
					break;
				case LogLevels.Info:
					logger.InfoFormat( exception, format, args );
					break;
				case LogLevels.Warn:
					logger.WarnFormat( exception, format, args );
					break;
				case LogLevels.Error:
					logger.ErrorFormat( exception, format, args );
					break;
				case LogLevels.Fatal:
					logger.FatalFormat( exception, format, args );
					break;
				default:
					throw new NotSupportedException( "Unsupported log level." );
			}
		}

		/// <summary>
		/// Logs the given <see cref="string.Format(string,object[])"/> format string at the <see cref="LogLevels.Debug"/>
		/// log level, using the invariant culture to do the string formatting.
		/// </summary>
		/// <param name="logger">The <see cref="ILogger"/> on which to log.</param>
		/// <param name="format">A <see cref="string.Format(string,object[])"/> format string.</param>
		/// <param name="args">The parameters to apply to the <paramref name="format"/> argument.</param>
		/// <seealso cref="CultureInfo.InvariantCulture"/>
		public static void DebugFormat( this ILogger logger, string format, params object[] args ) {
			// The invariant culture keeps log text stable across servers. For example, 1234.5 is
			// always written as "1234.5", never "1234,5", whatever culture the request thread has.
			logger.DebugFormat( CultureInfo.InvariantCulture, format, args );
		}

		/// <summary>
		/// Logs the given <see cref="string.Format(string,object[])"/> format string at the <see cref="LogLevels.Debug"/>
		/// log level.
		/// </summary>
		/// <param name="logger">The <see cref="ILogger"/> on which to log.</param>
		/// <param name="provider">An <see cref="IFormatProvider"/> for formatting the <paramref name="format"/>.</param>
		/// <param name="format">A <see cref="string.Format(IFormatProvider,string,object[])"/> format string.</param>
		/// <param name="args">The parameters to apply to the <paramref name="format"/> argument.</param>
		public static void DebugFormat( this ILogger logger, IFormatProvider provider, string format, params object[] args ) {
			// Checking the level first skips string.Format entirely when Debug is off. That saves
			// the formatting cost, and a bad format string at a disabled level never throws.
			if( logger.IsDebugEnabled ) {
				string message;
				// TryFormatLogMessage either succeeds or throws, so this branch is always taken
				// when it returns.
				if( TryFormatLogMessage( logger, provider, format, args, out message ) )
					logger.Debug( message );
			}
		}

		/// <summary>
		/// Logs the given <see cref="string.Format(string,object[])"/> format string at the <see cref="LogLevels.Debug"/>
		/// log level for the given <see cref="Exception"/>, using the invariant culture to do the string formatting.
		/// </summary>
		/// <param name="logger">The <see cref="ILogger"/> on which to log.</param>
		/// <param name="exception">An <see cref="Exception"/> associated with the message.</param>
		/// <param name="format">A <see cref="string.Format(string,object[])"/> format string.</param>
		/// <param name="args">The parameters to apply to the <paramref name="format"/> argument.</param>
		/// <seealso cref="CultureInfo.InvariantCulture"/>
		public static void DebugFormat( this ILogger logger, Exception exception, string format, params object[] args ) {
			logger.DebugFormat( exception, CultureInfo.InvariantCulture, format, args );
		}
		/// <summary>
		/// Logs the given <see cref="string.Format(string,object[])"/> format string at the <see cref="LogLevels.Debug"/>
		/// log level for the given <see cref="Exception"/>.
		/// </summary>
		/// <param name="logger">The <see cref="ILogger"/> on which to log.</param>
		/// <param name="exception">An <see cref="Exception"/> associated with the message.</param>
		/// <param name="provider">An <see cref="IFormatProvider"/> for formatting the <paramref name="format"/>.</param>
		/// <param name="format">A <see cref="string.Format(IFormatProvider,string,object[])"/> format string.</param>
		/// <param name="args">The parameters to apply to the <paramref name="format"/> argument.</param>
		public static void DebugFormat( this ILogger logger, Exception exception, IFormatProvider provider, string format, params object[] args ) {
			// Guarding on the level first means a disabled Debug level costs nothing and cannot
			// fail on a malformed format.
			if( logger.IsDebugEnabled ) {
				string message;
				if( TryFormatLogMessage( logger, provider, format, args, out message ) )
					logger.Debug( message, exception );
			}
		}

		/// <summary>
		/// Logs the given <see cref="string.Format(string,object[])"/> format string at the <see cref="LogLevels.Info"/>
		/// log level, using the invariant culture to do the string formatting.
		/// </summary>
		/// <param name="logger">The <see cref="ILogger"/> on which to log.</param>
		/// <param name="format">A <see cref="string.Format(string,object[])"/> format string.</param>
		/// <param name="args">The parameters to apply to the <paramref name="format"/> argument.</param>
		/// <seealso cref="CultureInfo.InvariantCulture"/>
		public static void InfoFormat( this ILogger logger, string format, params object[] args ) {
			logger.InfoFormat( CultureInfo.InvariantCulture, format, args );
		}

		/// <summary>
		/// Logs the given <see cref="string.Format(string,object[])"/> format string at the <see cref="LogLevels.Info"/>
		/// log level.
		/// </summary>
		/// <param name="logger">The <see cref="ILogger"/> on which to log.</param>
		/// <param name="provider">An <see cref="IFormatProvider"/> for formatting the <paramref name="format"/>.</param>
		/// <param name="format">A <see cref="string.Format(IFormatProvider,string,object[])"/> format string.</param>
		/// <param name="args">The parameters to apply to the <paramref name="format"/> argument.</param>
		public static void InfoFormat( this ILogger logger, IFormatProvider provider, string format, params object[] args ) {
			// Formatting happens only when Info is enabled, so the arguments' ToString is not
			// called otherwise.
			if( logger.IsInfoEnabled ) {
				string message;
				if( TryFormatLogMessage( logger, provider, format, args, out message ) )
					logger.Info( message );
			}
		}

		/// <summary>
		/// Logs the given <see cref="string.Format(string,object[])"/> format string at the <see cref="LogLevels.Info"/>
		/// log level for the given <see cref="Exception"/>, using the invariant culture to do the string formatting.
		/// </summary>
		/// <param name="logger">The <see cref="ILogger"/> on which to log.</param>
		/// <param name="exception">An <see cref="Exception"/> associated with the message.</param>
		/// <param name="format">A <see cref="string.Format(string,object[])"/> format string.</param>
		/// <param name="args">The parameters to apply to the <paramref name="format"/> argument.</param>
		/// <seealso cref="CultureInfo.InvariantCulture"/>
		public static void InfoFormat( this ILogger logger, Exception exception, string format, params object[] args ) {
			logger.InfoFormat( exception, CultureInfo.InvariantCulture, format, args );
		}

		/// <summary>
		/// Logs the given <see cref="string.Format(string,object[])"/> format string at the <see cref="LogLevels.Info"/>
		/// log level for the given <see cref="Exception"/>.
		/// </summary>
		/// <param name="logger">The <see cref="ILogger"/> on which to log.</param>
		/// <param name="exception">An <see cref="Exception"/> associated with the message.</param>
		/// <param name="provider">An <see cref="IFormatProvider"/> for formatting the <paramref name="format"/>.</param>
		/// <param name="format">A <see cref="string.Format(IFormatProvider,string,object[])"/> format string.</param>
		/// <param name="args">The parameters to apply to the <paramref name="format"/> argument.</param>
		public static void InfoFormat( this ILogger logger, Exception exception, IFormatProvider provider, string format, params object[] args ) {
			// Same level guard as the other provider overloads, so no formatting work is done at a
			// disabled level.
			if( logger.IsInfoEnabled ) {
				string message;
				if( TryFormatLogMessage( logger, provider, format, args, out message ) )
					logger.Info( message, exception );
			}
		}

		/// <summary>
		/// Logs the given <see cref="string.Format(string,object[])"/> format string at the <see cref="LogLevels.Warn"/>
		/// log level, using the invariant culture to do the string formatting.
		/// </summary>
		/// <param name="logger">The <see cref="ILogger"/> on which to log.</param>
		/// <param name="format">A <see cref="string.Format(string,object[])"/> format string.</param>
		/// <param name="args">The parameters to apply to the <paramref name="format"/> argument.</param>
		/// <seealso cref="CultureInfo.InvariantCulture"/>
		public static void WarnFormat( this ILogger logger, string format, params object[] args ) {
			logger.WarnFormat( CultureInfo.InvariantCulture, format, args );
		}

		/// <summary>
		/// Logs the given <see cref="string.Format(string,object[])"/> format string at the <see cref="LogLevels.Warn"/>
		/// log level.
		/// </summary>
		/// <param name="logger">The <see cref="ILogger"/> on which to log.</param>
		/// <param name="provider">An <see cref="IFormatProvider"/> for formatting the <paramref name="format"/>.</param>
		/// <param name="format">A <see cref="string.Format(IFormatProvider,string,object[])"/> format string.</param>
		/// <param name="args">The parameters to apply to the <paramref name="format"/> argument.</param>
		public static void WarnFormat( this ILogger logger, IFormatProvider provider, string format, params object[] args ) {
			// Formatting happens only when Warn is enabled.
			if( logger.IsWarnEnabled ) {
				string message;
				if( TryFormatLogMessage( logger, provider, format, args, out message ) )
					logger.Warn( message );
			}
		}

		/// <summary>
		/// Logs the given <see cref="string.Format(string,object[])"/> format string at the <see cref="LogLevels.Warn"/>
		/// log level for the given <see cref="Exception"/>, using the invariant culture to do the string formatting.
		/// </summary>
		/// <param name="logger">The <see cref="ILogger"/> on which to log.</param>
		/// <param name="exception">An <see cref="Exception"/> associated with the message.</param>
		/// <param name="format">A <see cref="string.Format(string,object[])"/> format string.</param>
		/// <param name="args">The parameters to apply to the <paramref name="format"/> argument.</param>
		/// <seealso cref="CultureInfo.InvariantCulture"/>
		public static void WarnFormat( this ILogger logger, Exception exception, string format, params object[] args ) {
			logger.WarnFormat( exception, CultureInfo.InvariantCulture, format, args );
		}

		/// <summary>
		/// Logs the given <see cref="string.Format(string,object[])"/> format string at the <see cref="LogLevels.Warn"/>
		/// log level for the given <see cref="Exception"/>.
		/// </summary>
		/// <param name="logger">The <see cref="ILogger"/> on which to log.</param>
		/// <param name="exception">An <see cref="Exception"/> associated with the message.</param>
		/// <param name="provider">An <see cref="IFormatProvider"/> for formatting the <paramref name="format"/>.</param>
		/// <param name="format">A <see cref="string.Format(IFormatProvider,string,object[])"/> format string.</param>
		/// <param name="args">The parameters to apply to the <paramref name="format"/> argument.</param>
		public static void WarnFormat( this ILogger logger, Exception exception, IFormatProvider provider, string format, params object[] args ) {
			// Level guard before formatting; the exception is attached only when a message is
			// actually written.
			if( logger.IsWarnEnabled ) {
				string message;
				if( TryFormatLogMessage( logger, provider, format, args, out message ) )
					logger.Warn( message, exception );
			}
		}

		/// <summary>
		/// Logs the given <see cref="string.Format(string,object[])"/> format string at the <see cref="LogLevels.Error"/>
		/// log level, using the invariant culture to do the string formatting.
		/// </summary>
		/// <param name="logger">The <see cref="ILogger"/> on which to log.</param>
		/// <param name="format">A <see cref="string.Format(string,object[])"/> format string.</param>
		/// <param name="args">The parameters to apply to the <paramref name="format"/> argument.</param>
		/// <seealso cref="CultureInfo.InvariantCulture"/>
		public static void ErrorFormat( this ILogger logger, string format, params object[] args ) {
			logger.ErrorFormat( CultureInfo.InvariantCulture, format, args );
		}

		/// <summary>
		/// Logs the given <see cref="string.Format(string,object[])"/> format string at the <see cref="LogLevels.Error"/>
		/// log level.
		/// </summary>
		/// <param name="logger">The <see cref="ILogger"/> on which to log.</param>
		/// <param name="provider">An <see cref="IFormatProvider"/> for formatting the <paramref name="format"/>.</param>
		/// <param name="format">A <see cref="string.Format(IFormatProvider,string,object[])"/> format string.</param>
		/// <param name="args">The parameters to apply to the <paramref name="format"/> argument.</param>
		public static void ErrorFormat( this ILogger logger, IFormatProvider provider, string format, params object[] args ) {
			// Formatting happens only when Error is enabled. A format failure is still logged at
			// Error by TryFormatLogMessage and then rethrown.
			if( logger.IsErrorEnabled ) {
				string message;
				if( TryFormatLogMessage( logger, provider, format, args, out message ) )
					logger.Error( message );
			}
		}

		/// <summary>
		/// Logs the given <see cref="string.Format(string,object[])"/> format string at the <see cref="LogLevels.Error"/>
		/// log level for the given <see cref="Exception"/>, using the invariant culture to do the string formatting.
		/// </summary>
		/// <param name="logger">The <see cref="ILogger"/> on which to log.</param>
		/// <param name="exception">An <see cref="Exception"/> associated with the message.</param>
		/// <param name="format">A <see cref="string.Format(string,object[])"/> format string.</param>
		/// <param name="args">The parameters to apply to the <paramref name="format"/> argument.</param>
		/// <seealso cref="CultureInfo.InvariantCulture"/>
		public static void ErrorFormat( this ILogger logger, Exception exception, string format, params object[] args ) {
			logger.ErrorFormat( exception, CultureInfo.InvariantCulture, format, args );
		}

		/// <summary>
		/// Logs the given <see cref="string.Format(string,object[])"/> format string at the <see cref="LogLevels.Error"/>
		/// log level for the given <see cref="Exception"/>.
		/// </summary>
		/// <param name="logger">The <see cref="ILogger"/> on which to log.</param>
		/// <param name="exception">An <see cref="Exception"/> associated with the message.</param>
		/// <param name="provider">An <see cref="IFormatProvider"/> for formatting the <paramref name="format"/>.</param>
		/// <param name="format">A <see cref="string.Format(IFormatProvider,string,object[])"/> format string.</param>
		/// <param name="args">The parameters to apply to the <paramref name="format"/> argument.</param>
		public static void ErrorFormat( this ILogger logger, Exception exception, IFormatProvider provider, string format, params object[] args ) {
			// Level guard before formatting, as in the other provider overloads.
			if( logger.IsErrorEnabled ) {
				string message;
				if( TryFormatLogMessage( logger, provider, format, args, out message ) )
					logger.Error( message, exception );
			}
		}

		/// <summary>
		/// Logs the given <see cref="string.Format(string,object[])"/> format string at the <see cref="LogLevels.Fatal"/>
		/// log level, using the invariant culture to do the string formatting.
		/// </summary>
		/// <param name="logger">The <see cref="ILogger"/> on which to log.</param>
		/// <param name="format">A <see cref="string.Format(string,object[])"/> format string.</param>
		/// <param name="args">The parameters to apply to the <paramref name="format"/> argument.</param>
		/// <seealso cref="CultureInfo.InvariantCulture"/>
		public static void FatalFormat( this ILogger logger, string format, params object[] args ) {
			logger.FatalFormat( CultureInfo.InvariantCulture, format, args );
		}

		/// <summary>
		/// Logs the given <see cref="string.Format(string,object[])"/> format string at the <see cref="LogLevels.Fatal"/>
		/// log level.
		/// </summary>
		/// <param name="logger">The <see cref="ILogger"/> on which to log.</param>
		/// <param name="provider">An <see cref="IFormatProvider"/> for formatting the <paramref name="format"/>.</param>
		/// <param name="format">A <see cref="string.Format(IFormatProvider,string,object[])"/> format string.</param>
		/// <param name="args">The parameters to apply to the <paramref name="format"/> argument.</param>
		public static void FatalFormat( this ILogger logger, IFormatProvider provider, string format, params object[] args ) {
			// Formatting happens only when Fatal is enabled.
			if( logger.IsFatalEnabled ) {
				string message;
				if( TryFormatLogMessage( logger, provider, format, args, out message ) )
					logger.Fatal( message );
			}
		}

		/// <summary>
		/// Logs the given <see cref="string.Format(string,object[])"/> format string at the <see cref="LogLevels.Fatal"/>
		/// log level for the given <see cref="Exception"/>, using the invariant culture to do the string formatting.
		/// </summary>
		/// <param name="logger">The <see cref="ILogger"/> on which to log.</param>
		/// <param name="exception">An <see cref="Exception"/> associated with the message.</param>
		/// <param name="format">A <see cref="string.Format(string,object[])"/> format string.</param>
		/// <param name="args">The parameters to apply to the <paramref name="format"/> argument.</param>
		/// <seealso cref="CultureInfo.InvariantCulture"/>
		public static void FatalFormat( this ILogger logger, Exception exception, string format, params object[] args ) {
			logger.FatalFormat( exception, CultureInfo.InvariantCulture, format, args );
		}

		/// <summary>
		/// Logs the given <see cref="string.Format(string,object[])"/> format string at the <see cref="LogLevels.Fatal"/>
		/// log level for the given <see cref="Exception"/>.
		/// </summary>
		/// <param name="logger">The <see cref="ILogger"/> on which to log.</param>
		/// <param name="exception">An <see cref="Exception"/> associated with the message.</param>
		/// <param name="provider">An <see cref="IFormatProvider"/> for formatting the <paramref name="format"/>.</param>
		/// <param name="format">A <see cref="string.Format(IFormatProvider,string,object[])"/> format string.</param>
		/// <param name="args">The parameters to apply to the <paramref name="format"/> argument.</param>
		public static void FatalFormat( this ILogger logger, Exception exception, IFormatProvider provider, string format, params object[] args ) {
			// Level guard before formatting, as in the other provider overloads.
			if( logger.IsFatalEnabled ) {
				string message;
				if( TryFormatLogMessage( logger, provider, format, args, out message ) )
					logger.Fatal( message, exception );
			}
		}

		/// <summary>
		/// Returns true or rethrows; it never returns false. A bad format string or a throwing
		/// argument ToString is first logged at Error with the raw format, regardless of the level
		/// asked for, then rethrown to the caller. So a broken message surfaces as an exception
		/// rather than being silently dropped.
		/// </summary>
		private static bool TryFormatLogMessage( ILogger logger, IFormatProvider provider, string format, object[] args, out string message ) {
			try {
				message = string.Format( provider, format, args );
				return true;
			} catch( Exception exception ) {
				string errorMessage = "Invalid logging format string: " + format;
				// This logs at Error even if the caller asked for a lower level, so the bad format
				// string is recorded before the exception propagates.
				logger.Error( errorMessage, exception );
				throw;
			}
		}

	}
}
