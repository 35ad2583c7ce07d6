/*
 * Internal output-parameter contract with a name, a value type, an optional database size, and
 * Assign for taking a value.
 */
using System;

namespace DORRINIA.LP.LayeredArch.Data {
	internal interface IOutputSqlParameter {
		string Name { get; }
		void Assign( object value );
		Type ValueType { get; }
		int? DbSize { get; }
	}
}
