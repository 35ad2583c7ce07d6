/*
 * Reads every row of a multi-result source into memory up front and then serves it back through
 * the same result-set interfaces, with one generic class for each arity from two to ten. Each
 * constructor asks the source for its results enumerator and drains it into a list with the static
 * Cache helper. It then follows NextResult to the enumerator for the remaining types and drains
 * that, repeating down to the last type. The nested using blocks keep each earlier enumerator
 * undisposed while later ones are read, and dispose them innermost first. Afterwards only the
 * lists are kept, and GetResults wraps them in a new ResultEnumeratorAdapter.
 */
using System;
using System.Collections.Generic;

namespace DORRINIA.LP.LayeredArch.Data {
	/// <summary>
	/// Non-generic holder for the draining helper shared by every generic CachedResultSet below.
	/// The generic classes call it as CachedResultSet.Cache, which resolves to this type because
	/// that name is written with no type arguments.
	/// </summary>
	sealed class CachedResultSet {

		/// <summary>
		/// Copies items in the order the enumerator yields them, calling MoveNext until it returns
		/// false and adding Current after each true result. It neither resets nor disposes the
		/// enumerator; the callers own it and dispose it in their using blocks. An enumerator that
		/// yields nothing gives an empty list, never null. If MoveNext or Current throws, the
		/// exception passes out and the partly filled local list is dropped.
		/// </summary>
		internal static IEnumerable<T> Cache<T>( IEnumerator<T> items ) {
			List<T> result = new List<T>();
			// Current is read only after MoveNext has returned true, so it is never read before
			// the first element or past the end.
			while( items.MoveNext() ) {
				result.Add( items.Current );
			}
			// The List is returned typed as IEnumerable<T>, so unlike the one-pass enumerator it
			// came from, it can be enumerated any number of times. With three rows in the source
			// it holds exactly those three, in source order.
			return result;
		}
	}

	/// <summary>
	/// Two-type form, and the pattern every larger arity below repeats with one more field,
	/// property and nesting level. The fields only ever hold the List&lt;T&gt; values built by
	/// Cache, so serializing an instance writes the cached rows and no reference to the source.
	/// </summary>
	[Serializable]
	public sealed class CachedResultSet<T1, T2> : IResultSet<T1, T2> {

		/// <summary>
		/// Cached rows of the first result. The field is readonly and assigned once in the
		/// constructor, so an instance never changes after it is built.
		/// </summary>
		private readonly IEnumerable<T1> m_first;
		private readonly IEnumerable<T2> m_second;

		/// <summary>
		/// Everything is read here, eagerly: when the constructor returns, both results have been
		/// fully drained, both enumerators disposed, and results is not referenced again. If
		/// reading fails, the exception escapes the constructor after the using blocks have
		/// disposed whatever was opened, so no instance is produced.
		/// </summary>
		public CachedResultSet( IResultSet<T1, T2> results ) {
			using( IResultEnumerator<T1, T2> first = results.GetResults() ) {
				m_first = CachedResultSet.Cache( first );
				// NextResult is taken only after the first enumerator has been drained, and first
				// stays undisposed until second is finished, so results are read in their source
				// order.
				using( IResultEnumerator<T2> second = first.NextResult ) {
					m_second = CachedResultSet.Cache( second );
				}
			}
		}

		/// <summary>
		/// Returns the cached list itself rather than a copy, so repeated reads give the same
		/// instance.
		/// </summary>
		public IEnumerable<T1> First {
			get { return m_first; }
		}

		public IEnumerable<T2> Second {
			get { return m_second; }
		}

		/// <summary>
		/// Builds a new adapter on each call over the same cached lists. Nothing is read from the
		/// original source again, so this can be called any number of times, including after that
		/// source is gone.
		/// </summary>
		public IResultEnumerator<T1, T2> GetResults() {
			return new ResultEnumeratorAdapter<T1, T2>( m_first, m_second );
		}
	}

	/// <summary>
	/// Three-type form; same steps as the two-type form, with a third list.
	/// </summary>
	[Serializable]
	public sealed class CachedResultSet<T1, T2, T3> : IResultSet<T1, T2, T3> {

		private readonly IEnumerable<T1> m_first;
		private readonly IEnumerable<T2> m_second;
		private readonly IEnumerable<T3> m_third;

		/// <summary>
		/// Reads in this order: first is drained, then its NextResult, then that one's NextResult.
		/// Disposal then runs third, second, first.
		/// </summary>
		public CachedResultSet( IResultSet<T1, T2, T3> results ) {
			using( IResultEnumerator<T1, T2, T3> first = results.GetResults() ) {
				m_first = CachedResultSet.Cache( first );
				using( IResultEnumerator<T2, T3> second = first.NextResult ) {
					m_second = CachedResultSet.Cache( second );
					// third comes from second.NextResult, not from first, because each enumerator
					// only reaches the results after its own. The type list shrinks by one per
					// step: T1,T2,T3, then T2,T3, then T3.
					using( IResultEnumerator<T3> third = second.NextResult ) {
						m_third = CachedResultSet.Cache( third );
					}
				}
			}
		}

		public IEnumerable<T1> First {
			get { return m_first; }
		}

		public IEnumerable<T2> Second {
			get { return m_second; }
		}

		public IEnumerable<T3> Third {
			get { return m_third; }
		}

		public IResultEnumerator<T1, T2, T3> GetResults() {
			return new ResultEnumeratorAdapter<T1, T2, T3>( m_first, m_second, m_third );
		}
	}

	/// <summary>
	/// Four-type form. The fourth result is exposed as Forth, the spelling its field and property
	/// use.
	/// </summary>
	[Serializable]
	public sealed class CachedResultSet<T1, T2, T3, T4> : IResultSet<T1, T2, T3, T4> {

		private readonly IEnumerable<T1> m_first;
		private readonly IEnumerable<T2> m_second;
      private readonly IEnumerable<T3> m_third;
      private readonly IEnumerable<T4> m_forth;

		/// <summary>
		/// Four nested reads. Each level's enumerator type drops its leading type argument, ending
		/// at IResultEnumerator&lt;T4&gt;, whose rows become m_forth.
		/// </summary>
		public CachedResultSet( IResultSet<T1, T2, T3, T4> results ) {
         using( IResultEnumerator<T1, T2, T3, T4> first = results.GetResults() ) {
				m_first = CachedResultSet.Cache( first );
				using( IResultEnumerator<T2, T3, T4> second = first.NextResult ) {
					m_second = CachedResultSet.Cache( second );
					using( IResultEnumerator<T3, T4> third = second.NextResult ) {
						m_third = CachedResultSet.Cache( third );
                  using( IResultEnumerator<T4> forth = third.NextResult ) {
                     m_forth = CachedResultSet.Cache( forth );
                  }
					}
				}
			}
		}

      public IEnumerable<T1> First {
         get { return m_first; }
      }

      public IEnumerable<T2> Second {
         get { return m_second; }
      }

      public IEnumerable<T3> Third {
         get { return m_third; }
      }

      public IEnumerable<T4> Forth {
         get { return m_forth; }
      }

		/// <summary>
		/// Arguments go in the same positional order the constructor filled them, so position n of
		/// the adapter receives the list cached from the nth result.
		/// </summary>
		public IResultEnumerator<T1, T2, T3, T4> GetResults() {
			return new ResultEnumeratorAdapter<T1, T2, T3, T4>( m_first, m_second, m_third, m_forth );
		}
	}

	/// <summary>
	/// Five-type form, adding Fifth.
	/// </summary>
	[Serializable]
	public sealed class CachedResultSet<T1, T2, T3, T4, T5> : IResultSet<T1, T2, T3, T4, T5> {

		private readonly IEnumerable<T1> m_first;
		private readonly IEnumerable<T2> m_second;
      private readonly IEnumerable<T3> m_third;
      private readonly IEnumerable<T4> m_forth;
      private readonly IEnumerable<T5> m_fifth;

		/// <summary>
		/// Five reads deep. Once m_fifth is filled, disposal runs from fifth back to first.
		/// </summary>
		public CachedResultSet( IResultSet<T1, T2, T3, T4, T5> results ) {
         using( IResultEnumerator<T1, T2, T3, T4, T5> first = results.GetResults() ) {
				m_first = CachedResultSet.Cache( first );
				using( IResultEnumerator<T2, T3, T4, T5> second = first.NextResult ) {
					m_second = CachedResultSet.Cache( second );
					using( IResultEnumerator<T3, T4, T5> third = second.NextResult ) {
						m_third = CachedResultSet.Cache( third );
                  using( IResultEnumerator<T4, T5> forth = third.NextResult ) {
                     m_forth = CachedResultSet.Cache( forth );
                     using( IResultEnumerator<T5> fifth = forth.NextResult ) {
                        m_fifth = CachedResultSet.Cache( fifth );
                     }
                  }
					}
				}
			}
		}

      public IEnumerable<T1> First {
         get { return m_first; }
      }

      public IEnumerable<T2> Second {
         get { return m_second; }
      }

      public IEnumerable<T3> Third {
         get { return m_third; }
      }

      public IEnumerable<T4> Forth {
         get { return m_forth; }
      }

      public IEnumerable<T5> Fifth {
         get { return m_fifth; }
      }

		public IResultEnumerator<T1, T2, T3, T4, T5> GetResults() {
			return new ResultEnumeratorAdapter<T1, T2, T3, T4, T5>( m_first, m_second, m_third, m_forth, m_fifth );
		}
	}

	/// <summary>
	/// Six-type form, adding Sixth.
	/// </summary>
	[Serializable]
	public sealed class CachedResultSet<T1, T2, T3, T4, T5, T6> : IResultSet<T1, T2, T3, T4, T5, T6> {

		private readonly IEnumerable<T1> m_first;
		private readonly IEnumerable<T2> m_second;
      private readonly IEnumerable<T3> m_third;
      private readonly IEnumerable<T4> m_forth;
      private readonly IEnumerable<T5> m_fifth;
      private readonly IEnumerable<T6> m_sixth;

		/// <summary>
		/// Six nested reads, following the same NextResult chain from T1..T6 down to T6 alone.
		/// </summary>
		public CachedResultSet( IResultSet<T1, T2, T3, T4, T5, T6> results ) {
         using( IResultEnumerator<T1, T2, T3, T4, T5, T6> first = results.GetResults() ) {
				m_first = CachedResultSet.Cache( first );
				using( IResultEnumerator<T2, T3, T4, T5, T6> second = first.NextResult ) {
					m_second = CachedResultSet.Cache( second );
					using( IResultEnumerator<T3, T4, T5, T6> third = second.NextResult ) {
						m_third = CachedResultSet.Cache( third );
                  using( IResultEnumerator<T4, T5, T6> forth = third.NextResult ) {
                     m_forth = CachedResultSet.Cache( forth );
                     using( IResultEnumerator<T5, T6> fifth = forth.NextResult ) {
                        m_fifth = CachedResultSet.Cache( fifth );
                        using( IResultEnumerator<T6> sixth = fifth.NextResult ) {
                           m_sixth = CachedResultSet.Cache( sixth );
                        }
                     }
                  }
					}
				}
			}
		}

      public IEnumerable<T1> First {
         get { return m_first; }
      }

      public IEnumerable<T2> Second {
         get { return m_second; }
      }

      public IEnumerable<T3> Third {
         get { return m_third; }
      }

      public IEnumerable<T4> Forth {
         get { return m_forth; }
      }

      public IEnumerable<T5> Fifth {
         get { return m_fifth; }
      }

      public IEnumerable<T6> Sixth {
         get { return m_sixth; }
      }

		public IResultEnumerator<T1, T2, T3, T4, T5, T6> GetResults() {
			return new ResultEnumeratorAdapter<T1, T2, T3, T4, T5, T6>( m_first, m_second, m_third, m_forth, m_fifth, m_sixth );
		}
	}

	/// <summary>
	/// Seven-type form. Its GetResults uses the seven-type ResultEnumeratorAdapter, the smallest of
	/// the adapters shown alongside this class.
	/// </summary>
	[Serializable]
	public sealed class CachedResultSet<T1, T2, T3, T4, T5, T6, T7> : IResultSet<T1, T2, T3, T4, T5, T6, T7> {

		private readonly IEnumerable<T1> m_first;
		private readonly IEnumerable<T2> m_second;
      private readonly IEnumerable<T3> m_third;
      private readonly IEnumerable<T4> m_forth;
      private readonly IEnumerable<T5> m_fifth;
      private readonly IEnumerable<T6> m_sixth;
      private readonly IEnumerable<T7> m_seventh;

		/// <summary>
		/// Seven nested reads. m_seventh is filled last, from the enumerator reached after six
		/// NextResult steps.
		/// </summary>
		public CachedResultSet( IResultSet<T1, T2, T3, T4, T5, T6, T7> results ) {
         using( IResultEnumerator<T1, T2, T3, T4, T5, T6, T7> first = results.GetResults() ) {
				m_first = CachedResultSet.Cache( first );
				using( IResultEnumerator<T2, T3, T4, T5, T6, T7> second = first.NextResult ) {
					m_second = CachedResultSet.Cache( second );
					using( IResultEnumerator<T3, T4, T5, T6, T7> third = second.NextResult ) {
						m_third = CachedResultSet.Cache( third );
                  using( IResultEnumerator<T4, T5, T6, T7> forth = third.NextResult ) {
                     m_forth = CachedResultSet.Cache( forth );
                     using( IResultEnumerator<T5, T6, T7> fifth = forth.NextResult ) {
                        m_fifth = CachedResultSet.Cache( fifth );
                        using( IResultEnumerator<T6, T7> sixth = fifth.NextResult ) {
                           m_sixth = CachedResultSet.Cache( sixth );
                           using( IResultEnumerator<T7> seventh = sixth.NextResult ) {
                              m_seventh = CachedResultSet.Cache( seventh );
                           }
                        }
                     }
                  }
					}
				}
			}
		}

		public IEnumerable<T1> First {
			get { return m_first; }
		}

		public IEnumerable<T2> Second {
			get { return m_second; }
		}

		public IEnumerable<T3> Third {
			get { return m_third; }
		}

      public IEnumerable<T4> Forth {
         get { return m_forth; }
      }

      public IEnumerable<T5> Fifth {
         get { return m_fifth; }
      }

      public IEnumerable<T6> Sixth {
         get { return m_sixth; }
      }

      public IEnumerable<T7> Seventh {
         get { return m_seventh; }
      }

		/// <summary>
		/// The seven-type adapter's NextResult returns an adapter whose first sequence is m_second,
		/// so callers walk the cached results in the same order they were read.
		/// </summary>
		public IResultEnumerator<T1, T2, T3, T4, T5, T6, T7> GetResults() {
			return new ResultEnumeratorAdapter<T1, T2, T3, T4, T5, T6, T7>( m_first, m_second, m_third, m_forth, m_fifth, m_sixth, m_seventh );
		}
	}

	/// <summary>
	/// Eight-type form, adding Eighth.
	/// </summary>
	[Serializable]
	public sealed class CachedResultSet<T1, T2, T3, T4, T5, T6, T7, T8> : IResultSet<T1, T2, T3, T4, T5, T6, T7, T8> {

		private readonly IEnumerable<T1> m_first;
		private readonly IEnumerable<T2> m_second;
      private readonly IEnumerable<T3> m_third;
      private readonly IEnumerable<T4> m_forth;
      private readonly IEnumerable<T5> m_fifth;
      private readonly IEnumerable<T6> m_sixth;
      private readonly IEnumerable<T7> m_seventh;
      private readonly IEnumerable<T8> m_eighth;

		/// <summary>
		/// Eight nested reads. Each enumerator stays undisposed until every later one has been
		/// drained.
		/// </summary>
		public CachedResultSet( IResultSet<T1, T2, T3, T4, T5, T6, T7, T8> results ) {
         using( IResultEnumerator<T1, T2, T3, T4, T5, T6, T7, T8> first = results.GetResults() ) {
				m_first = CachedResultSet.Cache( first );
				using( IResultEnumerator<T2, T3, T4, T5, T6, T7, T8> second = first.NextResult ) {
					m_second = CachedResultSet.Cache( second );
					using( IResultEnumerator<T3, T4, T5, T6, T7, T8> third = second.NextResult ) {
						m_third = CachedResultSet.Cache( third );
                  using( IResultEnumerator<T4, T5, T6, T7, T8> forth = third.NextResult ) {
                     m_forth = CachedResultSet.Cache( forth );
                     using( IResultEnumerator<T5, T6, T7, T8> fifth = forth.NextResult ) {
                        m_fifth = CachedResultSet.Cache( fifth );
                        using( IResultEnumerator<T6, T7, T8> sixth = fifth.NextResult ) {
                           m_sixth = CachedResultSet.Cache( sixth );
                           using( IResultEnumerator<T7, T8> seventh = sixth.NextResult ) {
                              m_seventh = CachedResultSet.Cache( seventh );
                              using( IResultEnumerator<T8> eighth = seventh.NextResult ) {
                                 m_eighth = CachedResultSet.Cache( eighth );
                              }
                           }
                        }
                     }
                  }
					}
				}
			}
		}

		public IEnumerable<T1> First {
			get { return m_first; }
		}

		public IEnumerable<T2> Second {
			get { return m_second; }
		}

		public IEnumerable<T3> Third {
			get { return m_third; }
		}

      public IEnumerable<T4> Forth {
         get { return m_forth; }
      }

      public IEnumerable<T5> Fifth {
         get { return m_fifth; }
      }

      public IEnumerable<T6> Sixth {
         get { return m_sixth; }
      }

      public IEnumerable<T7> Seventh {
         get { return m_seventh; }
      }

      public IEnumerable<T8> Eighth {
         get { return m_eighth; }
      }

		public IResultEnumerator<T1, T2, T3, T4, T5, T6, T7, T8> GetResults() {
			return new ResultEnumeratorAdapter<T1, T2, T3, T4, T5, T6, T7, T8>( m_first, m_second, m_third, m_forth, m_fifth, m_sixth, m_seventh, m_eighth );
		}
	}

	/// <summary>
	/// Nine-type form, adding Ninth.
	/// </summary>
	[Serializable]
	public sealed class CachedResultSet<T1, T2, T3, T4, T5, T6, T7, T8, T9> : IResultSet<T1, T2, T3, T4, T5, T6, T7, T8, T9> {

		private readonly IEnumerable<T1> m_first;
		private readonly IEnumerable<T2> m_second;
      private readonly IEnumerable<T3> m_third;
      private readonly IEnumerable<T4> m_forth;
      private readonly IEnumerable<T5> m_fifth;
      private readonly IEnumerable<T6> m_sixth;
      private readonly IEnumerable<T7> m_seventh;
      private readonly IEnumerable<T8> m_eighth;
      private readonly IEnumerable<T9> m_ninth;

		/// <summary>
		/// Nine nested reads. The innermost enumerator, for T9 alone, is disposed first.
		/// </summary>
		public CachedResultSet( IResultSet<T1, T2, T3, T4, T5, T6, T7, T8, T9> results ) {
         using( IResultEnumerator<T1, T2, T3, T4, T5, T6, T7, T8, T9> first = results.GetResults() ) {
				m_first = CachedResultSet.Cache( first );
				using( IResultEnumerator<T2, T3, T4, T5, T6, T7, T8, T9> second = first.NextResult ) {
					m_second = CachedResultSet.Cache( second );
					using( IResultEnumerator<T3, T4, T5, T6, T7, T8, T9> third = second.NextResult ) {
						m_third = CachedResultSet.Cache( third );
                  using( IResultEnumerator<T4, T5, T6, T7, T8, T9> forth = third.NextResult ) {
                     m_forth = CachedResultSet.Cache( forth );
                     using( IResultEnumerator<T5, T6, T7, T8, T9> fifth = forth.NextResult ) {
                        m_fifth = CachedResultSet.Cache( fifth );
                        using( IResultEnumerator<T6, T7, T8, T9> sixth = fifth.NextResult ) {
                           m_sixth = CachedResultSet.Cache( sixth );
                           using( IResultEnumerator<T7, T8, T9> seventh = sixth.NextResult ) {
                              m_seventh = CachedResultSet.Cache( seventh );
                              using( IResultEnumerator<T8, T9> eighth = seventh.NextResult ) {
                                 m_eighth = CachedResultSet.Cache( eighth );
                                 using( IResultEnumerator<T9> ninth = eighth.NextResult ) {
                                    m_ninth = CachedResultSet.Cache( ninth );
                                 }
                              }
                           }
                        }
                     }
                  }
					}
				}
			}
		}

		public IEnumerable<T1> First {
			get { return m_first; }
		}

		public IEnumerable<T2> Second {
			get { return m_second; }
		}

		public IEnumerable<T3> Third {
			get { return m_third; }
		}

      public IEnumerable<T4> Forth {
         get { return m_forth; }
      }

      public IEnumerable<T5> Fifth {
         get { return m_fifth; }
      }

      public IEnumerable<T6> Sixth {
         get { return m_sixth; }
      }

      public IEnumerable<T7> Seventh {
         get { return m_seventh; }
      }

      public IEnumerable<T8> Eighth {
         get { return m_eighth; }
      }

      public IEnumerable<T9> Ninth {
         get { return m_ninth; }
      }

		public IResultEnumerator<T1, T2, T3, T4, T5, T6, T7, T8, T9> GetResults() {
			return new ResultEnumeratorAdapter<T1, T2, T3, T4, T5, T6, T7, T8, T9>( m_first, m_second, m_third, m_forth, m_fifth, m_sixth, m_seventh, m_eighth, m_ninth );
		}
	}

	/// <summary>
	/// Ten-type form, the largest here, carrying the same pattern to ten lists.
	/// </summary>
	[Serializable]
	public sealed class CachedResultSet<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> : IResultSet<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> {

		private readonly IEnumerable<T1> m_first;
		private readonly IEnumerable<T2> m_second;
      private readonly IEnumerable<T3> m_third;
      private readonly IEnumerable<T4> m_forth;
      private readonly IEnumerable<T5> m_fifth;
      private readonly IEnumerable<T6> m_sixth;
      private readonly IEnumerable<T7> m_seventh;
      private readonly IEnumerable<T8> m_eighth;
      private readonly IEnumerable<T9> m_ninth;
      private readonly IEnumerable<T10> m_tenth;

		/// <summary>
		/// Deepest nesting: at the innermost level all ten enumerators are undisposed at once, and
		/// they are disposed in reverse order on the way out.
		/// </summary>
		public CachedResultSet( IResultSet<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> results ) {
         using( IResultEnumerator<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> first = results.GetResults() ) {
				m_first = CachedResultSet.Cache( first );
				using( IResultEnumerator<T2, T3, T4, T5, T6, T7, T8, T9, T10> second = first.NextResult ) {
					m_second = CachedResultSet.Cache( second );
					using( IResultEnumerator<T3, T4, T5, T6, T7, T8, T9, T10> third = second.NextResult ) {
						m_third = CachedResultSet.Cache( third );
                  using( IResultEnumerator<T4, T5, T6, T7, T8, T9, T10> forth = third.NextResult ) {
                     m_forth = CachedResultSet.Cache( forth );
                     using( IResultEnumerator<T5, T6, T7, T8, T9, T10> fifth = forth.NextResult ) {
                        m_fifth = CachedResultSet.Cache( fifth );
                        using( IResultEnumerator<T6, T7, T8, T9, T10> sixth = fifth.NextResult ) {
                           m_sixth = CachedResultSet.Cache( sixth );
                           using( IResultEnumerator<T7, T8, T9, T10> seventh = sixth.NextResult ) {
                              m_seventh = CachedResultSet.Cache( seventh );
                              using( IResultEnumerator<T8, T9, T10> eighth = seventh.NextResult ) {
                                 m_eighth = CachedResultSet.Cache( eighth );
                                 using( IResultEnumerator<T9, T10> ninth = eighth.NextResult ) {
                                    m_ninth = CachedResultSet.Cache( ninth );
                                    using( IResultEnumerator<T10> tenth = ninth.NextResult ) {
                                       // m_tenth is assigned last; by this point all nine earlier
                                       // lists are already filled.
                                       m_tenth = CachedResultSet.Cache( tenth );
                                    }
                                 }
                              }
                           }
                        }
                     }
                  }
					}
				}
			}
		}

		public IEnumerable<T1> First {
			get { return m_first; }
		}

		public IEnumerable<T2> Second {
			get { return m_second; }
		}

		public IEnumerable<T3> Third {
			get { return m_third; }
		}

      public IEnumerable<T4> Forth {
         get { return m_forth; }
      }

      public IEnumerable<T5> Fifth {
         get { return m_fifth; }
      }

      public IEnumerable<T6> Sixth {
         get { return m_sixth; }
      }

      public IEnumerable<T7> Seventh {
         get { return m_seventh; }
      }

      public IEnumerable<T8> Eighth {
         get { return m_eighth; }
      }

      public IEnumerable<T9> Ninth {
         get { return m_ninth; }
      }

      public IEnumerable<T10> Tenth {
         get { return m_tenth; }
      }

		/// <summary>
		/// Passes all ten lists to the ten-type adapter, whose NextResult hands m_second through
		/// m_tenth on to a nine-type adapter.
		/// </summary>
		public IResultEnumerator<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> GetResults() {
			return new ResultEnumeratorAdapter<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10>( m_first, m_second, m_third, m_forth, m_fifth, m_sixth, m_seventh, m_eighth, m_ninth, m_tenth );
		}
	}
}
