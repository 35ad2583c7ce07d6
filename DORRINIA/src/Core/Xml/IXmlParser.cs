using System.Xml.Linq;

namespace DORRINIA.Core.Xml
{
	/// <summary>
	/// Defines an interface for parsing xml.
	/// </summary>
	public interface IXmlParser
	{
		/// <summary>
		/// Parses xml into an <see cref="XDocument"/>; will throw if unable to parse.
		/// </summary>
		/// <param name="xml">The xml to parse.</param>
		/// <returns>The xml as an <see cref="XDocument"/></returns>
		XDocument Parse( string xml );

		/// <summary>
		/// Attempts to parse xml into an <see cref="XDocument"/>; will not throw if unable to parse.
		/// </summary>
		/// <param name="xml">The xml to parse.</param>
		/// <param name="document">The xml as an <see cref="XDocument"/>.</param>
		/// <returns><see langword="true"/> if able to parse; otherwise, <see langword="false"/>.</returns>
		bool TryParse( string xml, out XDocument document );
	}
}
