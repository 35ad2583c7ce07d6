/*
 * Declares a chain of enumerators over consecutive result sets. Each interface enumerates items of
 * its first type argument through IEnumerator<T1>, and its NextResult returns an enumerator typed
 * over the remaining arguments. A chain of three types, for example, walks T1, then T2 through
 * NextResult, then T3 through that enumerator's NextResult. A caller therefore reaches the k-th
 * set only by following NextResult k-1 times.
 */
using System.Collections;
using System.Collections.Generic;

namespace DORRINIA.LP.LayeredArch.Data {
	/// <summary>
	/// The longest head of the chain: NextResult is typed over T2 to T10, and after nine steps the
	/// chain reaches IResultEnumerator&lt;T10&gt;.
	/// </summary>
	public interface IResultEnumerator<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> : IEnumerator<T1> {
		IResultEnumerator<T2, T3, T4, T5, T6, T7, T8, T9, T10> NextResult { get; }
	}

	/// <summary>
	/// The last link of the chain: it walks one result set.
	/// </summary>
	public interface IResultEnumerator<T1> : IEnumerator<T1> {
	}

	public interface IResultEnumerator<T1, T2> : IEnumerator<T1> {
		IResultEnumerator<T2> NextResult { get; }
	}

	public interface IResultEnumerator<T1, T2, T3> : IEnumerator<T1> {
		IResultEnumerator<T2, T3> NextResult { get; }
	}

	public interface IResultEnumerator<T1, T2, T3, T4> : IEnumerator<T1> {
		IResultEnumerator<T2, T3, T4> NextResult { get; }
	}

	public interface IResultEnumerator<T1, T2, T3, T4, T5> : IEnumerator<T1> {
		IResultEnumerator<T2, T3, T4, T5> NextResult { get; }
	}

	public interface IResultEnumerator<T1, T2, T3, T4, T5, T6> : IEnumerator<T1> {
		IResultEnumerator<T2, T3, T4, T5, T6> NextResult { get; }
	}

	public interface IResultEnumerator<T1, T2, T3, T4, T5, T6, T7> : IEnumerator<T1> {
		IResultEnumerator<T2, T3, T4, T5, T6, T7> NextResult { get; }
	}

	public interface IResultEnumerator<T1, T2, T3, T4, T5, T6, T7, T8> : IEnumerator<T1> {
		IResultEnumerator<T2, T3, T4, T5, T6, T7, T8> NextResult { get; }
	}

	public interface IResultEnumerator<T1, T2, T3, T4, T5, T6, T7, T8, T9> : IEnumerator<T1> {
		IResultEnumerator<T2, T3, T4, T5, T6, T7, T8, T9> NextResult { get; }
	}
}
