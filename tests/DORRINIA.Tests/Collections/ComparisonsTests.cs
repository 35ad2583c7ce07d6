/*
 * Uses xUnit to test the comparison and logic helpers. It covers comparers built by key, combined
 * or inverted, null-aware comparison and equality, equality taken from functions or comparers,
 * element-wise array equality, predicates combined with a LogicOperator, and selecting through
 * TryGetFunc. The shared People data has two people aged 30, so the ordering tests show how ties
 * are broken.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORRINIA.Core.Comparisons;
using DORRINIA.Core.Logic;
using Xunit;

namespace DORRINIA.Tests.Collections {
	public class ComparisonsTests {
		private sealed class Person {
			public string Name;
			public int Age;
		}

		/// <summary>
		/// bo and cy share age 30, so a comparer's second key decides their order.
		/// </summary>
		private static readonly Person[] People = {
			new Person { Name = "bo", Age = 30 },
			new Person { Name = "al", Age = 40 },
			new Person { Name = "cy", Age = 30 },
		};

		[Fact]
		public void BuildingComparers() {
			var byAgeThenName = new ComparerBuilder<Person>()
				.OrderByDescending( p => p.Age )
				.OrderBy( p => p.Name, StringComparer.Ordinal )
				.CreateComparer();
			// Descending age puts al (40) first, and the tie between bo and cy is broken by
			// ordinal name.
			Assert.Equal( new[] { "al", "bo", "cy" }, People.OrderBy( p => p, byAgeThenName ).Select( p => p.Name ) );

			var generic = new GenericComparer<Person, int, string>( p => p.Age, ( a, b ) => a.CompareTo( b ), p => p.Name, string.CompareOrdinal );
			// Ascending age, then name: bo and cy (30) come before al (40).
			Assert.Equal( new[] { "bo", "cy", "al" }, People.OrderBy( p => p, generic ).Select( p => p.Name ) );
			// A null Person sorts before a non-null one, and two nulls compare equal.
			Assert.True( generic.Compare( null, People[0] ) < 0 );
			Assert.Equal( 0, generic.Compare( null, null ) );
			Assert.Equal( 0, GenericComparer.Compare<Person, int, string>( null, null, p => p.Age, p => p.Name ) );
			Assert.Equal( 0, new GenericComparer<Person, int>( p => p.Age, ( a, b ) => a.CompareTo( b ) ).Compare( null, null ) );
			Assert.True( GenericComparer.Compare( People[0], People[2], p => p.Age, p => p.Name ) < 0 );

			// The second comparison swaps its arguments, so names at the same age sort in reverse.
			var composite = new CompositeComparer<Person>( new Comparison<Person>[] { ( x, y ) => x.Age.CompareTo( y.Age ), ( x, y ) => string.CompareOrdinal( y.Name, x.Name ) } );
			// Age ascending, then reversed name: cy before bo, then al.
			Assert.Equal( new[] { "cy", "bo", "al" }, People.OrderBy( p => p, composite ).Select( p => p.Name ) );

			IComparer<Person> byAge = Comparer<Person>.Create( ( x, y ) => x.Age.CompareTo( y.Age ) );
			// InvertedComparer reverses name order, giving the same result as the composite above.
			var thenByName = byAge.ThenBy( new InvertedComparer<Person>( Comparer<Person>.Create( ( x, y ) => string.CompareOrdinal( x.Name, y.Name ) ) ) );
			Assert.Equal( new[] { "cy", "bo", "al" }, People.OrderBy( p => p, thenByName ).Select( p => p.Name ) );
			Comparison<Person> ageComparison = ( x, y ) => x.Age.CompareTo( y.Age );
			var thenByComparison = ageComparison.ThenBy( ( x, y ) => string.CompareOrdinal( x.Name, y.Name ) );
			Assert.True( thenByComparison( People[0], People[2] ) < 0 );

			var sequences = new EnumerableComparer<int>();
			Assert.True( sequences.Compare( new[] { 1, 2 }, new[] { 1, 3 } ) < 0 );
			// After an equal prefix, the longer sequence sorts after the shorter one.
			Assert.True( sequences.Compare( new[] { 1, 2 }, new[] { 1 } ) > 0 );
			Assert.Equal( 0, sequences.Compare( new int[0], new int[0] ) );
		}

		[Fact]
		public void NullAwareComparers() {
			// null sorts before any value, and two nulls compare equal.
			Assert.True( NullableComparer.Compare<int>( null, 1 ) < 0 );
			Assert.True( NullableComparer.Compare<int>( 1, (int?)null ) > 0 );
			Assert.Equal( 0, NullableComparer.Compare<int>( (int?)null, (int?)null ) );
			Assert.True( NullableComparer.Compare<int>( (int?)2, (int?)1 ) > 0 );
			Assert.True( NullableComparer.Compare( null, "a" ) < 0 );
			Assert.True( NullableComparer.AreEqual<int>( (int?)null, (int?)null ) );
			// null and 0 are not equal.
			Assert.False( NullableComparer.AreEqual<int>( null, 0 ) );

			IEqualityComparer<string> wrapper = new NullableEqualityComparerWrapper<string>( StringComparer.OrdinalIgnoreCase );
			Assert.True( wrapper.Equals( null, null ) );
			Assert.False( wrapper.Equals( "a", null ) );
			Assert.True( wrapper.Equals( "a", "A" ) );
			// The wrapper gives null a hash of 0.
			Assert.Equal( 0, wrapper.GetHashCode( null ) );
		}

		[Fact]
		public void EqualityFromFunctionsAndArrays() {
			var byLength = new EqualityComparerAdapter<string>( ( x, y ) => x.Length == y.Length, s => s.Length );
			// Distinct keeps the first string of each length, so "b" is dropped as equal to "a".
			Assert.Equal( new[] { "a", "bb" }, new[] { "a", "b", "bb" }.Distinct( byLength ) );
			var fromComparer = new EqualityComparerAdapter<string>( StringComparer.OrdinalIgnoreCase, s => s.ToUpperInvariant().GetHashCode() );
			Assert.True( fromComparer.Equals( "x", "X" ) );

			Assert.True( ArrayComparer.AreEqual( new[] { 1, 2 }, new[] { 1, 2 } ) );
			Assert.False( ArrayComparer.AreEqual( new[] { 1, 2 }, new[] { 1 } ) );
			EqualityComparison<string> ignoreCase = ( x, y ) => string.Equals( x, y, StringComparison.OrdinalIgnoreCase );
			Assert.True( ArrayComparer.AreEqual( new[] { "a" }, new[] { "A" }, ignoreCase ) );
			// StringComparer.Ordinal tells "a" and "A" apart, unlike the case-ignoring comparison
			// above.
			Assert.False( ArrayComparer.AreEqual( new[] { "a" }, new[] { "A" }, StringComparer.Ordinal ) );
			Assert.Throws<ArgumentNullException>( () => ArrayComparer.AreEqual( null, new[] { 1 } ) );
		}

		[Fact]
		public void CombinedPredicates() {
			var predicates = new Predicate<int>[] { i => i > 0, i => i % 2 == 0 };
			var and = predicates.Combine( LogicOperator.And );
			var or = predicates.Combine( LogicOperator.Or );
			Assert.True( and( 2 ) );
			Assert.False( and( 3 ) );
			Assert.True( or( 3 ) );
			Assert.False( or( -1 ) );
			// With no predicates, And gives the default passed in, here true.
			Assert.True( new Predicate<int>[0].Combine( LogicOperator.And, true )( 0 ) );
			// With no predicates and no default given, Or gives false.
			Assert.False( new Func<int, bool>[0].Combine( LogicOperator.Or )( 0 ) );
			Assert.True( new Func<int, bool>[] { i => i == 1, i => i == 2 }.Combine( LogicOperator.Or )( 2 ) );
			// An operator value of 0 is rejected with ArgumentException.
			Assert.Throws<ArgumentException>( () => predicates.Combine( (LogicOperator)0 ) );
		}

		[Fact]
		public void TryGetFunctionsSelectWhereTheySucceed() {
			TryGetFunc<string, int> parse = int.TryParse;
			// "x" fails to parse and is skipped, so only the parsed values 1 and 3 remain.
			Assert.Equal( new[] { 1, 3 }, new[] { "1", "x", "3" }.SelectWhere( parse ) );
			TryGetFunc<int> none = ( out int value ) => { value = 0; return false; };
			Assert.False( none( out _ ) );
		}
	}
}
