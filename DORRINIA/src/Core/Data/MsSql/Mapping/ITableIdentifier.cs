/*
 * Identifies a table by its schema name and table name.
 */
using System;

namespace DORRINIA.Core.Data.MsSql.Mapping
{
	public interface ITableIdentifier
	{
		String SchemaName { get; }
		String TableName { get; }
	}
}
