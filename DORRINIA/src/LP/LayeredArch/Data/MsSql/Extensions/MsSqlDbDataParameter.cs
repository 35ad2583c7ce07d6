/*
 * Wraps a SqlParameter behind IDbDataParameter, forwarding every explicit interface member to the
 * inner parameter. The only exception is the Value setter: for a DataTable it first turns the
 * parameter into a structured table-valued parameter. The schema and type name come from a
 * TableValuedParameterTypeAttribute on the Type stored in the table's "ValueType" extended
 * property.
 */
using System;
using System.Data;
using System.Reflection;
using DORRINIA.LP.Logging;

namespace DORRINIA.LP.LayeredArch.Data.MsSql.Extensions {
	using System.Data.SqlClient;

	/// <summary>
	/// This class wraps a sql server parameter and sets up table valued parameters
	/// </summary>
	internal sealed class MsSqlDbDataParameter : IDbDataParameter {
		private static readonly ILogger m_log = LogManager.GetLogger( MethodBase.GetCurrentMethod().DeclaringType );
		private readonly SqlParameter m_inner;

		/// <summary>
		/// Entry point of object
		/// </summary>
		internal MsSqlDbDataParameter( SqlParameter inner ) {
			m_inner = inner;
		}

		/// <summary>
		/// Get the wrapped sql parameter
		/// </summary>
		internal SqlParameter Inner {
			get {
				return m_inner;
			}
		}

		#region IDbDataParameter Members

		byte IDbDataParameter.Precision {
			get {
				return ( (IDbDataParameter)m_inner ).Precision;
			}
			set {
				( (IDbDataParameter)m_inner ).Precision = value;
			}
		}

		byte IDbDataParameter.Scale {
			get {
				return ( (IDbDataParameter)m_inner ).Scale;
			}
			set {
				( (IDbDataParameter)m_inner ).Scale = value;
			}
		}

		int IDbDataParameter.Size {
			get {
				return ( (IDbDataParameter)m_inner ).Size;
			}
			set {
				( (IDbDataParameter)m_inner ).Size = value;
			}
		}

		#endregion

		#region IDataParameter Members

		DbType IDataParameter.DbType {
			get {
				return ( (IDataParameter)m_inner ).DbType;
			}
			set {
				( (IDataParameter)m_inner ).DbType = value;
			}
		}

		ParameterDirection IDataParameter.Direction {
			get {
				return ( (IDataParameter)m_inner ).Direction;
			}
			set {
				( (IDataParameter)m_inner ).Direction = value;
			}
		}

		/// <summary>
		/// Only a getter is given, because IDataParameter declares IsNullable as read-only.
		/// </summary>
		bool IDataParameter.IsNullable {
			get {
				return ( (IDataParameter)m_inner ).IsNullable;
			}
		}

		string IDataParameter.ParameterName {
			get {
				return ( (IDataParameter)m_inner ).ParameterName;
			}
			set {
				( (IDataParameter)m_inner ).ParameterName = value;
			}
		}

		string IDataParameter.SourceColumn {
			get {
				return ( (IDataParameter)m_inner ).SourceColumn;
			}
			set {
				( (IDataParameter)m_inner ).SourceColumn = value;
			}
		}

		DataRowVersion IDataParameter.SourceVersion {
			get {
				return ( (IDataParameter)m_inner ).SourceVersion;
			}
			set {
				( (IDataParameter)m_inner ).SourceVersion = value;
			}
		}

		object IDataParameter.Value {
			get {
				return ( (IDataParameter)m_inner ).Value;
			}
			set {
				// The table setup runs before the value is stored, so if the setup throws, the
				// inner parameter keeps its previous value.
				DataTable dt = value as DataTable;
				if( dt != null ) {
					SetupDataTableParameters( dt );
				}

				( (IDataParameter)m_inner ).Value = value;
			}
		}

		#endregion

		/// <summary>
		/// Set up the parameter as a structured table valued parameter
		/// </summary>
		/// <param name="dt"></param>
		private void SetupDataTableParameters( DataTable dt ) {
			// A missing entry and an entry that is not a Type both end in the same exception.
			object valueTypeObj = dt.ExtendedProperties[ "ValueType" ];
			if( valueTypeObj == null ) {
				throw new InvalidOperationException( "The value type was not specified on the data table." );
			}
			Type valueType = valueTypeObj as Type;
			if( valueType == null ) {
				throw new InvalidOperationException( "The value type was not specified on the data table." );
			}

			// Only attributes declared directly on the value type count (inherit false); if there
			// are several, the first is used.
			var tdpAttributes = (TableValuedParameterTypeAttribute[])valueType.GetCustomAttributes( typeof( TableValuedParameterTypeAttribute ), false );
			if( tdpAttributes.Length == 0 ) {
				// This case is logged before throwing, unlike the two checks above.
				string msg = "The type \"{0}\" does not specify the sql table value parameter type.".FormatInvariant( valueType.FullName );
				m_log.Error( msg );
				throw new DataBindingException( msg );
			}

			var tdpAttribute = tdpAttributes[ 0 ];
			m_inner.SqlDbType = SqlDbType.Structured;
			// For example, Schema "dbo" and TypeName "IdList" give the type name "[dbo].[IdList]".
			m_inner.TypeName = "[{0}].[{1}]".FormatInvariant( tdpAttribute.Schema, tdpAttribute.TypeName );
		}
	}
}
