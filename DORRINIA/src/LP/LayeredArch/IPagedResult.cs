using System.Collections;
using System.Collections.Generic;

namespace DORRINIA.LP.LayeredArch
{
    /// <summary>
    ///     Represents the paginated results from an entity query.
    /// </summary>
    public interface IPagedResult
    {
        /// <summary>
        ///     Gets the number of entity object on this page.
        /// </summary>
        /// <value>The number of entity objects on this page.</value>
        long ObjectCount { get; }

        /// <summary>
        ///     Gets the entity objects on this page.
        /// </summary>
        /// <value>The entity objects on this page.</value>
        IEnumerable ObjectCollection { get; }

        /// <summary>
        ///     Gets the total number of entity objects matching the query parameters.
        /// </summary>
        /// <value>The total number of entity objects matching the query parameters.</value>
        long TotalCount { get; }

        /// <summary>
        ///     Gets the one-based page number of this page.
        /// </summary>
        /// <value>The one-based page number of this page.</value>
        int PageNumber { get; }

        /// <summary>
        ///     Gets the max number of entity objects per page.
        /// </summary>
        /// <value>The page size.</value>
        int PageSize { get; }
    }

    /// <summary>
    ///     Represents the paginated results from an entity query.
    /// </summary>
    /// <typeparam name="T">The type of the entity objects contained in the <see cref="Objects" /> collection.</typeparam>
    public interface IPagedResult<out T> : IPagedResult
    {
        /// <summary>
        ///     Gets the entity objects on this page.
        /// </summary>
        /// <value>The entity objects on this page.</value>
        new IEnumerable<T> Objects { get; }
    }
}
