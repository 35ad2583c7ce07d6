/*
 * Appends an ORDER BY clause built from a SortingInfo sequence, either to a SqlCommandBuilder or
 * directly to a StringBuilder.
 */
using System.Collections.Generic;
using System.Text;

namespace DORRINIA.LP.LayeredArch.Data {
	public interface IQueryFormatter {
		void AppendOrderByClause( SqlCommandBuilder sqlCommandBuilder, IEnumerable<SortingInfo> sortingInfo );
		void AppendOrderByClause( StringBuilder sb, IEnumerable<SortingInfo> sortingInfo );
	}
}
