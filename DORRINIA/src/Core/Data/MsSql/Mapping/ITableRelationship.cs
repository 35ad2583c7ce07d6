/*
 * Describes a referenced table together with its pairs of related columns.
 */
using System.Collections.Generic;

namespace DORRINIA.Core.Data.MsSql.Mapping
{
	public interface ITableRelationship
	{
		ITableIdentifier ReferencedTable { get; }

		IEnumerable< ITableColumnRelationship > Columns { get; }
	}
}
