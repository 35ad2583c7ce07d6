/*
 * Orders items of one type by up to five keys, each taken from the item by a selector delegate.
 * The static overloads build an n-key comparison by calling the overload for n-1 keys and reading
 * key n only on a tie. The IComparer overloads turn each comparer into a Comparison and forward to
 * the delegate overloads. The generic classes apply the same rule as reusable IComparer objects,
 * with each level's Compare calling base.Compare first. At every level, two null items compare
 * equal and a lone null item sorts first.
 */
using System;
using System.Collections.Generic;

namespace DORRINIA.Core.Comparisons {
	/// <summary>
	/// Multi-key comparisons: later keys are consulted only when all earlier keys tie.
	/// </summary>
	public static class GenericComparer {

		/// <summary>
		/// Null items sort before non-null ones; key values themselves must not be null, since
		/// CompareTo is called on the first one.
		/// </summary>
		public static int Compare<TItem, T1>( TItem x, TItem y, Func<TItem, T1> firstKeySelector ) where T1 : IComparable<T1> {
			// Both keys are read fresh on every call, with no caching; for int keys 3 and 7,
			// CompareTo returns a negative value, so x sorts before y.
			if( x != null && y != null ) {
				var a = firstKeySelector( x );
				var b = firstKeySelector( y );
				var retVal = a.CompareTo( b );
				return retVal;
			} else if( x == null && y == null ) {
				// Two null items tie here, and every multi-key overload then stops because x is
				// null, so no selector ever receives a null item.
				return 0;
			} else if( x != null ) {
				// Extreme values rather than 1 and -1; callers must test the sign only, since
				// negating Int32.MinValue overflows.
				return Int32.MaxValue;
			} else {
				// Only x is null, so x sorts before y.
				return Int32.MinValue;
			}
		}

		/// <summary>
		/// Two keys: the first overload settles the nulls and the first key, and the second key is
		/// read only on a tie.
		/// </summary>
		public static int Compare<TItem, T1, T2>( TItem x, TItem y, Func<TItem, T1> firstKeySelector, Func<TItem, T2> secondKeySelector )
			where T1 : IComparable<T1>
			where T2 : IComparable<T2> {
			int retVal;

			// Example: keys (Smith, 30) and (Smith, 25) tie on the first key, so the second
			// decides and the result is positive.
			retVal = Compare( x, y, firstKeySelector );
			// A zero with non-null x means y is non-null too, because a single null item yields an
			// extreme value, not 0. The second selector is therefore only called on two real
			// items.
			if( retVal == 0 && x != null ) {
				var a = secondKeySelector( x );
				var b = secondKeySelector( y );
				retVal = a.CompareTo( b );
			}

			return retVal;
		}

		/// <summary>
		/// Three keys: the same ladder one step higher, so each call still reads the first key of
		/// each item once and reads later keys only as far as ties reach.
		/// </summary>
		public static int Compare<TItem, T1, T2, T3>(
			TItem x,
			TItem y,
			Func<TItem, T1> firstKeySelector,
			Func<TItem, T2> secondKeySelector,
			Func<TItem, T3> thirdKeySelector
		)
			where T1 : IComparable<T1>
			where T2 : IComparable<T2>
			where T3 : IComparable<T3> {
			int retVal;

			retVal = Compare(
				x,
				y,
				firstKeySelector,
				secondKeySelector
			);
			if( retVal == 0 && x != null ) {
				var a = thirdKeySelector( x );
				var b = thirdKeySelector( y );
				retVal = a.CompareTo( b );
			}

			return retVal;
		}


		/// <summary>
		/// Four keys, chained onto the three-key overload; the parameter spelling "forth" is used
		/// as it stands throughout the file.
		/// </summary>
		public static int Compare<TItem, T1, T2, T3, T4>(
			TItem x,
			TItem y,
			Func<TItem, T1> firstKeySelector,
			Func<TItem, T2> secondKeySelector,
			Func<TItem, T3> thirdKeySelector,
			Func<TItem, T4> forthKeySelector
		)
			where T1 : IComparable<T1>
			where T2 : IComparable<T2>
			where T3 : IComparable<T3>
			where T4 : IComparable<T4> {
			int retVal;

			retVal = Compare(
				x,
				y,
				firstKeySelector,
				secondKeySelector,
				thirdKeySelector
			);
			if( retVal == 0 && x != null ) {
				var a = forthKeySelector( x );
				var b = forthKeySelector( y );
				retVal = a.CompareTo( b );
			}

			return retVal;
		}

		/// <summary>
		/// Example for five keys: (A,1,1,1,1) against (A,1,1,1,2) ties through four levels, and the
		/// fifth CompareTo gives a negative result.
		/// </summary>
		public static int Compare<TItem, T1, T2, T3, T4, T5>(
			TItem x,
			TItem y,
			Func<TItem, T1> firstKeySelector,
			Func<TItem, T2> secondKeySelector,
			Func<TItem, T3> thirdKeySelector,
			Func<TItem, T4> forthKeySelector,
			Func<TItem, T5> fifthKeySelector
		)
			where T1 : IComparable<T1>
			where T2 : IComparable<T2>
			where T3 : IComparable<T3>
			where T4 : IComparable<T4>
			where T5 : IComparable<T5> {
			int retVal;

			retVal = Compare(
				x,
				y,
				firstKeySelector,
				secondKeySelector,
				thirdKeySelector,
				forthKeySelector
			);

			if( retVal == 0 && x != null ) {
				var a = fifthKeySelector( x );
				var b = fifthKeySelector( y );
				retVal = a.CompareTo( b );
			}

			return retVal;
		}


		// ---- With Comparers ---- //

		public static int Compare<TItem, T1>( TItem x, TItem y, Func<TItem, T1> firstKeySelector, Comparison<T1> firstComparer ) {
			// This overload applies the same null rule as the CompareTo version, but the keys go
			// to the caller's Comparison, so null key values reach that delegate rather than being
			// dereferenced.
			if( x != null && y != null ) {
				var a = firstKeySelector( x );
				var b = firstKeySelector( y );
				var retVal = firstComparer( a, b );
				return retVal;
			} else if( x == null && y == null ) {
				return 0;
			} else if( x != null ) {
				return Int32.MaxValue;
			} else {
				return Int32.MinValue;
			}
		}

		/// <summary>
		/// Comparisons pair with selectors by position; mismatched pairs fail at compile time
		/// through T1 and T2.
		/// </summary>
		public static int Compare<TItem, T1, T2>(
			TItem x,
			TItem y,
			Func<TItem, T1> firstKeySelector,
			Comparison<T1> firstComparer,
			Func<TItem, T2> secondKeySelector,
			Comparison<T2> secondComparer
		) {
			int retVal;

			// Example: with a case-insensitive first comparison, "abc" and "ABC" tie, so the
			// second pair decides between them.
			retVal = Compare(
				x,
				y,
				firstKeySelector,
				firstComparer
			);

			// As with the CompareTo overloads, a zero here with non-null x implies both items are
			// non-null.
			if( retVal == 0 && x != null ) {
				var a = secondKeySelector( x );
				var b = secondKeySelector( y );
				retVal = secondComparer( a, b );
			}

			return retVal;
		}

		public static int Compare<TItem, T1, T2, T3>(
			TItem x,
			TItem y,
			Func<TItem, T1> firstKeySelector,
			Comparison<T1> firstComparer,
			Func<TItem, T2> secondKeySelector,
			Comparison<T2> secondComparer,
			Func<TItem, T3> thirdKeySelector,
			Comparison<T3> thirdComparer
		) {
			int retVal;

			// Each comparer overload delegates all earlier pairs in one call, so the null handling
			// is kept only in the single-key version.
			retVal = Compare(
				x,
				y,
				firstKeySelector,
				firstComparer,
				secondKeySelector,
				secondComparer
			);
			if( retVal == 0 && x != null ) {
				var a = thirdKeySelector( x );
				var b = thirdKeySelector( y );
				retVal = thirdComparer( a, b );
			}

			return retVal;
		}


		public static int Compare<TItem, T1, T2, T3, T4>(
			TItem x,
			TItem y,
			Func<TItem, T1> firstKeySelector,
			Comparison<T1> firstComparer,
			Func<TItem, T2> secondKeySelector,
			Comparison<T2> secondComparer,
			Func<TItem, T3> thirdKeySelector,
			Comparison<T3> thirdComparer,
			Func<TItem, T4> forthKeySelector,
			Comparison<T4> forthComparer
		) {
			int retVal;

			// Four pairs: the first three are resolved by the three-pair overload before the
			// fourth pair is consulted.
			retVal = Compare(
				x,
				y,
				firstKeySelector,
				firstComparer,
				secondKeySelector,
				secondComparer,
				thirdKeySelector,
				thirdComparer
			);

			if( retVal == 0 && x != null ) {
				var a = forthKeySelector( x );
				var b = forthKeySelector( y );
				retVal = forthComparer( a, b );
			}

			return retVal;
		}

		public static int Compare<TItem, T1, T2, T3, T4, T5>(
			TItem x,
			TItem y,
			Func<TItem, T1> firstKeySelector,
			Comparison<T1> firstComparer,
			Func<TItem, T2> secondKeySelector,
			Comparison<T2> secondComparer,
			Func<TItem, T3> thirdKeySelector,
			Comparison<T3> thirdComparer,
			Func<TItem, T4> forthKeySelector,
			Comparison<T4> forthComparer,
			Func<TItem, T5> fifthKeySelector,
			Comparison<T5> fifthComparer
		) {
			int retVal;

			// Five pairs: the fifth comparison runs only when all four earlier pairs return 0.
			retVal = Compare(
				x,
				y,
				firstKeySelector,
				firstComparer,
				secondKeySelector,
				secondComparer,
				thirdKeySelector,
				thirdComparer,
				forthKeySelector,
				forthComparer
			);
			if( retVal == 0 && x != null ) {
				var a = fifthKeySelector( x );
				var b = fifthKeySelector( y );
				retVal = fifthComparer( a, b );
			}

			return retVal;
		}


		/// <summary>
		/// These overloads forward IComparer.Compare as a Comparison; a null comparer throws when
		/// its method group is taken, even if that key is never reached.
		/// </summary>
		public static int Compare<TItem, T1>( TItem x, TItem y, Func<TItem, T1> firstKeySelector, IComparer<T1> firstComparer ) {
			// The method group conversion yields a Comparison bound to this comparer instance,
			// which the delegate overload then calls.
			return Compare(
				x,
				y,
				firstKeySelector,
				firstComparer.Compare
			);
		}

		public static int Compare<TItem, T1, T2>( TItem x, TItem y, Func<TItem, T1> firstKeySelector, IComparer<T1> firstComparer, Func<TItem, T2> secondKeySelector, IComparer<T2> secondComparer ) {
			// Each pair is converted the same way, in order, so key positions stay aligned with
			// their comparers.
			return Compare(
				x,
				y,
				firstKeySelector,
				firstComparer.Compare,
				secondKeySelector,
				secondComparer.Compare
			);
		}

		public static int Compare<TItem, T1, T2, T3>( TItem x, TItem y, Func<TItem, T1> firstKeySelector, IComparer<T1> firstComparer, Func<TItem, T2> secondKeySelector, IComparer<T2> secondComparer, Func<TItem, T3> thirdKeySelector, IComparer<T3> thirdComparer ) {
			// Three comparers forwarded in order to the three-pair delegate overload.
			return Compare(
				x,
				y,
				firstKeySelector,
				firstComparer.Compare,
				secondKeySelector,
				secondComparer.Compare,
				thirdKeySelector,
				thirdComparer.Compare
			);
		}

		public static int Compare<TItem, T1, T2, T3, T4>( TItem x, TItem y, Func<TItem, T1> firstKeySelector, IComparer<T1> firstComparer, Func<TItem, T2> secondKeySelector, IComparer<T2> secondComparer, Func<TItem, T3> thirdKeySelector, IComparer<T3> thirdComparer, Func<TItem, T4> forthKeySelector, IComparer<T4> forthComparer ) {
			// Four comparers forwarded in order to the four-pair delegate overload.
			return Compare(
				x,
				y,
				firstKeySelector,
				firstComparer.Compare,
				secondKeySelector,
				secondComparer.Compare,
				thirdKeySelector,
				thirdComparer.Compare,
				forthKeySelector,
				forthComparer.Compare
			);
		}

		public static int Compare<TItem, T1, T2, T3, T4, T5>( TItem x, TItem y, Func<TItem, T1> firstKeySelector, IComparer<T1> firstComparer, Func<TItem, T2> secondKeySelector, IComparer<T2> secondComparer, Func<TItem, T3> thirdKeySelector, IComparer<T3> thirdComparer, Func<TItem, T4> forthKeySelector, IComparer<T4> forthComparer, Func<TItem, T5> fifthKeySelector, IComparer<T5> fifthComparer ) {
			// Five comparers forwarded in order to the five-pair delegate overload.
			return Compare(
				x,
				y,
				firstKeySelector,
				firstComparer.Compare,
				secondKeySelector,
				secondComparer.Compare,
				thirdKeySelector,
				thirdComparer.Compare,
				forthKeySelector,
				forthComparer.Compare,
				fifthKeySelector,
				fifthComparer.Compare
			);
		}
	}

	/// <summary>
	/// Reusable IComparer for one key; subclasses add keys by chaining to base.Compare, so key
	/// order equals inheritance depth.
	/// </summary>
	public class GenericComparer<TItem, T1> : IComparer<TItem> {
		/// <summary>
		/// Each class level holds only its own key and comparison. These fields are private, so
		/// same-named fields in derived classes are separate storage.
		/// </summary>
		private readonly Comparison<T1> m_comparer;
		private readonly Func<TItem, T1> m_keySelector;

		/// <summary>
		/// Both arguments are checked here so Compare never meets a null delegate.
		/// </summary>
		public GenericComparer( Func<TItem, T1> firstKeySelector, Comparison<T1> firstComparer ) {
			if( firstKeySelector == null ) {
				throw new ArgumentNullException( "firstKeySelector" );
			}

			if( firstComparer == null ) {
				throw new ArgumentNullException( "firstComparer" );
			}

			// Both fields are readonly and set once here, so an instance always compares the same
			// way.
			m_comparer = firstComparer;
			m_keySelector = firstKeySelector;
		}

		/// <summary>
		/// Virtual so each derived comparer can run this first and break ties afterwards.
		/// </summary>
		public virtual int Compare( TItem x, TItem y ) {
			// This is the single place where the class hierarchy handles nulls, and every derived
			// Compare starts from this result.
			if( x != null && y != null ) {
				var a = m_keySelector( x );
				var b = m_keySelector( y );
				var retVal = m_comparer( a, b );
				return retVal;
			} else if( x == null && y == null ) {
				return 0;
			} else if( x != null ) {
				return Int32.MaxValue;
			} else {
				return Int32.MinValue;
			}
		}
	}

	/// <summary>
	/// Re-listing IComparer&lt;TItem&gt; is harmless; the override of Compare is what makes the
	/// second key count.
	/// </summary>
	public class GenericComparer<TItem, T1, T2> : GenericComparer<TItem, T1>, IComparer<TItem> {
		/// <summary>
		/// These fields hold the second key and its comparison; the first key remains in the base
		/// fields.
		/// </summary>
		private readonly Comparison<T2> m_comparer;
		private readonly Func<TItem, T2> m_keySelector;

		public GenericComparer(
			Func<TItem, T1> firstKeySelector,
			Comparison<T1> firstComparer,
			Func<TItem, T2> secondKeySelector,
			Comparison<T2> secondComparer
		)
			: base( firstKeySelector, firstComparer ) {
			// The base constructor runs first, so a null first selector or comparison is reported
			// before either second argument is checked.
			if( secondKeySelector == null ) {
				throw new ArgumentNullException( "secondKeySelector" );
			}

			if( secondComparer == null ) {
				throw new ArgumentNullException( "secondComparer" );
			}

			m_keySelector = secondKeySelector;
			m_comparer = secondComparer;
		}

		public override int Compare( TItem x, TItem y ) {
			// A call through any reference reaches the most-derived override, which walks down to
			// this level and then resolves the first key.
			var retVal = base.Compare( x, y );

			// A zero with non-null x means both items are non-null, so the second selector gets no
			// null item.
			if( retVal == 0 && x != null ) {
				var a = m_keySelector( x );
				var b = m_keySelector( y );
				retVal = m_comparer( a, b );
			}

			return retVal;
		}
	}

	/// <summary>
	/// Three keys: one level deeper than the two-key class, with the third key as a tiebreaker.
	/// </summary>
	public class GenericComparer<TItem, T1, T2, T3> : GenericComparer<TItem, T1, T2>, IComparer<TItem> {
		private readonly Comparison<T3> m_comparer;
		private readonly Func<TItem, T3> m_keySelector;

		public GenericComparer(
			Func<TItem, T1> firstKeySelector,
			Comparison<T1> firstComparer,
			Func<TItem, T2> secondKeySelector,
			Comparison<T2> secondComparer,
			Func<TItem, T3> thirdKeySelector,
			Comparison<T3> thirdComparer
		)
			: base( firstKeySelector, firstComparer, secondKeySelector, secondComparer ) {
			// These checks run only after both base levels have validated their own arguments.
			if( thirdKeySelector == null ) {
				throw new ArgumentNullException( "thirdKeySelector" );
			}

			if( thirdComparer == null ) {
				throw new ArgumentNullException( "thirdComparer" );
			}

			m_keySelector = thirdKeySelector;
			m_comparer = thirdComparer;
		}

		public override int Compare( TItem x, TItem y ) {
			// The first two keys come from base.Compare; the third key is read only if that result
			// is 0.
			var retVal = base.Compare( x, y );
			if( retVal == 0 && x != null ) {
				var a = m_keySelector( x );
				var b = m_keySelector( y );
				retVal = m_comparer( a, b );
			}

			return retVal;
		}
	}

	/// <summary>
	/// Four keys: adds a fourth tiebreaker over the three-key class.
	/// </summary>
	public class GenericComparer<TItem, T1, T2, T3, T4> : GenericComparer<TItem, T1, T2, T3>, IComparer<TItem> {
		private readonly Comparison<T4> m_comparer;
		private readonly Func<TItem, T4> m_keySelector;

		public GenericComparer(
			Func<TItem, T1> firstKeySelector,
			Comparison<T1> firstComparer,
			Func<TItem, T2> secondKeySelector,
			Comparison<T2> secondComparer,
			Func<TItem, T3> thirdKeySelector,
			Comparison<T3> thirdComparer,
			Func<TItem, T4> forthKeySelector,
			Comparison<T4> forthComparer
		)
			: base( firstKeySelector, firstComparer, secondKeySelector, secondComparer, thirdKeySelector, thirdComparer ) {
			// As at each level, the null checks come after the base constructor has finished.
			if( forthKeySelector == null ) {
				throw new ArgumentNullException( "forthKeySelector" );
			}

			if( forthComparer == null ) {
				throw new ArgumentNullException( "forthComparer" );
			}

			m_keySelector = forthKeySelector;
			m_comparer = forthComparer;
		}

		public override int Compare( TItem x, TItem y ) {
			int retVal;
			// The recursion runs down through three base overrides before this level reads its
			// key.
			retVal = base.Compare( x, y );
			if( retVal == 0 && x != null ) {
				var a = m_keySelector( x );
				var b = m_keySelector( y );
				retVal = m_comparer( a, b );
			}

			return retVal;
		}
	}

	/// <summary>
	/// Five keys: the deepest class, so its Compare triggers four base calls before reading its own
	/// key.
	/// </summary>
	public class GenericComparer<TItem, T1, T2, T3, T4, T5> : GenericComparer<TItem, T1, T2, T3, T4>, IComparer<TItem> {
		private readonly Comparison<T5> m_comparer;
		private readonly Func<TItem, T5> m_keySelector;

		public GenericComparer(
			Func<TItem, T1> firstKeySelector,
			Comparison<T1> firstComparer,
			Func<TItem, T2> secondKeySelector,
			Comparison<T2> secondComparer,
			Func<TItem, T3> thirdKeySelector,
			Comparison<T3> thirdComparer,
			Func<TItem, T4> forthKeySelector,
			Comparison<T4> forthComparer,
			Func<TItem, T5> fifthKeySelector,
			Comparison<T5> fifthComparer
		)
			: base( firstKeySelector, firstComparer, secondKeySelector, secondComparer, thirdKeySelector, thirdComparer, forthKeySelector, forthComparer ) {
			// A null fifth argument is reported only after all four earlier pairs pass their
			// checks.
			if( fifthKeySelector == null ) {
				throw new ArgumentNullException( "fifthKeySelector" );
			}

			if( fifthComparer == null ) {
				throw new ArgumentNullException( "fifthComparer" );
			}

			m_keySelector = fifthKeySelector;
			m_comparer = fifthComparer;
		}

		public override int Compare( TItem x, TItem y ) {
			int retVal;
			retVal = base.Compare( x, y );
			// Example: items that tie on four keys and have fifth keys 2 and 5 give the sign of
			// m_comparer(2, 5), which is negative for ascending integer order.
			if( retVal == 0 && x != null ) {
				var a = m_keySelector( x );
				var b = m_keySelector( y );
				retVal = m_comparer( a, b );
			}

			return retVal;
		}
	}
}
