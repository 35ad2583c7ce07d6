namespace DORRINIA.LP.LayeredArch
{
    /// <summary>
    /// Defines the generic format for a simple factory.
    /// </summary>
    /// <typeparam name="TContext">The context used to create the resulting type.</typeparam>
    /// <typeparam name="TDestination">The type to create.</typeparam>
    public interface IFactory<TContext, out TDestination>
    {
        /// <summary>
        /// Creates an instance of type <typeparamref name="TDestination"/> for the provided context.
        /// </summary>
        /// <param name="context">The context used to create the resulting type.</param>
        /// <returns>An instance of the type for the specified context.</returns>
        TDestination Create(TContext context);
    }
}
