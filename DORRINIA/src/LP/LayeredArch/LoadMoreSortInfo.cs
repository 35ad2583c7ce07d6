/*
 * Adds an optional exclusive boundary value to a SortInfo. The sealed generic subclass stores the
 * value typed; the abstract base exposes it untyped, reports its type through ValueType, and lets
 * a visitor reach the typed form through Accept.
 */
using DORRINIA.LP.Globalization.Collations.Domain;
using System;

namespace DORRINIA.LP.LayeredArch {
	public abstract class LoadMoreSortInfo< TSortField > : SortInfo< TSortField > {
		public abstract Type ValueType {
			get;
		}
		public abstract bool TryGetExclusiveValue( out object exclusiveValue );
		public abstract void Accept( ILoadMoreSortInfoVisitor< TSortField > visitor );

		protected LoadMoreSortInfo(
			TSortField sortField,
			bool isAscending
		)
			: base( sortField, isAscending ) {
		}

		protected LoadMoreSortInfo(
			TSortField sortField,
			bool isAscending,
			ICollation collation
		)
			: base( sortField, isAscending, collation ) {
		}
	}

	public sealed class LoadMoreSortInfo< TSortField, TValue > : LoadMoreSortInfo< TSortField > {

		public LoadMoreSortInfo(
			TSortField sortField,
			bool isAscending
		)
			: base( sortField, isAscending ) {
			// A separate flag marks absence, so a default(TValue) such as 0 or null passed to the
			// value constructors still counts as a real boundary.
			m_exclusiveValue = default( TValue );
			m_hasExclusiveValue = false;
		}

		public LoadMoreSortInfo(
			TSortField sortField,
			bool isAscending,
			ICollation collation
		)
			: base( sortField, isAscending, collation ) {
			m_exclusiveValue = default( TValue );
			m_hasExclusiveValue = false;
		}

		public LoadMoreSortInfo(
			TSortField sortField,
			bool isAscending,
			TValue exclusiveValue
		) : base( sortField, isAscending ) {
			m_exclusiveValue = exclusiveValue;
			m_hasExclusiveValue = true;
		}

		public LoadMoreSortInfo(
			TSortField sortField,
			bool isAscending,
			ICollation collation,
			TValue exclusiveValue
		)
			: base( sortField, isAscending, collation ) {
			m_exclusiveValue = exclusiveValue;
			m_hasExclusiveValue = true;
		}

		public override Type ValueType {
			get { return typeof( TValue ); }
		}

		/// <summary>
		/// Boxes the stored value for callers that know only TSortField; with no boundary it
		/// returns false and outputs boxed default(TValue), e.g. 0 for int or null for a reference
		/// type.
		/// </summary>
		public override bool TryGetExclusiveValue( out object exclusiveValue ) {
			exclusiveValue = m_exclusiveValue;
			return m_hasExclusiveValue;
		}

		public bool TryGetExclusiveValue( out TValue exclusiveValue ) {
			exclusiveValue = m_exclusiveValue;
			return m_hasExclusiveValue;
		}

		/// <summary>
		/// Passes this with its full static type, so the visitor receives the typed instance and
		/// can read TValue without casting.
		/// </summary>
		public override void Accept( ILoadMoreSortInfoVisitor< TSortField > visitor ) {
			visitor.Visit( this );
		}

		private readonly TValue m_exclusiveValue;
		private readonly bool m_hasExclusiveValue;
	}
}
