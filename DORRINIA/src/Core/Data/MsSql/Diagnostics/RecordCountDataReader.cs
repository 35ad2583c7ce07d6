/*
 * Passes every IDataReader and IDataRecord member straight to an inner reader while counting rows
 * per result set. Read adds one to the current count for each row it returns. NextResult moves
 * that count into a list and restarts at zero. Close or Dispose hands the list, plus the count in
 * progress, to the publisher together with the command. For three rows, then NextResult, then two
 * rows, the published counts are 3 and 2.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace DORRINIA.Core.Data.MsSql.Diagnostics {

	/// <summary>
	/// Data reader which wraps an inner data reader and publishes the number of records read from the reader.
	/// </summary>
	internal sealed class RecordCountDataReader: IDataReader {

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="command">The command which is used to load this data reader.</param>
		/// <param name="inner">The inner data reader.</param>
		/// <param name="publisher">The object which publishes the record count.</param>
		internal RecordCountDataReader(
			IDbCommand command,
			IDataReader inner,
			IRecordCountPublisher publisher
		) {

			m_command = command;
			m_inner = inner;
			m_publisher = publisher;

		}

		#region IDataReader Members

		int IDataReader.Depth {
			get {
				return m_inner.Depth;
			}
		}

		bool IDataReader.IsClosed {
			get {
				return m_inner.IsClosed;
			}
		}

		int IDataReader.RecordsAffected {
			get {
				return m_inner.RecordsAffected;
			}
		}

		void IDataReader.Close() {
			m_inner.Close();
			// The inner reader is closed first; if that throws, nothing is published here, and a
			// later Dispose can still publish.
			this.PublishRecordCount();
		}

		DataTable IDataReader.GetSchemaTable() {
			return m_inner.GetSchemaTable();
		}

		bool IDataReader.NextResult() {
			var result = m_inner.NextResult();
			// The finished count is stored only when another result set exists. The last set's
			// count stays in m_currentCount until PublishRecordCount adds it.
			if ( result ) {
				m_resultSetCounts.Add( m_currentCount );
				m_currentCount = 0;
			}
			return result;
		}

		bool IDataReader.Read() {
			var result = m_inner.Read();
			// Rows are counted only when Read returns true, so the final false call at the end of
			// a set adds nothing.
			if ( result ) {
				m_currentCount++;
			}
			return result;
		}

		#endregion

		#region IDisposable members

		void IDisposable.Dispose() {
			m_inner.Dispose();
			// Close followed by Dispose publishes once, because PublishRecordCount checks
			// m_published.
			this.PublishRecordCount();
		}

		#endregion

		#region IDataRecord members

		int IDataRecord.FieldCount {
			get {
				return m_inner.FieldCount;
			}
		}

		object IDataRecord.this[ int i ] {
			get {
				return m_inner[ i ];
			}
		}

		object IDataRecord.this[ string name ] {
			get {
				return m_inner[ name ];
			}
		}

		string IDataRecord.GetName( int i ) {
			return m_inner.GetName( i );
		}

		string IDataRecord.GetDataTypeName( int i ) {
			return m_inner.GetDataTypeName( i );
		}

		Type IDataRecord.GetFieldType( int i ) {
			return m_inner.GetFieldType( i );
		}

		int IDataRecord.GetValues( object[] values ) {
			return m_inner.GetValues( values );
		}

		object IDataRecord.GetValue( int i ) {
			return m_inner.GetValue( i );
		}

		int IDataRecord.GetOrdinal( string name ) {
			return m_inner.GetOrdinal( name );
		}

		bool IDataRecord.GetBoolean( int i ) {
			return m_inner.GetBoolean( i );
		}

		byte IDataRecord.GetByte( int i ) {
			return m_inner.GetByte( i );
		}

		long IDataRecord.GetBytes( int i, long fieldOffset, byte[] buffer, int bufferoffset, int length ) {
			return m_inner.GetBytes( i, fieldOffset, buffer, bufferoffset, length );
		}

		char IDataRecord.GetChar( int i ) {
			return m_inner.GetChar( i );
		}

		long IDataRecord.GetChars( int i, long fieldoffset, char[] buffer, int bufferoffset, int length ) {
			return m_inner.GetChars( i, fieldoffset, buffer, bufferoffset, length );
		}

		Guid IDataRecord.GetGuid( int i ) {
			return m_inner.GetGuid( i );
		}

		Int16 IDataRecord.GetInt16( int i ) {
			return m_inner.GetInt16( i );
		}

		Int32 IDataRecord.GetInt32( int i ) {
			return m_inner.GetInt32( i );
		}

		Int64 IDataRecord.GetInt64( int i ) {
			return m_inner.GetInt64( i );
		}

		float IDataRecord.GetFloat( int i ) {
			return m_inner.GetFloat( i );
		}

		double IDataRecord.GetDouble( int i ) {
			return m_inner.GetDouble( i );
		}

		string IDataRecord.GetString( int i ) {
			return m_inner.GetString( i );
		}

		decimal IDataRecord.GetDecimal( int i ) {
			return m_inner.GetDecimal( i );
		}

		DateTime IDataRecord.GetDateTime( int i ) {
			return m_inner.GetDateTime( i );
		}

		IDataReader IDataRecord.GetData( int i ) {
			return m_inner.GetData( i );
		}

		bool IDataRecord.IsDBNull( int i ) {
			return m_inner.IsDBNull( i );
		}

		#endregion

		private void PublishRecordCount() {
			// Allows at most one completed publish per reader.
			if ( m_published ) {
				return;
			}

			// The final count goes into a copy, so a retry after a failed publish adds it once.
			var recordCounts = new List<long>( m_resultSetCounts );
			recordCounts.Add( m_currentCount );

			var args = new RecordCountEventArgs( m_command, recordCounts );
			m_publisher.Publish( this, args );

			// The flag is set only after Publish returns. A throwing publisher leaves it false, so
			// the next Close or Dispose publishes again.
			m_published = true;
		}

		private readonly IDbCommand m_command;

		private readonly IDataReader m_inner;
		private readonly IRecordCountPublisher m_publisher;

		private bool m_published = false;

		/// <summary>
		/// Counts of the result sets already left through NextResult, in order. A reader closed
		/// without reading any rows still publishes a single count of 0.
		/// </summary>
		private readonly List<long> m_resultSetCounts = new List<long>( capacity: 1 );
		private long m_currentCount = 0;

	}

}
