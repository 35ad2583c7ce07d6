using System;
using DORRINIA.Core.Utilities;
using DORRINIA.LP.Logging;

namespace DORRINIA.Core.Utilities {
	/// <summary>
	/// This class is a container for disposable objects
	/// </summary>
	public sealed class CompositeDisposable : IDisposable {
		readonly IDisposable[] m_disposables;

		public CompositeDisposable( params IDisposable[] disposables ) {
			m_disposables = disposables;
		}

		/// <summary>
		/// Dispose of the underlying resource items
		/// </summary>
		public void Dispose() {
			// Disposes in the order the items were passed, calling SafeDispose on each; repeated
			// calls repeat the whole pass.
			for( int i = 0; i < m_disposables.Length; i++ ) {
				m_disposables[ i ].SafeDispose();
			}
		}
	}
}
