using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace DORRINIA.LP.LayeredArch {
	/// <summary>
	/// Extensions to assist with LoadMore filter storage snapshot views.
	/// </summary>
	public static class LoadMoreSortingInfoExtensions {
		/// <summary>
		/// Translates the sort fields using an appropriate translator.
		/// </summary>
		/// <param name="sortingInfo">Original sorting info.</param>
		/// <param name="sortFieldMappings">Mapping from sort field &amp; order key to translated
		/// sort field &amp; order.</param>
		/// <returns>Set of translated sort infos.</returns>
		public static IEnumerable<LoadMoreSortingInfo> TranslateSortFields( this IEnumerable<LoadMoreSortingInfo> sortingInfo, IDictionary<string,string> sortFieldMappings ) {
			var translated = new List<LoadMoreSortingInfo>();
			// The dictionary's TryGetValue is passed as the lookup delegate. Each translated item
			// is collected through the callback in visit order.
			var translator
				= new LoadMoreSortingFieldTranslator(sortFieldMappings.TryGetValue, si=>translated.Add(si));
			foreach(var si in sortingInfo)
				si.Accept(translator);
			// The result is a materialized list, so the input is enumerated once, right away, and
			// not lazily.
			return translated;
		}
	}
}
