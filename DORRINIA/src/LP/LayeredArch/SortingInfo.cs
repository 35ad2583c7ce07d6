using System;
using DORRINIA.LP.Globalization.Collations.Domain;

namespace DORRINIA.LP.LayeredArch {
    /// <summary>
    /// Defines basic sorting information.
    /// </summary>
    public class SortingInfo {
        private readonly string m_sortField;
        private readonly bool m_isAscending;
        private readonly ICollation m_collation;

        public SortingInfo( string sortField, bool isAscending )
            : this( sortField, isAscending, null )
        {
        }

        /// <summary>
        /// Collation is optional and null means none given.
        /// </summary>
        public SortingInfo( string sortField, bool isAscending, ICollation collation ) {
            if ( sortField == null ) {
                throw new ArgumentNullException( "sortField" );
            }

            // The field is stored trimmed, so " Name " and "Name" give equal SortField values;
            // whitespace-only input counts as empty.
            sortField = sortField.Trim();
            if ( sortField.Length == 0 ) {
                throw new ArgumentException( "The sort field cannot be empty." );
            }

            m_collation = collation;
            m_isAscending = isAscending;
            m_sortField = sortField;
        }

        public string SortField {
            get { return m_sortField; }
        }

        public bool IsAscending {
            get { return m_isAscending; }
        }

        public ICollation Collation {
            get { return m_collation; }
        }
    }

    /// <summary>
    /// Represents a base sorting construct used for load-more scenarios.
    /// </summary>
    /// <remarks>
    /// The purpose of the interface is to support sort-only algorithms that
    /// make use of options values.
    /// </remarks>
    public abstract class LoadMoreSortingInfo : SortingInfo {
        public abstract Type ValueType { get; }

        /// <summary>
        /// The out value is meaningless when the method returns false; it is then default(T),
        /// boxed.
        /// </summary>
        public abstract bool TryGetExclusiveValue( out object exclusiveValue );

        /// <summary>
        /// Double dispatch lets a visitor receive the typed LoadMoreSortingInfo&lt;T&gt; without
        /// reflection.
        /// </summary>
        public abstract void Accept( ILoadMoreSortingVisitor visitor );

        protected LoadMoreSortingInfo( string sortField, bool isAscending ) : base( sortField, isAscending ) {
        }

        protected LoadMoreSortingInfo( string sortField, bool isAscending, ICollation collation ) : base( sortField, isAscending, collation ) {
        }
    }

    /// <summary>
    /// Represents sorting information with an optional exclusive value. If
    /// the exclusive value is set, then the sort logic should start at that
    /// point (normally if order is 'asc', >= value, normally if order is
    /// 'desc' &lt;= value).
    /// </summary>
    public sealed class LoadMoreSortingInfo<T> : LoadMoreSortingInfo {
        /// <summary>
        /// A separate flag is needed because default(T), such as 0 or null, can be a legitimate
        /// resume point.
        /// </summary>
        private readonly T m_exclusiveValue;
        private readonly bool m_hasExclusiveValue;

        public LoadMoreSortingInfo( string sortField, bool isAscending ) : base( sortField, isAscending ) {
            // An unset value is default(T) with the flag false; only the constructors taking
            // exclusiveValue set the flag.
            m_exclusiveValue = default( T );
            m_hasExclusiveValue = false;
        }

        public LoadMoreSortingInfo( string sortField, bool isAscending, ICollation collation ) : base( sortField, isAscending, collation ) {
            m_exclusiveValue = default( T );
            m_hasExclusiveValue = false;
        }

        /// <summary>
        /// Passing null or default(T) here still counts as set, since the flag follows the overload
        /// chosen, not the value.
        /// </summary>
        public LoadMoreSortingInfo( string sortField, bool isAscending, T exclusiveValue ) : base( sortField, isAscending ) {
            m_exclusiveValue = exclusiveValue;
            m_hasExclusiveValue = true;
        }

        public LoadMoreSortingInfo( string sortField, bool isAscending, ICollation collation, T exclusiveValue ) : base( sortField, isAscending, collation ) {
            m_exclusiveValue = exclusiveValue;
            m_hasExclusiveValue = true;
        }

        public override Type ValueType {
            get { return typeof( T ); }
        }

        public override bool TryGetExclusiveValue( out object exclusiveValue ) {
            exclusiveValue = m_exclusiveValue;
            return m_hasExclusiveValue;
        }

        public bool TryGetExclusiveValue( out T exclusiveValue ) {
            exclusiveValue = m_exclusiveValue;
            return m_hasExclusiveValue;
        }

        public override void Accept( ILoadMoreSortingVisitor visitor ) {
            visitor.Visit( this );
        }
    }
}
