using System;

namespace DORRINIA.LP.LayeredArch.Data.MsSql {
    /// <summary>
    /// Marker attribute, applied to class, that identifies which table-valued 
    /// parameter type should be used for a given class, when building a stored
    /// procedure parameter.
    /// </summary>
    [AttributeUsage( AttributeTargets.Class, AllowMultiple = false, Inherited = false )]
    public sealed class TableValuedParameterTypeAttribute : Attribute {
        private readonly string m_schema;
        private readonly string m_typeName;

        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        /// <param name="schema">The schema of the table-valued type.</param>
        /// <param name="typeName">The name of the table-valued type.</param>
        public TableValuedParameterTypeAttribute( string schema, string typeName ) {
            m_schema = schema;
            m_typeName = typeName;
        }

        /// <summary>
        /// Gets the schema of the table-valued type.
        /// </summary>
        public string Schema {
            get { return m_schema; }
        }

        /// <summary>
        /// Gets the name of the table-valued type.
        /// </summary>
        public string TypeName {
            get { return m_typeName; }
        }
    }
}
