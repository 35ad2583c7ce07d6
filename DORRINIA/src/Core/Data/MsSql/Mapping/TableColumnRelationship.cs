/*
 * Immutable pair naming a column and the column it references. Neither name is checked, so either
 * may be null and is returned exactly as given.
 */
namespace DORRINIA.Core.Data.MsSql.Mapping {
	public sealed class TableColumnRelationship : ITableColumnRelationship {
		private readonly string m_columnName;
		private readonly string m_referencedColumnName;

		public TableColumnRelationship( string columnName, string referencedColumnName ) {
			m_columnName = columnName;
			m_referencedColumnName = referencedColumnName;
		}

		public string ColumnName {
			get { return m_columnName; }
		}

		public string ReferencedColumnName {
			get { return m_referencedColumnName; }
		}

	}
}
