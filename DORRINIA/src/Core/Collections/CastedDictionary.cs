/*
 * Reads and writes an IDictionary<TKey,TSrc> through the IDictionary<TKey,TValue> interface. Keys
 * pass through unchanged. Values are cast from TSrc to TValue on the way out and from TValue to
 * TSrc on the way in. Pair-based members turn their pair into an inner pair with ToInner first,
 * and Values is served by a CastedCollection over the inner value collection. A value that does
 * not fit the target type throws InvalidCastException, and a write fails this way before the inner
 * dictionary is touched.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DORRINIA.Core.Collections {
	//
	// Represents a dictionary whose values are of one type, backed by a dictionary whose
	// values are of a subtype. Like CastedCollection, it is a live view: nothing is copied,
	// and values are cast through object in both directions.
	//
	sealed class CastedDictionary<TKey,TValue,TSrc> : IDictionary<TKey,TValue> {

		/// <summary>
		/// Every member reads or writes this dictionary directly, so a change made through either
		/// side shows in the other at once.
		/// </summary>
		private readonly IDictionary<TKey,TSrc> m_inner;

		internal CastedDictionary( IDictionary<TKey,TSrc> inner ) {
			if( inner == null ) {
				throw new ArgumentNullException( "inner" );
			}

			m_inner = inner;
		}

		TValue IDictionary<TKey,TValue>.this[TKey key] {
			// Going through object lets the compiler accept a cast between two unconstrained type
			// parameters; whether the value fits is checked only at run time.
			get { return (TValue)(object)m_inner[key]; }
			set { m_inner[key] = (TSrc)(object)value; }
		}

		ICollection<TKey> IDictionary<TKey,TValue>.Keys {
			// The key type is shared, so the inner key collection is handed out as is, with no
			// wrapper.
			get { return m_inner.Keys; }
		}

		ICollection<TValue> IDictionary<TKey,TValue>.Values {
			// Each call builds a fresh wrapper over the inner Values; it does not take a copy.
			get { return new CastedCollection<TValue,TSrc>( m_inner.Values ); }
		}

		int ICollection<KeyValuePair<TKey,TValue>>.Count {
			get { return m_inner.Count; }
		}

		bool ICollection<KeyValuePair<TKey,TValue>>.IsReadOnly {
			get { return m_inner.IsReadOnly; }
		}

		void IDictionary<TKey,TValue>.Add( TKey key, TValue value ) {
			m_inner.Add( key, (TSrc)(object)value );
		}

		bool IDictionary<TKey,TValue>.ContainsKey( TKey key ) {
			return m_inner.ContainsKey( key );
		}

		bool IDictionary<TKey,TValue>.Remove( TKey key ) {
			return m_inner.Remove( key );
		}

		bool IDictionary<TKey,TValue>.TryGetValue( TKey key, out TValue value ) {
			TSrc innerValue;
			if( m_inner.TryGetValue( key, out innerValue ) ) {
				value = (TValue)(object)innerValue;
				return true;
			}
			// On a miss the out value is default(TValue), for example null when TValue is a
			// reference type.
			value = default( TValue );
			return false;
		}

		void ICollection<KeyValuePair<TKey,TValue>>.Add( KeyValuePair<TKey,TValue> item ) {
			m_inner.Add( ToInner( item ) );
		}

		void ICollection<KeyValuePair<TKey,TValue>>.Clear() {
			m_inner.Clear();
		}

		bool ICollection<KeyValuePair<TKey,TValue>>.Contains( KeyValuePair<TKey,TValue> item ) {
			return m_inner.Contains( ToInner( item ) );
		}

		void ICollection<KeyValuePair<TKey,TValue>>.CopyTo( KeyValuePair<TKey,TValue>[] array, int arrayIndex ) {
			// Walks this view, so each value is cast on the way out. Pairs are written from
			// arrayIndex upward, and an array that is too short fails partway with earlier slots
			// already written.
			foreach( var pair in this ) {
				array[arrayIndex] = pair;
				arrayIndex++;
			}
		}

		bool ICollection<KeyValuePair<TKey,TValue>>.Remove( KeyValuePair<TKey,TValue> item ) {
			return m_inner.Remove( ToInner( item ) );
		}

		IEnumerator<KeyValuePair<TKey,TValue>> IEnumerable<KeyValuePair<TKey,TValue>>.GetEnumerator() {
			return m_inner
				.Select( pair => new KeyValuePair<TKey,TValue>( pair.Key, (TValue)(object)pair.Value ) )
				.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			// Both GetEnumerator members are explicit implementations, so the generic one is
			// reached through an interface reference.
			var iface = this as IEnumerable<KeyValuePair<TKey,TValue>>;
			return iface.GetEnumerator();
		}

		/// <summary>
		/// Only the value is cast, so an item whose value is not a TSrc throws before Add, Contains
		/// or Remove reach the inner dictionary.
		/// </summary>
		private static KeyValuePair<TKey,TSrc> ToInner( KeyValuePair<TKey,TValue> item ) {
			return new KeyValuePair<TKey,TSrc>( item.Key, (TSrc)(object)item.Value );
		}
	}
}
