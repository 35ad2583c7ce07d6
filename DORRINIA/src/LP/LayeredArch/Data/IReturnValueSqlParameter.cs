/*
 * Internal return-value parameter contract with the same members as IOutputSqlParameter.
 */
using System;

namespace DORRINIA.LP.LayeredArch.Data {
	internal interface IReturnValueSqlParameter {
		string Name { get; }
		void Assign( object value );
		Type ValueType { get; }
		int? DbSize { get; }
	}
}
