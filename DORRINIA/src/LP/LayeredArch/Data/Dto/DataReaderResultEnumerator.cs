/*
 * Turns an IDataReader that holds one or more result sets into a chain of enumerators. The base
 * class walks the current result set and converts each record lazily with a converter. The
 * subclasses for two to four result types add NextResult, which moves the reader to a new
 * enumerator for the next set. That enumerator has one fewer type parameter, and its converter is
 * built from the next factory. An enumerator owns its reader and closes it on disposal, unless the
 * reader has first been handed on through ReleaseDataReader.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;


using dcr = DORRINIA.Core.Runtime;
namespace DORRINIA.LP.LayeredArch.Data.Dto {

	abstract
	class DataReaderResultEnumeratorBase<TObject>
		: IEnumerator<TObject> {

		#region Constructors / Finalizer

		private IDataReader _dataReader;
		private Converter<IDataRecord, TObject> _converter;
		private TObject _current;
		private bool _disposed = false;
		/// <summary>
		/// Starts true and is set again by MoveNext, so Current calls the converter at most once
		/// per row and caches the result in _current.
		/// </summary>
		private bool _isDirty = true;

		protected
		internal
		IDataReader DataReader { get { return _dataReader; } }

		internal
		DataReaderResultEnumeratorBase(
			IDataReader dataReader,
			Converter<IDataRecord, TObject> converter
		) {

			if ( dataReader == null ) {
				throw new ArgumentNullException( "dataReader" );
			}

			if ( converter == null ) {
				throw new ArgumentNullException( "converter" );
			}

			_dataReader = dataReader;
			_converter = converter;

		}

		/// <summary>
		/// Passes false, so finalization only marks the enumerator disposed and never touches the
		/// reader.
		/// </summary>
		~DataReaderResultEnumeratorBase() {

			Dispose( false );

		}

		#endregion Constructors / Finalizer

		#region IEnumerator Members

		/// <summary>
		/// A data reader reads forward only, so a result set can be walked just once.
		/// </summary>
		public void Reset() {

			throw new NotSupportedException();

		}

		#endregion IEnumerator Members

		#region IEnumerator<TObject> Members

		public TObject Current {
			get {

				if ( _disposed ) {
					throw new InvalidOperationException( "The result has already been disposed." );
				}

				if ( _isDirty ) {
					_current = _converter( _dataReader );
					_isDirty = false;
				}

				return _current;

			}
		}

		#region IDisposable Members
		public void Dispose() {

			Dispose( true );
			GC.SuppressFinalize( this );

		}

		/// <summary>
		/// The work runs once, and later calls do nothing because _disposed is set. The reader is
		/// closed and then passed to DisposeUtility.SafeDispose. If ReleaseDataReader cleared the
		/// field first, only the flag is set and the reader stays open for its new owner.
		/// </summary>
		protected
		virtual
		void Dispose( bool disposing ) {

			if ( !_disposed ) {

				if ( disposing ) {

					if ( _dataReader != null ) {

						_dataReader.Close();

						dcr.DisposeUtility.SafeDispose( ref _dataReader );

					}

				}

				_disposed = true;

			}

		}
		#endregion IDisposable Members
		#endregion IEnumerator<TObject> Members

		#region IEnumerator Members

		object IEnumerator.Current {
			get { return Current; }
		}

		public
		bool MoveNext() {

			if ( _disposed ) {
				throw new InvalidOperationException( "The result has already been disposed." );
			}

			// Marks the cached value stale before advancing, so Current converts the new row.
			// Returns false once the current result set has no more rows.
			_isDirty = true;
			return _dataReader.Read();

		}

		#endregion IEnumerator Members

		/// <summary>
		/// Clears the field before Dispose so the reader escapes the close in Dispose(bool).
		/// Afterwards this enumerator is disposed: Current and MoveNext throw, and the caller that
		/// read DataReader beforehand owns the reader.
		/// </summary>
		protected
		internal
		void ReleaseDataReader() {

			_dataReader = null;
			Dispose();

		}

	}

	class DataReaderResultEnumerator<T1>
		: DataReaderResultEnumeratorBase<T1>, IResultEnumerator<T1> {

		internal
		DataReaderResultEnumerator(
			IDataReader dataReader,
			Converter<IDataRecord, T1> converter1

		) : base(
			dataReader,
			converter1
		) {
		}

	}

	class DataReaderResultEnumerator<T1, T2>
		: DataReaderResultEnumeratorBase<T1>, IResultEnumerator<T1, T2> {

		IConverterFactory<IDataRecord, T2> m_converterFactory2;

		internal
		DataReaderResultEnumerator(
			IDataReader dataReader,
			Converter<IDataRecord, T1> converter1,
			IConverterFactory<IDataRecord, T2> converterFactory2

		) : base(
			dataReader,
			converter1
		) {

			m_converterFactory2 = converterFactory2;

		}

		/// <summary>
		/// Reading this property detaches and disposes this enumerator, so it can be read only
		/// once.
		/// </summary>
		public
		IResultEnumerator<T2> NextResult {
			get {

				IDataReader dataReader = null;
				try {

					// The reader is taken before ReleaseDataReader clears the field; from here
					// this method is responsible for it.
					dataReader = DataReader;
					ReleaseDataReader();

					// If no further result set exists, the DataException below is caught by the
					// catch, which closes the reader before rethrowing.
					bool isNextResultAvailable = dataReader.NextResult();

					if ( isNextResultAvailable ) {

						// The factory receives the reader already positioned on the next result
						// set.
						Converter<IDataRecord, T2> converter = m_converterFactory2.Create( dataReader );

						return new DataReaderResultEnumerator<T2>( dataReader, converter );

					} else {

						throw new DataException( "The next result was not returned." );

					}

				} catch {

					// On any failure, including a failing factory or constructor, the reader is
					// closed because no enumerator owns it any more.
					if ( dataReader != null ) {
						dataReader.Close();
					}

					throw;

				}

			}
		}

	}

	class DataReaderResultEnumerator<T1, T2, T3>
		: DataReaderResultEnumeratorBase<T1>, IResultEnumerator<T1, T2, T3> {

		IConverterFactory<IDataRecord, T2> m_converterFactory2;
		IConverterFactory<IDataRecord, T3> m_converterFactory3;

		internal
		DataReaderResultEnumerator(
			IDataReader dataReader,
			Converter<IDataRecord, T1> converter1,
			IConverterFactory<IDataRecord, T2> converterFactory2,
			IConverterFactory<IDataRecord, T3> converterFactory3

		) : base(
			dataReader,
			converter1
		) {

			m_converterFactory2 = converterFactory2;
			m_converterFactory3 = converterFactory3;

		}

		/// <summary>
		/// Same hand-off as the two-type enumerator; the T3 factory is passed on so the returned
		/// enumerator can move on once more.
		/// </summary>
		public
		IResultEnumerator<T2, T3> NextResult {
			get {

				IDataReader dataReader = null;
				try {

					dataReader = DataReader;
					ReleaseDataReader();

					bool isNextResultAvailable = dataReader.NextResult();

					if ( isNextResultAvailable ) {

						Converter<IDataRecord, T2> converter = m_converterFactory2.Create( dataReader );

						return new DataReaderResultEnumerator<T2, T3>( dataReader, converter, m_converterFactory3 );

					} else {

						throw new DataException( "The next result was not returned." );

					}

				} catch {

					if ( dataReader != null ) {
						dataReader.Close();
					}

					throw;

				}

			}
		}

	}

	class DataReaderResultEnumerator<T1, T2, T3, T4>
		: DataReaderResultEnumeratorBase<T1>, IResultEnumerator<T1, T2, T3, T4> {

		IConverterFactory<IDataRecord, T2> m_converterFactory2;
		IConverterFactory<IDataRecord, T3> m_converterFactory3;
		IConverterFactory<IDataRecord, T4> m_converterFactory4;

		internal
		DataReaderResultEnumerator(
			IDataReader dataReader,
			Converter<IDataRecord, T1> converter1,
			IConverterFactory<IDataRecord, T2> converterFactory2,
			IConverterFactory<IDataRecord, T3> converterFactory3,
			IConverterFactory<IDataRecord, T4> converterFactory4


		) : base(
			dataReader,
			converter1
		) {

			m_converterFactory2 = converterFactory2;
			m_converterFactory3 = converterFactory3;
			m_converterFactory4 = converterFactory4;

		}

		/// <summary>
		/// Same hand-off again; the T3 and T4 factories travel with the returned enumerator for its
		/// own NextResult.
		/// </summary>
		public
		IResultEnumerator<T2, T3, T4> NextResult {
			get {

				IDataReader dataReader = null;
				try {

					dataReader = DataReader;
					ReleaseDataReader();

					bool isNextResultAvailable = dataReader.NextResult();

					if ( isNextResultAvailable ) {

						Converter<IDataRecord, T2> converter = m_converterFactory2.Create( dataReader );

						return new DataReaderResultEnumerator<T2, T3, T4>
							( dataReader, converter, m_converterFactory3, m_converterFactory4 );

					} else {

						throw new DataException( "The next result was not returned." );

					}

				} catch {

					if ( dataReader != null ) {
						dataReader.Close();
					}

					throw;

				}

			}
		}

	}

}
