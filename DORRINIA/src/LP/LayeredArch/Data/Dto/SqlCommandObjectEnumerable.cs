/*
 * Feeds the base converter enumerable its data reader by running one stored command against one
 * stored database.
 */
using System.Data;

namespace DORRINIA.LP.LayeredArch.Data.Dto {

	internal sealed class SqlCommandObjectEnumerable<TObject> : DataReaderConverterObjectEnumerable<TObject> {

		/// <summary>
		/// SingleResult limits the reader to the first result set, and CloseConnection closes the
		/// connection when that reader is closed.
		/// </summary>
		private const CommandBehavior COMMAND_BEHAVIOR = CommandBehavior.SingleResult
			| CommandBehavior.CloseConnection;

		private readonly IDatabase m_database;
		private readonly SqlCommandBase m_command;

		internal SqlCommandObjectEnumerable(
			IDatabase database,
			SqlCommandBase command,
			IConverterFactory<IDataRecord, TObject> converterFactory
		) : base( converterFactory ) {
			m_database = database;
			m_command = command;
		}

		protected override IDataReader ExecuteReader() {
			return m_database.ExecuteReader( m_command, COMMAND_BEHAVIOR );
		}
	}
}
