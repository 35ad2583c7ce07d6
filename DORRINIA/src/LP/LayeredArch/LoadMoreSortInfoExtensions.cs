using System;
using System.Collections.Generic;

namespace DORRINIA.LP.LayeredArch {
	/// <summary>
	/// Extensions for <see cref="LoadMoreSortInfo"/> and friends.
	/// </summary>
	public static class LoadMoreSortInfoExtensions {

		/// <summary>
		/// Maps the given sort field to the specified type using the given mapping
		/// function.
		/// </summary>
		/// <returns>The given sort info with the mapped field.</returns>
		public static LoadMoreSortingInfo Map<TSortField>(
			this LoadMoreSortInfo<TSortField> sortInfo,
			Func<TSortField, string> sortFieldMapper
		) {
			// Stays null if Accept never calls back into the translator, and that null is returned
			// as is.
			LoadMoreSortingInfo translated = null;
			// The translator hands each translated result to this callback, because the visitor's
			// Accept method returns nothing.
			ILoadMoreSortInfoVisitor<TSortField> translator = new LoadMoreSortInfoTranslator<TSortField>(
				sortFieldMapper,
				( si ) => { translated = si; }
			);

			sortInfo.Accept( translator );

			return translated;
		}

		/// <summary>
		/// Maps each of the given sort fields to the specified type using the given mapping
		/// function.
		/// </summary>
		/// <returns>The given sort info with each of the mapped fields.</returns>
		public static IEnumerable<LoadMoreSortingInfo> Map<TSortField>(
			this IEnumerable<LoadMoreSortInfo<TSortField>> sortInfo,
			Func<TSortField, string> sortFieldMapper
		) {
			// The list is filled eagerly, so the whole input is visited before returning. Output
			// order follows input order, and empty input gives an empty list.
			var translated = new List<LoadMoreSortingInfo>();
			ILoadMoreSortInfoVisitor<TSortField> translator = new LoadMoreSortInfoTranslator<TSortField>(
				sortFieldMapper,
				( si ) => { translated.Add( si ); }
			);

			// Input is enumerated exactly once, so single-pass sequences are fine.
			foreach( var v in sortInfo ) {
				v.Accept( translator );
			}

			return translated;
		}

		/// <summary>
		/// Maps the given sort field to the specified type using the given mapping
		/// function.
		/// </summary>
		/// <returns>The given sort info with the mapped field.</returns>
		public static LoadMoreSortInfo<TDestination> Map<TSource, TDestination>(
			this LoadMoreSortInfo<TSource> sortInfo,
			Func<TSource, TDestination> sortFieldMapper
		) {
			// Remains null if the visitor never invokes the callback.
			LoadMoreSortInfo<TDestination> translated = null;
			// The field translator keeps the sort info's structure and maps only the field value
			// through sortFieldMapper.
			ILoadMoreSortInfoVisitor<TSource> translator = new LoadMoreSortFieldTranslator<TSource, TDestination>(
				sortFieldMapper,
				( si ) => { translated = si; }
			);

			sortInfo.Accept( translator );

			return translated;
		}

		/// <summary>
		/// Maps each of the given sort fields to the specified type using the given mapping
		/// function.
		/// </summary>
		/// <returns>The given sort info with each of the mapped fields.</returns>
		public static IEnumerable<LoadMoreSortInfo<TDestination>> Map<TSource, TDestination>(
			this IEnumerable<LoadMoreSortInfo<TSource>> sortInfo,
			Func<TSource, TDestination> sortFieldMapper
		) {
			// Results are collected eagerly in input order; empty input gives an empty list.
			var translated = new List<LoadMoreSortInfo<TDestination>>();
			ILoadMoreSortInfoVisitor<TSource> translator = new LoadMoreSortFieldTranslator<TSource, TDestination>(
				sortFieldMapper,
				( si ) => { translated.Add( si ); }
			);

			foreach( var v in sortInfo ) {
				v.Accept( translator );
			}

			return translated;
		}

	}
}
