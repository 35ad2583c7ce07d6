/*
 * Immutable pair of schema name and table name behind ITableIdentifier; both strings are stored as
 * given, with no null or format checks.
 */
namespace DORRINIA.Core.Data.MsSql.Mapping
{
    public sealed class TableIdentifier : ITableIdentifier
    {
        private readonly string m_schemaName;
        private readonly string m_tableName;

        public TableIdentifier( string schemaName, string tableName )
        {
            m_schemaName = schemaName;
            m_tableName = tableName;
        }

        public string SchemaName
        {
            get { return m_schemaName; }
        }

        public string TableName
        {
            get { return m_tableName; }
        }
    }
}
