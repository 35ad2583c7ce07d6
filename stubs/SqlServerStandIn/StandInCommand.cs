// Stand-in for Microsoft SQL Server, which can't run here: a command sent to the stand-in server.
// Its parameters are the library's own command's, so SqlClient's parameter rules still apply.
using System;
using System.Data;
using System.Linq;

namespace SqlServerStandIn {
	internal sealed class StandInCommand : IDbCommand {
		private readonly IDbCommand m_inner;

		internal StandInCommand( StandInConnection connection, IDbCommand inner ) {
			Connection = connection;
			m_inner = inner;
		}

		public IDbConnection Connection { get; set; }
		public IDbTransaction Transaction { get; set; }

		public string CommandText {
			get { return m_inner.CommandText; }
			set { m_inner.CommandText = value; }
		}

		public int CommandTimeout {
			get { return m_inner.CommandTimeout; }
			set { m_inner.CommandTimeout = value; }
		}

		public CommandType CommandType {
			get { return m_inner.CommandType; }
			set { m_inner.CommandType = value; }
		}

		public UpdateRowSource UpdatedRowSource {
			get { return m_inner.UpdatedRowSource; }
			set { m_inner.UpdatedRowSource = value; }
		}

		public IDataParameterCollection Parameters {
			get { return m_inner.Parameters; }
		}

		public IDbDataParameter CreateParameter() {
			return m_inner.CreateParameter();
		}

		/// <summary>
		/// Does nothing in this stub, unlike SqlCommand.Prepare, which needs an open connection and
		/// throws InvalidOperationException without one.
		/// </summary>
		public void Prepare() {
		}

		public void Cancel() {
		}

		public int ExecuteNonQuery() {
			return Execute().RowsAffected;
		}

		public object ExecuteScalar() {
			var result = Execute();
			if( result.Scalar != null ) {
				return result.Scalar;
			}
			var first = result.ResultSets.FirstOrDefault();
			return first != null && first.Rows.Count > 0 && first.Columns.Count > 0 ? first.Rows[0][0] : null;
		}

		public IDataReader ExecuteReader() {
			return ExecuteReader( CommandBehavior.Default );
		}

		public IDataReader ExecuteReader( CommandBehavior behavior ) {
			var result = Execute();
			var resultSets = result.ResultSets.Length > 0 ? result.ResultSets : new[] { new DataTable() };
			var closeConnection = ( behavior & CommandBehavior.CloseConnection ) != 0 ? Connection : null;
			return new StandInDataReader( new DataTableReader( resultSets ), closeConnection );
		}

		public void Dispose() {
			m_inner.Dispose();
		}

		private SqlResult Execute() {
			var connection = Connection as StandInConnection;
			if( connection == null || connection.State != ConnectionState.Open ) {
				throw new InvalidOperationException( "The command requires an open connection to the stand-in server." );
			}
			// Only a transaction from another connection is rejected here. SqlCommand also throws
			// when its connection has a pending local transaction that the command was not given.
			if( Transaction != null && Transaction.Connection != connection ) {
				throw new InvalidOperationException( "The transaction is either not associated with the current connection or has been completed." );
			}
			var result = connection.Server.Execute( this );
			// Output and return values are written back before the command returns.
			foreach( IDataParameter parameter in Parameters ) {
				object value;
				if( parameter.Direction != ParameterDirection.Input && result.Outputs.TryGetValue( parameter.ParameterName.TrimStart( '@' ), out value ) ) {
					parameter.Value = value ?? DBNull.Value;
				}
			}
			return result;
		}
	}
}
