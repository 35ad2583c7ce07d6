/*
 * Binds rows from in-memory DataTable readers to objects through the data layer's converter
 * factories. These include property, constructor, interface and single-value binders, composites
 * that run several binders on one row, and a prefix-based column name mapper. Rows builds a reader
 * from a compact column spec and value arrays. Bind asks the factory for a converter on the first
 * row and applies it to every row. Further facts cover value conversion to and from database
 * types, the errors raised when columns and members do not match, and columns the mapper drops.
 */
using System;
using System.Data;
using System.Linq;
using DORRINIA.LP.LayeredArch;
using DORRINIA.LP.LayeredArch.Data;
using DORRINIA.LP.LayeredArch.Data.Helpers;
using Xunit;

namespace DORRINIA.Tests.Data {
	public class BinderTests {
		public class PersonDto {
			public int Id { get; set; }
			public string Name { get; set; }
			public int? Age { get; set; }
		}

		public class PersonRecord {
			public PersonRecord( int id, string name ) {
				Id = id;
				Name = name;
			}

			public int Id { get; }
			public string Name { get; }
		}

		public interface IPerson {
			int Id { get; }
			string Name { get; }
		}

		public enum Level : short { Low = 1, High = 2 }

		/// <summary>
		/// Each column is written as "name" or "name:Type", where Type is a System type name such
		/// as String; a bare name gives an int column.
		/// </summary>
		internal static IDataReader Rows( string columns, params object[][] rows ) {
			var table = new DataTable();
			foreach( var column in columns.Split( ',' ) ) {
				var parts = column.Split( ':' );
				table.Columns.Add( parts[0], parts.Length > 1 ? Type.GetType( "System." + parts[1] ) : typeof( int ) );
			}
			foreach( var row in rows ) {
				table.Rows.Add( row );
			}
			return table.CreateDataReader();
		}

		/// <summary>
		/// The converter is created from the first row and reused, so the column layout is fixed
		/// from then on. An empty reader returns an empty array without calling the factory, and
		/// the reader is disposed in both cases.
		/// </summary>
		internal static T[] Bind<T>( IConverterFactory<IDataRecord, T> factory, IDataReader reader ) {
			using( reader ) {
				var results = new System.Collections.Generic.List<T>();
				Converter<IDataRecord, T> converter = null;
				while( reader.Read() ) {
					converter = converter ?? factory.Create( reader );
					results.Add( converter( reader ) );
				}
				return results.ToArray();
			}
		}

		[Fact]
		public void FixedConverterAsAFactory() {
			// The wrapper returns the same delegate whatever the schema, so the values 1 and 2
			// double to 2 and 4.
			var factory = new ConverterFactoryWrapper<IDataRecord, int>( record => record.GetInt32( 0 ) * 2 );
			Assert.Equal( new[] { 2, 4 }, Bind( factory, Rows( "n", new object[] { 1 }, new object[] { 2 } ) ) );
		}

		[Fact]
		public void RowToObjectByProperties() {
			// AllFields uses every column, and a DBNull Age becomes null.
			var people = Bind( PropertyBinder<PersonDto>.AllFields, Rows( "Id,Name:String,Age", new object[] { 1, "ann", DBNull.Value }, new object[] { 2, "bob", 40 } ) );
			Assert.Equal( new[] { "ann", "bob" }, people.Select( p => p.Name ) );
			Assert.Equal( new int?[] { null, 40 }, people.Select( p => p.Age ) );

			// MatchedFields matches names without regard to case, so id fills Id, and it leaves
			// __RowNum and extra unused.
			var matched = Bind( PropertyBinder<PersonDto>.MatchedFields, Rows( "id,name:String,age,__RowNum,extra", new object[] { 3, "cy", 5, 1, 9 } ) ).Single();
			Assert.Equal( 3, matched.Id );
			// The mapper strips p_ from p_Id and p_Name, while Age, which lacks the prefix, passes
			// through unchanged.
			var prefixed = Bind( new PropertyBinder<PersonDto>.AllFieldsFactory( new PrefixDatabaseFieldMapper( "p_" ) ), Rows( "p_Id,p_Name:String,Age", new object[] { 4, "dee", 7 } ) ).Single();
			Assert.Equal( new object[] { 4, "dee", 7 }, new object[] { prefixed.Id, prefixed.Name, prefixed.Age } );
		}

		[Fact]
		public void RowToObjectByConstructor() {
			// The columns come in the reverse of the constructor's parameter order and ID differs
			// in case, yet both arguments land correctly.
			var people = Bind( ConstructorBinder<PersonRecord>.AllFields, Rows( "name:String,ID", new object[] { "ann", 1 } ) );
			Assert.Equal( 1, people.Single().Id );
			Assert.Equal( "ann", people.Single().Name );
			var matched = Bind( new ConstructorBinder<PersonRecord>.MatchedFieldsFactory( new PrefixDatabaseFieldMapper( "p_" ) ), Rows( "p_id,p_name:String,other", new object[] { 2, "bob", 0 } ) );
			Assert.Equal( "bob", matched.Single().Name );
		}

		[Fact]
		public void RowToInterface() {
			// The binder supplies an implementation of the interface whose properties return the
			// row's values.
			var people = Bind( InterfaceBinder<IPerson>.AllFields, Rows( "Id,Name:String", new object[] { 1, "ann" } ) );
			Assert.Equal( 1, people.Single().Id );
			Assert.Equal( "ann", people.Single().Name );
			// The x_ columns feed the properties, and more, which maps to no member, is ignored.
			var matched = Bind( InterfaceBinder<IPerson>.CreateMatchedFields( new PrefixDatabaseFieldMapper( "x_" ) ), Rows( "x_Name:String,x_Id,more", new object[] { "bob", 2, 3 } ) );
			Assert.Equal( "bob", matched.Single().Name );
			Assert.Equal( "bob", Bind( InterfaceBinder<IPerson>.MatchedFields, Rows( "Name:String,Id,More", new object[] { "bob", 2, 3 } ) ).Single().Name );
		}

		[Fact]
		public void SingleColumnToValue() {
			// DBNull in the single column becomes null for int?.
			Assert.Equal( new int?[] { 5, null }, Bind( ScalarBinder<int?>.Instance, Rows( "n", new object[] { 5 }, new object[] { DBNull.Value } ) ) );
			Assert.Equal( new[] { "a" }, Bind( ScalarBinder<string>.Instance, Rows( "s:String", new object[] { "a" } ) ) );
		}

		[Fact]
		public void SeveralBindersOnOneRow() {
			// Both factories read the same row: the property binder leaves Total alone, and the
			// wrapper reads only Total, by name.
			var factory = new CompositeDTOFactory<PersonDto, int>( PropertyBinder<PersonDto>.MatchedFields, new ConverterFactoryWrapper<IDataRecord, int>( r => r.GetInt32( r.GetOrdinal( "Total" ) ) ) );
			var row = Bind( factory, Rows( "Id,Name:String,Age,Total", new object[] { 1, "ann", 3, 99 } ) ).Single();
			Assert.Equal( "ann", row.First.Name );
			Assert.Equal( 99, row.Second );

			// The three-part composite works the same way; its third converter ignores the row and
			// returns 7.
			var three = new CompositeDTOFactory<PersonDto, IPerson, int?>( PropertyBinder<PersonDto>.MatchedFields, InterfaceBinder<IPerson>.MatchedFields, new ConverterFactoryWrapper<IDataRecord, int?>( r => 7 ) );
			var composite = Bind( three, Rows( "Id,Name:String,Age", new object[] { 2, "bob", 3 } ) ).Single();
			Assert.Equal( new object[] { "bob", "bob", 7 }, new object[] { composite.First.Name, composite.Second.Name, composite.Third } );
			// A null factory is refused when the composite is built.
			Assert.Throws<ArgumentNullException>( () => new CompositeDTOFactory<int, int>( null, ScalarBinder<int>.Instance ) );
		}

		[Fact]
		public void ColumnNameMapping() {
			// The prefix is matched without regard to case and removed. A name without the prefix
			// is kept, unless the second argument is true, in which case the mapper returns null.
			Assert.Equal( "Id", new PrefixDatabaseFieldMapper( "p_" ).MapField( "P_Id" ) );
			Assert.Equal( "other", new PrefixDatabaseFieldMapper( "p_" ).MapField( "other" ) );
			Assert.Null( new PrefixDatabaseFieldMapper( "p_", true ).MapField( "other" ) );
			Assert.Throws<ArgumentNullException>( () => new PrefixDatabaseFieldMapper( "p_" ).MapField( null ) );
		}

		[Fact]
		public void DatabaseValueConversion() {
			var converter = DataConverter.Instance;
			// DBNull becomes null only for a nullable target; for int or DateTime it throws
			// InvalidCastException.
			Assert.Null( converter.ConvertValue<int?>( DBNull.Value ) );
			Assert.Throws<InvalidCastException>( () => converter.ConvertValue<int>( DBNull.Value ) );
			Assert.Throws<InvalidCastException>( () => converter.ConvertValue<DateTime>( DBNull.Value ) );
			// A DateTime becomes a UtcDateTime for both the plain and the nullable target, and a
			// string becomes the Xml wrapper.
			Assert.Equal( new UtcDateTime( 2020, 1, 2 ), converter.ConvertValue<UtcDateTime>( new DateTime( 2020, 1, 2 ) ) );
			Assert.Equal( new UtcDateTime( 2020, 1, 2 ), converter.ConvertValue<UtcDateTime?>( new DateTime( 2020, 1, 2 ) ) );
			Assert.Equal( "<a/>", converter.ConvertValue<Xml>( "<a/>" ).Value );
			Assert.Equal( Guid.Empty, converter.ConvertValue<Guid?>( Guid.Empty ) );
			// A dedicated converter exists for UtcDateTime?, but none for string.
			Assert.True( DbTypeDescriptor.TryGetConverter( typeof( UtcDateTime? ), out var dateConverter ) );
			Assert.IsType<UtcDateTime.DbTypeConverter>( dateConverter );
			Assert.False( DbTypeDescriptor.TryGetConverter( typeof( string ), out _ ) );

			// An enum is mapped by its underlying type: Level is a short, so the result is
			// DbType.Int16 with a short value, here 2 for High.
			Assert.True( DbParameterMapper.TryMapParameterType( typeof( Level? ), out var dbType, out var valueType ) );
			Assert.Equal( DbType.Int16, dbType );
			Assert.Equal( typeof( short ), valueType );
			DbParameterMapper.MapParameter( typeof( Level ), Level.High, out dbType, out var dbValue );
			Assert.Equal( (short)2, dbValue );
			// Null goes out as DBNull.Value, Xml as its text with DbType.Xml, and UtcDateTime as a
			// plain DateTime.
			DbParameterMapper.MapParameter( typeof( int? ), null, out dbType, out dbValue );
			Assert.Equal( DBNull.Value, dbValue );
			DbParameterMapper.MapParameter( typeof( Xml ), new Xml( "<b/>" ), out dbType, out dbValue );
			Assert.Equal( DbType.Xml, dbType );
			Assert.Equal( "<b/>", dbValue );
			DbParameterMapper.MapParameter( typeof( UtcDateTime ), new UtcDateTime( 2021, 5, 6 ), out dbType, out dbValue );
			Assert.Equal( new DateTime( 2021, 5, 6 ), dbValue );
			// A type with no mapping, such as Uri, gives false from the Try form and
			// NotSupportedException from MapParameter.
			Assert.False( DbParameterMapper.TryMapParameterType( typeof( Uri ), out _, out _ ) );
			Assert.Throws<NotSupportedException>( () => DbParameterMapper.MapParameter( typeof( Uri ), new Uri( "http://localhost/" ), out _, out _ ) );
		}

		[Fact]
		public void BinderErrors() {
			// AllFields rejects a column that no member takes, and MatchedFields rejects a member
			// with no column, here Age.
			Assert.Throws<DataBindingException>( () => Bind( PropertyBinder<PersonDto>.AllFields, Rows( "Id,Name:String,Age,Extra", new object[] { 1, "a", 2, 3 } ) ) );
			Assert.Throws<DataBindingException>( () => Bind( PropertyBinder<PersonDto>.MatchedFields, Rows( "Id,Name:String", new object[] { 1, "a" } ) ) );
			// The constructor binder fails the same way on an extra column or on a missing
			// parameter.
			Assert.Throws<DataBindingException>( () => Bind( ConstructorBinder<PersonRecord>.AllFields, Rows( "Id,Name:String,Extra", new object[] { 1, "a", 2 } ) ) );
			Assert.Throws<DataBindingException>( () => Bind( ConstructorBinder<PersonRecord>.MatchedFields, Rows( "Id", new object[] { 1 } ) ) );
			// NULL for the non-nullable int parameter fails with a message that names NULL.
			var nullId = Assert.Throws<DataBindingException>( () => Bind( ConstructorBinder<PersonRecord>.MatchedFields, Rows( "Id,Name:String", new object[] { DBNull.Value, "a" } ) ) );
			Assert.Contains( "NULL", nullId.Message );
			// A scalar binder demands exactly one column, and the interface binder also rejects an
			// extra column.
			Assert.Throws<DataBindingException>( () => Bind( ScalarBinder<int>.Instance, Rows( "a,b", new object[] { 1, 2 } ) ) );
			Assert.Throws<DataBindingException>( () => Bind( InterfaceBinder<IPerson>.AllFields, Rows( "Id,Name:String,Extra", new object[] { 1, "a", 2 } ) ) );
		}

		[Fact]
		public void DroppedColumnsAreSkipped() {
			// With enforcement on, columns without p_ map to null and are skipped, so even the
			// AllFields binders accept other and zz.
			var enforced = new PrefixDatabaseFieldMapper( "p_", true );
			var dto = Bind( new PropertyBinder<PersonDto>.MatchedFieldsFactory( enforced ), Rows( "p_Id,p_Name:String,p_Age,other", new object[] { 1, "ann", 30, 9 } ) ).Single();
			Assert.Equal( new object[] { 1, "ann", 30 }, new object[] { dto.Id, dto.Name, dto.Age } );
			Assert.Equal( "dee", Bind( new PropertyBinder<PersonDto>.AllFieldsFactory( enforced ), Rows( "p_Id,p_Name:String,p_Age,other", new object[] { 4, "dee", 7, 9 } ) ).Single().Name );

			var record = Bind( new ConstructorBinder<PersonRecord>.AllFieldsFactory( enforced ), Rows( "p_Id,zz,p_Name:String", new object[] { 2, 0, "bob" } ) ).Single();
			Assert.Equal( "bob", record.Name );
			var person = Bind( InterfaceBinder<IPerson>.CreateAllFields( enforced ), Rows( "p_Id,zz,p_Name:String", new object[] { 3, 0, "cy" } ) ).Single();
			Assert.Equal( 3, person.Id );
		}
	}
}
