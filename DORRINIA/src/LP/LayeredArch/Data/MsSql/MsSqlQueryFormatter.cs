/*
 * Builds an ORDER BY clause from SortingInfo entries and appends it to SQL text being assembled.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace DORRINIA.LP.LayeredArch.Data.MsSql {
	internal class MsSqlQueryFormatter : IQueryFormatter {
		private readonly MsSqlExtendedDatabase m_owner;

		internal MsSqlQueryFormatter( MsSqlExtendedDatabase owner ) {
			m_owner = owner;
		}

		public void AppendOrderByClause(
			SqlCommandBuilder sqlCommandBuilder,
			IEnumerable<SortingInfo> sortingInfo
		) {
			// Writes straight into the builder's StringBuilder, so the clause becomes part of that
			// command's text.
			this.AppendOrderByClause( sqlCommandBuilder.StringBuilder, sortingInfo );
		}

		public void AppendOrderByClause(
			StringBuilder sb,
			IEnumerable<SortingInfo> sortingInfo
		) {
			// A null list adds nothing, just as an empty one does.
			if( sortingInfo == null ) {
				return;
			}

			// Each entry is formatted by FormatSortingInfo, so one bad entry throws before
			// anything is appended to sb.
			var orderByClause = sortingInfo
				.ToString( ",", si => this.FormatSortingInfo( si ) )
				.Trim();

			// The clause is padded with spaces on both sides so it can sit between other fragments
			// without joining onto them.
			if( orderByClause.Length > 0 ) {
				sb.Append( " ORDER BY " );
				sb.Append( orderByClause );
				sb.Append( " " );
			}
		}

		private string FormatSortingInfo( SortingInfo sortingInfo ) {
			if( sortingInfo == null ) {
				throw new ArgumentNullException( "sortingInfo" );
			}

			// A field that TrimEndToNull reduces to null counts as missing.
			var sortField = sortingInfo.SortField.TrimEndToNull();

			if( sortField == null ) {
				var error = "The provided sort field is null.";
				throw new ArgumentException( error );
			}

			// SQL injection hack
			if( sortField.IndexOf( '\'' ) >= 0
				|| sortField.IndexOf( ';' ) >= 0
				|| sortField.Contains( "--" )
				|| sortField.Contains( "/*" ) ) {
				var error = "The provided sort field {0} is invalid.".FormatInvariant( sortField );
				throw new ArgumentException( error );
			}

			if( sortingInfo.IsAscending ) {
				return sortField;
			}

			// A descending entry for Name yields "Name DESC". An ascending one yields just "Name",
			// relying on the database default order.
			return sortField + " DESC";
		}
	}
}
