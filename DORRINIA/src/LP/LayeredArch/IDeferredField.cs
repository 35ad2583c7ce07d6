using System;

namespace DORRINIA.LP.LayeredArch
{
    /// <summary>
    /// Defines a field that can only be initialized once.
    /// </summary>
    /// <typeparam name="T">The type of the object held by the field.</typeparam>
    public interface IDeferredField<T> : IField<T>
    {
        /// <summary>
        /// Gets whether this field has been initialized.
        /// </summary>
        bool IsInitialized { get; }

        /// <summary>
        /// Initializes the field with the provided value.
        /// </summary>
        /// <param name="value">The initial value.</param>
        /// <param name="onlyIfNotInitialized">
        /// <see langword="true"/> to ensure initialization occurs once and only once; otherwise, <see langword="false"/> to ensure
        /// a reference to the field can always be obtained.
        /// </param>
        /// <returns><see langword="true"/> if the field has been initialized by this method; otherwise, <see langword="false"/>.</returns>
        /// <remarks>
        /// 	<para>
        /// If <see langword="false"/> is specified for the <paramref name="onlyIfNotInitialized"/> parameter
        /// then the invoking code should follow good synchronization practices to ensure reads and writes
        /// happen in a mutally exclusive way.
        /// </para>
        /// </remarks>
        bool Initialize(T value, bool onlyIfNotInitialized);

        /// <summary>
        /// Initializes the field asynchronously with the provided function (delegate).
        /// </summary>
        /// <param name="valueFetcher">A function that fetches the initial value.</param>
        /// <param name="onlyIfNotInitialized">
        /// <see langword="true"/> to ensure initialization occurs once and only once; otherwise, <see langword="false"/> to ensure
        /// a reference to the field can always be obtained.
        /// </param>
        /// <returns><see langword="true"/> if the field has been initialized by this method; otherwise, <see langword="false"/>.</returns>
        /// <remarks>
        /// 	<para>
        /// If <see langword="false"/> is specified for the <paramref name="onlyIfNotInitialized"/> parameter
        /// then the invoking code should follow good synchronization practices to ensure reads and writes
        /// happen in a mutally exclusive way.
        /// </para>
        /// </remarks>
        bool Initialize(Func<T> valueFetcher, bool onlyIfNotInitialized);
    }
}
