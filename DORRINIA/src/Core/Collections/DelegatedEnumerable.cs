using System;
using System.Collections;
using System.Collections.Generic;

namespace DORRINIA.Core.Collections {

	/// <summary>
	/// An enumerable whose elements are determined by a delegated call to obtain an
	/// enumerator.  This class does not itself enumerate the items.  Each call to
	/// <code>GetEnumerator</code> results in another call to obtain a new enumerator.
	/// </summary>
	/// <typeparam name="T">The type of object contained in the enumerable.</typeparam>
	public sealed class DelegatedEnumerable<T>
		: IEnumerable<T> {

		#region Variables

		private Func<IEnumerator<T>> m_enumeratorProvider;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="DelegatedEnumerable&lt;T&gt;"/> class
		/// </summary>
		/// <param name="enumeratorProvider">A delegate that is used to provide enumerators.</param>
		/// <exception cref="System.ArgumentNullException">Thrown if <paramref name="enumeratorProvider"/> is <c>null</c>.</exception>
		public DelegatedEnumerable(
			Func<IEnumerator<T>> enumeratorProvider
		) {

			if ( enumeratorProvider == null ) {

				throw new ArgumentNullException( "enumeratorProvider" );

			}

			m_enumeratorProvider = enumeratorProvider;

		}

		#region IEnumerable<T> Members

		/// <summary>
		/// Returns an enumerator instance provided by the enumerator delegate that
		/// was provided on object construction.
		/// </summary>
		/// <returns>A enumerator instance provided by the enumerator delegate that was provided on object construction.</returns>
		public IEnumerator<T> GetEnumerator() {

			// Whatever the provider returns, including null, goes back to the caller unchecked.
			return m_enumeratorProvider.Invoke();

		}

		#endregion IEnumerable<T> Members

		#region IEnumerable Members

		/// <summary>
		/// Returns an enumerator instance provided by the enumerator delegate that
		/// was provided on object construction.
		/// </summary>
		/// <returns>An enumerator instance provided by the enumerator delegate that was provided on object construction.</returns>
		IEnumerator IEnumerable.GetEnumerator() {

			return GetEnumerator();

		}

		#endregion IEnumerable Members

	}

}
