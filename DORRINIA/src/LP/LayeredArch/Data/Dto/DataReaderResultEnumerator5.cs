/*
 * Walks a batch of five result sets from one IDataReader. The base class reads the current set
 * with converter1. NextResult moves the reader to the next set and returns a four-type enumerator
 * whose converter comes from factory2. A missing next set or any failure closes the reader and
 * rethrows.
 */
using System;
using System.Data;

namespace DORRINIA.LP.LayeredArch.Data.Dto {
    internal class DataReaderResultEnumerator<T1, T2, T3, T4, T5>
        : DataReaderResultEnumeratorBase<T1>, IResultEnumerator<T1,T2,T3,T4,T5> {		
		IConverterFactory<IDataRecord, T2> m_converterFactory2;
        IConverterFactory<IDataRecord, T3> m_converterFactory3;
        IConverterFactory<IDataRecord, T4> m_converterFactory4;
        IConverterFactory<IDataRecord, T5> m_converterFactory5;

        internal DataReaderResultEnumerator(
                IDataReader dataReader,
                Converter<IDataRecord, T1> converter1, IConverterFactory<IDataRecord, T2> converterFactory2,
                IConverterFactory<IDataRecord, T3> converterFactory3, IConverterFactory<IDataRecord, T4> converterFactory4, 
                IConverterFactory<IDataRecord, T5> converterFactory5)
				: base( dataReader, converter1 ) 
			{
            m_converterFactory2 = converterFactory2;
            m_converterFactory3 = converterFactory3;
            m_converterFactory4 = converterFactory4;
            m_converterFactory5 = converterFactory5;
        }

        public IResultEnumerator<T2, T3, T4, T5> NextResult {
            get {
                IDataReader dataReader = null;
                try {
                    dataReader = DataReader;
                    this.ReleaseDataReader();
                    // The reader was taken before ReleaseDataReader so it can go to the returned
                    // enumerator. False here leads to the DataException below.
                    if( dataReader.NextResult() ) {
                        Converter<IDataRecord, T2> converter= 
                            m_converterFactory2.Create( dataReader );
                        return new DataReaderResultEnumerator<T2, T3, T4, T5>( dataReader,
                            converter, m_converterFactory3, m_converterFactory4, m_converterFactory5 );
                    }

                    throw new DataException( "The next result was not returned." );
                } catch {
                    // dataReader is null only if reading DataReader threw. Otherwise the reader is
                    // closed and the original exception, including that DataException, is
                    // rethrown.
                    if( dataReader != null ) {
                        dataReader.Close();
                    }
                    throw;
                }
            }
        }
    }
}
