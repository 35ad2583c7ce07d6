/*
 * Static helpers that compare or test equality where either side may be null. Each one settles the
 * null cases first and passes only two non-null values on to CompareTo, Equals, or a supplied
 * comparer or delegate. In every overload null sorts before any value, two nulls are equal, and
 * one null against a value is unequal.
 */
using System;
using System.Collections.Generic;

namespace DORRINIA.Core.Comparisons {
	public static class NullableComparer {
		/// <summary>
		/// Example: Compare&lt;int&gt;( null, 5 ) returns -1, Compare&lt;int&gt;( 5, null ) returns
		/// 1, and two empty nullables return 0.
		/// </summary>
		public static int Compare<T>( Nullable<T> x, Nullable<T> y ) where T : struct, IComparable<T> {
			if( x.HasValue && y.HasValue ) {
				return x.Value.CompareTo( y.Value );
			} else if( !x.HasValue && !y.HasValue ) {
				return 0;
			} else if( x.HasValue ) {
				return 1; // y doesn't have a value
			} else { // y.HasValue
				return -1; // x doesn't have a value
			}
		}

		/// <summary>
		/// The plain y always has a value, so only x can be missing, and a missing x ranks below
		/// it.
		/// </summary>
		public static int Compare<T>( Nullable<T> x, T y ) where T : struct, IComparable<T> {
			if( x.HasValue ) {
				return x.Value.CompareTo( y ); // If non-null > null.
			} else { // !x.HasValue
				return -1; // x doesn't have a value
			}
		}

		public static int Compare<T>( T x, Nullable<T> y ) where T : struct, IComparable<T> {
			if( y.HasValue ) {
				return x.CompareTo( y.Value ); // If non-null > null.
			} else { // !y.HasValue
				return 1; // y doesn't have a value
			}
		}

		/// <summary>
		/// For a value-type T the null checks are always false, so the call goes straight to
		/// CompareTo; for a reference type, a null x or y never reaches CompareTo.
		/// </summary>
		public static int Compare<T>( T x, T y ) where T : IComparable<T> {
			if( x == null && y == null ) {
				return 0;
			} else if( x == null && y != null ) {
				return -1;
			} else if( x != null && y == null ) {
				return 1;
			} else /* NOT NULL */ {
				return x.CompareTo( y );
			}
		}

		/// <summary>
		/// The comparer only ever sees two non-null values, so it need not handle null itself.
		/// </summary>
		public static int Compare<T>( T x, T y, IComparer<T> nonNullComparer ) {
			if( x == null && y == null ) {
				return 0;
			} else if( x == null && y != null ) {
				return -1;
			} else if( x != null && y == null ) {
				return 1;
			} else /* NOT NULL */ {
				return nonNullComparer.Compare( x, y );
			}
		}

		public static int Compare<T>( T x, T y, Comparison<T> nonNullComparison ) {
			if( x == null && y == null ) {
				return 0;
			} else if( x == null && y != null ) {
				return -1;
			} else if( x != null && y == null ) {
				return 1;
			} else /* NOT NULL */ {
				return nonNullComparison( x, y );
			}
		}

		/// <summary>
		/// The delegate takes no arguments, so it must already capture x and y itself; it runs only
		/// when both are non-null.
		/// </summary>
		public static int Compare<T>( T x, T y, Func<int> nonNullComparison ) {
			if( x == null && y == null ) {
				return 0;
			} else if( x == null && y != null ) {
				return -1;
			} else if( x != null && y == null ) {
				return 1;
			} else /* NOT NULL */ {
				return nonNullComparison();
			}
		}

		public static bool AreEqual<T>( Nullable<T> x, Nullable<T> y ) where T : struct, IEquatable<T> {
			if( x.HasValue && y.HasValue ) {
				return x.Value.Equals( y.Value );
			} else if( !x.HasValue && !y.HasValue ) {
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// A value never equals an empty nullable, so a missing y gives false.
		/// </summary>
		public static bool AreEqual<T>( T x, Nullable<T> y ) where T : struct, IEquatable<T> {
			if( y.HasValue ) {
				return x.Equals( y.Value );
			} else {
				return false;
			}
		}

		public static bool AreEqual<T>( Nullable<T> x, T y ) where T : struct, IEquatable<T> {
			if( x.HasValue ) {
				return y.Equals( x.Value );
			} else {
				return false;
			}
		}

		/// <summary>
		/// Equals runs only when both sides are non-null, so a null x never has a method called on
		/// it.
		/// </summary>
		public static bool AreEqual<T>( T x, T y ) where T : IEquatable<T> {
			if( x != null && y != null ) {
				return x.Equals( y );
			} else if( x == null && y == null ) {
				return true;
			} else {
				return false;
			}
		}

		public static bool AreEqual<T>( T x, T y, IEqualityComparer<T> nonNullEqualityComparer ) {
			if( x != null && y != null ) {
				return nonNullEqualityComparer.Equals( x, y );
			} else if( x == null && y == null ) {
				return true;
			} else {
				return false;
			}
		}

		public static bool AreEqual<T>( T x, T y, EqualityComparison<T> nonNullEqualityComparer ) {
			if( x != null && y != null ) {
				return nonNullEqualityComparer( x, y );
			} else if( x == null && y == null ) {
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// As with the Compare overload above, the delegate must capture x and y itself, and it is
		/// called only for a non-null pair.
		/// </summary>
		public static bool AreEqual<T>( T x, T y, Func<bool> nonNullEqualityComparer ) {
			if( x != null && y != null ) {
				return nonNullEqualityComparer();
			} else if( x == null && y == null ) {
				return true;
			} else {
				return false;
			}
		}
	}
}
