/*
 * Converts a value of any type, or a nullable struct, into one output type.
 */
namespace DORRINIA.Core.IO.ValueEncoding
{
	public interface IEncoder< TOutput >
	{
		TOutput Encode< T >( T value );
		TOutput Encode< T >( T? value ) where T : struct;
	}
}
