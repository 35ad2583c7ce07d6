namespace DORRINIA.LP.Logging.Contexts {

	/// <summary>
	/// A logging context with no implementation. If you do set the context,
	/// use <see cref="LoggingContext.DummyContext"/> which is returned if you
	/// don't set the context.
	/// </summary>
	public class DummyLoggingContext : ILoggingContext {

		/// <summary>
		/// The singleton instance of the dummy logging context.
		/// </summary>
		public static readonly ILoggingContext Instance = new DummyLoggingContext();

		// Fun fact! You can't set a static readonly field on an interface, so we need to have a separate class for the implementation

		ILoggingContextProperties ILoggingContext.Properties {
			// Every dummy context shares one properties instance.
			get {
				return DummyLoggingContextProperties.Instance;
			}
		}

		/// <summary>
		/// Private so that Instance stays the only instance.
		/// </summary>
		private DummyLoggingContext() {
			// Does nothing.
		}

	}
}
