/*
 * Declares a string-keyed property bag for logging contexts, with indexer access, lookup, removal
 * and clearing, and enumeration as key-value pairs.
 */
using System.Collections.Generic;

namespace DORRINIA.LP.Logging.Contexts {
	public interface ILoggingContextProperties : IEnumerable<KeyValuePair<string, object>> {
		object this[ string key ] { get; set; }

		bool TryGetValue( string key, out object value );
		void Clear();
		void Remove( string key );
		bool ContainsKey( string key );
	}
}
