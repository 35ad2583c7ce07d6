// Stand-in for Microsoft SQL Server, which can't run here: the reader of a stand-in command's result
// sets, which closes the connection when the command was run with CommandBehavior.CloseConnection.
using System;
using System.Data;

namespace SqlServerStandIn {
	internal sealed class StandInDataReader : IDataReader {
		private readonly DataTableReader m_inner;
		private readonly IDbConnection m_closeConnection;

		internal StandInDataReader( DataTableReader inner, IDbConnection closeConnection ) {
			m_inner = inner;
			m_closeConnection = closeConnection;
		}

		public void Close() {
			m_inner.Close();
			if( m_closeConnection != null ) {
				m_closeConnection.Close();
			}
		}

		public void Dispose() {
			Close();
		}

		public int Depth { get { return m_inner.Depth; } }
		public bool IsClosed { get { return m_inner.IsClosed; } }
		public int RecordsAffected { get { return m_inner.RecordsAffected; } }
		public int FieldCount { get { return m_inner.FieldCount; } }
		public object this[int i] { get { return m_inner[i]; } }
		public object this[string name] { get { return m_inner[name]; } }

		public DataTable GetSchemaTable() { return m_inner.GetSchemaTable(); }
		public bool NextResult() { return m_inner.NextResult(); }
		public bool Read() { return m_inner.Read(); }
		public bool GetBoolean( int i ) { return m_inner.GetBoolean( i ); }
		public byte GetByte( int i ) { return m_inner.GetByte( i ); }
		public long GetBytes( int i, long fieldOffset, byte[] buffer, int bufferOffset, int length ) { return m_inner.GetBytes( i, fieldOffset, buffer, bufferOffset, length ); }
		public char GetChar( int i ) { return m_inner.GetChar( i ); }
		public long GetChars( int i, long fieldOffset, char[] buffer, int bufferOffset, int length ) { return m_inner.GetChars( i, fieldOffset, buffer, bufferOffset, length ); }
		public IDataReader GetData( int i ) { return ( (IDataReader)m_inner ).GetData( i ); }
		public string GetDataTypeName( int i ) { return m_inner.GetDataTypeName( i ); }
		public DateTime GetDateTime( int i ) { return m_inner.GetDateTime( i ); }
		public decimal GetDecimal( int i ) { return m_inner.GetDecimal( i ); }
		public double GetDouble( int i ) { return m_inner.GetDouble( i ); }
		public Type GetFieldType( int i ) { return m_inner.GetFieldType( i ); }
		public float GetFloat( int i ) { return m_inner.GetFloat( i ); }
		public Guid GetGuid( int i ) { return m_inner.GetGuid( i ); }
		public short GetInt16( int i ) { return m_inner.GetInt16( i ); }
		public int GetInt32( int i ) { return m_inner.GetInt32( i ); }
		public long GetInt64( int i ) { return m_inner.GetInt64( i ); }
		public string GetName( int i ) { return m_inner.GetName( i ); }
		public int GetOrdinal( string name ) { return m_inner.GetOrdinal( name ); }
		public string GetString( int i ) { return m_inner.GetString( i ); }
		public object GetValue( int i ) { return m_inner.GetValue( i ); }
		public int GetValues( object[] values ) { return m_inner.GetValues( values ); }
		public bool IsDBNull( int i ) { return m_inner.IsDBNull( i ); }
	}
}
