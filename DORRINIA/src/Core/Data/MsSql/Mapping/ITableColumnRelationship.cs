/*
 * Pairs a column name with the name of the column it references.
 */
using System;

namespace DORRINIA.Core.Data.MsSql.Mapping
{
	public interface ITableColumnRelationship
	{
		String ColumnName { get; }
		String ReferencedColumnName { get; }
	}
}
