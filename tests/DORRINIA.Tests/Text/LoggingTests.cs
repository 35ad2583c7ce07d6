/*
 * Tests the logging facade using test doubles. The Logger double stores each call as a "LEVEL
 * message" string. The Manager double hands out one Logger per type and owns a global context,
 * while returning null for both thread contexts. Static fields fetch a logger from LogManager
 * first and only then install the test manager, so the tests can show that the early logger
 * forwards to the manager once it is set. The file also covers the fallback to the dummy context
 * and the DeferredInitializer rules: run once, retry after a failure, and replace the value on
 * request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DORRINIA.LP.Logging;
using DORRINIA.LP.Logging.Contexts;
using DORRINIA.LP.Logging.Loggers;
using DORRINIA.LP.Utilities;
using Xunit;

namespace DORRINIA.Tests.Text {
	public class LoggingTests {
		/// <summary>
		/// Debug starts off and can be switched on; the other levels are always on. Error with an
		/// exception records the exception's type name instead of its message, and the expected
		/// "ERROR failed 2 InvalidOperationException" depends on that.
		/// </summary>
		internal sealed class Logger : ILogger {
			public readonly List<string> Lines = new List<string>();
			public bool IsDebugEnabled { get; set; }
			public bool IsInfoEnabled { get { return true; } }
			public bool IsWarnEnabled { get { return true; } }
			public bool IsErrorEnabled { get { return true; } }
			public bool IsFatalEnabled { get { return true; } }
			public void Debug( object message ) { Lines.Add( "DEBUG " + message ); }
			public void Debug( object message, Exception exception ) { Lines.Add( "DEBUG " + message + " " + exception.Message ); }
			public void Info( object message ) { Lines.Add( "INFO " + message ); }
			public void Info( object message, Exception exception ) { Lines.Add( "INFO " + message + " " + exception.Message ); }
			public void Warn( object message ) { Lines.Add( "WARN " + message ); }
			public void Warn( object message, Exception exception ) { Lines.Add( "WARN " + message + " " + exception.Message ); }
			public void Error( object message ) { Lines.Add( "ERROR " + message ); }
			public void Error( object message, Exception exception ) { Lines.Add( "ERROR " + message + " " + exception.GetType().Name ); }
			public void Fatal( object message ) { Lines.Add( "FATAL " + message ); }
			public void Fatal( object message, Exception exception ) { Lines.Add( "FATAL " + message + " " + exception.Message ); }
		}

		/// <summary>
		/// Explicit interface members route Remove and enumeration to the Dictionary base methods.
		/// </summary>
		private sealed class Properties : Dictionary<string, object>, ILoggingContextProperties {
			void ILoggingContextProperties.Remove( string key ) {
				Remove( key );
			}

			IEnumerator<KeyValuePair<string, object>> IEnumerable<KeyValuePair<string, object>>.GetEnumerator() {
				return GetEnumerator();
			}
		}

		private sealed class Context : ILoggingContext {
			private readonly Properties m_properties = new Properties();

			public ILoggingContextProperties Properties { get { return m_properties; } }
		}

		/// <summary>
		/// Returns null for both thread contexts, which lets ContextsFallBackToTheDummy observe the
		/// dummy context LogManager substitutes.
		/// </summary>
		private sealed class Manager : ILogManager, ILoggerFactory {
			public readonly Dictionary<Type, Logger> Loggers = new Dictionary<Type, Logger>();
			public readonly ILoggingContext GlobalContext = new Context();

			public ILoggerFactory LoggerFactory { get { return this; } }
			public ILoggingContext Global { get { return GlobalContext; } }
			public ILoggingContext CurrentThread { get { return null; } }
			public ILoggingContext CurrentLogicalThread { get { return null; } }

			/// <summary>
			/// The lock makes concurrent Create calls for one type share a single Logger. The tests
			/// rely on this by looking up Loggers by type.
			/// </summary>
			public ILogger Create( Type type ) {
				lock( Loggers ) {
					if( !Loggers.TryGetValue( type, out var logger ) ) {
						Loggers[type] = logger = new Logger();
					}
					return logger;
				}
			}

			public void Dispose() {
			}
		}

		// Taken when the class is first used, before the test manager is set.
		private static readonly ILogger EarlyLogger = LogManager.GetLogger( typeof( LoggingTests ) );
		private static readonly Manager TestManager = new Manager();
		/// <summary>
		/// Static fields initialise in textual order, so the early logger exists before this call
		/// runs. A second TryInitialize returns false, as asserted below.
		/// </summary>
		private static readonly bool Initialized = LogManager.TryInitialize( TestManager );

		[Fact]
		public void EarlyLoggersLogToTheManagerOnceItIsSet() {
			Assert.True( Initialized );
			Assert.True( LogManager.IsInitialized );
			Assert.False( LogManager.TryInitialize( new Manager() ) );

			EarlyLogger.InfoFormat( "{0} items", 1.5 );
			EarlyLogger.Log( LogLevels.Warn, "careful" );
			EarlyLogger.LogFormat( LogLevels.Error, new InvalidOperationException( "why" ), "failed {0}", 2 );
			// No DEBUG line is stored and no FormatException is thrown, because Debug is off for
			// this logger.
			EarlyLogger.DebugFormat( "{0", "not formatted while Debug is off" );
			LogManager.GetLogger( typeof( string ) ).Fatal( "late" );

			Assert.Equal( new[] { "INFO 1.5 items", "WARN careful", "ERROR failed 2 InvalidOperationException" }, TestManager.Loggers[typeof( LoggingTests )].Lines );
			Assert.Equal( new[] { "FATAL late" }, TestManager.Loggers[typeof( string )].Lines );

			// On a bad format string the logger first records an Error naming the string, then
			// rethrows the FormatException.
			var bad = new Logger();
			Assert.Throws<FormatException>( () => bad.WarnFormat( "{0", 1 ) );
			Assert.Equal( new[] { "ERROR Invalid logging format string: {0 FormatException" }, bad.Lines );
			// A level value outside the defined ones is rejected with NotSupportedException.
			Assert.Throws<NotSupportedException>( () => bad.Log( (LogLevels)99, "x" ) );
		}

		[Fact]
		public void ContextsFallBackToTheDummy() {
			Assert.True( Initialized );
			// Properties set through LogManager.Global land in the manager's own global context.
			LogManager.Global.Properties["user"] = "ann";
			Assert.Equal( "ann", TestManager.GlobalContext.Properties["user"] );

			// The manager's null thread contexts are replaced with DummyLoggingContext.Instance.
			// Its properties discard writes, the indexer returns null and enumeration is empty.
			var dummy = LogManager.CurrentThread.Properties;
			Assert.Same( DummyLoggingContext.Instance, LogManager.CurrentLogicalThread );
			dummy["user"] = "bob";
			Assert.False( dummy.ContainsKey( "user" ) );
			Assert.False( dummy.TryGetValue( "user", out _ ) );
			Assert.Null( dummy["user"] );
			Assert.Empty( dummy );
		}

		[Fact]
		public void DeferredInitialisation() {
			var calls = 0;
			// The factory runs only on first access, so calls stays 1. SetValue with true returns
			// false and leaves the existing value; with false it returns true and replaces it.
			var deferred = new DeferredInitializer<string>( () => { calls++; return "v"; } );
			Assert.False( deferred.IsInitialized );
			Assert.Equal( "v", deferred.Value );
			Assert.Equal( "v", deferred.Value );
			Assert.Equal( 1, calls );
			Assert.False( deferred.SetValue( "w", true ) );
			Assert.True( deferred.SetValue( () => "w", false ) );
			Assert.Equal( "w", deferred.Value );

			// Here calls is 1 going in. The first access raises it to 2 and throws; the failure is
			// not cached, so the next access runs the factory again (calls 3) and returns 3.
			var failing = new DeferredInitializer<int>( () => { calls++; if( calls == 2 ) throw new InvalidOperationException(); return 3; } );
			Assert.Throws<InvalidOperationException>( () => failing.Value );
			Assert.Equal( 3, failing.Value );

			// Key 4 builds "xxxx" through the first delegate. Setting "yy" with false replaces the
			// value and recomputes Key as its length, 2.
			var keyed = new KeyedDeferredInitializer<string, int>( 4, key => new string( 'x', key ), s => s.Length );
			Assert.Equal( 4, keyed.Key );
			Assert.False( keyed.IsInitialized );
			Assert.Equal( "xxxx", keyed.Value );
			Assert.True( keyed.SetValue( "yy", false ) );
			Assert.Equal( 2, keyed.Key );
			Assert.False( keyed.SetValue( () => "zzz", true ) );
		}
	}
}
