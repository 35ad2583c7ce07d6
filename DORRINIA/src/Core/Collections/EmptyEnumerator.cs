/*
 * An enumerator with no items: MoveNext always returns false, so a foreach ends at once and never
 * reads Current, which throws.
 */
using System;
using System.Collections.Generic;

namespace DORRINIA.Core.Collections {
	public sealed class EmptyEnumerator<T> : IEnumerator<T> {
		public EmptyEnumerator() {
		}

		public T Current {
			get { throw new NotSupportedException(); }
		}

		public void Dispose() {
		}

		object System.Collections.IEnumerator.Current {
			get { return Current; }
		}

		public bool MoveNext() {
			return false;
		}

		public void Reset() {
		}
	}
}
