using System;
using System.Data;
using DORRINIA.Core.Transactions;

namespace DORRINIA.LP.LayeredArch.Data.Ado {
	/// <summary>
	/// A database object that performs command execution via ADO-related resources.
	/// </summary>
	public abstract class AdoDatabaseBase : IDatabase {
		#region Invariants

		/// <summary>
		/// Creates a connection to execute our database command.
		/// </summary>
		/// <returns>An <see cref="IDbConnection"/> instance.</returns>
		protected abstract IDbConnection CreateConnection();

		/// <summary>
		/// Maps a .NET value for a database parameter into a <see cref="DbType"/>
		/// and database-acceptable value.
		/// </summary>
		/// <param name="valueType">The type of the value to map.</param>
		/// <param name="value">The value to map.</param>
		/// <param name="dbType">Our resulting .NET database type.</param>
		/// <param name="dbValue">Our resulting database value.</param>
		protected abstract void MapDatabaseParameter( Type valueType, Object value,
			out DbType dbType, out Object dbValue );

		/// <summary>
		/// Format a SQL command that has been compiled with database-specific
		/// parameter expressions with a database parameter type and value.
		/// </summary>
		/// <param name="dbType">The value type of the parameter.</param>
		/// <param name="dbValue">The runtime value of the parameter.</param>
		/// <returns>A string of SQL-compatible text</returns>
		protected abstract string FormatInlineDatabaseParameter( DbType dbType, Object dbValue );

		#endregion

		#region Command Preparation

		/// <summary>
		/// Creates a database command that is ready for execution.
		/// </summary>
		/// <param name="command">The command to create; we will deduce its type.</param>
		/// <returns>An <see cref="IDbCommand"/> instance that may be immediately executed
		/// by the caller.</returns>
		protected virtual IDbCommand CreateCommand( SqlCommandBase command ) {
			// Only SqlTextCommand and SqlProcedure are handled; any other command type throws
			// NotSupportedException.
			var cmdText = command as SqlTextCommand;

			if ( cmdText != null ) {
				// For text commands we only need to specify our command type as a text
				// command and append our command text. We do not need to worry about
				// a named command. If a parameter specification would result in an
				// incorrect SQL text command we're sunk and the caller isn't using this
				// API correctly. The caller needs to explicitly describe their input
				// parameters or provide a SqlProcedure instead of a text command.
				IDbConnection conn = this.CreateConnection();
				// The events wrapper lets output and return parameters copy their values back
				// after execution.
				var dbCmd = new EventsDbCommandWrapper( conn.CreateCommand() );
				dbCmd.CommandText = cmdText.GetCommandText();
				dbCmd.CommandType = CommandType.Text;

				this.ConvertParameters( cmdText, dbCmd );

				// Parameters are added before the transaction wrapper is applied, because
				// ConvertParameters needs the events wrapper type.
				if ( command.Transaction != null ) {
					IDbCommand resultCommand = this.SetupTransaction( dbCmd, command.Transaction );
					return resultCommand;
				} else {
					return dbCmd;
				}
			} else {
				var cmdProc = command as SqlProcedure;

				if ( cmdProc != null ) {
					IDbConnection conn = this.CreateConnection();
					var dbCmd = new EventsDbCommandWrapper( conn.CreateCommand() );

					if ( !String.IsNullOrEmpty( cmdProc.Schema ) ) {
						// A null or empty schema leaves the name unqualified.
						dbCmd.CommandText = cmdProc.Schema + "." + cmdProc.Name;
					} else {
						dbCmd.CommandText = cmdProc.Name;
					}
					dbCmd.CommandType = CommandType.StoredProcedure;

					this.ConvertParameters( cmdProc, dbCmd );

					if ( command.Transaction != null ) {
						IDbCommand resultCommand = this.SetupTransaction( dbCmd, command.Transaction );
						return resultCommand;
					} else {
						return dbCmd;
					}
				} else {
					throw new NotSupportedException( "The command of type \"" + command.GetType().FullName + "\" is not supported." );
				}
			}
		}

		/// <summary>
		/// Applies the current transaction to the database command, returning a new
		/// database command that will implement the transaction type.
		/// </summary>
		/// <param name="command">The command to operate within the transaction scope.</param>
		/// <param name="transaction">The transaction to imply onto the scope of the command.</param>
		/// <returns>An <see cref="IDbCommand"/> that implies the transaction scope.</returns>
		protected virtual IDbCommand SetupTransaction( IDbCommand command, IStatefulTransaction transaction ) {
			command = new TransactionDbCommandWrapper( command, transaction );
			return command;
		}

		private void ConvertParameters( SqlCommandBase sqlCommand, EventsDbCommandWrapper dbCommand ) {
			foreach ( SqlParameter sqlParam in sqlCommand.Parameters ) {
				this.ConvertParameter( sqlParam, dbCommand );
			}
		}

		private void ConvertParameter( SqlParameter sqlParam, EventsDbCommandWrapper dbCommand ) {
			// Order matters when a parameter implements more than one interface: valued beats
			// output, and output beats return value.
			var valuedParam = sqlParam as IValuedSqlParameter;
			if ( valuedParam != null ) {
				this.CreateValuedParameter( valuedParam, dbCommand );
			} else {
				var outParam = sqlParam as IOutputSqlParameter;
				if ( outParam != null ) {
					this.CreateOutputParameter( outParam, dbCommand );
				} else {
					var retParam = sqlParam as IReturnValueSqlParameter;
					if ( retParam != null ) {
						this.CreateReturnValueParameter( retParam, dbCommand );
					} else
						throw new NotSupportedException( "Unsupported sql parameter type." );
				}
			}
		}

		internal virtual void CreateValuedParameter( IValuedSqlParameter valuedParam, EventsDbCommandWrapper dbCommand ) {
			DbType dbType;
			Object dbValue;
			this.MapDatabaseParameter( valuedParam.ValueType, valuedParam.Value, out dbType, out dbValue );

			// Create our input parameter and assign the value
			IDbDataParameter dbParam = dbCommand.CreateParameter();
			dbParam.DbType = dbType;
			dbParam.Direction = ParameterDirection.Input;
			dbParam.ParameterName = valuedParam.Name;
			dbParam.Value = dbValue;
			dbCommand.Parameters.Add( dbParam );
		}

		internal virtual void CreateOutputParameter( IOutputSqlParameter outParam, EventsDbCommandWrapper dbCommand ) {
			DbType dbType;
			Object dbValue;
			// No value is passed in, so the mapping step supplies only the DbType for the output
			// slot.
			this.MapDatabaseParameter( outParam.ValueType, null, out dbType, out dbValue );

			// Create our output parameter and assign the defaultt value
			IDbDataParameter dbParam = dbCommand.CreateParameter();
			dbParam.DbType = dbType;
			dbParam.Direction = ParameterDirection.Output;
			dbParam.ParameterName = outParam.Name;
			// A size is set only when one is given; variable-length output types usually need it
			// for the value to come back whole.
			if ( outParam.DbSize.HasValue ) {
				dbParam.Size = outParam.DbSize.Value;
			}
			dbCommand.Parameters.Add( dbParam );

			// Assign our object-based value from the value in our parameter when
			// the command actually executes
			EventHandler<EventArgs> complete = ( sender, args ) => outParam.Assign( dbParam.Value );
			dbCommand.ExecutedNonQuery += complete;
			dbCommand.ExecutedScalar += complete;
		}

		internal virtual void CreateReturnValueParameter( IReturnValueSqlParameter retParam, EventsDbCommandWrapper dbCommand ) {
			DbType dbType;
			Object dbValue;
			this.MapDatabaseParameter( retParam.ValueType, null, out dbType, out dbValue );

			// Create our return value parameter and assign the default value
			IDbDataParameter dbParam = dbCommand.CreateParameter();
			dbParam.DbType = dbType;
			dbParam.Direction = ParameterDirection.ReturnValue;
			dbParam.ParameterName = retParam.Name;
			if ( retParam.DbSize.HasValue ) {
				dbParam.Size = retParam.DbSize.Value;
			}
			dbCommand.Parameters.Add( dbParam );

			// Assign our object-based value from the value in our parameter when
			// the command actually executes
			EventHandler<EventArgs> complete = ( sender, args ) => retParam.Assign( dbParam.Value );
			dbCommand.ExecutedNonQuery += complete;
			dbCommand.ExecutedScalar += complete;
		}

		#endregion

		#region IDatabase Interface

		/// <summary>
		/// Executes the command and creates a new <see cref="IDataReader"/> associated with it.
		/// </summary>
		/// <param name="command">The command that will execute.</param>
		/// <returns>An <see cref="IDataReader"/> instance ready for use.</returns>
		public IDataReader ExecuteReader( SqlCommandBase command ) {
			// By default the reader owns the connection and closes it when the reader closes.
			return ExecuteReader( command, CommandBehavior.SingleResult | CommandBehavior.CloseConnection );
		}

		/// <summary>
		/// Executes the command and creates a new <see cref="IDataReader"/> associated with it.
		/// </summary>
		/// <param name="command">The command that will execute.</param>
		/// <param name="commandBehavior">The reader behavior of the created reader.</param>
		/// <returns>An <see cref="IDataReader"/> instance ready for use.</returns>
		public IDataReader ExecuteReader( SqlCommandBase command, CommandBehavior commandBehavior ) {
			// Disposing the command does not close the reader; the connection stays open for the
			// reader until it is closed.
			using ( IDbCommand dbCmd = this.CreateCommand( command ) ) {
				IDataReader reader = this.ExecuteReader( dbCmd, commandBehavior );
				return reader;
			}
		}

		/// <summary>
		/// Executes the command and creates a new <see cref="IDataReader"/> associated with it.
		/// </summary>
		/// <param name="dbCmd">The command that will execute.</param>
		/// <param name="commandBehavior">The reader behavior of the created reader.</param>
		/// <returns>An <see cref="IDataReader"/> instance ready for use.</returns>
		protected IDataReader ExecuteReader( IDbCommand dbCmd, CommandBehavior commandBehavior ) {
			// CloseConnection is always added here; the transaction wrapper strips it again.
			commandBehavior |= CommandBehavior.CloseConnection;

			IDbConnection conn = dbCmd.Connection;
			IDataReader reader = null;
			try {
				// Always open our connection before executing our command as there is
				// no way for a caller to guarantee that the command has an open
				// connection without exposing the mechanism again.
				conn.Open();

				// Either return the reader back to the caller (if there was no one
				// SQL command to executethen return NULL)
				reader = dbCmd.ExecuteReader( commandBehavior );
				return reader;
			} catch {
				// Don't leak resources, close our reader if we have one
				if ( reader != null ) {
					reader.Close();
				}

				// Close our database connection if we have one
				if ( conn != null ) {
					conn.Close();
				}

				// Let the caller know we were unable to execute their command
				throw;
			}
		}

		private Object ExecuteScalarHelper( SqlCommandBase command ) {
			using ( IDbCommand dbCmd = this.CreateCommand( command ) ) {
				IDbConnection conn = dbCmd.Connection;
				try {
					// Always open our connection before executing our command as there is
					// no way for a caller to guarantee that the command has an open
					// connection without exposing the mechanism again.
					conn.Open();
					Object value = dbCmd.ExecuteScalar();

					// Convert the object into our native type
					if ( value == DBNull.Value ) {
						value = null;
					}

					return value;
				} finally {
					// Inside a transaction the connection is left open; the completion handler
					// closes it after commit or rollback.
					if ( dbCmd.Transaction == null ) {
						// Close our connection now...
						if ( conn != null ) {
							conn.Close();
						}
					}
				}
			}
		}

		/// <summary>
		/// Executes the database command, returning the first column of the first
		/// <see cref="IDataReader"/> result as a simple value.
		/// </summary>
		/// <typeparam name="T">The type that specifies the value of the returned value.</typeparam>
		/// <param name="command">The command to execute.</param>
		/// <returns>An instance of type <typeparamref name="T"/> that is the result of the execution.
		/// If the value was <c>null</c> in the database then the value is <c>default(T)</c> or
		/// <c>null</c> for reference values.</returns>
		/// <exception cref="InvalidCastException">If the database value cannot be cast to the type
		/// <typeparamref name="T"/>.</exception>
		public T ExecuteScalar<T>( SqlCommandBase command ) {
			Object value = this.ExecuteScalarHelper( command );

			// A NULL or missing value gives default(T), for value types too.
			if ( value == null ) {
				return default( T );
			}
			// Convert the object into our native type
			var result = Helpers.DataConverter.Instance.ConvertValue<T>( value );

			return result;
		}

		/// <summary>
		/// Executes the database command, returning the first column of the first
		/// <see cref="IDataReader"/> result as a simple value.
		/// </summary>
		/// <typeparam name="T">The type that specifies the value of the returned value.</typeparam>
		/// <param name="command">The command to execute.</param>
		/// <param name="defaultValue">The default value to return if the value returned
		/// in the database is <c>null</c>.</param>
		/// <returns>The value returned from the database, or <paramref name="defaultValue" />
		/// if the value returned from the database is <c>null</c>.</returns>
		/// <exception cref="InvalidCastException">If the database value cannot be cast to the type
		/// <typeparamref name="T"/>.</exception>
		public T ExecuteScalar<T>( SqlCommandBase command, T defaultValue ) {
			Object value = this.ExecuteScalarHelper( command );

			// Check if the value is null, if so, return the default value
			if ( value == null ) {
				// The default is returned for both SQL NULL and an empty result set.
				return defaultValue;
			}

			// Convert the object into our native type
			var result = Helpers.DataConverter.Instance.ConvertValue<T>( value );
			return result;
		}

		/// <summary>
		/// Executes the database command that does not return any values.
		/// </summary>
		/// <param name="command">The command to execute.</param>
		/// <returns>The number of rows affected by the database command's
		/// execution.</returns>
		public Int32 ExecuteNonQuery( SqlCommandBase command ) {
			using ( IDbCommand dbCmd = this.CreateCommand( command ) ) {
				IDbConnection conn = dbCmd.Connection;
				try {
					// Always open our connection before executing our command as there is
					// no way for a caller to guarantee that the command has an open
					// connection without exposing the mechanism again.
					conn.Open();
					Int32 value = dbCmd.ExecuteNonQuery();
					return value;
				} finally {
					// Within a transaction the connection stays open for later commands in that
					// transaction.
					if ( dbCmd.Transaction == null ) {
						// Close our connection now...
						if ( conn != null ) {
							conn.Close();
						}
					}
				}
			}
		}

		#endregion
	}
}
