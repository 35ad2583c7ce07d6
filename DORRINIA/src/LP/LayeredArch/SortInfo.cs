/*
 * Immutable description of one sort key: the field, the direction and an optional collation, all
 * set by the constructors and exposed read-only.
 */
using DORRINIA.LP.Globalization.Collations.Domain;

namespace DORRINIA.LP.LayeredArch {
	public class SortInfo< TSortField > {

		/// <summary>
		/// Chains with a null collation, so Collation is null when none is given.
		/// </summary>
		public SortInfo(
			TSortField sortField,
			bool isAscending
		) : this( sortField, isAscending, null ) {
		}

		public SortInfo(
			TSortField sortField,
			bool isAscending,
			ICollation collation
		) {
			m_collation = collation;
			m_isAscending = isAscending;
			m_sortField = sortField;
		}

		public TSortField SortField {
			get { return m_sortField; }
		}

		public bool IsAscending {
			get { return m_isAscending; }
		}

		public ICollation Collation {
			get { return m_collation; }
		}

		private readonly TSortField m_sortField;

		private readonly bool m_isAscending;
		private readonly ICollation m_collation;
	}
}
