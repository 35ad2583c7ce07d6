/*
 * Supplies random integers, byte arrays of a given length, and strings built from allowed
 * characters.
 */
namespace DORRINIA.Core.Security.Cryptography
{
	public interface IRandomValueProvider
	{
		long GetInt64();
		int GetInt32();
		short GetInt16();

		byte[] GetBytes( int length );

		string GetString( int length, string allowedChars );
	}
}
