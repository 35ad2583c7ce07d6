/*
 * Exercises the change-tracked field types and the sort descriptors without any database. A field
 * keeps an initial value and reports Modified while the current value differs from it;
 * CommitChanges makes the current value the new baseline and RollbackChanges restores the
 * baseline. The nested Person shows fields created through an ExposedFieldedObject's Fields being
 * committed and rolled back as a group. The sorting tests check that Map, TranslateSortFields and
 * the load-more types change only the sort field and keep direction and cursor values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORRINIA.LP.LayeredArch;
using Xunit;

namespace DORRINIA.Tests.Data {
	public class FieldsAndSortingTests {
		[Fact]
		public void ChangeTrackedFields() {
			// Modified compares against InitialValue, so setting the value back to a clears it.
			var field = FieldFactory.Create( "a" );
			field.Value = "b";
			Assert.True( field.Modified );
			field.Value = "a";
			Assert.False( field.Modified );
			field.Value = "c";
			field.CommitChanges();
			Assert.False( field.Modified );
			Assert.Equal( "c", field.InitialValue );
			field.Value = "d";
			field.RollbackChanges();
			Assert.Equal( "c", field.Value );

			// The comparer treats X as equal to x, so the field keeps x and stays unmodified.
			var ignoreCase = FieldFactory.Create( "x", ( a, b ) => string.Equals( a, b, StringComparison.OrdinalIgnoreCase ) );
			ignoreCase.Value = "X";
			Assert.False( ignoreCase.Modified );
			Assert.Equal( "x", ignoreCase.Value );
			// Initialize sets the initial value directly, here to e.
			field.Initialize( "e" );
			Assert.Equal( "e", field.InitialValue );
		}

		[Fact]
		public void LazyAndKeyedFields() {
			var loads = 0;
			// The loader runs only on the first Value read: loads is 0 before it and 1 after two
			// reads.
			var deferred = FieldFactory.CreateDeferred( () => { loads++; return 5; } );
			Assert.Equal( 0, loads );
			Assert.Equal( 5, deferred.Value );
			Assert.Equal( 5, deferred.Value );
			Assert.Equal( 1, loads );
			// On an already loaded field, Initialize(6, true) reports false.
			Assert.False( deferred.Initialize( 6, true ) );

			// Key 3 loads kkk through the first delegate; setting the value derives the key
			// through the second, so kk gives key 2.
			var keyed = FieldFactory.CreateKeyedDeferred<string, int>( 3, key => new string( 'k', key ), s => s.Length );
			Assert.Equal( 3, keyed.Key );
			Assert.Equal( "kkk", keyed.Value );
			keyed.Value = "kk";
			Assert.Equal( 2, keyed.Key );
			Assert.True( keyed.Modified );
		}

		private sealed class Person : ExposedFieldedObject {
			public readonly IField<string> Name;
			public readonly IDeferredField<int> Age;
			public readonly IKeyedDeferredField<string, int> Code;

			/// <summary>
			/// Created through Fields, these three fields take part in this object's Modified,
			/// CommitChanges and RollbackChanges.
			/// </summary>
			public Person() {
				Name = Fields.Create( "ann" );
				Age = Fields.CreateDeferred( () => 30 );
				Code = Fields.CreateKeyedDeferred<string, int>( 2, key => new string( 'c', key ), s => s.Length );
			}
		}

		[Fact]
		public void FieldGroupsCommitAndRollBackTogether() {
			var person = new Person();
			Assert.False( person.Modified );
			person.Name.Value = "bob";
			person.Age.Value = 31;
			person.Code.Value = "ccc";
			Assert.True( person.Modified );
			// Rollback restores all three fields to ann, 30 and cc.
			person.RollbackChanges();
			Assert.False( person.Modified );
			Assert.Equal( new object[] { "ann", 30, "cc" }, new object[] { person.Name.Value, person.Age.Value, person.Code.Value } );

			person.Name.Value = "cy";
			person.Age.Value = 40;
			person.Code.Value = "c";
			person.CommitChanges();
			Assert.False( person.Modified );
			// After commit the new values are the baseline, so rollback changes nothing and
			// Code.Key stays 1, the length of c.
			person.RollbackChanges();
			Assert.Equal( new object[] { "cy", 40, "c", 1 }, new object[] { person.Name.Value, person.Age.Value, person.Code.Value, person.Code.Key } );

			var fields = new FieldCollection();
			// A FieldCollection used on its own holds each field it creates and reflects their
			// state in its own Modified.
			var plain = fields.Create<int>();
			plain.Value = 1;
			Assert.True( fields.Modified );
			fields.CommitChanges();
			Assert.False( fields.Modified );
			Assert.Single( fields );
		}

		[Fact]
		public void ReadOnlyFieldViews() {
			var field = FieldFactory.Create( 2 );
			// Adapt follows the source: once the source is 3 it shows 30, keeps 20 as its initial
			// value and reports Modified, while the Convert view still shows 2 and no change.
			var adapted = field.Adapt( i => i * 10 );
			var converted = field.Convert( i => i.ToString() );
			field.Value = 3;
			Assert.Equal( 30, adapted.Value );
			Assert.Equal( 20, adapted.InitialValue );
			Assert.True( adapted.Modified );
			Assert.Equal( "2", converted.Value );
			Assert.False( converted.Modified );
			// The first argument becomes InitialValue and the second Value.
			var readOnly = new ReadOnlyField<int>( 1, 2, true );
			Assert.Equal( new[] { 1, 2 }, new[] { readOnly.InitialValue, readOnly.Value } );
		}

		[Fact]
		public void PagedResults() {
			// ObjectCount is the number of objects in the page, 3, while TotalCount is the 10
			// passed first.
			var page = new PagedResult<int>( 10, 2, 3, Enumerable.Range( 4, 3 ) );
			Assert.Equal( 3, page.ObjectCount );
			Assert.Equal( new[] { 4, 5, 6 }, page.Objects );
			Assert.Equal( 10, page.TotalCount );
			// This overload takes a long total count and a non-generic collection.
			Assert.Equal( new object[] { 1 }, new PagedResult<object>( 1, 1, 1, 1L, new System.Collections.ArrayList { 1 } ).Objects );
			// PagingInfo(20, 3) gives page size 20 and page number 3; the empty page has no
			// objects and a total of 0.
			var empty = new EmptyPagedResult<int>( new PagingInfo( 20, 3 ) );
			Assert.Empty( empty.Objects );
			Assert.Equal( 0, empty.TotalCount );
			Assert.Equal( new[] { 20, 3 }, new[] { empty.PageSize, empty.PageNumber } );
		}

		private enum Column { Name, Age }

		[Fact]
		public void SortDescriptors() {
			var sorts = new[] { new SortInfo<Column>( Column.Age, false ), new SortInfo<Column>( Column.Name, true ) };
			// Map changes only the sort field and keeps each direction.
			var mapped = sorts.Map( c => "p_" + c ).ToArray();
			Assert.Equal( new[] { "p_Age", "p_Name" }, mapped.Select( s => s.SortField ) );
			Assert.Equal( new[] { false, true }, mapped.Select( s => s.IsAscending ) );
			Assert.Equal( 1, sorts[0].Map( c => (int)c ).SortField );
			// Sort field text is trimmed, and blank fields are refused, including empty ones
			// produced by Map.
			Assert.Equal( "Name", new SortingInfo( " Name ", true ).SortField );
			Assert.Throws<ArgumentException>( () => new SortingInfo( "  ", true ) );
			Assert.Throws<ArgumentException>( () => sorts[0].Map( c => "" ) );
		}

		[Fact]
		public void LoadMoreSorts() {
			var sorts = new LoadMoreSortInfo<Column>[] {
				new LoadMoreSortInfo<Column, int>( Column.Age, false, 30 ),
				new LoadMoreSortInfo<Column, string>( Column.Name, true ),
			};
			// Mapping keeps the cursor value 30 and each entry's value type; the Name entry has no
			// cursor, so TryGetExclusiveValue returns false.
			var mapped = sorts.Map( c => c.ToString().ToLowerInvariant() ).ToArray();
			Assert.Equal( new[] { "age", "name" }, mapped.Select( s => s.SortField ) );
			Assert.True( mapped[0].TryGetExclusiveValue( out object age ) );
			Assert.Equal( 30, age );
			Assert.Equal( typeof( int ), mapped[0].ValueType );
			Assert.False( mapped[1].TryGetExclusiveValue( out object _ ) );
			Assert.Equal( typeof( string ), mapped[1].ValueType );

			var typed = sorts[0].Map( c => (int)c );
			Assert.Equal( 1, typed.SortField );
			Assert.True( typed.TryGetExclusiveValue( out object typedAge ) && (int)typedAge == 30 );

			// Fields found in the dictionary are renamed with cursor and direction kept; the
			// others come back as the same instance.
			var translated = mapped.TranslateSortFields( new Dictionary<string, string> { { "age", "p.Age" } } ).ToArray();
			Assert.Equal( new[] { "p.Age", "name" }, translated.Select( s => s.SortField ) );
			Assert.Same( mapped[1], translated[1] );
			Assert.True( translated[0].TryGetExclusiveValue( out object kept ) && (int)kept == 30 );
			Assert.False( translated[0].IsAscending );
		}
	}
}
