/*
 * Supplies the data reader for the base DataReaderConverterObjectEnumerable by invoking a
 * caller-given delegate. Turning records into objects is left to the converter factory passed to
 * the base.
 */
using System;
using System.Data;

namespace DORRINIA.LP.LayeredArch.Data.Dto {
    internal class DelegatedDataReaderObjectEnumerable<TObject>
        : DataReaderConverterObjectEnumerable<TObject> {

        private readonly Func<IDataReader> m_provider;

        internal DelegatedDataReaderObjectEnumerable(
            Func<IDataReader> provider,
            IConverterFactory<IDataRecord, TObject> converterFactory
        )
            : base( converterFactory ) {

            m_provider = provider;
        }

        /// <summary>
        /// Each call invokes the delegate again, so the delegate decides whether a fresh reader is
        /// produced.
        /// </summary>
        protected override IDataReader ExecuteReader() {
            return m_provider();
        }
    }
}
