using System.Collections.Generic;

namespace DORRINIA.Core.Data.MsSql.Mapping {
	/// <summary>
	/// Defines the relationship between multiple tables.
	/// </summary>
	public sealed class TableRelationship : ITableRelationship {
		/// <summary>
		/// The referenced table and the column list are stored as given; nothing is copied or
		/// checked for null here.
		/// </summary>
		private readonly ITableIdentifier m_referencedTable;
		private readonly IEnumerable<ITableColumnRelationship> m_columns;

		/// <summary>
		/// Initializes a new instance of the <see cref="TableRelationship"/> class.
		/// </summary>
		/// <param name="referencedTable">The referenced table.</param>
		/// <param name="columns">The table columns that constitute the relationship.</param>
		public TableRelationship(ITableIdentifier referencedTable, IEnumerable<ITableColumnRelationship> columns) {
			m_referencedTable = referencedTable;
			// The enumerable is kept by reference, so later changes to the caller's collection
			// show through Columns.
			m_columns = columns;
		}

		/// <summary>
		/// Gets the value that identifies the referenced table.
		/// </summary>
		public ITableIdentifier ReferencedTable {
			get {
				return m_referencedTable;
			}
		}

		/// <summary>
		/// Gets the table column relationships that make up the table relationship.
		/// </summary>
		public IEnumerable<ITableColumnRelationship> Columns {
			get {
				return m_columns;
			}
		}
	}
}
