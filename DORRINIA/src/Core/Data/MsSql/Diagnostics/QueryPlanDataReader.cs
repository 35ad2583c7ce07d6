/*
 * Wraps a data reader so that SQL Server XML showplan result sets are removed from the stream and
 * published, while callers see only the other result sets. A result set counts as a plan when it
 * has exactly one column with the showplan column name, and the string in its first row is sent to
 * the publisher. The work is lazy: the first member call runs Initialize, which steps past leading
 * plan sets. NextResult steps past plan sets between the others. Close and Dispose drain all
 * remaining results, publishing any plans, before closing the inner reader and running the
 * finalizer callback.
 */
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;

namespace DORRINIA.Core.Data.MsSql.Diagnostics
{
	internal sealed class QueryPlanDataReader : IDataReader
	{
		#region Constants
		/// <summary>
		/// Column name that SQL Server gives to an XML showplan result; it is compared ignoring
		/// case.
		/// </summary>
		private const string ShowplanField = "Microsoft SQL Server 2005 XML Showplan";
		#endregion

		/// <summary>
		/// Nothing is checked here; m_finalizer is invoked after the inner reader has been closed
		/// or disposed.
		/// </summary>
		internal QueryPlanDataReader( IDataReader inner, IQueryPlanPublisher publisher, Action finalizer )
		{
			m_inner = inner;
			m_publisher = publisher;
			m_finalizer = finalizer;
		}

		#region IDataReader Members
		int IDataReader.Depth
		{
			get
			{
				// Every forwarding member calls Initialize first, so leading plan sets are skipped
				// before any value is read from the inner reader.
				this.Initialize();

				return m_inner.Depth;
			}
		}

		bool IDataReader.IsClosed
		{
			get
			{
				this.Initialize();

				return m_inner.IsClosed;
			}
		}

		int IDataReader.RecordsAffected
		{
			get
			{
				this.Initialize();

				return m_inner.RecordsAffected;
			}
		}

		/// <summary>
		/// Remaining results are drained before closing; otherwise plans that follow the current
		/// result set would never be published.
		/// </summary>
		void IDataReader.Close()
		{
			this.ConsumeRemainingResults();

			m_inner.Close();
			m_finalizer();
		}

		DataTable IDataReader.GetSchemaTable()
		{
			this.Initialize();

			return m_inner.GetSchemaTable();
		}

		/// <summary>
		/// Initialize runs first so leading plans are not counted. For example, with plan, data,
		/// plan, data, the first NextResult publishes the second plan and returns true on the
		/// second data set; the next call returns false.
		/// </summary>
		bool IDataReader.NextResult()
		{
			this.Initialize();

			bool result = this.TryAdvanceToNextResult();

			return result;
		}

		/// <summary>
		/// Reads rows of the current set only; plan sets have already been stepped over by
		/// Initialize or NextResult.
		/// </summary>
		bool IDataReader.Read()
		{
			this.Initialize();

			bool result = m_inner.Read();

			return result;
		}

		/// <summary>
		/// Drains and publishes the same way as Close, then disposes the inner reader.
		/// </summary>
		void IDisposable.Dispose()
		{
			this.ConsumeRemainingResults();

			m_inner.Dispose();
			m_finalizer();
		}

		#endregion

		#region IDataRecord Members
		int IDataRecord.FieldCount
		{
			get
			{
				this.Initialize();

				return m_inner.FieldCount;
			}
		}

		object IDataRecord.this[int i]
		{
			get
			{
				this.Initialize();

				return m_inner[i];
			}
		}

		object IDataRecord.this[string name]
		{
			get
			{
				this.Initialize();

				return m_inner[name];
			}
		}

		string IDataRecord.GetName( int i )
		{
			this.Initialize();

			return m_inner.GetName( i );
		}

		string IDataRecord.GetDataTypeName( int i )
		{
			this.Initialize();

			return m_inner.GetDataTypeName( i );
		}

		Type IDataRecord.GetFieldType( int i )
		{
			this.Initialize();

			return m_inner.GetFieldType( i );
		}

		int IDataRecord.GetValues( object[] values )
		{
			this.Initialize();

			return m_inner.GetValues( values );
		}

		object IDataRecord.GetValue( int i )
		{
			this.Initialize();

			return m_inner.GetValue( i );
		}

		int IDataRecord.GetOrdinal( string name )
		{
			this.Initialize();

			return m_inner.GetOrdinal( name );
		}

		bool IDataRecord.GetBoolean( int i )
		{
			this.Initialize();

			return m_inner.GetBoolean( i );
		}

		byte IDataRecord.GetByte( int i )
		{
			this.Initialize();

			return m_inner.GetByte( i );
		}

		long IDataRecord.GetBytes( int i, long fieldOffset, byte[] buffer, int bufferoffset, int length )
		{
			this.Initialize();

			return m_inner.GetBytes( i, fieldOffset, buffer, bufferoffset, length );
		}

		char IDataRecord.GetChar( int i )
		{
			this.Initialize();

			return m_inner.GetChar( i );
		}

		long IDataRecord.GetChars( int i, long fieldoffset, char[] buffer, int bufferoffset, int length )
		{
			this.Initialize();

			return m_inner.GetChars( i, fieldoffset, buffer, bufferoffset, length );
		}

		Guid IDataRecord.GetGuid( int i )
		{
			this.Initialize();

			return m_inner.GetGuid( i );
		}

		short IDataRecord.GetInt16( int i )
		{
			this.Initialize();

			return m_inner.GetInt16( i );
		}

		int IDataRecord.GetInt32( int i )
		{
			this.Initialize();

			return m_inner.GetInt32( i );
		}

		long IDataRecord.GetInt64( int i )
		{
			this.Initialize();

			return m_inner.GetInt64( i );
		}

		float IDataRecord.GetFloat( int i )
		{
			this.Initialize();

			return m_inner.GetFloat( i );
		}

		double IDataRecord.GetDouble( int i )
		{
			this.Initialize();

			return m_inner.GetDouble( i );
		}

		string IDataRecord.GetString( int i )
		{
			this.Initialize();

			return m_inner.GetString( i );
		}

		decimal IDataRecord.GetDecimal( int i )
		{
			this.Initialize();

			return m_inner.GetDecimal( i );
		}

		DateTime IDataRecord.GetDateTime( int i )
		{
			this.Initialize();

			return m_inner.GetDateTime( i );
		}

		IDataReader IDataRecord.GetData( int i )
		{
			this.Initialize();

			return m_inner.GetData( i );
		}

		bool IDataRecord.IsDBNull( int i )
		{
			this.Initialize();

			return m_inner.IsDBNull( i );
		}

		#endregion
		
		#region Non Public Functions
		/// <summary>
		/// m_isInit is set only after AdvanceToFirstResult returns, so if that throws, a later call
		/// tries again.
		/// </summary>
		private void Initialize()
		{
			if ( m_isInit )
			{
				return;
			}
			this.AdvanceToFirstResult();

			m_isInit = true;
		}

		/// <summary>
		/// Publishes and skips plan sets at the start, stopping at the first set that is not a plan
		/// or when NextResult reports no more results.
		/// </summary>
		private void AdvanceToFirstResult()
		{
			while ( true )
			{
				bool isQueryPlanResult = this.CheckForQueryPlan();

				if ( !isQueryPlanResult )
				{
					break;
				}
				// Only the first row of a plan set is read; an empty plan set publishes nothing.
				bool read = m_inner.Read();

				if ( read )
				{
					var queryPlan = m_inner.GetString( 0 );
					PublishQueryPlan( queryPlan );
				}

				bool nextResult = m_inner.NextResult();

				if ( !nextResult )
				{
					break;
				}
			}
		}

		/// <summary>
		/// Returns false once the inner reader has no further result sets, and true only when it
		/// stops on a set that is not a plan.
		/// </summary>
		private bool TryAdvanceToNextResult()
		{
			while ( true )
			{
				// try to advance 
				bool nextResult = m_inner.NextResult();

				if ( !nextResult )
				{
					return false;
				}

				bool isQueryPlanResult = this.CheckForQueryPlan();

				if ( !isQueryPlanResult )
				{
					return true;
				}

				// read the query plan
				bool read = m_inner.Read();

				if ( read )
				{
					var queryPlan = m_inner.GetString( 0 );
					PublishQueryPlan( queryPlan );
				}
			}
		}

		/// <summary>
		/// Returns at once if the inner reader is closed. Otherwise it steps through every
		/// remaining result set, ignoring data and publishing plans, until NextResult reports none.
		/// </summary>
		private void ConsumeRemainingResults()
		{
			if ( m_inner.IsClosed )
			{
				return;
			}

			// Leading plans are published first, when no other member has skipped them yet.
			this.Initialize();

			// Unread rows of the current set and of any later data sets are discarded by moving
			// past them.
			while ( m_inner.NextResult() )
			{
				var isQueryPlanResult = this.CheckForQueryPlan();

				if ( !isQueryPlanResult )
				{
					continue;
				}

				if ( m_inner.Read() )
				{
					var queryPlan = m_inner.GetString( 0 );
					PublishQueryPlan( queryPlan );
				}
			}
		}

		/// <summary>
		/// FieldCount is checked first, so GetName(0) is called only when exactly one column
		/// exists.
		/// </summary>
		private bool CheckForQueryPlan()
		{
			if ( m_inner.FieldCount != 1 )
			{
				return false;
			}
			string columnName = m_inner.GetName( 0 );
			bool isQueryPlanResult = columnName.Equals( ShowplanField, StringComparison.InvariantCultureIgnoreCase );

			return isQueryPlanResult;
		}
		/// <summary>
		/// Publishes with this wrapper, not the inner reader, as the sender.
		/// </summary>
		private void PublishQueryPlan(String queryPlan)
		{
			var args = new QueryPlanEventArgs(queryPlan);
			m_publisher.Publish(this, args);
		}
		#endregion

		#region Fields

		private readonly IDataReader m_inner;
		private readonly IQueryPlanPublisher m_publisher;
		private readonly Action m_finalizer;
		/// <summary>
		/// Becomes true once leading plan sets have been consumed; Close and Dispose also go
		/// through Initialize.
		/// </summary>
		private bool m_isInit = false;
		#endregion
	}
}
