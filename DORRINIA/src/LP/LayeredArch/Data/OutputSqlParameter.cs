/*
 * Holds the value of a named output parameter once it is supplied. Assign converts the raw object
 * to T through DataConverter.Instance and sets Assigned. DbTypeSize carries an optional size given
 * at construction. Until Assign runs, Value is default(T) and Assigned is false.
 */
using System;

using DORRINIA.LP.LayeredArch.Data.Helpers;

namespace DORRINIA.LP.LayeredArch.Data
{
    public sealed class OutputSqlParameter<T> : SqlParameter, IOutputSqlParameter
    {
        /// <summary>
        /// Null when the one-argument constructor is used.
        /// </summary>
        private readonly int? m_dbTypeSize;

        private bool m_assigned;
        private T m_value;

        internal OutputSqlParameter( string name )
            : base( name )
        {
        }

        internal OutputSqlParameter( string name, int dbTypeSize )
            : base( name )
        {
            m_dbTypeSize = dbTypeSize;
        }

        public T Value
        {
            get { return m_value; }
        }

        public int? DbTypeSize
        {
            get { return m_dbTypeSize; }
        }

        public bool Assigned
        {
            get { return m_assigned; }
        }

        string IOutputSqlParameter.Name
        {
            get { return base.Name; }
        }

        void IOutputSqlParameter.Assign( object value )
        {
            m_value = DataConverter.Instance.ConvertValue<T>( value );
            // Set only after the conversion, so a conversion that throws leaves Assigned as it
            // was.
            m_assigned = true;
        }

        Type IOutputSqlParameter.ValueType
        {
            get { return typeof( T ); }
        }

        int? IOutputSqlParameter.DbSize
        {
            get { return DbTypeSize; }
        }

        public override string ToString()
        {
            // A null Value prints as empty text.
            return string.Format( "Assigned: {0}, Value: {1}", Assigned, Value == null ? String.Empty : Value.ToString() );
        }
    }
}
