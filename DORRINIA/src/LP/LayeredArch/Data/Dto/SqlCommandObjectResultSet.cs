/*
 * Turns one SQL command into a typed enumerator over several result sets, with one class for each
 * count of result types from two to ten. Each class holds the database, the command and one
 * converter factory per result type, all fixed at construction. GetResults executes the command
 * and lets the first factory build a converter from the newly opened reader. It then hands the
 * reader, that converter and the remaining factories to the matching DataReaderResultEnumerator.
 * If any step after the reader opens throws, the reader is closed before the exception propagates;
 * on success the returned enumerator holds the open reader.
 */
using System.Data;

namespace DORRINIA.LP.LayeredArch.Data.Dto {
	/// <summary>
	/// Two-result-set form; converterFactory1 produces T1 values and converterFactory2 produces T2
	/// values, matching the positions in IResultSet&lt;T1,T2&gt;.
	/// </summary>
	internal class SqlCommandObjectResultSet<T1,T2> : IResultSet<T1,T2> {
		private readonly IDatabase m_database;
		private readonly SqlCommandBase m_command;

		/// <summary>
		/// Kept as factories, not converters, because a converter is created from a specific reader
		/// and each GetResults call opens a new one.
		/// </summary>
		private IConverterFactory<IDataRecord,T1> m_converterFactory1;
		private IConverterFactory<IDataRecord,T2> m_converterFactory2;

		/// <summary>
		/// No argument is checked here; a null database or null first factory surfaces only when
		/// GetResults runs, as a NullReferenceException inside its try block.
		/// </summary>
		internal SqlCommandObjectResultSet(
			IDatabase database,
			SqlCommandBase command,
			IConverterFactory<IDataRecord,T1> converterFactory1,
			IConverterFactory<IDataRecord,T2> converterFactory2
		) {
			m_database = database;
			m_command = command;
			m_converterFactory1 = converterFactory1;
			m_converterFactory2 = converterFactory2;
		}

		/// <summary>
		/// Each call executes the command again and returns a fresh enumerator holding a new
		/// reader, so two calls mean two executions and two open readers until each is closed.
		/// </summary>
		public IResultEnumerator<T1,T2> GetResults() {
			IDataReader reader = null;
			try {
				// CloseConnection is the standard ADO.NET flag that makes closing this reader also
				// close the underlying connection, so whoever closes the reader releases the
				// connection.
				reader = m_database.ExecuteReader( m_command, CommandBehavior.CloseConnection );
				// Only the first factory is applied now, while the reader still sits on the first
				// result set where ExecuteReader leaves it; converterFactory2 is forwarded without
				// calling Create.
				var converter = m_converterFactory1.Create( reader );
				return new DataReaderResultEnumerator<T1,T2>( reader, converter, m_converterFactory2 );
			} catch {
				if ( reader != null ) {
					reader.Close();
				}
				// throw; rethrows the original exception with its stack trace, after the reader
				// and its connection are released.
				throw;
			}
		}
	}

	/// <summary>
	/// Three-result-set form with the same flow; of its three factories one becomes a converter
	/// immediately and two are forwarded, so the enumerator is built from 4 arguments.
	/// </summary>
	internal class SqlCommandObjectResultSet<T1,T2,T3> : IResultSet<T1,T2,T3> {
		private readonly IDatabase m_database;
		private readonly SqlCommandBase m_command;

		private IConverterFactory<IDataRecord,T1> m_converterFactory1;
		private IConverterFactory<IDataRecord,T2> m_converterFactory2;
		private IConverterFactory<IDataRecord,T3> m_converterFactory3;

		/// <summary>
		/// Parameter order is the mapping: the n-th factory argument is stored as
		/// m_converterFactoryn and serves Tn.
		/// </summary>
		internal SqlCommandObjectResultSet(
			IDatabase database,
			SqlCommandBase command,
			IConverterFactory<IDataRecord,T1> converterFactory1,
			IConverterFactory<IDataRecord,T2> converterFactory2,
			IConverterFactory<IDataRecord,T3> converterFactory3
		) {
			m_database = database;
			m_command = command;
			m_converterFactory1 = converterFactory1;
			m_converterFactory2 = converterFactory2;
			m_converterFactory3 = converterFactory3;
		}

		public IResultEnumerator<T1,T2,T3> GetResults() {
			IDataReader reader = null;
			try {
				// Executing with CloseConnection means that a failure later in this method still
				// frees the connection once the catch closes the reader.
				reader = m_database.ExecuteReader( m_command, CommandBehavior.CloseConnection );
				var converter = m_converterFactory1.Create( reader );
				return new DataReaderResultEnumerator<T1,T2,T3>( reader, converter, m_converterFactory2, m_converterFactory3 );
			} catch {
				if ( reader != null ) {
					reader.Close();
				}
				throw;
			}
		}
	}

	/// <summary>
	/// Four-result-set form; from 4 factories, 1 converter is built here and 3 factories are
	/// forwarded, giving the enumerator 5 arguments: the reader, the converter and three factories.
	/// </summary>
	internal class SqlCommandObjectResultSet<T1,T2,T3,T4> : IResultSet<T1,T2,T3,T4> {
		private readonly IDatabase m_database;
		private readonly SqlCommandBase m_command;

		private IConverterFactory<IDataRecord,T1> m_converterFactory1;
		private IConverterFactory<IDataRecord,T2> m_converterFactory2;
		private IConverterFactory<IDataRecord,T3> m_converterFactory3;
		private IConverterFactory<IDataRecord,T4> m_converterFactory4;

		internal SqlCommandObjectResultSet(
			IDatabase database,
			SqlCommandBase command,
			IConverterFactory<IDataRecord,T1> converterFactory1,
			IConverterFactory<IDataRecord,T2> converterFactory2,
			IConverterFactory<IDataRecord,T3> converterFactory3,
			IConverterFactory<IDataRecord,T4> converterFactory4
		) {
			m_database = database;
			m_command = command;
			m_converterFactory1 = converterFactory1;
			m_converterFactory2 = converterFactory2;
			m_converterFactory3 = converterFactory3;
			m_converterFactory4 = converterFactory4;
		}

		/// <summary>
		/// On success the method does not close the reader; it is passed to the returned
		/// enumerator, so the enumerator's user controls when the connection closes.
		/// </summary>
		public IResultEnumerator<T1,T2,T3,T4> GetResults() {
			IDataReader reader = null;
			try {
				reader = m_database.ExecuteReader( m_command, CommandBehavior.CloseConnection );
				var converter = m_converterFactory1.Create( reader );
				return new DataReaderResultEnumerator<T1,T2,T3,T4>( reader, converter, m_converterFactory2, m_converterFactory3, m_converterFactory4 );
			} catch {
				if ( reader != null ) {
					reader.Close();
				}
				throw;
			}
		}
	}

	/// <summary>
	/// Five-result-set form; the enumerator receives the reader, the converter from
	/// converterFactory1, and converterFactory2 through converterFactory5 still unbuilt, 6
	/// arguments in all.
	/// </summary>
	internal class SqlCommandObjectResultSet<T1,T2,T3,T4,T5> : IResultSet<T1,T2,T3,T4,T5> {
		private readonly IDatabase m_database;
		private readonly SqlCommandBase m_command;

		private IConverterFactory<IDataRecord,T1> m_converterFactory1;
		private IConverterFactory<IDataRecord,T2> m_converterFactory2;
		private IConverterFactory<IDataRecord,T3> m_converterFactory3;
		private IConverterFactory<IDataRecord,T4> m_converterFactory4;
		private IConverterFactory<IDataRecord,T5> m_converterFactory5;

		internal SqlCommandObjectResultSet(
			IDatabase database,
			SqlCommandBase command,
			IConverterFactory<IDataRecord,T1> converterFactory1,
			IConverterFactory<IDataRecord,T2> converterFactory2,
			IConverterFactory<IDataRecord,T3> converterFactory3,
			IConverterFactory<IDataRecord,T4> converterFactory4,
			IConverterFactory<IDataRecord,T5> converterFactory5
		) {
			m_database = database;
			m_command = command;
			m_converterFactory1 = converterFactory1;
			m_converterFactory2 = converterFactory2;
			m_converterFactory3 = converterFactory3;
			m_converterFactory4 = converterFactory4;
			m_converterFactory5 = converterFactory5;
		}

		public IResultEnumerator<T1,T2,T3,T4,T5> GetResults() {
			IDataReader reader = null;
			try {
				reader = m_database.ExecuteReader( m_command, CommandBehavior.CloseConnection );
				// The converter is created from the reader on every call rather than once per
				// instance, so each execution gets its own converter for its own reader.
				var converter = m_converterFactory1.Create( reader );
				return new DataReaderResultEnumerator<T1,T2,T3,T4,T5>( reader, converter, m_converterFactory2, m_converterFactory3, m_converterFactory4, m_converterFactory5 );
			} catch {
				if ( reader != null ) {
					reader.Close();
				}
				throw;
			}
		}
	}

	/// <summary>
	/// Six-result-set form; identical to the smaller arities apart from carrying
	/// m_converterFactory6 and forwarding five factories.
	/// </summary>
	internal class SqlCommandObjectResultSet<T1,T2,T3,T4,T5,T6> : IResultSet<T1,T2,T3,T4,T5,T6> {
		private readonly IDatabase m_database;
		private readonly SqlCommandBase m_command;

		private IConverterFactory<IDataRecord,T1> m_converterFactory1;
		private IConverterFactory<IDataRecord,T2> m_converterFactory2;
		private IConverterFactory<IDataRecord,T3> m_converterFactory3;
		private IConverterFactory<IDataRecord,T4> m_converterFactory4;
		private IConverterFactory<IDataRecord,T5> m_converterFactory5;
		private IConverterFactory<IDataRecord,T6> m_converterFactory6;

		internal SqlCommandObjectResultSet(
			IDatabase database,
			SqlCommandBase command,
			IConverterFactory<IDataRecord,T1> converterFactory1,
			IConverterFactory<IDataRecord,T2> converterFactory2,
			IConverterFactory<IDataRecord,T3> converterFactory3,
			IConverterFactory<IDataRecord,T4> converterFactory4,
			IConverterFactory<IDataRecord,T5> converterFactory5,
			IConverterFactory<IDataRecord,T6> converterFactory6
		) {
			m_database = database;
			m_command = command;
			m_converterFactory1 = converterFactory1;
			m_converterFactory2 = converterFactory2;
			m_converterFactory3 = converterFactory3;
			m_converterFactory4 = converterFactory4;
			m_converterFactory5 = converterFactory5;
			m_converterFactory6 = converterFactory6;
		}

		/// <summary>
		/// If converterFactory1 is null, Create throws inside the try, the open reader is closed
		/// and the NullReferenceException propagates.
		/// </summary>
		public IResultEnumerator<T1,T2,T3,T4,T5,T6> GetResults() {
			IDataReader reader = null;
			try {
				reader = m_database.ExecuteReader( m_command, CommandBehavior.CloseConnection );
				var converter = m_converterFactory1.Create( reader );
				return new DataReaderResultEnumerator<T1,T2,T3,T4,T5,T6>( reader, converter, m_converterFactory2, m_converterFactory3, m_converterFactory4, m_converterFactory5, m_converterFactory6 );
			} catch {
				if ( reader != null ) {
					reader.Close();
				}
				throw;
			}
		}
	}

	/// <summary>
	/// Seven-result-set form; 7 factories come in, 1 converter is built here and 6 factories are
	/// forwarded, for 8 enumerator arguments.
	/// </summary>
	internal class SqlCommandObjectResultSet<T1,T2,T3,T4,T5,T6,T7> : IResultSet<T1,T2,T3,T4,T5,T6,T7> {
		private readonly IDatabase m_database;
		private readonly SqlCommandBase m_command;

		private IConverterFactory<IDataRecord,T1> m_converterFactory1;
		private IConverterFactory<IDataRecord,T2> m_converterFactory2;
		private IConverterFactory<IDataRecord,T3> m_converterFactory3;
		private IConverterFactory<IDataRecord,T4> m_converterFactory4;
		private IConverterFactory<IDataRecord,T5> m_converterFactory5;
		private IConverterFactory<IDataRecord,T6> m_converterFactory6;
		private IConverterFactory<IDataRecord,T7> m_converterFactory7;

		internal SqlCommandObjectResultSet(
			IDatabase database,
			SqlCommandBase command,
			IConverterFactory<IDataRecord,T1> converterFactory1,
			IConverterFactory<IDataRecord,T2> converterFactory2,
			IConverterFactory<IDataRecord,T3> converterFactory3,
			IConverterFactory<IDataRecord,T4> converterFactory4,
			IConverterFactory<IDataRecord,T5> converterFactory5,
			IConverterFactory<IDataRecord,T6> converterFactory6,
			IConverterFactory<IDataRecord,T7> converterFactory7
		) {
			m_database = database;
			m_command = command;
			m_converterFactory1 = converterFactory1;
			m_converterFactory2 = converterFactory2;
			m_converterFactory3 = converterFactory3;
			m_converterFactory4 = converterFactory4;
			m_converterFactory5 = converterFactory5;
			m_converterFactory6 = converterFactory6;
			m_converterFactory7 = converterFactory7;
		}

		public IResultEnumerator<T1,T2,T3,T4,T5,T6,T7> GetResults() {
			IDataReader reader = null;
			try {
				// The reader is assigned before anything else can fail, so the catch can tell a
				// failed execution (null) from a later failure (open reader).
				reader = m_database.ExecuteReader( m_command, CommandBehavior.CloseConnection );
				var converter = m_converterFactory1.Create( reader );
				return new DataReaderResultEnumerator<T1,T2,T3,T4,T5,T6,T7>( reader, converter, m_converterFactory2, m_converterFactory3, m_converterFactory4, m_converterFactory5, m_converterFactory6, m_converterFactory7 );
			} catch {
				if ( reader != null ) {
					reader.Close();
				}
				throw;
			}
		}
	}

	/// <summary>
	/// Eight-result-set form; the enumerator takes eight type arguments and nine constructor
	/// arguments once the first factory has been built.
	/// </summary>
	internal class SqlCommandObjectResultSet<T1,T2,T3,T4,T5,T6,T7,T8> : IResultSet<T1,T2,T3,T4,T5,T6,T7,T8> {
		private readonly IDatabase m_database;
		private readonly SqlCommandBase m_command;

		private IConverterFactory<IDataRecord,T1> m_converterFactory1;
		private IConverterFactory<IDataRecord,T2> m_converterFactory2;
		private IConverterFactory<IDataRecord,T3> m_converterFactory3;
		private IConverterFactory<IDataRecord,T4> m_converterFactory4;
		private IConverterFactory<IDataRecord,T5> m_converterFactory5;
		private IConverterFactory<IDataRecord,T6> m_converterFactory6;
		private IConverterFactory<IDataRecord,T7> m_converterFactory7;
		private IConverterFactory<IDataRecord,T8> m_converterFactory8;

		internal SqlCommandObjectResultSet(
			IDatabase database,
			SqlCommandBase command,
			IConverterFactory<IDataRecord,T1> converterFactory1,
			IConverterFactory<IDataRecord,T2> converterFactory2,
			IConverterFactory<IDataRecord,T3> converterFactory3,
			IConverterFactory<IDataRecord,T4> converterFactory4,
			IConverterFactory<IDataRecord,T5> converterFactory5,
			IConverterFactory<IDataRecord,T6> converterFactory6,
			IConverterFactory<IDataRecord,T7> converterFactory7,
			IConverterFactory<IDataRecord,T8> converterFactory8
		) {
			m_database = database;
			m_command = command;
			m_converterFactory1 = converterFactory1;
			m_converterFactory2 = converterFactory2;
			m_converterFactory3 = converterFactory3;
			m_converterFactory4 = converterFactory4;
			m_converterFactory5 = converterFactory5;
			m_converterFactory6 = converterFactory6;
			m_converterFactory7 = converterFactory7;
			m_converterFactory8 = converterFactory8;
		}

		public IResultEnumerator<T1,T2,T3,T4,T5,T6,T7,T8> GetResults() {
			IDataReader reader = null;
			try {
				reader = m_database.ExecuteReader( m_command, CommandBehavior.CloseConnection );
				var converter = m_converterFactory1.Create( reader );
				return new DataReaderResultEnumerator<T1,T2,T3,T4,T5,T6,T7,T8>( reader, converter, m_converterFactory2, m_converterFactory3, m_converterFactory4, m_converterFactory5, m_converterFactory6, m_converterFactory7, m_converterFactory8 );
			} catch {
				if ( reader != null ) {
					reader.Close();
				}
				throw;
			}
		}
	}

	/// <summary>
	/// Nine-result-set form; only converterFactory1 is used inside this class, and the other eight
	/// are held solely to be passed on.
	/// </summary>
	internal class SqlCommandObjectResultSet<T1,T2,T3,T4,T5,T6,T7,T8,T9> : IResultSet<T1,T2,T3,T4,T5,T6,T7,T8,T9> {
		private readonly IDatabase m_database;
		private readonly SqlCommandBase m_command;

		private IConverterFactory<IDataRecord,T1> m_converterFactory1;
		private IConverterFactory<IDataRecord,T2> m_converterFactory2;
		private IConverterFactory<IDataRecord,T3> m_converterFactory3;
		private IConverterFactory<IDataRecord,T4> m_converterFactory4;
		private IConverterFactory<IDataRecord,T5> m_converterFactory5;
		private IConverterFactory<IDataRecord,T6> m_converterFactory6;
		private IConverterFactory<IDataRecord,T7> m_converterFactory7;
		private IConverterFactory<IDataRecord,T8> m_converterFactory8;
		private IConverterFactory<IDataRecord,T9> m_converterFactory9;

		/// <summary>
		/// Nothing here copies or validates the factories; the same instances are reused on every
		/// GetResults call.
		/// </summary>
		internal SqlCommandObjectResultSet(
			IDatabase database,
			SqlCommandBase command,
			IConverterFactory<IDataRecord,T1> converterFactory1,
			IConverterFactory<IDataRecord,T2> converterFactory2,
			IConverterFactory<IDataRecord,T3> converterFactory3,
			IConverterFactory<IDataRecord,T4> converterFactory4,
			IConverterFactory<IDataRecord,T5> converterFactory5,
			IConverterFactory<IDataRecord,T6> converterFactory6,
			IConverterFactory<IDataRecord,T7> converterFactory7,
			IConverterFactory<IDataRecord,T8> converterFactory8,
			IConverterFactory<IDataRecord,T9> converterFactory9
		) {
			m_database = database;
			m_command = command;
			m_converterFactory1 = converterFactory1;
			m_converterFactory2 = converterFactory2;
			m_converterFactory3 = converterFactory3;
			m_converterFactory4 = converterFactory4;
			m_converterFactory5 = converterFactory5;
			m_converterFactory6 = converterFactory6;
			m_converterFactory7 = converterFactory7;
			m_converterFactory8 = converterFactory8;
			m_converterFactory9 = converterFactory9;
		}

		public IResultEnumerator<T1,T2,T3,T4,T5,T6,T7,T8,T9> GetResults() {
			IDataReader reader = null;
			try {
				reader = m_database.ExecuteReader( m_command, CommandBehavior.CloseConnection );
				var converter = m_converterFactory1.Create( reader );
				return new DataReaderResultEnumerator<T1,T2,T3,T4,T5,T6,T7,T8,T9>( reader, converter, m_converterFactory2, m_converterFactory3, m_converterFactory4, m_converterFactory5, m_converterFactory6, m_converterFactory7, m_converterFactory8, m_converterFactory9 );
			} catch {
				if ( reader != null ) {
					reader.Close();
				}
				throw;
			}
		}
	}

	/// <summary>
	/// Ten-result-set form, the largest arity here; the enumerator gets 11 arguments: the reader,
	/// the converter and factories 2 through 10.
	/// </summary>
	internal class SqlCommandObjectResultSet<T1,T2,T3,T4,T5,T6,T7,T8,T9,T10> : IResultSet<T1,T2,T3,T4,T5,T6,T7,T8,T9,T10> {
		private readonly IDatabase m_database;
		private readonly SqlCommandBase m_command;

		private IConverterFactory<IDataRecord,T1> m_converterFactory1;
		private IConverterFactory<IDataRecord,T2> m_converterFactory2;
		private IConverterFactory<IDataRecord,T3> m_converterFactory3;
		private IConverterFactory<IDataRecord,T4> m_converterFactory4;
		private IConverterFactory<IDataRecord,T5> m_converterFactory5;
		private IConverterFactory<IDataRecord,T6> m_converterFactory6;
		private IConverterFactory<IDataRecord,T7> m_converterFactory7;
		private IConverterFactory<IDataRecord,T8> m_converterFactory8;
		private IConverterFactory<IDataRecord,T9> m_converterFactory9;
		private IConverterFactory<IDataRecord,T10> m_converterFactory10;

		internal SqlCommandObjectResultSet(
			IDatabase database,
			SqlCommandBase command,
			IConverterFactory<IDataRecord,T1> converterFactory1,
			IConverterFactory<IDataRecord,T2> converterFactory2,
			IConverterFactory<IDataRecord,T3> converterFactory3,
			IConverterFactory<IDataRecord,T4> converterFactory4,
			IConverterFactory<IDataRecord,T5> converterFactory5,
			IConverterFactory<IDataRecord,T6> converterFactory6,
			IConverterFactory<IDataRecord,T7> converterFactory7,
			IConverterFactory<IDataRecord,T8> converterFactory8,
			IConverterFactory<IDataRecord,T9> converterFactory9,
			IConverterFactory<IDataRecord,T10> converterFactory10
		) {
			m_database = database;
			m_command = command;
			m_converterFactory1 = converterFactory1;
			m_converterFactory2 = converterFactory2;
			m_converterFactory3 = converterFactory3;
			m_converterFactory4 = converterFactory4;
			m_converterFactory5 = converterFactory5;
			m_converterFactory6 = converterFactory6;
			m_converterFactory7 = converterFactory7;
			m_converterFactory8 = converterFactory8;
			m_converterFactory9 = converterFactory9;
			m_converterFactory10 = converterFactory10;
		}

		/// <summary>
		/// Same execute, build-first-converter and hand-over sequence as the other arities; any
		/// change to reader ownership or cleanup must be mirrored in all nine classes to keep them
		/// consistent.
		/// </summary>
		public IResultEnumerator<T1,T2,T3,T4,T5,T6,T7,T8,T9,T10> GetResults() {
			IDataReader reader = null;
			try {
				reader = m_database.ExecuteReader( m_command, CommandBehavior.CloseConnection );
				var converter = m_converterFactory1.Create( reader );
				return new DataReaderResultEnumerator<T1,T2,T3,T4,T5,T6,T7,T8,T9,T10>( reader, converter, m_converterFactory2, m_converterFactory3, m_converterFactory4, m_converterFactory5, m_converterFactory6, m_converterFactory7, m_converterFactory8, m_converterFactory9, m_converterFactory10 );
			} catch {
				// Closing here, with CloseConnection in effect, also closes the connection before
				// the exception leaves GetResults.
				if ( reader != null ) {
					reader.Close();
				}
				throw;
			}
		}
	}

}
