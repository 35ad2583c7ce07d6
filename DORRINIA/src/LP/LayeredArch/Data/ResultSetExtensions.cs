/*
 * Gives every result set of two to ten type parameters a Cache extension method. Each method
 * passes the set to the constructor of the CachedResultSet with the same type arguments and
 * returns the new object. Every call builds a new wrapper, so two calls on one result set give two
 * separate objects. The overloads differ only in arity.
 */
namespace DORRINIA.LP.LayeredArch.Data {
	public static class ResultSetExtensions {

		/// <summary>
		/// The type arguments are inferred from the receiver, so resultSet.Cache() needs no
		/// explicit types at the call site.
		/// </summary>
		public static CachedResultSet<T1, T2> Cache<T1, T2>(
			this IResultSet<T1, T2> resultSet
		) {
			return new CachedResultSet<T1, T2>( resultSet );
		}

		public static CachedResultSet<T1, T2, T3> Cache<T1, T2, T3>(
			this IResultSet<T1, T2, T3> resultSet
		) {
			return new CachedResultSet<T1, T2, T3>( resultSet );
		}

		public static CachedResultSet<T1, T2, T3, T4> Cache<T1, T2, T3, T4>(
			this IResultSet<T1, T2, T3, T4> resultSet
		) {
			return new CachedResultSet<T1, T2, T3, T4>( resultSet );
		}

		public static CachedResultSet<T1, T2, T3, T4, T5> Cache<T1, T2, T3, T4, T5>(
			this IResultSet<T1, T2, T3, T4, T5> resultSet
		) {
			return new CachedResultSet<T1, T2, T3, T4, T5>( resultSet );
		}

		public static CachedResultSet<T1, T2, T3, T4, T5, T6> Cache<T1, T2, T3, T4, T5, T6>(
			this IResultSet<T1, T2, T3, T4, T5, T6> resultSet
		) {
			return new CachedResultSet<T1, T2, T3, T4, T5, T6>( resultSet );
		}

		public static CachedResultSet<T1, T2, T3, T4, T5, T6, T7> Cache<T1, T2, T3, T4, T5, T6, T7>(
			this IResultSet<T1, T2, T3, T4, T5, T6, T7> resultSet
		) {
			return new CachedResultSet<T1, T2, T3, T4, T5, T6, T7>( resultSet );
		}

		public static CachedResultSet<T1, T2, T3, T4, T5, T6, T7, T8> Cache<T1, T2, T3, T4, T5, T6, T7, T8>(
			this IResultSet<T1, T2, T3, T4, T5, T6, T7, T8> resultSet
		) {
			return new CachedResultSet<T1, T2, T3, T4, T5, T6, T7, T8>( resultSet );
		}

		public static CachedResultSet<T1, T2, T3, T4, T5, T6, T7, T8, T9> Cache<T1, T2, T3, T4, T5, T6, T7, T8, T9>(
			this IResultSet<T1, T2, T3, T4, T5, T6, T7, T8, T9> resultSet
		) {
			return new CachedResultSet<T1, T2, T3, T4, T5, T6, T7, T8, T9>( resultSet );
		}

		/// <summary>
		/// Ten is the largest arity here; a result set with more type arguments has no Cache
		/// overload.
		/// </summary>
		public static CachedResultSet<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> Cache<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10>(
			this IResultSet<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> resultSet
		) {
			return new CachedResultSet<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10>( resultSet );
		}
	}
}
