/*
 * Internal input-parameter contract exposing a name, a value and a value type.
 */
using System;
using System.Data.SqlClient;

namespace DORRINIA.LP.LayeredArch.Data {
	internal interface IValuedSqlParameter {
		string Name { get; }
		object Value { get; }
		Type ValueType { get; }
	}
}
