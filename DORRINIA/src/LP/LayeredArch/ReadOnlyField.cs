namespace DORRINIA.LP.LayeredArch {
    /// <summary>
    /// A read-only implementation of the IReadOnlyField interface.
    /// </summary>
    public sealed class ReadOnlyField<T> : IReadOnlyField<T> {
        private readonly T m_value;
        private readonly T m_initialValue;
        private readonly bool m_modified;

        /// <summary>
        /// The initial value equals the current value, yet modified is taken as given, not
        /// computed.
        /// </summary>
        public ReadOnlyField( T value, bool modified )
            : this( value, value, modified )
        {
        }

        /// <summary>
        /// Modified is stored as supplied and never derived from comparing initialValue and value.
        /// </summary>
        public ReadOnlyField( T initialValue, T value, bool modified ) {
            m_initialValue = initialValue;
            m_value = value;
            m_modified = modified;
        }

        /// <summary>
        /// The current value of the variable.
        /// </summary>
        public T Value {
            get {
                return m_value;
            }
        }

        /// <summary>
        /// The initial value of the variable.
        /// </summary>
        public T InitialValue {
            get {
                return m_initialValue;
            }
        }

        /// <summary>
        /// True if current value is different from the initial value,
        /// otherwise false.
        /// </summary>
        public bool Modified {
            get {
                return m_modified;
            }
        }
    }
}
