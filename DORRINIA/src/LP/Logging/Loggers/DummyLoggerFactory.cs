/*
 * Singleton factory whose Create ignores the requested type and returns the shared
 * DummyLogger.Instance; the private constructor leaves Instance as the only way to get it from
 * outside the class.
 */
using System;

namespace DORRINIA.LP.Logging.Loggers {
	/// <summary>
	/// Logger does nothing
	/// </summary>
	public class DummyLoggerFactory : ILoggerFactory {

		private DummyLoggerFactory() {
		}

		#region ILoggerFactory Members

		ILogger ILoggerFactory.Create( Type type ) {
			return DummyLogger.Instance;
		}

		public static readonly ILoggerFactory Instance = new DummyLoggerFactory();

		#endregion
	}
}
