/*
 * Drives the data-access layer end to end against the SqlServer object, whose OnText and
 * OnProcedure handlers answer commands and which records each command it receives and counts
 * opens, closes, commits and rollbacks. Most tests wrap MsSqlExtendedDatabase in DTObjectDatabase
 * through Database() and register only the handlers they need. Assertions check the exact SQL text
 * and parameters the server received, the objects bound from its tables, and that Opens equals
 * Closes once reading has finished. The last two tests cover RowVersion byte order and the SQL
 * Server ordering of GUIDs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DORRINIA.Core.Data.MsSql;
using DORRINIA.Core.Data.MsSql.SqlTypes;
using DORRINIA.Core.Transactions;
using DORRINIA.LP.LayeredArch;
using DORRINIA.LP.LayeredArch.Data;
using DORRINIA.LP.LayeredArch.Data.Dto;
using DORRINIA.LP.LayeredArch.Data.MsSql;
using SqlServerStandIn;
using Xunit;
using SqlCommand = DORRINIA.LP.LayeredArch.Data.SqlCommand;
using SqlCommandBuilder = DORRINIA.LP.LayeredArch.Data.SqlCommandBuilder;
using DataException = DORRINIA.LP.LayeredArch.Data.DataException;

namespace DORRINIA.Tests.Data {
	public class DataAccessTests {
		internal const string ConnectionString = "Server=localhost;Database=Shop;Integrated Security=true";

		public class Person {
			public int Id { get; set; }
			public string Name { get; set; }
		}

		[TableValuedParameterType( "dbo", "IdList" )]
		public class IdRow {
			public int Id { get; set; }
		}

		public class Untyped {
			public int Id { get; set; }
		}

		/// <summary>
		/// xUnit creates a new instance of the class for each test, so each test gets its own
		/// server with no handlers and no recorded commands.
		/// </summary>
		private readonly SqlServer m_server = new SqlServer();

		private DTObjectDatabase Database() {
			// Passing m_server.Connect as the connection factory routes every connection the
			// database opens to this test's server.
			return new DTObjectDatabase( new MsSqlExtendedDatabase( ConnectionString, m_server.Connect ) );
		}

		private static DataTable People( params object[][] rows ) {
			// With no rows this gives an empty Id and Name table, which the FROM Nobody handler
			// relies on.
			return SqlResult.Table( new[] { "Id", "Name" }, rows );
		}

		private SqlServer ServePeople() {
			// Handlers match on text, so any query containing FROM People, including wrapped,
			// sorted and paged forms of it, gets ann (1) and bob (2).
			return m_server.OnText( text => text.Contains( "FROM People" ), cmd => new SqlResult( People( new object[] { 1, "ann" }, new object[] { 2, "bob" } ) ) );
		}

		[Fact]
		public void BuildsCommandsAndProcedures() {
			m_server.OnProcedure( "dbo.SavePeople", cmd => new SqlResult { RowsAffected = 2 } );
			ServePeople();
			var database = Database();

			// A string literal in the text fails validation with ArgumentException;
			// DisableSqlValidation on that one command lets it run.
			var quoted = new SqlCommand( "SELECT Id, Name FROM People WHERE Name = 'ann'" );
			Assert.Throws<ArgumentException>( () => database.ExecuteReader( quoted ) );
			SqlTextCommand.DisableSqlValidation( quoted );
			using( var reader = database.ExecuteReader( quoted ) ) {
				Assert.True( reader.Read() );
			}

			// Schema and name given separately reach the server joined as dbo.SavePeople with
			// CommandType.StoredProcedure.
			var procedure = new SqlProcedure( "dbo", "SavePeople" );
			procedure.AddParameter( "@Name", "ann" );
			// A null nullable value is sent as DBNull.Value, and the received parameters are keyed
			// without the leading @.
			procedure.AddParameter<int?>( "@Age", null );
			// IdRow carries TableValuedParameterType, so the rows arrive as a DataTable whose
			// first column holds 4 and 5.
			procedure.AddTableParameter( "@Ids", new[] { new IdRow { Id = 4 }, new IdRow { Id = 5 } } );
			Assert.Equal( 2, database.ExecuteNonQuery( procedure ) );
			var received = m_server.Commands.Last();
			Assert.Equal( "dbo.SavePeople", received.Text );
			Assert.Equal( CommandType.StoredProcedure, received.Type );
			Assert.Equal( "ann", received.Parameters["Name"] );
			Assert.Equal( DBNull.Value, received.Parameters["Age"] );
			Assert.Equal( new object[] { 4, 5 }, ((DataTable)received.Parameters["Ids"]).Rows.Cast<DataRow>().Select( row => row[0] ) );

			// Untyped has no TableValuedParameterType attribute, so binding its rows as a table
			// parameter throws DataBindingException.
			var untyped = new SqlProcedure( "dbo.SavePeople" );
			untyped.AddTableParameter( "@Ids", new[] { new Untyped() } );
			Assert.Throws<DataBindingException>( () => database.ExecuteNonQuery( untyped ) );

			// The @ is already in the text, so GenerateParameterName returns only the bare name,
			// __Param0 for the first one, and Append writes it right after the @.
			var builder = new SqlCommandBuilder( "SELECT Id, Name FROM People WHERE Id = @" );
			var first = builder.GenerateParameterName();
			builder.Append( first ).AddParameter( first, 1 );
			builder.AppendLine();
			// A false direction writes DESC, and the clause comes with a leading and a trailing
			// space, as the expected text shows.
			database.QueryFormatter.AppendOrderByClause( builder, new[] { new SortingInfo( "Name", false ) } );
			Assert.Equal( "SELECT Id, Name FROM People WHERE Id = @__Param0" + Environment.NewLine + " ORDER BY Name DESC ", builder.CommandText );
			// The builder itself is executed as the command, and its parameter reaches the server
			// as __Param0 = 1.
			Assert.Equal( 1, database.GetObjectReader( builder, PropertyBinder<Person>.AllFields ).First().Id );
			Assert.Equal( 1, m_server.Commands.Last().Parameters["__Param0"] );
		}

		[Fact]
		public void CopiedBuilderKeepsParameterNamesUnique() {
			var builder = new SqlCommandBuilder( "SELECT 1 WHERE 1 = @" );
			var name = builder.GenerateParameterName();
			builder.Append( name ).AddParameter( name, 1 );
			var copy = new SqlCommandBuilder( builder );
			var second = copy.GenerateParameterName();
			copy.Append( " AND 2 = @" + second ).AddParameter( second, 2 );
			Assert.NotEqual( name, second );
			Assert.Equal( new[] { "__Param0", "__Param1" }, copy.Parameters.Select( p => p.Name ) );
			Assert.Equal( new[] { "__Param0" }, builder.Parameters.Select( p => p.Name ) );
		}

		[Fact]
		public void RawExecutionFillsOutputsAndReturnValues() {
			// CountPeople reports 3 rows affected, a scalar of 7, and values 42 and 1 for the
			// Total and Return parameters.
			m_server.OnProcedure( "CountPeople", cmd => {
				var result = new SqlResult { RowsAffected = 3, Scalar = 7 };
				result.Outputs["Total"] = 42;
				result.Outputs["Return"] = 1;
				return result;
			} );
			m_server.OnText( text => text == "SELECT NULL", cmd => new SqlResult( SqlResult.Table( new[] { "x" }, new object[] { DBNull.Value } ) ) );
			m_server.OnText( text => text == "SELECT NOTHING", cmd => new SqlResult() );
			// MsSqlDatabase is used here directly, without the DTObjectDatabase layer.
			var database = new MsSqlDatabase( ConnectionString, m_server.Connect );

			var procedure = new SqlProcedure( "CountPeople" );
			// The returned parameter objects are filled from the server's outputs during
			// execution, so their Value is read only afterwards.
			var total = procedure.AddOutputParameter<int>( "@Total" );
			var returned = procedure.AddReturnValueParameter<int>( "@Return" );
			Assert.Equal( 3, database.ExecuteNonQuery( procedure ) );
			Assert.Equal( 42, total.Value );
			Assert.Equal( 1, returned.Value );

			var again = new SqlProcedure( "CountPeople" );
			// The initial value 4 is replaced by the server's 42, and ExecuteScalar returns the
			// scalar 7 in the same call.
			var scalarTotal = again.AddOutputParameter<int?>( "@Total", 4 );
			Assert.Equal( 7, database.ExecuteScalar<int>( again ) );
			Assert.Equal( 42, scalarTotal.Value );

			// A DBNull scalar becomes default(int), 0; a command with no result set gives null for
			// int?; the overload with a fallback returns -1 for DBNull.
			Assert.Equal( 0, database.ExecuteScalar<int>( new SqlCommand( "SELECT NULL" ) ) );
			Assert.Null( database.ExecuteScalar<int?>( new SqlCommand( "SELECT NOTHING" ) ) );
			Assert.Equal( -1, database.ExecuteScalar( new SqlCommand( "SELECT NULL" ), -1 ) );
			Assert.Equal( m_server.Opens, m_server.Closes );
		}

		[Fact]
		public void TransactionsShareOneConnectionAndCloseIt() {
			m_server.OnProcedure( "Step", cmd => new SqlResult { RowsAffected = 1 } );
			m_server.OnText( text => text.StartsWith( "SELECT" ), cmd => new SqlResult( SqlResult.Table( new[] { "n" }, new object[] { 5 } ) ) );
			var database = Database();

#pragma warning disable 618
			// All four commands name the same transaction, so they must share the connection it
			// holds.
			using( var transaction = new StatefulTransaction() ) {
				database.ExecuteNonQuery( new SqlProcedure( "Step", transaction ) );
				database.ExecuteNonQuery( new SqlProcedure( "Step", transaction ) );
				Assert.Equal( 5, database.ExecuteScalar<int>( new SqlCommand( "SELECT 5", transaction ) ) );
				Assert.Equal( 5, database.ReadObject( new SqlCommand( "SELECT n", transaction ), ScalarBinder<int>.Instance ) );
				// At this point exactly one open has not yet been matched by a close.
				Assert.Equal( 1, m_server.Opens - m_server.Closes );
				transaction.Commit();
			}
			// One commit and no rollback, every recorded command ran inside the transaction, and
			// the four opens were all closed after commit.
			Assert.Equal( new[] { 1, 0 }, new[] { m_server.Commits, m_server.Rollbacks } );
			Assert.All( m_server.Commands, command => Assert.True( command.InTransaction ) );
			Assert.Equal( 4, m_server.Opens );
			Assert.Equal( m_server.Opens, m_server.Closes );

			// Leaving the using block without Commit rolls this transaction back, which the
			// counters show as one commit and one rollback.
			using( var transaction = new StatefulTransaction() ) {
				database.ExecuteNonQuery( new SqlProcedure( "Step", transaction ) );
				database.ExecuteNonQuery( new SqlProcedure( "Step", transaction ) );
			}
#pragma warning restore 618
			Assert.Equal( new[] { 1, 1 }, new[] { m_server.Commits, m_server.Rollbacks } );
			Assert.Equal( m_server.Opens, m_server.Closes );
		}

		[Fact]
		public void ReadsOneObject() {
			ServePeople();
			m_server.OnText( text => text.Contains( "FROM Nobody" ), cmd => new SqlResult( People() ) );
			var database = Database();

			// ReadObject binds only the first row, ann, although the table has two.
			Assert.Equal( "ann", database.ReadObject( new SqlCommand( "SELECT Id, Name FROM People" ), PropertyBinder<Person>.AllFields ).Name );
			Assert.True( database.TryReadObject( new SqlCommand( "SELECT Id, Name FROM People" ), record => record.GetString( 1 ), out var name ) );
			Assert.Equal( "ann", name );
			// On an empty table TryReadObject returns false, ReadObject throws DataException, and
			// the overload with a fallback returns none.
			Assert.False( database.TryReadObject( new SqlCommand( "SELECT Id, Name FROM Nobody" ), PropertyBinder<Person>.AllFields, out _ ) );
			Assert.Throws<DataException>( () => database.ReadObject( new SqlCommand( "SELECT Id, Name FROM Nobody" ), PropertyBinder<Person>.AllFields ) );
			Assert.Equal( "none", database.ReadObject( new SqlCommand( "SELECT Id, Name FROM Nobody" ), record => record.GetString( 1 ), "none" ) );
			Assert.Equal( m_server.Opens, m_server.Closes );
		}

		[Fact]
		public void StreamsObjectsAgainOnEachEnumeration() {
			ServePeople();
			m_server.OnText( text => text == "SELECT Id FROM Ids", cmd => new SqlResult( SqlResult.Table( new[] { "Id" }, new object[] { 1 }, new object[] { 2 } ) ) );
			var database = Database();
			// GetObjectReader is lazy: creating it sends nothing, and each enumeration runs the
			// query again, hence two commands after two Selects.
			var people = database.GetObjectReader( new SqlCommand( "SELECT Id, Name FROM People" ), PropertyBinder<Person>.MatchedFields );
			Assert.Empty( m_server.Commands );
			Assert.Equal( new[] { "ann", "bob" }, people.Select( p => p.Name ) );
			Assert.Equal( new[] { 1, 2 }, people.Select( p => p.Id ) );
			Assert.Equal( 2, m_server.Commands.Count );
			Assert.Equal( new[] { 1, 2 }, database.GetScalarReader<int>( new SqlCommand( "SELECT Id FROM Ids" ) ) );
			// Take(1) stops after the first row; the final Opens and Closes check shows the
			// connection is closed even when enumeration ends early.
			Assert.Equal( new[] { "ann" }, database.GetObjectReader( new SqlCommand( "SELECT Id, Name FROM People" ), r => r.GetString( 1 ) ).Take( 1 ) );
			Assert.Equal( m_server.Opens, m_server.Closes );
		}

		[Fact]
		public void SortedReadOrdersTheWrappedQuery() {
			ServePeople();
			var database = Database();
			// Name ascending then Id descending becomes ORDER BY Name,Id DESC, applied outside the
			// trimmed query wrapped as __WRP.
			var sorts = new[] { new SortingInfo( "Name", true ), new SortingInfo( "Id", false ) };
			Assert.Equal( 2, database.GetObjectReader( new SqlCommand( " SELECT Id, Name FROM People " ), sorts, PropertyBinder<Person>.AllFields ).Count() );
			Assert.Equal( "SELECT __WRP.* FROM (SELECT Id, Name FROM People ) __WRP ORDER BY Name,Id DESC ", m_server.Commands.Last().Text );
		}

		[Fact]
		public void LoadMoreReadsStartAfterTheCursor() {
			ServePeople();
			var database = Database();
			// Cursor ann on Name ascending and 1 on Id descending: rows follow it when Name > ann,
			// or Name = ann and Id < 1 or NULL, since SQL Server sorts NULL lowest and a
			// descending order puts it last; each cursor value is bound once, as __Arg0 and
			// __Arg1.
			var sorts = new LoadMoreSortingInfo[] { new LoadMoreSortingInfo<string>( "Name", true, "ann" ), new LoadMoreSortingInfo<int>( "Id", false, 1 ) };
			database.GetObjectReader( new SqlCommand( "SELECT Id, Name FROM People" ), sorts, PropertyBinder<Person>.AllFields ).Enumerate();
			var received = m_server.Commands.Last();
			Assert.Equal( "SELECT __WRP.* FROM (SELECT Id, Name FROM People ) __WRP WHERE ( ( ( [Name] > @__Arg0 ) ) OR ( ( [Name] = @__Arg0 ) AND ( ( [Id] IS NULL) OR ([Id] < @__Arg1 ) ) )  ) ORDER BY Name,Id DESC ", received.Text );
			Assert.Equal( "ann", received.Parameters["__Arg0"] );
			Assert.Equal( 1, received.Parameters["__Arg1"] );

			// With no cursor value no WHERE is added, and the page size 10 goes into TOP as the
			// __PageSize parameter.
			var page = database.GetLoadMorePagingObjectReader( new SqlCommand( "SELECT Id, Name FROM People" ), 10, new LoadMoreSortingInfo[] { new LoadMoreSortingInfo<int>( "Id", true ) }, PropertyBinder<Person>.AllFields );
			Assert.Equal( 2, page.Count() );
			received = m_server.Commands.Last();
			Assert.Equal( "SELECT TOP (@__PageSize) __WRP.* FROM (SELECT Id, Name FROM People ) __WRP ORDER BY Id ", received.Text );
			Assert.Equal( 10, received.Parameters["__PageSize"] );
			Assert.Equal( m_server.Opens, m_server.Closes );
		}

		[Fact]
		public void PagedReadCountsThenReadsThePage() {
			// The total count comes first and the page rows, numbered in __ROW, second, in the
			// order the paged reader reads them.
			m_server.OnText( text => text.Contains( "FROM People" ), cmd => new SqlResult( SqlResult.Table( new[] { "TotalCount" }, new object[] { 7 } ), SqlResult.Table( new[] { "__ROW", "Id", "Name" }, new object[] { 4L, 4, "dee" }, new object[] { 5L, 5, "eve" } ) ) );
			var database = Database();
			// PagingInfo(3, 2) means page 2 of size 3, as the PageNumber and PageSize check
			// confirms; rows run from (2 - 1) * 3 + 1 = 4 to 2 * 3 = 6.
			var page = database.GetPagedObjectResult( new SqlCommand( "SELECT Id, Name FROM People" ), new PagingInfo( 3, 2 ), new[] { new SortingInfo( "Id", true ) }, ConstructorBinder<BinderTests.PersonRecord>.AllFields );
			Assert.Equal( 7, page.TotalCount );
			Assert.Equal( new[] { "dee", "eve" }, page.Objects.Select( p => p.Name ) );
			Assert.Equal( new[] { 2, 3 }, new[] { page.PageNumber, page.PageSize } );
			var received = m_server.Commands.Last();
			Assert.StartsWith( "SELECT COUNT( 1 ) AS TotalCount FROM (SELECT Id, Name FROM People ) __TMP;SELECT * FROM ( SELECT TOP (@__RowEnd) ROW_NUMBER() OVER ( ORDER BY Id )", received.Text );
			Assert.EndsWith( "WHERE __ROW BETWEEN @__RowStart AND @__RowEnd ORDER BY __ROW ASC", received.Text );
			Assert.Equal( new object[] { 4, 6 }, new[] { received.Parameters["__RowStart"], received.Parameters["__RowEnd"] } );
			Assert.Equal( m_server.Opens, m_server.Closes );
		}

		[Fact]
		public void QueryErrors() {
			// Each call fails validation before any command reaches the server: EXEC cannot be
			// wrapped, sort fields with ; or -- are refused, a cursor on the first sort but not
			// the second is refused, and a WITH query cannot be paged.
			var database = Database();
			// Enumerate forces the lazy reader so that its validation runs.
			Assert.Throws<ArgumentException>( () => database.GetObjectReader( new SqlCommand( "EXEC People" ), new[] { new SortingInfo( "Id", true ) }, PropertyBinder<Person>.AllFields ).Enumerate() );
			Assert.Throws<ArgumentException>( () => database.GetObjectReader( new SqlCommand( "SELECT 1" ), new[] { new SortingInfo( "Id; DROP TABLE People", true ) }, PropertyBinder<Person>.AllFields ).Enumerate() );
			Assert.Throws<ArgumentException>( () => database.GetObjectReader( new SqlCommand( "SELECT 1" ), new[] { new SortingInfo( "Id -- x", true ) }, PropertyBinder<Person>.AllFields ).Enumerate() );
			var partial = new LoadMoreSortingInfo[] { new LoadMoreSortingInfo<int>( "Id", true, 1 ), new LoadMoreSortingInfo<string>( "Name", true ) };
			Assert.Throws<ArgumentException>( () => database.GetObjectReader( new SqlCommand( "SELECT 1" ), partial, PropertyBinder<Person>.AllFields ).Enumerate() );
			Assert.Throws<ArgumentException>( () => database.GetPagedObjectResult( new SqlCommand( "WITH x AS (SELECT 1) SELECT * FROM x" ), new PagingInfo( 1, 1 ), new SortingInfo[0], PropertyBinder<Person>.AllFields ) );
			Assert.Empty( m_server.Commands );
		}

		[Fact]
		public void ReadsSeveralResultSets() {
			// Three result sets: one person, the numbers 5 and 6, and the string x.
			m_server.OnProcedure( "Everything", cmd => new SqlResult( People( new object[] { 1, "ann" } ), SqlResult.Table( new[] { "n" }, new object[] { 5 }, new object[] { 6 } ), SqlResult.Table( new[] { "s" }, new object[] { "x" } ) ) );
			var database = Database();
			var sets = database.GetResultSet( new SqlProcedure( "Everything" ), PropertyBinder<Person>.AllFields, ScalarBinder<int>.Instance, ScalarBinder<string>.Instance );
			// Each set is reached through the previous one's NextResult and disposed in nesting
			// order; the second set is read only as far as 5.
			using( var first = sets.GetResults() ) {
				Assert.True( first.MoveNext() );
				Assert.Equal( "ann", first.Current.Name );
				Assert.False( first.MoveNext() );
				using( var second = first.NextResult ) {
					Assert.True( second.MoveNext() && second.Current == 5 );
					using( var third = second.NextResult ) {
						Assert.True( third.MoveNext() );
						Assert.Equal( "x", third.Current );
					}
				}
			}

			// Four binders for three result sets: two NextResult steps succeed, and asking for a
			// fourth set throws DataException.
			var tooMany = database.GetResultSet( new SqlProcedure( "Everything" ), PropertyBinder<Person>.AllFields, ScalarBinder<int>.Instance, ScalarBinder<string>.Instance, ScalarBinder<int>.Instance );
			using( var first = tooMany.GetResults() ) {
				using( var third = first.NextResult.NextResult ) {
					Assert.Throws<DataException>( () => third.NextResult );
				}
			}
			Assert.Equal( m_server.Opens, m_server.Closes );
		}

		[Fact]
		public void CachedAdaptedAndEmptyResultSets() {
			m_server.OnProcedure( "Two", cmd => new SqlResult( People( new object[] { 1, "ann" } ), SqlResult.Table( new[] { "n" }, new object[] { 5 } ) ) );
			// Cache reads every set at once, so the connection is already closed here and later
			// GetResults calls replay the stored rows.
			var cached = Database().GetResultSet( new SqlProcedure( "Two" ), PropertyBinder<Person>.AllFields, ScalarBinder<int>.Instance ).Cache();
			Assert.Equal( m_server.Opens, m_server.Closes );
			// Both passes give ann then 5, while the server still records a single command.
			for( var i = 0; i < 2; i++ ) {
				using( var results = cached.GetResults() ) {
					Assert.Equal( "ann", results.MoveNext() ? results.Current.Name : null );
					Assert.Equal( new[] { 5 }, Drain( results.NextResult ) );
				}
			}
			Assert.Single( m_server.Commands );
			Assert.Equal( new[] { 5 }, cached.Second );

			// The adapters expose in-memory sequences through the same enumerator chain; the
			// string c is read as its characters.
			var adapted = new ResultSetAdapter<string, int>( new[] { "a", "b" }, new[] { 1 } ).GetResults();
			Assert.Equal( new[] { "a", "b" }, Drain( adapted ) );
			Assert.Equal( new[] { 1 }, Drain( adapted.NextResult ) );
			Assert.Equal( new[] { 'c' }, Drain( new ResultEnumeratorAdapter<char>( "c" ) ) );
			// EmptyResultSet yields no items at any level of its NextResult chain.
			var empty = EmptyResultSet<string, int, long>.Instance.GetResults();
			Assert.Empty( Drain( empty ) );
			Assert.Empty( Drain( empty.NextResult.NextResult ) );
		}

		/// <summary>
		/// Reads an enumerator to its end but never disposes it; that stays with the caller.
		/// </summary>
		private static List<T> Drain<T>( IEnumerator<T> enumerator ) {
			var items = new List<T>();
			while( enumerator.MoveNext() ) {
				items.Add( enumerator.Current );
			}
			return items;
		}

		[Fact]
		public void RowVersionsRoundTrip() {
			// 258 is 1 * 256 + 2, so the eight bytes are big-endian with 1 and 2 last; comparison
			// follows the numeric value, and a four-byte array is refused.
			var version = new RowVersion( 258UL );
			Assert.Equal( new byte[] { 0, 0, 0, 0, 0, 0, 1, 2 }, version.GetBytes() );
			Assert.Equal( 258UL, new RowVersion( version.GetBytes() ).ToUInt64() );
			Assert.True( version > new RowVersion( 3UL ) );
			Assert.False( new RowVersion( 3UL ) > version );
			Assert.Equal( version, new RowVersion( new byte[] { 0, 0, 0, 0, 0, 0, 1, 2 } ) );
			Assert.Throws<ArgumentException>( () => new RowVersion( new byte[4] ) );

			// The server returns the version as bytes, ScalarBinder turns them into a RowVersion,
			// and a RowVersion? parameter is sent as those same bytes.
			m_server.OnText( text => text.Contains( "FROM Versions" ), cmd => new SqlResult( SqlResult.Table( new[] { "v" }, new object[] { version.GetBytes() } ) ) );
			var database = Database();
			Assert.Equal( version, database.ReadObject( new SqlCommand( "SELECT v FROM Versions" ), ScalarBinder<RowVersion>.Instance ) );
			var command = new SqlCommand( "SELECT v FROM Versions WHERE v = @v" );
			command.AddParameter( "@v", (RowVersion?)version );
			Assert.Equal( version, database.ReadObject( command, ScalarBinder<RowVersion?>.Instance ) );
			Assert.Equal( version.GetBytes(), m_server.Commands.Last().Parameters["v"] );
		}

		[Fact]
		public void GuidsCompareInSqlServerOrder() {
			// SQL Server ranks uniqueidentifier values by their last byte group first, so the
			// trailing 1 outweighs the leading ff, the reverse of the default Guid comparer.
			var lowLast = new Guid( "ff000000-0000-0000-0000-000000000000" );
			var highLast = new Guid( "00000000-0000-0000-0000-000000000001" );
			Assert.True( MsSqlGuidComparer.Compare( lowLast, highLast ) < 0 );
			Assert.True( Comparer<Guid>.Default.Compare( lowLast, highLast ) > 0 );
			Assert.Equal( new[] { lowLast, highLast }, new[] { highLast, lowLast }.OrderBy( g => g, MsSqlGuidComparer.Instance ) );
			Assert.Equal( 0, MsSqlGuidComparer.Compare( highLast, highLast ) );
		}
	}
}
