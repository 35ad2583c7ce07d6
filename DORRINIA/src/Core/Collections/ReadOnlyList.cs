/*
 * Gives read-only indexed access to items held either in a List<T> or an array, through a private
 * adaptor chosen by the constructor. Every public member reads through that one adaptor, so
 * indexing, counting, copying and enumeration behave the same for both kinds of storage.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DORRINIA.Core.Collections {
	[Serializable]
	public sealed class ReadOnlyList<T> : IReadOnlyList<T> {
		private readonly IAdaptor m_adaptor;

		/// <summary>
		/// Keeps the given list itself, not a copy, so later changes to that list show through this
		/// wrapper.
		/// </summary>
		public ReadOnlyList( List<T> items ) {
			m_adaptor = new ListAdaptor( items );
		}

		public ReadOnlyList( params T[] items ) {
			m_adaptor = new ArrayAdaptor( items );
		}

		/// <summary>
		/// Copies the sequence into a new list first, so later changes to the source do not show
		/// through.
		/// </summary>
		public ReadOnlyList( IEnumerable<T> items )
			: this( new List<T>( items ) ) { }

		public T this[int index] {
			get { return m_adaptor[index]; }
		}

		public int Count {
			get { return m_adaptor.Count; }
		}

		public T[] ToArray() {
			return m_adaptor.ToArray();
		}

		/// <summary>
		/// Index 3 with Count 3 fails the bounds test, so value becomes default(T) and the method
		/// returns false instead of throwing.
		/// </summary>
		public bool TryGetValue( int index, out T value ) {
			if( index >= 0 && index < m_adaptor.Count ) {
				value = m_adaptor[index];
				return true;
			}

			value = default( T );
			return false;
		}

		public IEnumerator<T> GetEnumerator() {
			for( var i = 0; i < m_adaptor.Count; i++ ) {
				yield return m_adaptor[i];
			}
		}

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

		[Serializable]
		private sealed class ListAdaptor : IAdaptor {
			private readonly List<T> m_items;


			internal ListAdaptor( List<T> items ) {
				m_items = items;
			}

			int IAdaptor.Count {
				get { return m_items.Count; }
			}


			T IAdaptor.this[int index] {
				get { return m_items[index]; }
			}


			T[] IAdaptor.ToArray() {
				return m_items.ToArray();
			}
		}


		[Serializable]
		private sealed class ArrayAdaptor : IAdaptor {
			private readonly T[] m_items;

			internal ArrayAdaptor( T[] items ) {
				m_items = items;
			}

			int IAdaptor.Count {
				get { return m_items.Length; }
			}

			T IAdaptor.this[int index] {

				get { return m_items[index]; }
			}

			T[] IAdaptor.ToArray() {
				return new List<T>( m_items ).ToArray();
			}
		}

		private interface IAdaptor {
			int Count { get; }
			T this[int index] { get; }
			T[] ToArray();
		}
	}
}
