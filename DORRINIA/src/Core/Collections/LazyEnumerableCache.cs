/*
 * Wraps a source sequence so that it is enumerated at most once. The first GetEnumerator call
 * copies it into an array under a lock, and that call and every later one enumerate the array.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORRINIA.Core.Collections {

	/// <summary>
	/// Collection class that lazy loads an enumeration of values.
	/// </summary>
	internal sealed class LazyEnumerableCache<T> : IEnumerable<T> {
		private IEnumerable<T> m_items;
		private readonly object m_lock = new object();
		private bool m_isCached = false;

		internal LazyEnumerableCache( IEnumerable<T> items ) {
			if ( items == null ) {
				throw new ArgumentNullException( "items" );
			}
			m_items = items;
		}

		#region IEnumerable members

		IEnumerator<T> IEnumerable<T>.GetEnumerator() {
			lock( m_lock ) {
				if ( !m_isCached ) {
					// If ToArray throws, m_isCached stays false, so the next enumeration tries the
					// source again.
					m_items = m_items.ToArray();
					m_isCached = true;
				}
			}

			return m_items.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return ( (IEnumerable<T>)this ).GetEnumerator();
		}

		#endregion
	}

}
