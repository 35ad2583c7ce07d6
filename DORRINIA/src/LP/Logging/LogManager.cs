using System;
using System.Collections.Generic;
using DORRINIA.LP.Logging.Configuration;
using DORRINIA.LP.Logging.Contexts;
using DORRINIA.LP.Logging.Loggers;

namespace DORRINIA.LP.Logging {

	public static class LogManager {

		#region Public Methods

		public static bool IsInitialized {
			get{
				lock( m_lock ) {
					return m_logManager != null;
				}
			}
		}

		/// <summary>
		/// This method initializes the log manager as long as it hasn't been used early (where early
		/// is defined as LogManager.GetLogger() being called before TryInitialize).
		/// </summary>
		public static bool TryInitialize( ILogManager logManager ) {

			if ( logManager == null ) {
				throw new ArgumentNullException( "logManager" );
			}

			lock( m_lock ) {
				// Refused while a config attempt is in progress, which stops this call from
				// replacing a manager that config is still building.
				if ( m_logManager == null && !m_isAttemptingConfig ) {
					Initialize( logManager );
					return true;
				}
			}

			return false;
		}

		public static ILogger GetLogger( Type type ) {

			if ( type == null ) {
				throw new ArgumentNullException( "type" );
			}

			lock( m_lock ) {
				// if we have an early logger manager, try to initialize from config once before
				// we try to get an early logger
				TryInitializeFromConfig();

				if ( m_logManager != null ) {
					// if we have an active log manager, just grab the logger from there
					return m_logManager.LoggerFactory.Create( type );
				} else {
					// otherwise, create an early logger adapter and try to initialize later
					// to prevent class load dependencies on application startup.
					var earlyLogger = new EarlyLoggerAdapter( type, DummyLogger.Instance );
					m_earlyLoggers.Add( earlyLogger );
					return earlyLogger;
				}
			}

		}

		#endregion

		#region Global and Thread Context and Members

		public static ILoggingContext Global {
			get {
				lock( m_lock ) {
					TryInitializeFromConfig();
					var logManager = m_logManager;
					if( logManager == null ) {
						return DummyLoggingContext.Instance;
					} else {
						return logManager.Global ?? DummyLoggingContext.Instance;
					}
				}
			}
		}

		public static ILoggingContext CurrentThread {
			get {
				lock( m_lock ) {
					TryInitializeFromConfig();
					var logManager = m_logManager;
					if( logManager == null ) {
						return DummyLoggingContext.Instance;
					} else {
						return logManager.CurrentThread ?? DummyLoggingContext.Instance;
					}
				}
			}
		}

		public static ILoggingContext CurrentLogicalThread {
			get {
				lock( m_lock ) {
					TryInitializeFromConfig();
					var logManager = m_logManager;
					if( logManager == null ) {
						return DummyLoggingContext.Instance;
					} else {
						return logManager.CurrentLogicalThread ?? DummyLoggingContext.Instance;
					}
				}
			}
		}

		#endregion

		#region Private Static Methods

		private static void TryInitializeFromConfig() {
			// check if we've already tried to initialize from config
			// - this totally prevents repetitive attempts to initialize by
			//   only attempting once - all explicit calls to TryInitialize
			//   will prevent this from being triggered
			if ( m_hasAttemptedConfig == false ) {
				// only initialize if we haven't been initialized yet
				if ( m_logManager == null && !m_isAttemptingConfig ) {
					// Guards re-entry: if building the manager logs through this class, nested
					// calls get early loggers instead of recursing.
					m_isAttemptingConfig = true;
					ILogManager logManager = null;
					try {

						// if this starts a circular reference, an early logger must be created
						// before returning a configured logger.
						var factory = new ConfigurationLogManagerFactory();

						// if the configuration was wrong, just use the early logging adapters, they
						// will just no-op (this is the key to making this system be fool-proof)
						if ( factory.TryCreate( out logManager ) ) {
							// TryCreate may report success with a null manager; nothing is set
							// then, and early loggers keep their no-op target.
							if ( logManager != null ) {
								// if a circular reference was detected, it's possible that
								// this method is finished before the log manager has been
								// constructed, if that's the case, just don't bother setting
								// the log manager.
								Initialize( logManager );
							}
						}

					} catch {

						// destroy the log manager on any failure (totally prevent any log
						// manager from attempting to initialize from config)
						if ( logManager != null ) {
							try {
								logManager.Dispose();
							} catch {
								// ignore any failures
							}
						}

					} finally {
						// only attempt one time - don't spam the configuration system
						m_hasAttemptedConfig = true;
						m_isAttemptingConfig = false;
					}
				}
			}
		}

		/// <summary>
		/// Callers must hold m_lock; the list is copied and cleared before rebinding so no adapter
		/// is bound twice.
		/// </summary>
		private static void Initialize( ILogManager logManager ) {
			m_logManager = logManager;

			var earlyLoggers = m_earlyLoggers.ToArray();
			m_earlyLoggers.Clear();

			foreach( var earlyLogger in earlyLoggers ) {
				try {
					// A failure for one type leaves that adapter on its no-op logger and does not
					// stop the rest.
					var inner = logManager.LoggerFactory.Create( earlyLogger.Type );
					earlyLogger.Inner = inner;
				} catch {
					// just no-op early loggers that fail initialization, but don't stop the entire
					// system from initialization
				}
			}
		}

		#endregion

		private static readonly object m_lock = new object();
		private static bool m_hasAttemptedConfig = false;
		private static bool m_isAttemptingConfig = false;
		private static ILogManager m_logManager = null;
		private static readonly List<EarlyLoggerAdapter> m_earlyLoggers = new List<EarlyLoggerAdapter>();

		private class EarlyLoggerAdapter : ILogger {

			internal EarlyLoggerAdapter( Type type, ILogger inner ) {
				if( type == null ) {
					throw new ArgumentNullException( "type" );
				}
				if ( inner == null ) {
					throw new ArgumentNullException( "inner" );
				}
				m_type = type;
				m_inner = inner;
			}

			internal Type Type {
				get {
					return m_type;
				}
			}

			internal ILogger Inner {
				get {
					return m_inner;
				}
				// Null is rejected so forwarding calls never hit a null target.
				set {
					if ( value == null ) {
						throw new ArgumentNullException( "value" );
					}
					m_inner = value;
				}
			}

			bool ILogger.IsDebugEnabled {
				get {
					return m_inner.IsDebugEnabled;
				}
			}

			bool ILogger.IsInfoEnabled {
				get {
					return m_inner.IsInfoEnabled;
				}
			}

			bool ILogger.IsWarnEnabled {
				get {
					return m_inner.IsWarnEnabled;
				}
			}

			bool ILogger.IsErrorEnabled {
				get {
					return m_inner.IsErrorEnabled;
				}
			}

			bool ILogger.IsFatalEnabled {
				get {
					return m_inner.IsFatalEnabled;
				}
			}

			void ILogger.Info( object message ) {
				m_inner.Info( message );
			}

			void ILogger.Info( object message, Exception exception ) {
				m_inner.Info( message, exception );
			}

			void ILogger.Warn( object message ) {
				m_inner.Warn( message );
			}

			void ILogger.Warn( object message, Exception exception ) {
				m_inner.Warn( message, exception );
			}

			void ILogger.Error( object message ) {
				m_inner.Error( message );
			}

			void ILogger.Error( object message, Exception exception ) {
				m_inner.Error( message, exception );
			}

			void ILogger.Fatal( object message ) {
				m_inner.Fatal( message );
			}

			void ILogger.Fatal( object message, Exception exception ) {
				m_inner.Fatal( message, exception );
			}

			void ILogger.Debug( object message ) {
				m_inner.Debug( message );
			}

			void ILogger.Debug( object message, Exception exception ) {
				m_inner.Debug( message, exception );
			}

			private readonly Type m_type;
			private ILogger m_inner;
		}

	}

}
