/*
 * Compares two arrays position by position. A null array throws, different lengths give false, the
 * first pair the comparison rejects gives false, and otherwise the result is true, so two empty
 * arrays are equal. The other two overloads pass IEquatable<T>.Equals or an IEqualityComparer<T>
 * into the delegate form.
 */
using System;
using System.Collections.Generic;

namespace DORRINIA.Core.Comparisons {
	/// <summary>
	/// This class handles array comparison
	/// </summary>
	public static class ArrayComparer {
		public static bool AreEqual<T>( T[] first, T[] second, EqualityComparison<T> equalityComparison ) {
			if( first == null ) {
				throw new ArgumentNullException( "first" );
			}
			if( second == null ) {
				throw new ArgumentNullException( "second" );
			}

			if( first.Length != second.Length ) {
				return false;
			}

			// iterate the arrays and compare them
			for( int i = 0; i < first.Length; i++ ) {
				bool equal = equalityComparison( first[ i ], second[ i ] );
				if( !equal ) {
					return false;
				}
			}
			return true;
		}

		public static bool AreEqual<T>( T[] first, T[] second )
			where T : IEquatable<T> {
			return AreEqual( first, second, ( xI, yI ) => xI.Equals( yI ) );
		}

		public static bool AreEqual<T>( T[] first, T[] second, IEqualityComparer<T> equalityComparer ) {
			return AreEqual( first, second, equalityComparer.Equals );
		}
	}
}
