namespace DORRINIA.LP.LayeredArch
{
    /// <summary>
    /// Defines a constant field.
    /// </summary>
    /// <typeparam name="T">The type of the object held by the field.</typeparam>
    public interface IField<T> : IReadOnlyField<T>, IField
    {
        #region Instance Members
        /// <summary>
        /// Gets or sets the value of the field.
        /// </summary>
        /// <value>The value.</value>
        new T Value { get; set; }

        /// <summary>
        /// Sets the initial value of the field.
        /// </summary>
        /// <param name="value">The initial value.</param>
        void Initialize(T value);
        #endregion
    }

    /// <summary>
    /// Defines a field that is modifiable within transactions.
    /// </summary>
    public interface IField : IReadOnlyField
    {
        /// <summary>
        /// Commits the changes made to the field.
        /// </summary>
        void CommitChanges();

        /// <summary>
        /// Rolls back the changes made to the field.
        /// </summary>
        void RollbackChanges();
    }
}
