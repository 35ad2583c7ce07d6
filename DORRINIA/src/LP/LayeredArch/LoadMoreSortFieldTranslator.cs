/*
 * Converts load-more sort information from one sort-field type to another while keeping its value
 * type. When Visit is called with a sort info, the field is mapped through the supplied function.
 * Direction, collation and any exclusive value are copied, and the result is passed to the
 * supplied action rather than returned.
 */
using System;

namespace DORRINIA.LP.LayeredArch {
    internal sealed class LoadMoreSortFieldTranslator<TSource, TDestination> : ILoadMoreSortInfoVisitor<TSource> {
        private readonly Func<TSource, TDestination> m_sortFieldMapper;
        private readonly Action<LoadMoreSortInfo<TDestination>> m_translationAction;

        internal LoadMoreSortFieldTranslator(
            Func<TSource, TDestination> sortFieldMapper,
            Action<LoadMoreSortInfo<TDestination>> translationAction
        ) {
            m_sortFieldMapper = sortFieldMapper;
            m_translationAction = translationAction;
        }

        /// <summary>
        /// The translated info, typed by TValue, goes to an action taking
        /// LoadMoreSortInfo&lt;TDestination&gt;, so the value type is only known inside this call.
        /// </summary>
        void ILoadMoreSortInfoVisitor<TSource>.Visit<TValue>( LoadMoreSortInfo<TSource, TValue> sortInfo ) {
            LoadMoreSortInfo<TDestination, TValue> translated = this.Translate( sortInfo );
            m_translationAction( translated );
        }

        private LoadMoreSortInfo<TDestination, TValue> Translate<TValue>( LoadMoreSortInfo<TSource, TValue> sortInfo ) {
            TDestination sortField = m_sortFieldMapper( sortInfo.SortField );
            LoadMoreSortInfo<TDestination, TValue> result = Translate( sortInfo, sortField );
            return result;
        }

        private static LoadMoreSortInfo<TDestination, TValue> Translate<TValue>( LoadMoreSortInfo<TSource, TValue> sortInfo, TDestination sortField ) {
            LoadMoreSortInfo<TDestination, TValue> result;

            TValue exclusiveValue;
            // The two constructors are kept apart so that a missing exclusive value stays missing.
            // Passing the default of TValue instead would turn, for example, an absent integer
            // bound into a bound of 0.
            if ( sortInfo.TryGetExclusiveValue( out exclusiveValue ) ) {
                result = new LoadMoreSortInfo<TDestination, TValue>(
                    sortField,
                    sortInfo.IsAscending,
                    sortInfo.Collation,
                    exclusiveValue
                );
            } else {
                result = new LoadMoreSortInfo<TDestination, TValue>(
                    sortField,
                    sortInfo.IsAscending,
                    sortInfo.Collation
                );
            }

            return result;
        }
    }
}
