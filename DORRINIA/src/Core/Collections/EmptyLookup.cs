/*
 * Provides one shared ILookup that is always empty. Every key lookup misses, Count is 0, and
 * enumeration ends at once.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DORRINIA.Core.Collections {
	public sealed class EmptyLookup<TKey, TElement>
		: ILookup<TKey, TElement>
	{
		public static readonly ILookup<TKey, TElement> Instance = new EmptyLookup<TKey, TElement>();

		/// <summary>
		/// The constructor is private, so Instance is the only object of each TKey/TElement
		/// pairing.
		/// </summary>
		private EmptyLookup() { }

		#region interface members
		bool ILookup<TKey, TElement>.Contains( TKey key ) {
			return false;
		}

		int ILookup<TKey, TElement>.Count {
			get {
				return 0;
			}
		}

		/// <summary>
		/// The key is never examined, so any key, null included, yields an empty sequence rather
		/// than throwing.
		/// </summary>
		IEnumerable<TElement> ILookup<TKey, TElement>.this[TKey key] {
			get {
				return Enumerable.Empty<TElement>();
			}
		}

		IEnumerator<IGrouping<TKey, TElement>> IEnumerable<IGrouping<TKey, TElement>>.GetEnumerator() {
			// As an iterator method, this returns an enumerator whose first MoveNext is false.
			yield break;
		}

		IEnumerator IEnumerable.GetEnumerator() {
			yield break;
		}
		#endregion interface members
	}
}
