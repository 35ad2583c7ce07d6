using System;
using DORRINIA.Core.Transactions;

namespace DORRINIA.LP.LayeredArch.Data
{
	/// <summary>
	/// Base for database commands: holds the parameter list and an optional transaction that is
	/// null when the parameterless constructor is used.
	/// </summary>
	public abstract class SqlCommandBase
	{
		private readonly IStatefulTransaction m_transaction;

		protected internal SqlParameterCollection m_parameters
			= new SqlParameterCollection();

		internal SqlCommandBase()
		{
		}

		internal SqlCommandBase( IStatefulTransaction transaction )
		{
			m_transaction = transaction;
		}

		public SqlParameterCollection Parameters
		{
			get { return m_parameters; }
			protected internal set { m_parameters = value; }
		}

		public IStatefulTransaction Transaction
		{
			get { return m_transaction; }
		}

		// Note: Derived classes can choose to hide this member function with
		// a version that returns a type derived from SqlParameter.
		internal void AddParameter( SqlParameter parameter )
		{
			m_parameters.Add( parameter );
		}

		/// <summary>
		/// Constructs SqlParameter, adds it to Parameters, and returns it.
		/// </summary>
		public ValuedSqlParameter<T> AddParameter<T>(
			string name, T value )
		{
			// Null names are rejected; duplicate names are not checked here.
			if( name == null )
				throw new ArgumentNullException( "name" );

			var p = new ValuedSqlParameter<T>( name, value );
			m_parameters.Add( p );
			return p;
		}
	}
}
