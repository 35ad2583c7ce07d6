/*
 * Attribute that carries a schema name and a table name, both set once in the constructor and read
 * back through read-only properties; it may be placed on any target.
 */
using System;

namespace DORRINIA.Core.Data.MsSql.Mapping
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class TableAttribute : Attribute
    {
        private readonly string m_schemaName;
        private readonly string m_tableName;

        public TableAttribute(string schemaName, string tableName)
        {
            m_schemaName = schemaName;
            m_tableName = tableName;
        }

        public string SchemaName { get { return m_schemaName; } }
        public string TableName { get { return m_tableName; } }

    }
}
