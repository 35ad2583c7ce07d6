/*
 * Declares basic command execution: readers, typed scalar reads with an optional fallback value,
 * and non-query calls that return an int.
 */
using System.Data;

namespace DORRINIA.LP.LayeredArch.Data {
	public interface IDatabase {
		IDataReader ExecuteReader( SqlCommandBase command, CommandBehavior commandBehavior );
		IDataReader ExecuteReader( SqlCommandBase command );
		T ExecuteScalar<T>( SqlCommandBase command );
		T ExecuteScalar<T>( SqlCommandBase command, T defaultValue );
		int ExecuteNonQuery( SqlCommandBase command );
	}
}
