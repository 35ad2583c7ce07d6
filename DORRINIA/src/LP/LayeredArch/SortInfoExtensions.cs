/*
 * Maps sort descriptions to a different sort-field type, for single items and sequences alike. The
 * target is either a string-keyed SortingInfo or another SortInfo, and direction and collation are
 * copied unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORRINIA.LP.LayeredArch {
    public static class SortInfoExtensions {
        public static SortingInfo Map<TSortField>(
            this SortInfo<TSortField> sortingInfo,
            Func<TSortField, string> sortFieldMapper
        ) {
            // The mapped string goes to the SortingInfo constructor, which trims it and throws for
            // null or whitespace-only results; a mapper returning "  " fails here.
            string sortField = sortFieldMapper( sortingInfo.SortField );
            return new SortingInfo(
                sortField,
                sortingInfo.IsAscending,
                sortingInfo.Collation
            );
        }

        public static IEnumerable<SortingInfo> Map<TSortField>(
            this IEnumerable<SortInfo<TSortField>> sortingInfo,
            Func<TSortField, string> sortFieldMapper
        ) {
            // Select is deferred, so the mapper runs, and any constructor exception surfaces, only
            // when the result is enumerated, and again on each enumeration.
            return sortingInfo.Select( si => si.Map( sortFieldMapper ) );
        }

        public static SortInfo<TDestination> Map<TSource, TDestination>(
            this SortInfo<TSource> sortingInfo,
            Func<TSource, TDestination> sortFieldMapper
        ) {
            TDestination sortField = sortFieldMapper( sortingInfo.SortField );
            return new SortInfo<TDestination>(
                sortField,
                sortingInfo.IsAscending,
                sortingInfo.Collation
            );
        }

        public static IEnumerable<SortInfo<TDestination>> Map<TSource, TDestination>(
            this IEnumerable<SortInfo<TSource>> sortingInfo,
            Func<TSource, TDestination> sortFieldMapper
        ) {
            return sortingInfo.Select( si => si.Map( sortFieldMapper ) );
        }
    }
}
