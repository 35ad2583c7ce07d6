/*
 * Describes a stored procedure by name and optional schema, along with the parameters it takes.
 * Besides the input parameters from the base class, it adds output, return value and table valued
 * parameters. Each of these methods builds the parameter, appends it to the shared Parameters
 * collection in call order and returns it to the caller.
 */
using System;
using System.Collections.Generic;
using DORRINIA.Core.Transactions;

namespace DORRINIA.LP.LayeredArch.Data
{
	public sealed class SqlProcedure : SqlCommandBase
	{
		private readonly string m_name;
		private readonly string m_schema;

		public SqlProcedure(string name)
		{
			// Schema is null whenever only a name is given.
			m_schema = null;
			m_name = name;
		}

		public SqlProcedure(string schema, string name)
		{
			m_schema = schema;
			m_name = name;
		}

		[Obsolete( "use a stored procedure if you need database transactions" )]
		public SqlProcedure(
			string name,
			IStatefulTransaction transaction )
			: base( transaction )
		{
			m_schema = null;
			m_name = name;
		}

		public string Name
		{
			get { return m_name; }
		}

		public string Schema
		{
			get { return m_schema; }
		}

		public OutputSqlParameter<T> AddOutputParameter<T>( string name )
		{
			var p = new OutputSqlParameter<T>( name );
			m_parameters.Add( p );
			return p;
		}

		/// <summary>
		/// This overload also passes a size for the database type to the parameter.
		/// </summary>
		public OutputSqlParameter<T> AddOutputParameter<T>( string name, int dbTypeSize )
		{
			var p = new OutputSqlParameter<T>( name, dbTypeSize );
			m_parameters.Add( p );
			return p;
		}

		/// <summary>
		/// Each call adds a new parameter object, so calling it twice adds two.
		/// </summary>
		public ReturnValueSqlParameter<T> AddReturnValueParameter<T>( string name )
		{
			var p = new ReturnValueSqlParameter<T>( name );
			m_parameters.Add( p );
			return p;
		}

		public ReturnValueSqlParameter<T> AddReturnValueParameter<T>( string name, int dbTypeSize )
		{
			var p = new ReturnValueSqlParameter<T>( name, dbTypeSize );
			m_parameters.Add( p );
			return p;
		}

		public TableValuedSqlParameter<T> AddTableParameter<T>(
			string name,
			IEnumerable<T> items )
		{
			// The name is checked before anything is built, so a null name leaves the collection
			// unchanged.
			if (name == null)
				throw new ArgumentNullException("name");

			var p = new TableValuedSqlParameter<T>(name, items);
			m_parameters.Add(p);
			return p;
		}
	}
}
