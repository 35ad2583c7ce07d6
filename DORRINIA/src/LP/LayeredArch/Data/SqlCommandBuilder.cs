using System;
using System.Text;

using DORRINIA.Core.Collections;
using DORRINIA.Core.Transactions;
namespace DORRINIA.LP.LayeredArch.Data {
	/// <summary>
	/// Provides an easy way to dynamically build SQL commands with support for
	/// parameters.
	/// </summary>
	public sealed class SqlCommandBuilder : SqlTextCommand {

		/// <summary>
		/// Holds the actual SQL used to build command. Data portion of the
		/// query is usually loaded as SqlParameters which are provided via
		/// the SqlParameterCollection.
		/// </summary>
		private readonly StringBuilder m_inner;

		/// <summary>
		/// Autogenerates unique names for SqlParameter's
		/// </summary>
		/// <remarks>
		/// sql parameters share a global (for the SqlCommand) unique
		/// namespace for their names.
		/// </remarks>
		private int m_paramSeed;

		/// <summary>
		/// Initializes a new instance of an empty
		/// <see cref="SqlCommandBuilder"/>.
		/// </summary>
		public SqlCommandBuilder() {
			m_inner = new StringBuilder();
		}

		/// <summary>
		/// Initializes a new instance of a <see cref="SqlCommandBuilder"/>
		/// based off a previous SqlCommand.
		/// </summary>
		/// <param name="command">the command to copy</param>
		/// <exception cref="ArgumentNullException"><paramref name="command"/>
		/// is null</exception>
		public SqlCommandBuilder( SqlTextCommand command ) {
			if( command == null ) {
				throw new ArgumentNullException( "command" );
			}

			m_inner = new StringBuilder( command.CommandText );
			// A copied builder goes on from the seed of the original, so generated names stay
			// unique.
			var builder = command as SqlCommandBuilder;
			if( builder != null ) {
				m_paramSeed = builder.m_paramSeed;
			}
			foreach( SqlParameter parameter in command.Parameters ) {
				AddParameter( parameter );
			}
		}

		/// <summary>
		/// Initializes a new instance of an empty
		/// <see cref="SqlCommandBuilder"/> with a predefined capacity for the
		/// underlying <see cref="StringBuilder"/>.
		/// </summary>
		/// <param name="capacity">the capacity for the underlying
		/// <see cref="StringBuilder"/></param>
		public SqlCommandBuilder( Int32 capacity ) {
			m_inner = new StringBuilder( capacity );
		}

		/// <summary>
		/// Initializes a new instance of a <see cref="SqlCommandBuilder"/>, and
		/// appends the indicated SQL to the command.
		/// </summary>
		/// <param name="sql"><see cref="SqlTextCommand.CommandText">command text
		/// </see> to use for the query</param>
		/// <exception cref="ArgumentNullException"><paramref name="sql"/> is null
		/// </exception>
		public SqlCommandBuilder( string sql ) {
			if( sql == null ) {
				throw new ArgumentNullException( "sql" );
			}
			m_inner = new StringBuilder( sql.Length );
			this.Append( sql );
		}

		/// <summary>
		/// Initializes a new instance of an empty
		/// <see cref="SqlCommandBuilder"/> and binds it to the provided
		/// transaction.
		/// </summary>
		/// <param name="transaction">the transaction to bind to</param>
		[Obsolete( "use a stored procedure if you need database transactions" )]
		public SqlCommandBuilder( IStatefulTransaction transaction ) : base( transaction ) {
			m_inner = new StringBuilder();
		}

		/// <summary>
		/// Initializes a new instance of an empty
		/// <see cref="SqlCommandBuilder"/> with a predefined capacity for the
		/// underlying <see cref="StringBuilder"/> and binds it to the provided
		/// transaction.
		/// </summary>
		/// <param name="capacity">the capacity for the underlying
		/// <see cref="StringBuilder"/></param>
		/// <param name="transaction">the transaction to bind to</param>
		[Obsolete( "use a stored procedure if you need database transactions" )]
		public SqlCommandBuilder( Int32 capacity, IStatefulTransaction transaction ) : base( transaction ) {
			m_inner = new StringBuilder( capacity );
		}

		/// <summary>
		/// Initializes a new instance of a <see cref="SqlCommandBuilder"/>, 
		/// appends the indicated SQL to the command and binds it to the 
		/// provided transaction.
		/// </summary>
		/// <param name="sql"><see cref="SqlTextCommand.CommandText">command text
		/// </see> to use for the query</param>
		/// <exception cref="ArgumentNullException"><paramref name="sql"/> is null
		/// </exception>
		/// <param name="transaction">the transaction to bind to</param>
		[Obsolete( "use a stored procedure if you need database transactions" )]
		public SqlCommandBuilder( string sql, IStatefulTransaction transaction ) : base( transaction ) {
			if( sql == null ) {
				throw new ArgumentNullException( "sql" );
			}
			m_inner = new StringBuilder( sql.Length );
			this.Append( sql );
		}


		/// <summary>
		/// Appends the given SQL fragment to this command. Parameters are not
		/// expected to be present in <paramref name="sql"/>; they are to be
		/// added via <see cref="AddParameters"/>.
		/// </summary>
		/// <param name="sql">The SQL that you want to append</param>
		/// <returns>A reference to this instance after the append operation
		/// has completed; you can use this reference to chain additional
		/// operations.</returns>
		public SqlCommandBuilder Append( string sql ) {
			m_inner.Append( sql );
			return this;
		}


		/// <summary>
		/// Gives internal access to the underlying string builder.
		/// </summary>
		internal StringBuilder StringBuilder {
			get { return m_inner; }
		}


		/// <summary>
		/// Gets the command text.
		/// </summary>
		public override string CommandText {
			get { return m_inner.ToString(); }
		}


		/// <summary>
		/// Batch adds a collection of SQL parameters to this command.
		/// </summary>
		/// <remarks>
		/// If inserting a variable, use a unique named parameter to pass the
		/// variable to SQL.
		///        SqlCommandBuilder.AddParameter(
		///        sqlCommandBuilder.GenerateParameterName(),
		///        DORRINIAType.VarChar( 255 ),
		///        myUserInput )
		/// </remarks>
		/// <param name="parameters">
		/// The parameters to add to the command.</param>
		public void AddParameters( SqlParameterCollection parameters ) {
			foreach( SqlParameter parameter in parameters ) {
				this.AddParameter( parameter );
			}
		}


		/// <summary>
		/// Generates an auto-incremental unique parameter name.
		/// </summary>
		/// <returns>The generated unique parameter name.</returns>
		public string GenerateParameterName() {
			return "__Param{0}".FormatInvariant( m_paramSeed++ );
		}

	}
}
