// Stand-in for Microsoft SQL Server, which can't run here: the user registers handlers that play the
// server's stored procedures and tables, and the stand-in connections answer commands through them.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace SqlServerStandIn {
	/// <summary>
	/// The server: its procedures and text commands, and what it has been sent.
	/// </summary>
	public sealed class SqlServer {
		private readonly List<KeyValuePair<Predicate<IDbCommand>, Func<IDbCommand, SqlResult>>> m_handlers
			= new List<KeyValuePair<Predicate<IDbCommand>, Func<IDbCommand, SqlResult>>>();

		/// <summary>
		/// The commands received, in order.
		/// </summary>
		public readonly List<ReceivedCommand> Commands = new List<ReceivedCommand>();

		public int Opens { get; internal set; }
		public int Closes { get; internal set; }
		public int Commits { get; internal set; }
		public int Rollbacks { get; internal set; }

		/// <summary>
		/// Answers the stored procedure of the given name (with its schema, if the caller gives one).
		/// </summary>
		public SqlServer OnProcedure( string name, Func<IDbCommand, SqlResult> handler ) {
			return On( cmd => cmd.CommandType == CommandType.StoredProcedure && string.Equals( cmd.CommandText, name, StringComparison.OrdinalIgnoreCase ), handler );
		}

		/// <summary>
		/// Answers the text commands whose text passes the test.
		/// </summary>
		public SqlServer OnText( Predicate<string> test, Func<IDbCommand, SqlResult> handler ) {
			return On( cmd => cmd.CommandType == CommandType.Text && test( cmd.CommandText ), handler );
		}

		/// <summary>
		/// Wraps the library's own connection: the connectionWrapper of the data layer.
		/// </summary>
		public IDbConnection Connect( IDbConnection inner ) {
			return new StandInConnection( this, inner );
		}

		private SqlServer On( Predicate<IDbCommand> test, Func<IDbCommand, SqlResult> handler ) {
			m_handlers.Add( new KeyValuePair<Predicate<IDbCommand>, Func<IDbCommand, SqlResult>>( test, handler ) );
			return this;
		}

		internal SqlResult Execute( IDbCommand command ) {
			Commands.Add( new ReceivedCommand( command ) );
			foreach( var handler in m_handlers ) {
				if( handler.Key( command ) ) {
					return handler.Value( command ) ?? new SqlResult();
				}
			}
			throw new InvalidOperationException( "No procedure or query answers \"" + command.CommandText + "\"." );
		}
	}

	/// <summary>
	/// What a handler answers: result sets, rows affected or a scalar, and output values by parameter name.
	/// </summary>
	public sealed class SqlResult {
		public SqlResult( params DataTable[] resultSets ) {
			ResultSets = resultSets;
		}

		public DataTable[] ResultSets { get; }
		public int RowsAffected { get; set; }

		/// <summary>
		/// The scalar; when null, the first value of the first result set.
		/// </summary>
		public object Scalar { get; set; }

		public Dictionary<string, object> Outputs { get; } = new Dictionary<string, object>( StringComparer.OrdinalIgnoreCase );

		/// <summary>
		/// A result set with the given columns and rows.
		/// </summary>
		public static DataTable Table( string[] columns, params object[][] rows ) {
			var table = new DataTable();
			for( var i = 0; i < columns.Length; i++ ) {
				var type = rows.Select( row => row[i] ).FirstOrDefault( value => value != null && value != DBNull.Value );
				table.Columns.Add( columns[i], type != null ? type.GetType() : typeof( string ) );
			}
			foreach( var row in rows ) {
				table.Rows.Add( row.Select( value => value ?? DBNull.Value ).ToArray() );
			}
			return table;
		}
	}

	/// <summary>
	/// A command as the server received it.
	/// </summary>
	public sealed class ReceivedCommand {
		internal ReceivedCommand( IDbCommand command ) {
			Text = command.CommandText;
			Type = command.CommandType;
			InTransaction = command.Transaction != null;
			Parameters = command.Parameters.Cast<IDataParameter>().ToDictionary( p => p.ParameterName.TrimStart( '@' ), p => p.Value, StringComparer.OrdinalIgnoreCase );
		}

		public string Text { get; }
		public CommandType Type { get; }
		public bool InTransaction { get; }
		public Dictionary<string, object> Parameters { get; }
	}
}
