/*
 * Attribute that pairs a schema name with a view name, stored as given by the constructor without
 * checks and exposed read-only; AttributeUsage allows any target.
 */
using System;

namespace DORRINIA.Core.Data.MsSql.Mapping
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class ViewAttribute : Attribute
    {
        private readonly string m_schemaName;
        private readonly string m_viewName;

        public ViewAttribute(string schemaName, string viewName)
        {
            m_schemaName = schemaName;
            m_viewName = viewName;
        }

        public string SchemaName { get { return m_schemaName; } }
        public string ViewName { get { return m_viewName; } }
    }
}
