/*
 * Acts as a visitor that turns a sort description keyed by a typed field into one keyed by a
 * string name. The string comes from the mapper delegate. The result is handed to the translation
 * action rather than returned. The generic Visit method recovers TValue from the visited object,
 * so callers never need to know it.
 */
using System;

namespace DORRINIA.LP.LayeredArch {
	internal sealed class LoadMoreSortInfoTranslator<TSortField> : ILoadMoreSortInfoVisitor<TSortField> {

		private readonly Func<TSortField, string> m_sortFieldMapper;
		private readonly Action<LoadMoreSortingInfo> m_translationAction;

		internal LoadMoreSortInfoTranslator(
			Func<TSortField, string> sortFieldMapper,
			Action<LoadMoreSortingInfo> translationAction
		) {
			m_sortFieldMapper = sortFieldMapper;
			m_translationAction = translationAction;
		}

		void ILoadMoreSortInfoVisitor<TSortField>.Visit<TValue>( LoadMoreSortInfo<TSortField, TValue> sortInfo ) {
			var vTranslation = this.Translate( sortInfo );
			m_translationAction( vTranslation );
		}

		private LoadMoreSortingInfo<TValue> Translate<TValue>( LoadMoreSortInfo<TSortField, TValue> sortInfo ) {

			var sortField = m_sortFieldMapper( sortInfo.SortField );

			var translation = Translate( sortInfo, sortField );

			return translation;
		}

		/// <summary>
		/// Kept static and separate so the mapper runs exactly once, in the instance overload,
		/// before this builds the result.
		/// </summary>
		private static LoadMoreSortingInfo<TValue> Translate<TValue>( LoadMoreSortInfo<TSortField, TValue> sortInfo, string sortField ) {
			LoadMoreSortingInfo<TValue> result;

			TValue exclusiveValue;
			// The four-argument constructor carries the exclusive value when one is present.
			// Otherwise the three-argument form is used, and the result holds no exclusive value.
			if( sortInfo.TryGetExclusiveValue( out exclusiveValue ) ) {
				result = new LoadMoreSortingInfo<TValue>(
					sortField,
					sortInfo.IsAscending,
					sortInfo.Collation,
					exclusiveValue
				);
			} else {
				result = new LoadMoreSortingInfo<TValue>(
					sortField,
					sortInfo.IsAscending,
					sortInfo.Collation
				);
			}

			return result;
		}
	}
}
