/*
 * Declares result-set holders for two to ten typed result sets. Each has a single GetResults that
 * returns the IResultEnumerator with the same type arguments, which starts at T1. For example,
 * IResultSet<A,B,C>.GetResults() yields A items, and its NextResult then gives B and then C.
 */
namespace DORRINIA.LP.LayeredArch.Data {
	public interface IResultSet<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> {
		IResultEnumerator<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> GetResults();
	}

	public interface IResultSet<T1, T2> {
		IResultEnumerator<T1, T2> GetResults();
	}

	public interface IResultSet<T1, T2, T3> {
		IResultEnumerator<T1, T2, T3> GetResults();
	}

	public interface IResultSet<T1, T2, T3, T4> {
		IResultEnumerator<T1, T2, T3, T4> GetResults();
	}

	public interface IResultSet<T1, T2, T3, T4, T5> {
		IResultEnumerator<T1, T2, T3, T4, T5> GetResults();
	}

	public interface IResultSet<T1, T2, T3, T4, T5, T6> {
		IResultEnumerator<T1, T2, T3, T4, T5, T6> GetResults();
	}

	public interface IResultSet<T1, T2, T3, T4, T5, T6, T7> {
		IResultEnumerator<T1, T2, T3, T4, T5, T6, T7> GetResults();
	}

	public interface IResultSet<T1, T2, T3, T4, T5, T6, T7, T8> {
		IResultEnumerator<T1, T2, T3, T4, T5, T6, T7, T8> GetResults();
	}

	public interface IResultSet<T1, T2, T3, T4, T5, T6, T7, T8, T9> {
		IResultEnumerator<T1, T2, T3, T4, T5, T6, T7, T8, T9> GetResults();
	}
}
