using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DORRINIA.LP.Logging.Contexts {

	/// <summary>
	/// The properties of the <see cref="DummyLoggingContext"/>: always empty, whatever is set on them.
	/// </summary>
	public class DummyLoggingContextProperties : ILoggingContextProperties {

		/// <summary>
		/// The singleton instance of the dummy logging context properties.
		/// </summary>
		public static readonly ILoggingContextProperties Instance = new DummyLoggingContextProperties();

		/// <summary>
		/// Private so that Instance stays the only instance.
		/// </summary>
		private DummyLoggingContextProperties() {
		}

		object ILoggingContextProperties.this[ string key ] {
			get { return null; }
			set { }
		}

		bool ILoggingContextProperties.TryGetValue( string key, out object value ) {
			value = null;
			return false;
		}

		void ILoggingContextProperties.Clear() {
		}

		void ILoggingContextProperties.Remove( string key ) {
		}

		bool ILoggingContextProperties.ContainsKey( string key ) {
			return false;
		}

		IEnumerator<KeyValuePair<string, object>> IEnumerable<KeyValuePair<string, object>>.GetEnumerator() {
			return Enumerable.Empty<KeyValuePair<string, object>>().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return Enumerable.Empty<KeyValuePair<string, object>>().GetEnumerator();
		}
	}
}
