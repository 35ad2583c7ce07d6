namespace DORRINIA.LP.LayeredArch
{
    /// <summary>
    /// Defines a field (identified by a key) that can only be initialized once.
    /// </summary>
    /// <typeparam name="TField">The type of the object held by the field.</typeparam>
    /// <typeparam name="TKey">The type of the key that identifies the field.</typeparam>
    public interface IKeyedDeferredField<TField, TKey> : IDeferredField<TField>
    {
        /// <summary>
        /// Gets the key that identifies the field.
        /// </summary>
        TKey Key { get; }
    }
}
