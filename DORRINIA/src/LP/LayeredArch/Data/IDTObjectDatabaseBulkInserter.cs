/*
 * Declares bulk insertion of items into a schema-qualified table, with an optional batch size.
 */
using System.Collections.Generic;

namespace DORRINIA.LP.LayeredArch.Data {
	public interface IDTObjectDatabaseBulkInserter {
		void Insert<T>( string schema, string tableName, IEnumerable<T> items );
		void Insert<T>( string schema, string tableName, IEnumerable<T> items, int batchSize );
	}
}
