namespace DORRINIA.LP.LayeredArch
{
    /// <summary>
    /// Visitor interface for selecting sort criteria for Load More queries.
    /// </summary>
    public interface ILoadMoreSortingVisitor
    {
        /// <summary>
        /// Visits the provided Sorting Criteria.
        /// </summary>
        /// <typeparam name="T">Type that is being sorted.</typeparam>
        /// <param name="sorting"><see cref="LoadMoreSortingInfo{T}"/> to visit.</param>
        void Visit<T>( LoadMoreSortingInfo<T> sorting );
    }
}
