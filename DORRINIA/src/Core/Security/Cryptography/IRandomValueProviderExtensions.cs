/*
 * Extension that asks an IRandomValueProvider for a random string of the given length, drawn from
 * the 62 ASCII letters and digits.
 */
namespace DORRINIA.Core.Security.Cryptography {
	public static class IRandomValueProviderExtensions {

		private const string ALPHA_NUMERIC_CHARS = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

		public static string GetAlphaNumericString( this IRandomValueProvider provider, int length ) {
			var result = provider.GetString( length, ALPHA_NUMERIC_CHARS );
			return result;
		}
	}
}
