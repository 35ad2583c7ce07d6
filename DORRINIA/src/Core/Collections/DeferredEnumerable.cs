/*
 * Wraps a sequence-producing delegate so the sequence is obtained through a DeferredInitializer
 * instead of at construction. Both GetEnumerator methods enumerate whatever that initializer's
 * Value returns.
 */
using System;
using System.Collections.Generic;
using DORRINIA.LP.Utilities;

namespace DORRINIA.Core.Collections {
	public sealed class DeferredEnumerable<T>
		: IEnumerable<T> {

		private readonly DeferredInitializer<IEnumerable<T>> m_initializer;

		public DeferredEnumerable( Func<IEnumerable<T>> fetcher ) {
			// A null fetcher is rejected here, at construction, rather than later at enumeration
			// time.
			if( fetcher == null ) {
				throw new ArgumentNullException( "fetcher" );
			}

			m_initializer = new DeferredInitializer<IEnumerable<T>>( fetcher );
		}

		IEnumerator<T> IEnumerable<T>.GetEnumerator() {
			return m_initializer.Value.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return m_initializer.Value.GetEnumerator();
		}

	}
}
