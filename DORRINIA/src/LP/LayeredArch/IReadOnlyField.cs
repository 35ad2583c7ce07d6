namespace DORRINIA.LP.LayeredArch
{
    /// <summary>
    /// Defines a constant field.
    /// </summary>
    /// <typeparam name="T">The type of the object held by the field.</typeparam>
    public interface IReadOnlyField<T> : IReadOnlyField
    {
        /// <summary>
        /// Gets the value of the field.
        /// </summary>
        /// <value>The value.</value>
        T Value { get; }

        /// <summary>
        /// Gets the initial value of the field.
        /// </summary>
        /// <value>The initial value.</value>
        T InitialValue { get; }
    }

    /// <summary>
    /// Defines a readonly field that is modifiable within transactions.
    /// </summary>
    public interface IReadOnlyField
    {
        /// <summary>
        /// Gets whether the value of the field is modified in a transaction.
        /// </summary>
        bool Modified { get; }
    }
}
