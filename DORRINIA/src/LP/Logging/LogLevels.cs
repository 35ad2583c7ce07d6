/*
 * Lists the five log levels as byte values, from Debug as 0 through Fatal as 4.
 */
namespace DORRINIA.LP.Logging {
	public enum LogLevels : byte {
		Debug,
		Info,
		Warn,
		Error,
		Fatal
	}
}
