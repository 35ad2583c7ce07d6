/*
 * Append-only list of SqlParameter objects. Only this assembly can create it or add to it, while
 * callers can enumerate it in insertion order and look up a name.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DORRINIA.LP.LayeredArch.Data
{
    public sealed class SqlParameterCollection : IEnumerable<SqlParameter>
    {
        private readonly List<SqlParameter> m_inner = new List<SqlParameter>();

        internal SqlParameterCollection()
        {
        }

        internal void Add( SqlParameter item )
        {
            m_inner.Add( item );
        }

        #region IEnumerable<SqlParameter> Members

        public IEnumerator<SqlParameter> GetEnumerator()
        {
            // Enumerators come from List<T>, so adding during an enumeration makes that
            // enumeration throw.
            return m_inner.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_inner.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Linear scan comparing names case-insensitively under the invariant culture. Add does not
        /// block duplicate names, so the first match is enough to return true.
        /// </summary>
        public bool Contains( string parameterName )
        {
            foreach( SqlParameter item in m_inner )
            {
                if( item.Name.Equals( parameterName, StringComparison.InvariantCultureIgnoreCase ) )
                {
                    return true;
                }
            }
            return false;
        }
    }
}
