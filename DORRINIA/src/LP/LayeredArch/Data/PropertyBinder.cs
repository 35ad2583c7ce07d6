using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using DORRINIA.LP.LayeredArch.Data.Helpers;

namespace DORRINIA.LP.LayeredArch.Data {
	/// <summary>
	/// Provides the ability to map properties to fields in a result set.
	/// TObject *must* have a parameterless constructor.
	/// </summary>
	public sealed class PropertyBinder<TObject>
		where TObject : class, new() {
		public class MatchedFieldsFactory : IConverterFactory<IDataRecord, TObject> {
			/// <summary>
			/// Columns with no matching property are skipped. Create still throws
			/// DataBindingException if any writable property of TObject has no column.
			/// </summary>
			private readonly IDatabaseFieldMapper m_dbFieldMapper =
				null;

			internal MatchedFieldsFactory() {
			}

			public MatchedFieldsFactory( IDatabaseFieldMapper dbFieldMapper ) {
				m_dbFieldMapper = dbFieldMapper;
			}

			#region IFactory<TObject> Members

			/// <summary>
			/// The bindings are built once from initDataRecord and applied by index. Every row must
			/// have the same columns in the same order, and a row with more fields would index past
			/// the array.
			/// </summary>
			public Converter<IDataRecord, TObject> Create( IDataRecord initDataRecord ) {
				var localMappings = GetPropertyBindings( initDataRecord, m_dbFieldMapper );

				return dataRecord => {
					var dto = new TObject();
					int fieldCount = dataRecord.FieldCount;
					for( int i = 0; i < fieldCount; i++ ) {
						var map = localMappings[i];
						if( map == null ) {
							continue;
						}
						var property = map.PropertyInfo;
						var converter = map.Converter;
						// Read the value from our DTO and translate it into the object
						// we are to put in our new AB.
						var dtoValue = dataRecord.GetValue( i );
						var abValue = converter( dtoValue );
						// Set our appropriately typed value to the field on our AB.
						try {
							property.SetValue( dto, abValue, null );
						} catch( System.Exception ex ) {
							string msg =
								"The field \"" +
								dataRecord.GetName( i ) +
								"\" could not be bound to the object of type \"" +
								typeof( TObject ).FullName +
								"\".";
							throw new DataBindingException( msg, ex );
						}
					}
					return dto;
				};
			}

			#endregion
		}

		public class AllFieldsFactory : IConverterFactory<IDataRecord, TObject> {
			private readonly IDatabaseFieldMapper m_dbFieldMapper =
				null;

			internal AllFieldsFactory() {
			}

			public AllFieldsFactory( IDatabaseFieldMapper dbFieldMapper ) {
				m_dbFieldMapper = dbFieldMapper;
			}

			#region IFactory<TObject> Members

			/// <summary>
			/// Every column must bind to a property, except columns whose names start with "__" and
			/// columns that the mapper drops.
			/// </summary>
			public Converter<IDataRecord, TObject> Create( IDataRecord initDataRecord ) {
				var localMappings = GetPropertyBindings( initDataRecord, m_dbFieldMapper );

				return dataRecord => {
					var dto = new TObject();
					int fieldCount = dataRecord.FieldCount;
					for( int i = 0; i < fieldCount; i++ ) {
						var map = localMappings[i];
						if( map != null ) {
							var property = map.PropertyInfo;
							var converter = map.Converter;
							// Read the value from our DTO and translate it into the object
							// we are to put in our new AB.
							var dtoValue = dataRecord.GetValue( i );
							var abValue = converter( dtoValue );
							// Set our appropriately typed value to the field on our AB.
							try {
								property.SetValue( dto, abValue, null );
							} catch( System.Exception ex ) {
								string msg =
									"The field \"" +
									dataRecord.GetName( i ) +
									"\" could not be bound to the object of type \"" +
									typeof( TObject ).FullName +
									"\".";
								throw new DataBindingException( msg, ex );
							}
						} else {
							// We allow some implicit mappings that the DAL doesn't know
							// about so long as they are prefixed by two underscores.
							string fieldName = dataRecord.GetName( i );
							// A column named "__RowNum" is skipped, and so is a column that the
							// mapper drops, but "RowNum" with no matching property throws. The
							// check runs per row, so an empty result set never reports it.
							if( !fieldName.StartsWith( "__" ) && ( m_dbFieldMapper == null || m_dbFieldMapper.MapField( fieldName ) != null ) ) {
								string msg =
									"The field \"" +
									fieldName +
									"\" could not be bound to the object of type \"" +
									typeof( TObject ).FullName +
									"\".";
								throw new DataBindingException( msg );
							}
						}
					}
					return dto;
				};
			}

			#endregion
		}

		/// <summary>
		/// A helper class for reducing memory usage when binding properties.
		/// </summary>
		private class PropertyMappingInfo {
			internal readonly PropertyInfo PropertyInfo;
			internal readonly Func<object, object> Converter;

			#region Constructors

			internal PropertyMappingInfo(
				PropertyInfo propertyInfo,
				Func<object, object> converter ) {
				PropertyInfo = propertyInfo;
				Converter = converter;
			}

			#endregion
		}

		private static Dictionary<string, PropertyInfo> m_mappings;
		private static IConverterFactory<IDataRecord, TObject> _allFields;
		private static IConverterFactory<IDataRecord, TObject> _matchedFields;

		static PropertyBinder() {
			// Names match case-insensitively, so a column "USER_ID" binds to a property "User_Id".
			// Two properties whose names differ only by case make Add throw, which fails type
			// initialization.
			m_mappings =
				new Dictionary<string, PropertyInfo>( System.StringComparer.OrdinalIgnoreCase );
			_allFields = new AllFieldsFactory();
			_matchedFields = new MatchedFieldsFactory();
			// Here we get a cache of all the properties on the DTO before iterating
			// over all of them.
			var dtoProperties = typeof( TObject ).GetProperties();
			foreach( var property in dtoProperties ) {
				// Read-only properties and indexers are left out, so they are neither bound nor
				// required.
				if( property.CanWrite && property.GetIndexParameters().Length == 0 ) {
					m_mappings.Add( property.Name, property );
				}
			}
		}

		private PropertyBinder() {
		}

		private static PropertyMappingInfo[] GetPropertyBindings(
			IDataRecord initDataRecord,
			IDatabaseFieldMapper dbFieldMapper
		) {
			var fieldCount = initDataRecord.FieldCount;
			// Each slot matches a column ordinal. Columns with no property stay null.
			var propertyMappings = new PropertyMappingInfo[fieldCount];
			for( int i = 0; i < fieldCount; i++ ) {
				var sourceType = initDataRecord.GetFieldType( i );
				string sourceName = initDataRecord.GetName( i );
				string propertyName;
				// The mapper turns a column name into a property name. Without a mapper, the
				// column name is used as is.
				if( dbFieldMapper != null ) {
					propertyName = dbFieldMapper.MapField( sourceName );
				} else {
					propertyName = sourceName;
				}
				PropertyInfo property;
				// A null from the mapper drops the column, so it binds to no property.
				if( propertyName != null && m_mappings.TryGetValue( propertyName, out property ) ) {
					// One converter is built per column, from the column's reported field type to
					// the property type, and reused for every row.
					var converter = new DynamicDataConverter( sourceType, property.PropertyType );
					propertyMappings[i] =
						new PropertyMappingInfo( property, converter.Convert );
				}
			}
			// If two columns map to the same property, both are bound and the later column's value
			// wins, since values are set in column order.
			ValidatePropertyMappings( propertyMappings );
			return propertyMappings;
		}

		private static void ValidatePropertyMappings(
			PropertyMappingInfo[] mappings ) {
			// Check that we have met all our requirements
			foreach( var property in m_mappings.Values ) {
				// Reference equality works because both sides come from m_mappings. The cost is
				// properties times columns.
				bool result =
					mappings.Exists( map => {
						if( map == null ) {
							return false;
						}
						return object.ReferenceEquals( map.PropertyInfo, property );
					} );
				if( !result ) {
					string msg =
						"The property \"" +
						property.Name +
						"\" was not bound from the result set.";
					throw new DataBindingException( msg );
				}
			}
		}

		/// <summary>
		/// This factory will bind all the fields on the DTO.
		/// 
		/// An exception will be thrown if any of the fields from the result set
		/// are invalid.
		/// </summary>
		public static IConverterFactory<IDataRecord, TObject> AllFields {
			get {
				// Use the cached version
				return _allFields;
			}
		}

		/// <summary>
		/// This factory will bind only the fields on the DTO that match the fields
		/// in the result set. Values that don't match will silently be ignored.
		/// </summary>
		public static IConverterFactory<IDataRecord, TObject> MatchedFields {
			get {
				// Use the cached version
				return _matchedFields;
			}
		}
	}
}
