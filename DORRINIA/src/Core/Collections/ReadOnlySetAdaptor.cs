using System;
using System.Collections;
using System.Collections.Generic;

namespace DORRINIA.Core.Collections {

	// (ReadOnly)SetAdaptor<T> was going to be public until we realized that
	// its semantics are significantly different than say a ReadOnlyCollection<T>
	// where a ReadOnlyCollection<T> doesn't notify you when the underlying list
	// changes, whereas a ReadOnlySetAdaptor<T> does (its by design, as
	// ReadOnlySetAdaptor<T> wraps a *mutable* set and when the mutable set
	// changes it updates)
	//
	// To make it public would divert the user semantic that ReadOnly____ (such
	// as ReadOnlySetAdaptor<T>) are read-only collections that either don't
	// notify on changes (such as ReadOnlyCollection<T>) or have explicit change
	// notification events (such as ObservableCollection<T>)
	//
	// If we were to need to publicly expose a ReadOnlySetAdaptor<T> then
	// maybe we should rename this to something like InteroperationSetAdaptor<T>
	// to indicate its intent is for interoperation and we don't promise changes
	// to the set will support or propigate to the underlying mutable set, nor
	// to the wrapped read only set
	[Serializable]
	internal sealed class ReadOnlySetAdaptor<T> : IReadOnlySet<T> {

		/// <summary>
		/// Only a reference is kept, so reads see later changes to the wrapped set. Because of
		/// [Serializable], this field is serialized along with the adaptor.
		/// </summary>
		private readonly ISet<T> m_inner;

		/// <summary>
		/// The inner set is not checked for null, so a null set fails on the first member call
		/// rather than here.
		/// </summary>
		internal ReadOnlySetAdaptor( ISet<T> inner ) {
			m_inner = inner;
		}

		int IReadOnlySet<T>.Count {
			get { return m_inner.Count; }
		}

		bool IReadOnlySet<T>.Contains( T item ) {
			return m_inner.Contains( item );
		}

		/// <summary>
		/// Copies the set's current contents. Index and capacity checks are left to the wrapped
		/// set.
		/// </summary>
		void IReadOnlySet<T>.CopyTo( T[] array, int arrayIndex ) {
			m_inner.CopyTo( array, arrayIndex );
		}

		/// <summary>
		/// Every set comparison delegates to the wrapped set, so that set's own equality rules
		/// decide membership.
		/// </summary>
		bool IReadOnlySet<T>.IsProperSubsetOf( IEnumerable<T> other ) {
			return m_inner.IsProperSubsetOf( other );
		}

		bool IReadOnlySet<T>.IsProperSupersetOf( IEnumerable<T> other ) {
			return m_inner.IsProperSupersetOf( other );
		}

		bool IReadOnlySet<T>.IsSubsetOf( IEnumerable<T> other ) {
			return m_inner.IsSubsetOf( other );
		}

		bool IReadOnlySet<T>.IsSupersetOf( IEnumerable<T> other ) {
			return m_inner.IsSupersetOf( other );
		}

		bool IReadOnlySet<T>.Overlaps( IEnumerable<T> other ) {
			return m_inner.Overlaps( other );
		}

		bool IReadOnlySet<T>.SetEquals( IEnumerable<T> other ) {
			return m_inner.SetEquals( other );
		}

		/// <summary>
		/// Enumerators come from the wrapped set, so changing that set during enumeration follows
		/// its own rules.
		/// </summary>
		IEnumerator<T> IEnumerable<T>.GetEnumerator() {
			return m_inner.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return m_inner.GetEnumerator();
		}

	}

}
