using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace DORRINIA.LP.LayeredArch.Data.Dto {
	/// <summary>
	/// Each GetEnumerator call runs ExecuteReader again, so enumerating twice runs the query twice.
	/// </summary>
	internal abstract class DataReaderConverterObjectEnumerable<TObject>
		: IEnumerable<TObject> {
		private readonly IConverterFactory<IDataRecord, TObject>
			m_converterFactory;

		protected abstract IDataReader ExecuteReader();

		internal DataReaderConverterObjectEnumerable(
			IConverterFactory<IDataRecord, TObject> converterFactory
		) {
			m_converterFactory = converterFactory;
		}

		public IEnumerator<TObject> GetEnumerator() {
			IDataReader dataReader = null;
			try {
				dataReader = ExecuteReader();

				// We must initialize the converter before we return from
				// this function.
				Converter<IDataRecord, TObject> converter = m_converterFactory
					.Create( dataReader );

				// Once the enumerator is returned, this method no longer closes the reader. The
				// catch below only covers failures before that point.
				return new DataReaderConverterEnumerator<TObject>( dataReader, converter );
			} catch {
				// If there is a failure somewhere along the way we need to make
				// sure we dispose of the data reader.
				if ( dataReader != null ) {
					dataReader.Close();
					dataReader.Dispose();
				}
				throw;
			}
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}
}
