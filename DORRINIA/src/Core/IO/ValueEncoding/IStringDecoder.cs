/*
 * Turns one string into its decoded string form.
 */
namespace DORRINIA.Core.IO.ValueEncoding
{
	public interface IStringDecoder
	{
		string Decode( string value );
	}
}
