using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DORRINIA.Core.Collections {
	//
	// Represents a collection of one type that is backed by another collection of a
	// separate type that has a subtype relationship. Note that this is NOT safe with,
	// collection that has a supertype relationship; that is, if you have an X, and an X
	// inherits from Y, you can't make a collection of Y's out of a collection of X's.
	//
	sealed class CastedCollection<T,TSrc> : ICollection<T> {

		private readonly ICollection<TSrc> m_inner;

		internal CastedCollection( ICollection<TSrc> inner ) {
			if( inner == null ) {
				throw new ArgumentNullException( "inner" );
			}

			m_inner = inner;
		}

		int ICollection<T>.Count {
			get { return m_inner.Count; }
		}

		bool ICollection<T>.IsReadOnly {
			get { return m_inner.IsReadOnly; }
		}

		void ICollection<T>.Add( T item ) {
			// The double cast through object lets the generic code compile. The runtime check
			// happens at this cast.
			m_inner.Add( (TSrc)(object)item );
		}

		void ICollection<T>.Clear() {
			m_inner.Clear();
		}

		bool ICollection<T>.Contains( T item ) {
			return m_inner.Contains( (TSrc)(object)item );
		}

		void ICollection<T>.CopyTo( T[] array, int arrayIndex ) {
			// No bounds check is made here. The array must have room for Count items from
			// arrayIndex on.
			foreach( TSrc n in m_inner ) {
				var item = n;
				array[arrayIndex] = (T)(object)item;
				arrayIndex++;
			}
		}

		bool ICollection<T>.Remove( T item ) {
			return m_inner.Remove( (TSrc)(object)item );
		}

		IEnumerator<T> IEnumerable<T>.GetEnumerator() {
			// Enumeration casts lazily, so a bad element throws only when it is reached.
			return m_inner.Cast<T>().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			var iface = this as IEnumerable<T>;
			return iface.GetEnumerator();
		}
	}
}
