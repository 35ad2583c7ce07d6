/*
 * Walks a batch of nine result sets from one IDataReader. The base class reads the current set
 * with converter1, while the eight other factories are only stored. NextResult advances the shared
 * reader and returns an eight-type enumerator whose first converter factory2 builds, so each step
 * drops one type. For sets A to I, the first call gives an enumerator on B, with factory3 now
 * first in line. A missing set or any failure closes the reader.
 */
using System;
using System.Data;

namespace DORRINIA.LP.LayeredArch.Data.Dto {
    internal class DataReaderResultEnumerator<T1,T2,T3,T4,T5,T6,T7,T8,T9>
        : DataReaderResultEnumeratorBase<T1>, IResultEnumerator<T1,T2,T3,T4,T5,T6,T7,T8,T9> {		
		/// <summary>
		/// Factories for sets two to nine, in order; each is called only once the reader sits on
		/// its set.
		/// </summary>
		IConverterFactory<IDataRecord, T2> m_converterFactory2;
        IConverterFactory<IDataRecord, T3> m_converterFactory3;
        IConverterFactory<IDataRecord, T4> m_converterFactory4;
        IConverterFactory<IDataRecord, T5> m_converterFactory5;
        IConverterFactory<IDataRecord, T6> m_converterFactory6;
        IConverterFactory<IDataRecord, T7> m_converterFactory7;
        IConverterFactory<IDataRecord, T8> m_converterFactory8;
        IConverterFactory<IDataRecord, T9> m_converterFactory9;

        /// <summary>
        /// The reader and converter1 serve the current set through the base class; nothing is
        /// checked for null here.
        /// </summary>
        internal DataReaderResultEnumerator(
                IDataReader dataReader,
                Converter<IDataRecord, T1> converter1, IConverterFactory<IDataRecord, T2> converterFactory2,
                IConverterFactory<IDataRecord, T3> converterFactory3, IConverterFactory<IDataRecord, T4> converterFactory4, 
                IConverterFactory<IDataRecord, T5> converterFactory5, IConverterFactory<IDataRecord, T6> converterFactory6,
                IConverterFactory<IDataRecord, T7> converterFactory7, IConverterFactory<IDataRecord, T8> converterFactory8,
                IConverterFactory<IDataRecord, T9> converterFactory9 )
				: base( dataReader, converter1 ) 
			{
            m_converterFactory2 = converterFactory2;
            m_converterFactory3 = converterFactory3;
            m_converterFactory4 = converterFactory4;
            m_converterFactory5 = converterFactory5;
            m_converterFactory6 = converterFactory6;
            m_converterFactory7 = converterFactory7;
            m_converterFactory8 = converterFactory8;
            m_converterFactory9 = converterFactory9;
        }

        public IResultEnumerator<T2, T3, T4, T5, T6, T7, T8, T9> NextResult {
            get {
                IDataReader dataReader = null;
                try {
                    // The reader is taken before ReleaseDataReader so it can be handed on to the
                    // returned enumerator.
                    dataReader = DataReader;
                    this.ReleaseDataReader();
                    // False means the reader has no further set, and the DataException below
                    // follows.
                    if( dataReader.NextResult() ) {
                        Converter<IDataRecord, T2> converter= 
                            m_converterFactory2.Create( dataReader );
                        // The remaining seven factories shift down one place for the new
                        // enumerator.
                        return new DataReaderResultEnumerator<T2,T3,T4,T5,T6,T7,T8,T9>( dataReader,
                            converter, m_converterFactory3, m_converterFactory4, m_converterFactory5, m_converterFactory6, m_converterFactory7, m_converterFactory8, m_converterFactory9 );
                    }

                    throw new DataException( "The next result was not returned." );
                } catch {
                    // dataReader is null only if the DataReader getter threw. Any later failure,
                    // including that DataException, closes the reader before the original
                    // exception is rethrown.
                    if( dataReader != null ) {
                        dataReader.Close();
                    }
                    throw;
                }
            }
        }
    }
}
