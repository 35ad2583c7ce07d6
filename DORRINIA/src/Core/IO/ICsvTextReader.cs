/*
 * Reads one CSV line as field values, optionally also giving the line text.
 */
namespace DORRINIA.Core.IO
{
	public interface ICsvTextReader
	{
		string[] ReadLine( out string line );
		string[] ReadLine();
	}
}
