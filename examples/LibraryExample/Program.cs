using System;
using System.IO;
using DORRINIA;
using DORRINIA.Core.IO;

namespace LibraryExample {
	/// <summary>
	/// A short run of the library as a caller uses it.
	/// </summary>
	internal static class Program {
		private static void Main() {
			var csv = "name,queue length\r\nMail,12\r\n\"Bulk, mail\",5400\r\n";
			using( var reader = new CsvTextReader( new StringReader( csv ) ) ) {
				string[] fields;
				while( (fields = reader.ReadLine()) != null ) {
					Console.WriteLine( "{0} field(s): {1}".FormatInvariant( fields.Length, string.Join( " | ", fields ) ) );
				}
			}
		}
	}
}
