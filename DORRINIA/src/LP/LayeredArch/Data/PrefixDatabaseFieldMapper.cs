/*
 * Maps database field names by removing a configured prefix, matched without regard to case.
 */
using System;

namespace DORRINIA.LP.LayeredArch.Data
{
    public class PrefixDatabaseFieldMapper : IDatabaseFieldMapper
    {
        private bool m_enforcePrefix = false;
        private string m_prefix;

        public PrefixDatabaseFieldMapper( string fieldPrefix )
            : this( fieldPrefix, false )
        {
        }

        public PrefixDatabaseFieldMapper( string fieldPrefix, bool enforcePrefix )
        {
            if( fieldPrefix == null )
            {
                throw new ArgumentNullException( "fieldPrefix" );
            }

            m_prefix = fieldPrefix;
            m_enforcePrefix = enforcePrefix;
        }

        /// <summary>
        /// Example with prefix "usr_": "USR_Name" gives "Name". "Name" gives "Name" when the prefix
        /// is not enforced, and null when it is. An empty prefix matches every field and returns it
        /// whole.
        /// </summary>
        public string MapField( string field )
        {
            if( field == null )
            {
                throw new ArgumentNullException( "field" );
            }

            if( field.StartsWith( m_prefix, StringComparison.OrdinalIgnoreCase ) )
            {
                return field.Substring( m_prefix.Length );
            }
            else if ( !m_enforcePrefix )
            {
                return field;
            }
            else
            {
                return null;
            }
        }
    }
}
