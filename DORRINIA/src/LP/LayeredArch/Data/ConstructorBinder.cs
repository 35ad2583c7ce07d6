using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace DORRINIA.LP.LayeredArch.Data {
	/// <summary>
	/// Utility class used by the data mappers to determines which constructor of an object
	/// to use when binding the data.
	/// </summary>
	/// <typeparam name="TObject">Type of the object being constructed.</typeparam>
	public sealed class ConstructorBinder<TObject> where TObject: class {

		/// <summary>
		/// Array of constructors for the object type. This array is not sorted.
		/// </summary>
		static readonly ConstructorRecord[] m_constructors;

		/// <summary>
		/// For all access for TObject
		/// </summary>
		private static IConverterFactory<IDataRecord, TObject> _allFields
			= new AllFieldsFactory();

		/// <summary>
		/// For all access for TObject
		/// </summary>
		private static IConverterFactory<IDataRecord, TObject> _matchedFields
			= new MatchedFieldsFactory();

		/// <summary>
		/// Runs once per closed TObject type, so the constructor list is built by reflection a
		/// single time and shared by every factory for that type.
		/// </summary>
		static ConstructorBinder() {
			var constructors = typeof( TObject ).GetConstructors();
			var constructorRecords = new ConstructorRecord[ constructors.Length ];

			for( int i = 0; i < constructors.Length; i++ ) {
				var constructor = constructors[ i ];
				ParameterInfo[] parameters = constructor.GetParameters();
				var constructorRecord = new ConstructorRecord(
					constructor,
					parameters
				);
				constructorRecords[ i ] = constructorRecord;
			}

			// Sorts by descending parameter count (see ConstructorRecord.CompareTo), so the search
			// tries the constructor that can take the most fields first. Array.Sort is not stable,
			// so the order among constructors with equal counts is not fixed.
			Array.Sort( constructorRecords );

			m_constructors = constructorRecords.ToArray();
		}

		/// <summary>
		/// Private constructor to prevent instantiation of util class.
		/// </summary>
		private ConstructorBinder() { }

		/// <summary>
		/// Maps the initial data record to a specific constructor on the object <typeparamref name="TObject" />.
		/// </summary>
		/// <param name="initDataRecord">Data record used to create the mappings.</param>
		/// <param name="dbFieldMapper">Mapper used to map column names from the database to constructor parameters</param>
		/// <param name="requireAllFields">Indicates if all database fields must map to properties 
		/// in order to map the constructor.</param>
		/// <param name="constructorInfo">The constructor that should be used.</param>
		/// <param name="parameterCount">The number of parameters in the selected constructor.</param>
		/// <param name="fieldMappings">The field mappings that should be utilized when binding a data record.</param>
		private static void MapConstructor(IDataRecord initDataRecord, IDatabaseFieldMapper dbFieldMapper, bool requireAllFields, out ConstructorInfo constructorInfo, out int parameterCount, out FieldMappingInfo[] fieldMappings ) {
			//first try to get exact binding for all fieldnames
			int fieldCount = initDataRecord.FieldCount;
			string msg = string.Empty;
			// Constructors are tried greedily in sorted order. The first one whose mappings cover
			// every parameter exactly once wins, even if a later one would also fit.
			for(int i = 0; i < m_constructors.Length; i++) {
				ConstructorRecord constructor = m_constructors[i];

				//quick fail if there are more parameters in a constructore than there are fields
				if(constructor.Parameters.Length > fieldCount) {
					// This message is kept only when no later constructor overwrites it. The
					// exception below reports the reason the last constructor tried was rejected,
					// not the first.
					msg = " Number of fields ("
						+ fieldCount.ToStringInvariant()
						+ ") does not match number of constructor parameters ("
						+ constructor.Parameters.Length.ToStringInvariant()
						+ ").";
					continue;
				}

				//if there is a 1:1 mapping with an available constructor we can go ahead and
				//return it
				FieldMappingInfo[] mappings = TryMapConstructorFields( initDataRecord, dbFieldMapper, fieldCount, constructor, requireAllFields, out msg );
				if(mappings != null) {
					// A non-null mapping only says the fields could be placed. A constructor still
					// fails if a parameter got no field or two fields (for example two columns
					// that map to the same name case-insensitively).
					bool isValid = ValidateConstructorParameterMappings( constructor.Parameters, mappings );

					if(!isValid) {
						//this constructor was not valid. 
						//continue because another constructor might be
						continue;
					}
					constructorInfo = constructor.ConstructorInfo;
					parameterCount = constructor.Parameters.Length;
					fieldMappings = mappings;
					return;
				}
			}


			// Reached when every constructor was skipped or rejected, including a type with no
			// public constructors, where the loop never runs.
			string exMsg = "A constructor from the type \""
				+ typeof( TObject ).FullName
				+ "\" could not be bound for the data record."
				+ msg;
			throw new DataBindingException( exMsg );
		}

		/// <summary>
		/// Attempt to map constructor fields.
		/// </summary>
		/// <param name="initDataRecord">Data record used to create the mappings.</param>
		/// <param name="dbFieldMapper">Mapper used to map column names from the database to constructor parameters</param>
		/// <param name="fieldCount">The number of fields on the data record.</param>
		/// <param name="constructor">The constructor to retrieve mappings for.</param>
		/// <param name="requireAllFields">Indicates if all database fields must map to properties 
		/// in order to map the constructor.</param>
		/// <param name="msg">If unsuccessful, an error message describing the failure to find a constructor.</param>
		/// <returns></returns>
		private static FieldMappingInfo[] TryMapConstructorFields( IDataRecord initDataRecord, IDatabaseFieldMapper dbFieldMapper, int fieldCount, ConstructorRecord constructor, bool requireAllFields, out string msg ) {
			// Indexed by column ordinal, with one slot per field. A slot stays null when the
			// column maps to no parameter, and the binding delegates skip or reject the column
			// based on that null.
			FieldMappingInfo[] mappings = new FieldMappingInfo[ fieldCount ];
			for(int ordinal = 0; ordinal < fieldCount; ordinal++) {

				Type sqlType = initDataRecord.GetFieldType( ordinal );
				string sqlName = initDataRecord.GetName( ordinal );
				string parameterName;
				ParameterInfo parameterInfo;

				if(dbFieldMapper != null) {
					parameterName = dbFieldMapper.MapField( sqlName );
					// A null from the field mapper means the column is left out on purpose. It
					// never counts as an unmatched field, even when all fields are required.
					if(parameterName == null) {
						continue;
					}
				} else {
					parameterName = sqlName;
				}

				// Parameter lookup ignores case (see ConstructorRecord), so a column "UserId"
				// binds to a parameter named "userId".
				bool parameterFound = constructor.TryGetParameter( parameterName, out parameterInfo );

				if(parameterFound) {
					Type parameterType = parameterInfo.ParameterType;
					var dataConverter = new Helpers.DynamicDataConverter( sqlType, parameterType );

					Func<object, object> converter;
					// Nullable parameter types take a converted null as-is. Any other type throws
					// when a null arrives, so a DBNull value for an int parameter fails on the row
					// where it appears, not at mapping time.
					if (parameterType.IsNullable()) {
						converter = dataConverter.Convert;
					}
					else {
						converter = delegate(object value) {
							value = dataConverter.Convert(value);
							if(value == null) {
								string exMsg = "The parameter \"{0}\" cannot be bound with a value of NULL for type \"{1}\"."
									.FormatInvariant( parameterName, typeof( TObject ).FullName );
								throw new DataBindingException( exMsg );
							}
							return value;
						};
					}
					
					mappings[ ordinal ] = new FieldMappingInfo( parameterInfo, converter);
				} else {
					// A "__ROW" column (any casing under the current culture) is tolerated even
					// when all fields are required. The per-row check in AllFieldsFactory instead
					// skips any name starting with "__".
					if (requireAllFields && !sqlName.Equals( "__ROW", StringComparison.CurrentCultureIgnoreCase )) {
						msg = " No corresponding property could be found for field \""
							+ sqlName
							+ "\".";
						return null;
					}
				}
			}
			msg = string.Empty;
			return mappings;
		}

		/// <summary>
		/// Validate that all constructor parameters are mapped.
		/// </summary>
		/// <param name="constructorParameters">The parameters in the selected constructor.</param>
		/// <param name="mappings">Mappings that exist for the datarecord being bound.</param>
		/// <returns></returns>
		private static bool ValidateConstructorParameterMappings( ParameterInfo[] constructorParameters, FieldMappingInfo[] mappings ) {
			// One flag per constructor parameter, indexed by ParameterInfo.Position, used to
			// detect both unmapped and doubly mapped parameters.
			bool[] mapped = new bool[ constructorParameters.Length ];
			for(int i = 0; i < mappings.Length; i++) {
				var mapping = mappings[ i ];
				if(mapping != null) {
					var parameterInfo = mappings[ i ].ParameterInfo;
					if(parameterInfo != null) {
						int position = parameterInfo.Position;
						// Finding a second column for the same position rejects the whole
						// constructor, because the later column would otherwise silently overwrite
						// the earlier value.
						if(!mapped[ position ]) {
							mapped[ position ] = true;
						} else {
							//more than one field maped to the constructor
							return false;
						}
					}
				}
			}

			// Every parameter must be filled. A constructor with optional-looking parameters still
			// needs a column for each one.
			for(int i = 0; i < mapped.Length; i++) {
				if(!mapped[ i ]) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Returns a converter factory that contains a converter that uses all the fields
		/// in the datarecord to bind.
		/// </summary>
		public static IConverterFactory<IDataRecord, TObject> AllFields {
			get {
				return _allFields;
			}
		}

		/// <summary>
		/// Returns a converter factory that contains a converter that uses a subset of the fields
		/// in the datarecord to bind.
		/// </summary>
		public static IConverterFactory<IDataRecord, TObject> MatchedFields {
			get {
				return _matchedFields;
			}
		}

		/// <summary>
		/// Represents the parameter, convertion necessary to map the property.
		/// </summary>
		private sealed class FieldMappingInfo {
			internal readonly ParameterInfo ParameterInfo;
			internal readonly Func<object, object> Converter;

			internal FieldMappingInfo( ParameterInfo parameterInfo, Func<object, object> converter ) {
				ParameterInfo = parameterInfo;
				Converter = converter;
			}
		}

		/// <summary>
		/// Represents a converter factory that looks for constructor parameters
		/// that map to the datarecord fields.
		/// </summary>
		public class MatchedFieldsFactory : IConverterFactory<IDataRecord, TObject> {

			/// <summary>
			/// Database field mapper.
			/// </summary>
			private readonly IDatabaseFieldMapper m_dbFieldMapper = null;

			/// <summary>
			/// Constructor used to create default instance.
			/// </summary>
			internal MatchedFieldsFactory() {
			}

			/// <summary>
			/// Creates a <see cref="MatchedFieldsFactory"/> instance.
			/// </summary>
			/// <param name="dbFieldMapper">Database field mapper.</param>
			public MatchedFieldsFactory( IDatabaseFieldMapper dbFieldMapper ) {
				m_dbFieldMapper = dbFieldMapper;
			}

			#region IConverterFactory<IDataRecord,TObject> Members

			/// <summary>
			/// Generate a converter from the initDataRecord
			/// </summary>
			/// <param name="initDataRecord"></param>
			/// <returns></returns>
			public Converter<IDataRecord, TObject> Create( IDataRecord initDataRecord ) {

				ConstructorInfo constructorInfo;
				int parameterCount;
				FieldMappingInfo[] fieldMappings;

				// Passing false lets extra columns go unmatched. The chosen constructor is fixed
				// from this first record, and every later record is read with the same ordinals.
				MapConstructor( initDataRecord, m_dbFieldMapper, false, out constructorInfo, out parameterCount, out fieldMappings );

				return delegate( IDataRecord dataRecord ) {

					int fieldCount = dataRecord.FieldCount;
					// Sized to the constructor, not the record. Slots are filled by parameter
					// position, which may differ from column order.
					object[] constructorParameters = new object[ parameterCount ];

					// Assumes each later record has the same column layout as initDataRecord. A
					// record with more fields than fieldMappings would index past its end.
					for(int k = 0; k < fieldCount; k++) {
						FieldMappingInfo fieldMapping = fieldMappings[ k ];
						if(fieldMapping != null) {
							ParameterInfo parameterInfo = fieldMapping.ParameterInfo;
							var converter = fieldMapping.Converter;
							object value = dataRecord.GetValue( k );
							value = converter( value );
							constructorParameters[ parameterInfo.Position ] = value;
						}
					}
					// Exceptions thrown by the target constructor itself are wrapped so that
					// callers see a DataBindingException with the original as the inner exception.
					try {
						var target = (TObject)constructorInfo.Invoke( constructorParameters );
						return target;
					} catch( Exception ex ) {
						string exMsg = "The data record could not be bound to the object of type \""
							+ typeof( TObject ).FullName
							+ "\".";
						throw new DataBindingException( exMsg, ex );
					}
				};
			}

			#endregion
		}

		/// <summary>
		/// Represents a constructor factory that looks for constructor parameters
		/// for all the fields on the datarecord. 
		/// </summary>
		public class AllFieldsFactory : IConverterFactory<IDataRecord, TObject> {

			/// <summary>
			/// Database field mapper.
			/// </summary>
			private readonly IDatabaseFieldMapper m_dbFieldMapper = null;

			/// <summary>
			/// Constructor used to create default instance.
			/// </summary>
			internal AllFieldsFactory() {
			}

			/// <summary>
			/// Creates a <see cref="AllFieldsFactory"/> instance.
			/// </summary>
			/// <param name="dbFieldMapper">Database field mapper.</param>
			public AllFieldsFactory( IDatabaseFieldMapper dbFieldMapper ) {
				m_dbFieldMapper = dbFieldMapper;
			}

			#region IConverterFactory<IDataRecord,TObject> Members

			/// <summary>
			/// Generate a converter from the initDataRecord
			/// </summary>
			/// <param name="initDataRecord"></param>
			/// <returns></returns>
			public Converter< IDataRecord, TObject> Create( IDataRecord initDataRecord ) {

				ConstructorInfo constructorInfo;
				int parameterCount;
				FieldMappingInfo[] fieldMappings;

				// Passing true means every column must match a parameter, except for a column that
				// the mapper drops by returning null, and except for "__ROW".
				MapConstructor( initDataRecord, m_dbFieldMapper, true, out constructorInfo, out parameterCount, out fieldMappings );

				return delegate( IDataRecord dataRecord ) {

					int fieldCount = dataRecord.FieldCount;
					object[] constructorParameters = new object[ parameterCount ];

					for(int k = 0; k < fieldCount; k++) {
						FieldMappingInfo fieldMapping = fieldMappings[ k ];
						if(fieldMapping != null) {
							ParameterInfo parameterInfo = fieldMapping.ParameterInfo;
							var converter = fieldMapping.Converter;
							object value = dataRecord.GetValue( k );
							value = converter( value );
							constructorParameters[ parameterInfo.Position ] = value;
						} else {

							string name = dataRecord.GetName( k );

							// Columns whose names start with "__" (ordinal, culture-sensitive
							// StartsWith) are treated as helper columns and skipped instead of
							// causing a failure, and so are the columns that the mapper drops.
							if (name.StartsWith("__") || (m_dbFieldMapper != null && m_dbFieldMapper.MapField( name ) == null)) {
								continue;
							}

							string exMsg = "The field \"{0}\" could not be bound to the constructor for type \"{1}\"."
								.FormatInvariant( name, typeof( TObject ).FullName );
							throw new DataBindingException( exMsg );
						}
					}

					try {
						var target = (TObject)constructorInfo.Invoke( constructorParameters );
						return target;
					} catch( Exception ex ) {
						string exMsg = "The data record could not be bound to the object of type \"{0}\"."
							.FormatInvariant( typeof( TObject ).FullName );
						throw new DataBindingException( exMsg, ex );
					}
				};
			}

			#endregion
		}

		/// <summary>
		/// Represents a constructor on an object. Used to determine which constructor
		/// to use in binding a data record.
		/// </summary>
		private sealed class ConstructorRecord: IComparable<ConstructorRecord> {
			internal readonly ConstructorInfo ConstructorInfo;
			internal readonly ParameterInfo[] Parameters;

			private readonly Dictionary<string, ParameterInfo> m_parametersDictionary;

			internal ConstructorRecord( ConstructorInfo constructorInfo, ParameterInfo[] parameters ) {
				ConstructorInfo = constructorInfo;
				Parameters = parameters;
				// Names are matched case-insensitively with ordinal comparison. Two parameters
				// whose names differ only in case would make Add throw here, and that exception
				// would surface from the static constructor.
				m_parametersDictionary = new Dictionary<string, ParameterInfo>( parameters.Length, StringComparer.OrdinalIgnoreCase );
				foreach (ParameterInfo p in parameters) {
					m_parametersDictionary.Add( p.Name, p );
				}
			}

			#region IComparable<ConstructorRecord> Members

			public int CompareTo( ConstructorRecord other ) {
				// Negating the comparison gives descending order. For example, a 3-parameter
				// constructor sorts before a 1-parameter one.
				int comparison = Parameters.Length.CompareTo( other.Parameters.Length );
				comparison *= -1;
				return comparison;
			}

			#endregion

			internal bool TryGetParameter( string name, out ParameterInfo parameter ) {
				return m_parametersDictionary.TryGetValue( name, out parameter );
			}
		}
	}
}
