/*
 * A logging context exposes one key-value property bag.
 */
namespace DORRINIA.LP.Logging.Contexts {
	public interface ILoggingContext {
		ILoggingContextProperties Properties { get; }
	}
}
