/*
 * Event data for a database command that adds a list of record counts to the command held by
 * DbCommandEventArgs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data;
using DORRINIA.Core.Data.Events;

namespace DORRINIA.Core.Data.MsSql.Diagnostics {
	public sealed class RecordCountEventArgs : DbCommandEventArgs {
		private readonly long[] m_recordCounts;

		public RecordCountEventArgs( IDbCommand command, IEnumerable<long> recordCounts )
			: base( command )
		{
			// ToArray copies the counts once, so later changes to the source sequence do not show
			// through. A null sequence throws ArgumentNullException here.
			m_recordCounts = recordCounts.ToArray();
		}

		public IEnumerable<long> RecordCounts {
			get { return m_recordCounts; }
		}
	}
}
