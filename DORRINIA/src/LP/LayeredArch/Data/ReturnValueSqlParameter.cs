/*
 * Return-value counterpart of the output parameter. Assign converts the raw result to T through
 * DataConverter.Instance and marks the parameter assigned. The explicit IReturnValueSqlParameter
 * members expose the name, the value type and the optional size.
 */
using System;

using DORRINIA.LP.LayeredArch.Data.Helpers;

namespace DORRINIA.LP.LayeredArch.Data
{
    public sealed class ReturnValueSqlParameter<T> : SqlParameter, IReturnValueSqlParameter
    {
        /// <summary>
        /// Null unless the parameter was built with a size.
        /// </summary>
        private readonly int? m_dbTypeSize;

        private bool m_assigned;
        private T m_value;

        internal ReturnValueSqlParameter( string name )
            : base( name )
        {
        }

        internal ReturnValueSqlParameter( string name, int dbTypeSize )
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

        string IReturnValueSqlParameter.Name
        {
            get { return base.Name; }
        }

        void IReturnValueSqlParameter.Assign( object value )
        {
            // The conversion runs before the flag is set, so a failed conversion does not mark the
            // parameter assigned.
            m_value = DataConverter.Instance.ConvertValue<T>( value );
            m_assigned = true;
        }

        Type IReturnValueSqlParameter.ValueType
        {
            get { return typeof( T ); }
        }

        int? IReturnValueSqlParameter.DbSize
        {
            get { return DbTypeSize; }
        }
    }
}
