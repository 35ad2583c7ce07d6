using System.Runtime.Versioning;

namespace DORRINIA.Core.Reflection
{
	public enum AssemblyNameFormattingOptions
	{
		/// <summary>
		/// Zero is the default, so an unset option means the full name form.
		/// </summary>
		Default = 0,
		//
		// Summary:
		//     Gets the short form of the display name of the Assembly; that is, the AssemblyName.Name
		//     without the version, culture, public key token, and processor architecture.
		NameOnly = 1,
	}
}
