namespace DORRINIA.LP.LayeredArch.Data {
    /// <summary>
    /// Holds the base information for a ValuedSqlParameter.
    /// </summary>
    public abstract class SqlParameter {
        private readonly string m_name;

        /// <summary>
        /// Internal, so only this assembly can create parameters; the name is stored as given
        /// without validation.
        /// </summary>
        internal SqlParameter( string name ) {
            m_name = name;
        }

        /// <summary>
        /// Gets the name of the parameter.
        /// </summary>
        public string Name {
            get { return m_name; }
        }
    }
}
