using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace DORRINIA.LP.LayeredArch.Data.Dto {
	/// <summary>
	/// Forward only enumerator that converts each record of a data reader
	/// </summary>
	/// <typeparam name="TObject"></typeparam>
	public sealed class DataReaderConverterEnumerator<TObject> : IEnumerator<TObject> {
		private readonly IDataReader m_dataReader;
		private readonly Converter<IDataRecord, TObject> m_converter;

		private TObject m_current;
		/// <summary>
		/// Starts dirty, and MoveNext resets it, so repeated Current reads on one row run the
		/// converter only once.
		/// </summary>
		private bool m_isDirty = true;

		public DataReaderConverterEnumerator(
			IDataReader dataReader,
			Converter<IDataRecord, TObject> converter
			) {
			if( dataReader == null ) {
				throw new ArgumentNullException( "dataReader" );
			} else if( converter == null ) {
				throw new ArgumentNullException( "converter" );
			}

			m_dataReader = dataReader;
			m_converter = converter;
		}

		#region IEnumerator<TObject> Members

		public TObject Current {
			get {
				if( m_isDirty ) {
					// Converts from the reader's current row; the converter must not advance the
					// reader.
					m_current = m_converter( m_dataReader );
					m_isDirty = false;
				}

				return ( m_current );
			}
		}

		#endregion

		#region IDisposable Members

		private bool m_disposed /*= false*/;

		/// <summary>
		/// Tidy up the database resource
		/// </summary>
		public void Dispose() {
			// The flag keeps repeated Dispose calls from closing the reader again.
			if( !m_disposed ) {
				if( m_dataReader != null ) {
					m_dataReader.Close();
					m_dataReader.Dispose();
				}

				m_disposed = true;
			}
		}

		#endregion

		#region IEnumerator Members

		object IEnumerator.Current {
			get {
				return ( Current );
			}
		}

		/// <summary>
		/// Attempts to move to the next item in the enumerable set
		/// </summary>
		public bool MoveNext() {
			// Once MoveNext has returned false the reader is closed, so a further MoveNext throws
			// DataException instead of returning false.
			if( m_dataReader.IsClosed ) {
				throw new DataException( "The underlying data reader has already been closed." );
			}

			m_isDirty = true;
			bool result = m_dataReader.Read();
			// Closes the reader as soon as rows run out, so a completed loop frees it even before
			// Dispose.
			if( !result ) {
				m_dataReader.Close();
				m_dataReader.Dispose();
			}
			return ( result );
		}

		/// <summary>
		/// This method cannot be implemented
		/// </summary>
		public void Reset() {
			throw new NotSupportedException( "This eumerator cannot be reset." );
		}

		#endregion
	}
}
