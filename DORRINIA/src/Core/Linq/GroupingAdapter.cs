/*
 * Presents a key together with an existing sequence as an IGrouping; enumeration reads the stored
 * sequence each time rather than a copy.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DORRINIA.Core.Linq {
	public class GroupingAdapter<TKey, TElement> : IGrouping<TKey, TElement> {
		readonly TKey m_key;
		readonly IEnumerable<TElement> m_elements;

		public GroupingAdapter( TKey key, IEnumerable<TElement> elements ) {
			m_key = key;
			m_elements = elements;
		}

		TKey IGrouping<TKey, TElement>.Key {
			get { return m_key; }
		}

		IEnumerator<TElement> IEnumerable<TElement>.GetEnumerator() {
			return m_elements.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return m_elements.GetEnumerator();
		}
	}
}
