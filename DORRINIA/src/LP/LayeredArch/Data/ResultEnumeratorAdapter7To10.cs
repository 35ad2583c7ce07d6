/*
 * Adapters that present already-built sequences, one per result, as a chained result enumerator
 * for seven to ten types. Each passes its first sequence to ResultEnumeratorAdapterBase<T1>, which
 * supplies this adapter's own enumeration, and keeps the rest in readonly fields. NextResult
 * builds a fresh adapter one type shorter whose first sequence is the current second one, so
 * repeated NextResult calls step through the results in order. CachedResultSet's GetResults
 * creates these adapters over its cached lists.
 */
using System.Collections.Generic;

namespace DORRINIA.LP.LayeredArch.Data {
	// class for querying multiple resultsets as separate resultsets

	public class ResultEnumeratorAdapter<T1, T2, T3, T4, T5, T6, T7>
    : ResultEnumeratorAdapterBase<T1>
    , IResultEnumerator<T1, T2, T3, T4, T5, T6, T7> {

      /// <summary>
      /// The remaining sequences, held by reference as passed in. This class never enumerates them
      /// itself; it only forwards them.
      /// </summary>
      private readonly IEnumerable<T2> m_second;
      private readonly IEnumerable<T3> m_third;
      private readonly IEnumerable<T4> m_forth;
      private readonly IEnumerable<T5> m_fifth;
      private readonly IEnumerable<T6> m_sixth;
      private readonly IEnumerable<T7> m_seventh;

      /// <summary>
      /// Arguments are stored without checks. Only first goes to the base class; the rest wait in
      /// fields for NextResult.
      /// </summary>
      public ResultEnumeratorAdapter(IEnumerable<T1> first,
                                     IEnumerable<T2> second,
                                     IEnumerable<T3> third,
                                     IEnumerable<T4> forth,
                                     IEnumerable<T5> fifth,
                                     IEnumerable<T6> sixth,
                                     IEnumerable<T7> seventh)
          : base(first) {
          m_second = second;
          m_third = third;
          m_forth = forth;
          m_fifth = fifth;
          m_sixth = sixth;
          m_seventh = seventh;
      }

      /// <summary>
      /// Every read creates a new adapter, so two reads return distinct objects over the same
      /// sequences. Example: on an adapter over (a, b, c, d, e, f, g), NextResult gives one over
      /// (b, c, d, e, f, g) with b as its first result, and a is left behind. The property never
      /// touches this adapter's own enumeration state.
      /// </summary>
      public IResultEnumerator<T2, T3, T4, T5, T6, T7> NextResult {
         get {
            return new ResultEnumeratorAdapter<T2, T3, T4, T5, T6, T7>(
               m_second,
               m_third,
               m_forth,
               m_fifth,
               m_sixth,
               m_seventh
            );
         }
      }
   }

   /// <summary>
   /// Eight-type form; identical to the seven-type one except for m_eighth.
   /// </summary>
   public class ResultEnumeratorAdapter<T1, T2, T3, T4, T5, T6, T7, T8>
    : ResultEnumeratorAdapterBase<T1>
    , IResultEnumerator<T1, T2, T3, T4, T5, T6, T7, T8> {

      private readonly IEnumerable<T2> m_second;
      private readonly IEnumerable<T3> m_third;
      private readonly IEnumerable<T4> m_forth;
      private readonly IEnumerable<T5> m_fifth;
      private readonly IEnumerable<T6> m_sixth;
      private readonly IEnumerable<T7> m_seventh;
      private readonly IEnumerable<T8> m_eighth;

      public ResultEnumeratorAdapter(IEnumerable<T1> first,
                                     IEnumerable<T2> second,
                                     IEnumerable<T3> third,
                                     IEnumerable<T4> forth,
                                     IEnumerable<T5> fifth,
                                     IEnumerable<T6> sixth,
                                     IEnumerable<T7> seventh,
                                     IEnumerable<T8> eighth)
          : base(first) {
          m_second = second;
          m_third = third;
          m_forth = forth;
          m_fifth = fifth;
          m_sixth = sixth;
          m_seventh = seventh;
          m_eighth = eighth;
      }

      /// <summary>
      /// Shifts by one: eight sequences in, seven out, second through eighth.
      /// </summary>
      public IResultEnumerator<T2, T3, T4, T5, T6, T7, T8> NextResult {
         get {
            return new ResultEnumeratorAdapter<T2, T3, T4, T5, T6, T7, T8>(
               m_second,
               m_third,
               m_forth,
               m_fifth,
               m_sixth,
               m_seventh,
               m_eighth
            );
         }
      }
   }

   /// <summary>
   /// Nine-type form, adding m_ninth.
   /// </summary>
   public class ResultEnumeratorAdapter<T1, T2, T3, T4, T5, T6, T7, T8, T9>
    : ResultEnumeratorAdapterBase<T1>
    , IResultEnumerator<T1, T2, T3, T4, T5, T6, T7, T8, T9> {

      private readonly IEnumerable<T2> m_second;
      private readonly IEnumerable<T3> m_third;
      private readonly IEnumerable<T4> m_forth;
      private readonly IEnumerable<T5> m_fifth;
      private readonly IEnumerable<T6> m_sixth;
      private readonly IEnumerable<T7> m_seventh;
      private readonly IEnumerable<T8> m_eighth;
      private readonly IEnumerable<T9> m_ninth;

      public ResultEnumeratorAdapter(IEnumerable<T1> first,
                                     IEnumerable<T2> second,
                                     IEnumerable<T3> third,
                                     IEnumerable<T4> forth,
                                     IEnumerable<T5> fifth,
                                     IEnumerable<T6> sixth,
                                     IEnumerable<T7> seventh,
                                     IEnumerable<T8> eighth,
                                     IEnumerable<T9> ninth)
          : base(first) {
          m_second = second;
          m_third = third;
          m_forth = forth;
          m_fifth = fifth;
          m_sixth = sixth;
          m_seventh = seventh;
          m_eighth = eighth;
          m_ninth = ninth;
      }

      /// <summary>
      /// Returns a new eight-type adapter over m_second through m_ninth.
      /// </summary>
      public IResultEnumerator<T2, T3, T4, T5, T6, T7, T8, T9> NextResult {
         get {
            return new ResultEnumeratorAdapter<T2, T3, T4, T5, T6, T7, T8, T9>(
               m_second,
               m_third,
               m_forth,
               m_fifth,
               m_sixth,
               m_seventh,
               m_eighth,
               m_ninth
            );
         }
      }
   }

   /// <summary>
   /// Ten-type form and the top of this chain: from here, NextResult steps down through nine, eight
   /// and seven types.
   /// </summary>
   public class ResultEnumeratorAdapter<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10>
    : ResultEnumeratorAdapterBase<T1>
    , IResultEnumerator<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> {

      private readonly IEnumerable<T2> m_second;
      private readonly IEnumerable<T3> m_third;
      private readonly IEnumerable<T4> m_forth;
      private readonly IEnumerable<T5> m_fifth;
      private readonly IEnumerable<T6> m_sixth;
      private readonly IEnumerable<T7> m_seventh;
      private readonly IEnumerable<T8> m_eighth;
      private readonly IEnumerable<T9> m_ninth;
      private readonly IEnumerable<T10> m_tenth;

      public ResultEnumeratorAdapter(IEnumerable<T1> first,
                                     IEnumerable<T2> second,
                                     IEnumerable<T3> third,
                                     IEnumerable<T4> forth,
                                     IEnumerable<T5> fifth,
                                     IEnumerable<T6> sixth,
                                     IEnumerable<T7> seventh,
                                     IEnumerable<T8> eighth,
                                     IEnumerable<T9> ninth,
                                     IEnumerable<T10> tenth)
          : base(first) {
          m_second = second;
          m_third = third;
          m_forth = forth;
          m_fifth = fifth;
          m_sixth = sixth;
          m_seventh = seventh;
          m_eighth = eighth;
          m_ninth = ninth;
          m_tenth = tenth;
      }

      /// <summary>
      /// The new adapter's first sequence is m_second, and T1 is gone from its type list.
      /// </summary>
      public IResultEnumerator<T2, T3, T4, T5, T6, T7, T8, T9, T10> NextResult {
         get {
            return new ResultEnumeratorAdapter<T2, T3, T4, T5, T6, T7, T8, T9, T10>(
               m_second,
               m_third,
               m_forth,
               m_fifth,
               m_sixth,
               m_seventh,
               m_eighth,
               m_ninth,
               m_tenth
            );
         }
      }
   }
}
