/*
 * Holds SQL command text. SqlTextCommand lets a derived class supply the text and checks it on
 * each GetCommandText call, which rejects any text containing a single quote unless validation was
 * disabled for that instance. SqlCommand supplies a fixed string given at construction.
 */
using System;
using System.Collections.Generic;
using DORRINIA.Core.Transactions;

namespace DORRINIA.LP.LayeredArch.Data
{
	public abstract class SqlTextCommand : SqlCommandBase
	{
		/// <summary>
		/// Internal constructors allow only this assembly to derive from this class.
		/// </summary>
		internal SqlTextCommand()
			: base()
		{ }

		internal SqlTextCommand( IStatefulTransaction transaction )
			: base( transaction )
		{ }

		public abstract string CommandText { get; }

		/// <summary>
		/// This flag is per instance and false at first. Only DisableSqlValidation sets it, and
		/// nothing here clears it.
		/// </summary>
		private bool m_disableSqlValidation = false;
		internal string GetCommandText()
		{
			// The property is read once, so the string that is validated is exactly the string
			// returned.
			string commandText = CommandText;
			ValidateSqlText( commandText );
			return commandText;
		}

		private void ValidateSqlText( string value )
		{
			// For example, "SELECT 1" passes, but "WHERE x = 'a'" throws ArgumentException unless
			// the flag is set.
			var isValid = ( value.IndexOf( '\'' ) < 0 );
			if ( !isValid )
			{
				if ( m_disableSqlValidation )
					return;
				else
					throw new ArgumentException( "Illegal character(s) found in the command text." );
			}
		}

		public static void DisableSqlValidation( SqlTextCommand command )
		{
			command.m_disableSqlValidation = true;
		}

		[Obsolete("Table valued parameters in adhoc SQL is no longer supported.")]
		public TableValuedSqlParameter<T> AddTableParameter<T>(
			string name,
			IEnumerable<T> items)
		{
			if (name == null)
				throw new ArgumentNullException("name");

			var p = new TableValuedSqlParameter<T>(name, items);
			// The parameter goes into the collection inherited from SqlCommandBase.
			m_parameters.Add(p);
			return p;
		}
	}

	public sealed class SqlCommand : SqlTextCommand
	{
		private readonly string m_commandText;

		/// <summary>
		/// A null commandText is rejected here, so GetCommandText always receives a string from
		/// this class.
		/// </summary>
		public SqlCommand( string commandText )
			: base()
		{
			if ( commandText == null )
				throw new ArgumentNullException( "commandText" );
			m_commandText = commandText;
		}

		[Obsolete( "use a stored procedure if you need database transactions" )]
		public SqlCommand(
			string commandText,
			IStatefulTransaction transaction )
			: base( transaction )
		{
			if( commandText == null )
				throw new ArgumentNullException( "commandText" );
			m_commandText = commandText;
		}

		public override string CommandText { get { return m_commandText; } }
	}
}
