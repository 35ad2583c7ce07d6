/*
 * Visits a sorting description and passes a translated copy to a callback. The sort field is
 * looked up through the mapper. When the mapper finds a replacement, a new LoadMoreSortingInfo is
 * built with the new field but the same direction, collation and, if one is set, exclusive value.
 * The callback runs once per visit either way.
 */
using System;

namespace DORRINIA.LP.LayeredArch
{
    internal sealed class LoadMoreSortingFieldTranslator
        : ILoadMoreSortingVisitor
    {
        private readonly TryGetFunc<string, string> m_sortFieldMapper;
        private readonly Action<LoadMoreSortingInfo> m_translationAction;

        internal LoadMoreSortingFieldTranslator(
            TryGetFunc<string, string> sortFieldMapper,
            Action<LoadMoreSortingInfo> translationAction
            )
        {
            m_sortFieldMapper = sortFieldMapper;
            m_translationAction = translationAction;
        }

        void ILoadMoreSortingVisitor.Visit<T>( LoadMoreSortingInfo<T> sorting )
        {
            var newSorting = Translate( sorting );

            m_translationAction( newSorting );
        }

        private LoadMoreSortingInfo<T> Translate<T>( LoadMoreSortingInfo<T> sorting )
        {
            string newField;
            if( !m_sortFieldMapper( sorting.SortField, out newField ) )
            {
                // An unmapped field is not an error; the original instance goes to the callback
                // unchanged.
                return sorting;
            }

            var newSorting = Translate( sorting, newField );

            return newSorting;
        }

        private static LoadMoreSortingInfo<T> Translate<T>( LoadMoreSortingInfo<T> sorting, string newField )
        {
            LoadMoreSortingInfo<T> newSorting;
            T exclusiveValue;
            // Carrying the exclusive value over keeps the load-more position: for example, Name
            // mapped to DisplayName keeps ascending order and the same exclusive value.
            if( sorting.TryGetExclusiveValue( out exclusiveValue ) )
            {
                newSorting = new LoadMoreSortingInfo<T>(
                    newField,
                    sorting.IsAscending,
                    sorting.Collation,
                    exclusiveValue
                );
            }
            else
            {
                newSorting = new LoadMoreSortingInfo<T>(
                    newField,
                    sorting.IsAscending,
                    sorting.Collation
                );
            }

            return newSorting;
        }
    }
}
