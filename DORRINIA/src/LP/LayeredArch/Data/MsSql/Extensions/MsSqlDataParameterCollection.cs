/*
 * Presents a SqlClient parameter collection through the IDataParameterCollection contract, so
 * callers see each parameter as an MsSqlDbDataParameter wrapper. Reads through either indexer or
 * through enumeration wrap the stored SqlParameter in a new wrapper. Writes, lookups and removals
 * unwrap a wrapper to its Inner parameter before delegating. As a result, the wrapped collection
 * receives the underlying parameters rather than wrappers. Count, synchronization and copy members
 * pass straight through.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace DORRINIA.LP.LayeredArch.Data.MsSql.Extensions {
	using System.Data.SqlClient;

	internal sealed class MsSqlDataParameterCollection :
		IDataParameterCollection
	{
		/// <summary>
		/// Every member delegates to this collection. The constructor does not check it for null,
		/// so a null argument surfaces as a NullReferenceException on first use.
		/// </summary>
		private readonly SqlParameterCollection m_inner;

		public MsSqlDataParameterCollection( SqlParameterCollection inner ) {
			m_inner = inner;
		}

		#region IDataParameterCollection Members

		object IDataParameterCollection.this[ string parameterName ] {
			get
			{
				var dataParameter = m_inner[ parameterName ];
				// A new wrapper is built on every read, so two reads of the same name return
				// distinct wrapper objects that share one underlying SqlParameter.
				IDbDataParameter dorriniaParameter = new MsSqlDbDataParameter( dataParameter );

				return dorriniaParameter;
			}
			set
			{
				// The inner SqlParameterCollection holds SqlParameter values, so a wrapper handed
				// back by a caller must be swapped for its Inner before storing. Other values pass
				// through unchanged.
				var msSqlDataParameter = value as MsSqlDbDataParameter;
				if( msSqlDataParameter != null ) {
					value = msSqlDataParameter.Inner;
				}

				( (IDataParameterCollection)m_inner )[ parameterName ] = value;
			}
		}

		bool IDataParameterCollection.Contains( string parameterName ) {
			return ( (IDataParameterCollection)m_inner ).Contains( parameterName );
		}

		int IDataParameterCollection.IndexOf( string parameterName ) {
			return ( (IDataParameterCollection)m_inner ).IndexOf( parameterName );
		}

		void IDataParameterCollection.RemoveAt( string parameterName ) {
			( (IDataParameterCollection)m_inner ).RemoveAt( parameterName );
		}

		#endregion

		#region IList Members

		object IList.this[ int index ] {
			get
			{
				// Any time a non-extension is retrieved, we need to wrap it in an extension
				var dataParameter = m_inner[ index ];
				IDbDataParameter dorriniaParameter = new MsSqlDbDataParameter( dataParameter );

				return dorriniaParameter;
			}
			set
			{
				var sqlParameter = value as MsSqlDbDataParameter;
				if( sqlParameter != null ) {
					value = sqlParameter.Inner;
				}

				( (IList)m_inner )[ index ] = value;
			}
		}

		bool IList.IsReadOnly {
			get { return ( (IList)m_inner ).IsReadOnly; }
		}

		bool IList.IsFixedSize {
			get { return ( (IList)m_inner ).IsFixedSize; }
		}

		int IList.Add( object value ) {
			var sqlParameter = value as MsSqlDbDataParameter;
			if( sqlParameter != null ) {
				value = sqlParameter.Inner;
			}

			return ( (IList)m_inner ).Add( value );
		}

		bool IList.Contains( object value ) {
			// Unwrapping lets a wrapper obtained from this collection be found, because the inner
			// lookup compares against the stored SqlParameter instances, not against wrappers.
			var sqlParameter = value as MsSqlDbDataParameter;
			if( sqlParameter != null ) {
				value = sqlParameter.Inner;
			}

			return ( (IList)m_inner ).Contains( value );
		}

		void IList.Clear() {
			((IList)m_inner).Clear();
		}

		int IList.IndexOf( object value ) {
			var sqlParameter = value as MsSqlDbDataParameter;
			if( sqlParameter != null ) {
				value = sqlParameter.Inner;
			}

			return ( (IList)m_inner ).IndexOf( value );
		}

		void IList.Insert( int index, object value ) {
			var sqlParameter = value as MsSqlDbDataParameter;
			if( sqlParameter != null ) {
				value = sqlParameter.Inner;
			}

			( (IList)m_inner ).Insert( index, value );
		}

		void IList.Remove( object value ) {
			var sqlParameter = value as MsSqlDbDataParameter;
			if( sqlParameter != null ) {
				value = sqlParameter.Inner;
			}

			( (IList)m_inner ).Remove( value );
		}

		void IList.RemoveAt( int index ) {
			((IList)m_inner).RemoveAt( index );
		}

		#endregion

		#region ICollection Members

		int ICollection.Count {
			get { return ( (ICollection)m_inner ).Count; }
		}

		object ICollection.SyncRoot {
			get { return ( (ICollection)m_inner ).SyncRoot; }
		}

		bool ICollection.IsSynchronized {
			get { return ( (ICollection)m_inner ).IsSynchronized; }
		}

		/// <summary>
		/// Unlike the indexers and the enumerator, this copies the raw SqlParameter objects into
		/// the array, not wrappers.
		/// </summary>
		void ICollection.CopyTo( Array array, int index ) {
			( (ICollection)m_inner ).CopyTo( array, index );
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator() {
			IEnumerable<IDbDataParameter> parameters = GetParameters();
			return parameters.GetEnumerator();
		}

		/// <summary>
		/// Iterates lazily: each wrapper is created only as the caller advances the enumerator.
		/// </summary>
		IEnumerable<IDbDataParameter> GetParameters() {
			foreach( SqlParameter p in m_inner ) {
				var parameter = new MsSqlDbDataParameter( p );
				yield return parameter;
			}
		}

		#endregion
	}
}
