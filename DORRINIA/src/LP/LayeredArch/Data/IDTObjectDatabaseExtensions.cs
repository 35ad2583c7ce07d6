using System;
using System.Collections.Generic;
using System.Data;

namespace DORRINIA.LP.LayeredArch.Data {
	/// <summary>
	/// The purpose of this class is to provide extension methods for IDTObjectDatabase
	/// </summary>
	public static class IDTObjectDatabaseExtensions {
		/// <summary>
		/// This method is simply obsolete 
		/// </summary>
		/// <typeparam name="TObject"></typeparam>
		/// <param name="database"></param>
		/// <param name="cmd"></param>
		/// <param name="converter"></param>
		/// <returns></returns>
		[Obsolete( "Use GetObjectReader instead.", false )]
		public static IEnumerable<TObject> GetEnumerableObjectReader<TObject>( this IDTObjectDatabase database, SqlCommandBase cmd, Converter<IDataRecord, TObject> converter ) {
			// Forwards unchanged so existing callers still compile; the false flag makes use a
			// warning, not an error.
			IEnumerable<TObject> result = database.GetObjectReader( cmd, converter );
			return ( result );
		}

		/// <summary>
		/// Legacy call don't use 
		/// </summary>
		/// <typeparam name="TObject"></typeparam>
		/// <param name="database"></param>
		/// <param name="cmd"></param>
		/// <param name="factory"></param>
		/// <returns></returns>
		[Obsolete( "Use GetObjectReader instead.", false )]
		public static IEnumerable<TObject> GetEnumerableObjectReader<TObject>( this IDTObjectDatabase database, SqlCommandBase cmd, IConverterFactory<IDataRecord, TObject> factory ) {
			IEnumerable<TObject> result = database.GetObjectReader( cmd, factory );
			return ( result );
		}


		/// <summary>
		/// Reads the results of the command as a sequence of scalar values
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="database"></param>
		/// <param name="cmd"></param>
		/// <returns></returns>
		public static IEnumerable<T> GetScalarReader<T>( this IDTObjectDatabase database, SqlCommandBase cmd ) {
			// Each record is converted by the shared ScalarBinder<T> instance; when rows are read
			// is whatever GetObjectReader returns.
			IEnumerable<T> result = database.GetObjectReader( cmd, ScalarBinder<T>.Instance );
			return ( result );
		}
	}
}
