/*
 * Bulk-copies a sequence of objects into a SQL Server table by presenting the items as a
 * forward-only IDataReader that SqlBulkCopy pulls rows from. Each Insert opens a SqlBulkCopy on
 * the stored connection string with the shared options, sets the bracketed schema-qualified
 * destination, and passes the items to WriteToServer. WriteToServer wraps the item enumerator in
 * the nested DataReader. That reader's columns are the public non-indexed instance properties of
 * T, read by reflection from the enumerator's current item. Column values and type names come from
 * DbParameterMapper's output rather than from the raw property values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;

using DORRINIA.LP.LayeredArch.Data.Helpers;

namespace DORRINIA.LP.LayeredArch.Data.MsSql {
	public sealed class MsSqlDTObjectDatabaseBulkInserter : IDTObjectDatabaseBulkInserter {
		private readonly string m_connectionString;

		public MsSqlDTObjectDatabaseBulkInserter( string connectionString ) {
			m_connectionString = connectionString;
		}

		/// <summary>
		/// BatchSize is left at its SqlBulkCopy default, and the whole sequence goes through a
		/// single WriteToServer call.
		/// </summary>
		public void Insert<T>( string schema, string tableName, IEnumerable<T> items ) {
			var sqlBulkCopy = new SqlBulkCopy( m_connectionString, m_options );
			using( sqlBulkCopy ) {
				// For example, schema "dbo" and table "Orders" give the destination
				// "[dbo].[Orders]".
				sqlBulkCopy.DestinationTableName = "[{0}].[{1}]".FormatInvariant( schema, tableName );
				WriteToServer( sqlBulkCopy, items );
			}
		}

		public void Insert<T>( string schema, string tableName, IEnumerable<T> items, int batchSize ) {
			var sqlBulkCopy = new SqlBulkCopy( m_connectionString, m_options );
			using( sqlBulkCopy ) {
				// This sets how many rows SqlBulkCopy sends to the server in each batch.
				sqlBulkCopy.BatchSize = batchSize;
				sqlBulkCopy.DestinationTableName = "[{0}].[{1}]".FormatInvariant( schema, tableName );
				WriteToServer( sqlBulkCopy, items );
			}
		}

		/// <summary>
		/// The reader is disposed before the enumerator, and both are disposed when WriteToServer
		/// returns or throws. Disposing the reader only sets its flag, so the enumerator needs its
		/// own using block.
		/// </summary>
		private static void WriteToServer<T>( SqlBulkCopy bulkCopy, IEnumerable<T> items ) {
			using( IEnumerator<T> itemEnumerator = items.GetEnumerator() ) {
				using( IDataReader dataReader = new DataReader<T>( itemEnumerator ) ) {
					bulkCopy.WriteToServer( dataReader );
				}
			}
		}

		/// <summary>
		/// These options apply to every bulk copy from this class, so constraints are checked and
		/// insert triggers fire on the destination table.
		/// </summary>
		private static readonly SqlBulkCopyOptions m_options = SqlBulkCopyOptions.CheckConstraints |
															   SqlBulkCopyOptions.FireTriggers;

		private sealed class DataReader<T> : IDataReader {
			/// <summary>
			/// The column list is computed once per T in the static constructor and shared by every
			/// reader of that T. Ordinal i indexes this array, so GetName, GetFieldType and
			/// GetValue all agree on which column is which.
			/// </summary>
			private static readonly PropertyInfo[] m_properties;

			static DataReader() {
				BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty;
				// Indexer properties are excluded because they cannot be read without arguments.
				m_properties = typeof( T ).GetProperties( flags ).Where( p => p.GetIndexParameters().Length == 0 ).ToArray();
			}

			private readonly IEnumerator<T> m_items;
			/// <summary>
			/// Dispose, Close and NextResult all set this flag. After it is set, every member that
			/// calls CheckDisposed throws ObjectDisposedException.
			/// </summary>
			private bool m_disposed = false;

			internal DataReader( IEnumerator<T> items ) {
				m_items = items;
			}

			#region IDataReader Members

			void IDataReader.Close() {
				CheckDisposed();
				( ( IDisposable )this ).Dispose();
			}

			int IDataReader.Depth {
				get { return 0; }
			}

			bool IDataReader.IsClosed {
				get { return m_disposed; }
			}

			/// <summary>
			/// The reader exposes only one result set, so the first call marks it disposed and
			/// reports that no further result sets exist.
			/// </summary>
			bool IDataReader.NextResult() {
				CheckDisposed();
				( ( IDisposable )this ).Dispose();
				return false;
			}

			bool IDataReader.Read() {
				CheckDisposed();
				// Moving the wrapped enumerator makes its Current item the row that all column
				// getters read.
				bool moved = m_items.MoveNext();
				return moved;
			}

			int IDataReader.RecordsAffected {
				get { return 0; }
			}

			DataTable IDataReader.GetSchemaTable() {
				throw new NotSupportedException();
			}

			void IDisposable.Dispose() {
				m_disposed = true;
			}

			#endregion

			#region IDataRecord Members

			int IDataRecord.FieldCount {
				get { return m_properties.Length; }
			}

			bool IDataRecord.GetBoolean( int i ) {
				bool value = GetValue<bool>( i );
				return value;
			}

			byte IDataRecord.GetByte( int i ) {
				byte value = GetValue<byte>( i );
				return value;
			}

			char IDataRecord.GetChar( int i ) {
				char value = GetValue<char>( i );
				return value;
			}

			/// <summary>
			/// The name is the DbType the mapper chooses for this row's value, so it can depend on
			/// the value as well as on the property type.
			/// </summary>
			string IDataRecord.GetDataTypeName( int i ) {
				CheckDisposed();
				PropertyInfo prop = m_properties[i];
				object value = prop.GetValue( m_items.Current, null );
				DbType dbType;
				DbParameterMapper.MapParameter( prop.PropertyType, value, out dbType, out value );
				string name = dbType.ToString();
				return name;
			}

			DateTime IDataRecord.GetDateTime( int i ) {
				DateTime value = GetValue<DateTime>( i );
				return value;
			}

			decimal IDataRecord.GetDecimal( int i ) {
				decimal value = GetValue<decimal>( i );
				return value;
			}

			double IDataRecord.GetDouble( int i ) {
				double value = GetValue<double>( i );
				return value;
			}

			Type IDataRecord.GetFieldType( int i ) {
				Type type = GetFieldType( i );
				return type;
			}

			float IDataRecord.GetFloat( int i ) {
				float value = GetValue<float>( i );
				return value;
			}

			Guid IDataRecord.GetGuid( int i ) {
				Guid value = GetValue<Guid>( i );
				return value;
			}

			short IDataRecord.GetInt16( int i ) {
				short value = GetValue<short>( i );
				return value;
			}

			int IDataRecord.GetInt32( int i ) {
				int value = GetValue<int>( i );
				return value;
			}

			long IDataRecord.GetInt64( int i ) {
				long value = GetValue<long>( i );
				return value;
			}

			/// <summary>
			/// This uses only the static property list, so it works before the first Read call.
			/// </summary>
			string IDataRecord.GetName( int i ) {
				PropertyInfo prop = m_properties[i];
				return prop.Name;
			}

			int IDataRecord.GetOrdinal( string name ) {
				int? ordinal = GetOrdinal( name );
				// An unknown column name gives -1 instead of throwing.
				return ordinal.HasValue ? ordinal.GetValueOrDefault() : -1;
			}

			string IDataRecord.GetString( int i ) {
				string value = GetValue<string>( i );
				return value;
			}

			object IDataRecord.GetValue( int i ) {
				object value = GetValue<object>( i );
				return value;
			}

			int IDataRecord.GetValues( object[] values ) {
				// For example, a type with 5 properties and a 3-slot array fills slots 0 to 2 and
				// returns 3.
				int copyCount = Math.Min( m_properties.Length, values.Length );
				for( int i = 0; i < copyCount; i++ ) {
					values[i] = GetValue<object>( i );
				}
				return copyCount;
			}

			bool IDataRecord.IsDBNull( int i ) {
				object value = GetValue<object>( i );
				// Both a null property value and DBNull.Value count as a database null.
				bool isDBNull = value == null || value == DBNull.Value;
				return isDBNull;
			}

			object IDataRecord.this[string name] {
				get {
					int? ordinal = GetOrdinal( name );
					if( ordinal.HasValue ) {
						object value = GetValue<object>( ordinal.Value );
						return value;
					}
					// An unknown column name yields null rather than an exception.
					return null;
				}
			}

			object IDataRecord.this[int i] {
				get {
					object value = GetValue<object>( i );
					return value;
				}
			}

			long IDataRecord.GetBytes( int i, long fieldOffset, byte[] buffer, int bufferoffset, int length ) {
				throw new NotSupportedException();
			}

			long IDataRecord.GetChars( int i, long fieldoffset, char[] buffer, int bufferoffset, int length ) {
				throw new NotSupportedException();
			}

			IDataReader IDataRecord.GetData( int i ) {
				throw new NotSupportedException();
			}

			#endregion

			#region Private Helpers

			/// <summary>
			/// The search is linear and case-insensitive, so "orderid" matches a property named
			/// OrderId, and the first match in property order wins.
			/// </summary>
			private int? GetOrdinal( string name ) {
				for( int i = 0; i < m_properties.Length; i++ ) {
					bool eq = StringComparer.InvariantCultureIgnoreCase.Equals( name, m_properties[i].Name );
					if( eq ) {
						return i;
					}
				}
				return null;
			}

			private void CheckDisposed() {
				if( m_disposed ) {
					throw new ObjectDisposedException( "DataReader" );
				}
			}

			private Type GetFieldType( int i ) {
				PropertyInfo prop = m_properties[i];
				return prop.PropertyType;
			}

			/// <summary>
			/// This needs a current item, so Read must have returned true before it is called. The
			/// mapped value, not the raw property value, is cast to TValue, and the cast fails when
			/// the mapped value is not a TValue.
			/// </summary>
			private TValue GetValue<TValue>( int i ) {
				CheckDisposed();
				PropertyInfo prop = m_properties[i];
				object value = prop.GetValue( m_items.Current, null );
				DbType dbType;
				DbParameterMapper.MapParameter( prop.PropertyType, value, out dbType, out value );
				return ( TValue )value;
			}

			#endregion
		}
	}
}
