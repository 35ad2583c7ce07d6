/*
 * Runs the given action on every Dispose call, so a using block runs it on exit.
 */
using System;

namespace DORRINIA.Core.Utilities {
	public sealed class DisposableAction : IDisposable {
		private readonly Action m_action;

		public DisposableAction( Action action ) {
			m_action = action;
		}

		public void Dispose() {
			m_action();
		}
	}
}
