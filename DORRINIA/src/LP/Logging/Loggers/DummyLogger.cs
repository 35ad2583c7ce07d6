/*
 * Implements the logger interface with members that do nothing. Every Is*Enabled property returns
 * false, and every Debug, Info, Warn, Error and Fatal overload discards its message and exception.
 */
using System;

namespace DORRINIA.LP.Logging.Loggers {
    /// <summary>
    /// A dummy logger that does nothing.
    /// </summary>
    public class DummyLogger : ILogger {
        /// <summary>
        /// The constructor is private, so this shared instance is the only one. It is typed as
        /// ILogger because the members are implemented explicitly.
        /// </summary>
        public static readonly ILogger Instance = new DummyLogger();

        private DummyLogger() {
        }

        /// <summary>
        /// Callers that check these flags before building a message skip that work entirely.
        /// </summary>
        bool ILogger.IsDebugEnabled {
            get { return false; }
        }

        void ILogger.Debug( object message ) {
        }

        void ILogger.Debug( object message, Exception exception ) {
        }

        bool ILogger.IsInfoEnabled {
            get { return false; }
        }

        void ILogger.Info( object message ) {
        }

        void ILogger.Info( object message, Exception exception ) {
        }

        bool ILogger.IsWarnEnabled {
            get { return false; }
        }

        void ILogger.Warn( object message ) {
        }

        void ILogger.Warn( object message, Exception exception ) {
        }

        bool ILogger.IsErrorEnabled {
            get { return false; }
        }

        void ILogger.Error( object message ) {
        }

        void ILogger.Error( object message, Exception exception ) {
        }

        bool ILogger.IsFatalEnabled {
            get { return false; }
        }

        void ILogger.Fatal( object message ) {
        }

        void ILogger.Fatal( object message, Exception exception ) {
        }
    }
}
