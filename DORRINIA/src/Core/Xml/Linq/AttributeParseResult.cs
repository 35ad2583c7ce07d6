namespace DORRINIA.Core.Xml.Linq
{
	/// <summary>
	/// Represents the result of an attempt to parse
	/// an attribute using <see cref="AttributeParseResult"/>.
	/// </summary>
	public enum AttributeParseResult
	{
		/// <summary>
		/// The object was able to parsed.
		/// </summary>
		Parsed = 0,

		/// <summary>
		/// The value of the attribute was not present.
		/// </summary>
		AttributeMissing = 1,

		/// <summary>
		/// The value of the attribute was present, but
		/// could not be parsed into the desired object.
		/// </summary>
		InvalidFormat = 2,
	}
}
