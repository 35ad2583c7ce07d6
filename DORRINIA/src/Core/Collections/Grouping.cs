/*
 * Pairs a key with an element sequence to implement IGrouping. The sequence reference is stored as
 * given, so enumeration goes straight to it and later changes to it show through.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORRINIA.Core.Collections
{
	public sealed class Grouping< TKey, TElement > : IGrouping< TKey, TElement >
	{
		private readonly TKey                  m_key;
		private readonly IEnumerable< TElement > m_elements;

		#region Constructors
		public Grouping( TKey key, IEnumerable< TElement > elements )
		{
			// Only a null sequence is rejected; a null key is accepted and returned as is.
			if ( elements == null )
			{
				throw new ArgumentNullException( "elements" );
			}

			m_key      = key;
			m_elements = elements;
		}

		#endregion

		#region IGrouping< TKey, TElement > Members
		public TKey Key
		{
			get { return m_key; }
		}

		#endregion

		#region IEnumerable< TElement > Members

		public IEnumerator< TElement > GetEnumerator()
		{
			return m_elements.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		/// <summary>
		/// The non-generic enumerator also comes from the wrapped sequence, through its IEnumerable
		/// interface.
		/// </summary>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return ( ( System.Collections.IEnumerable ) m_elements ).GetEnumerator();
		}

		#endregion
	}
}
