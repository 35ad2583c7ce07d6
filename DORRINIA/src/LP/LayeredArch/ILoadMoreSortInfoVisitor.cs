namespace DORRINIA.LP.LayeredArch
{
    /// <summary>
    /// Visitor interface that allows users to specify Sorting Fields.
    /// Visits a <see cref="LoadMoreSortInfo{TSortField,TValue}"/> Sorting Field.
    /// </summary>
    /// <typeparam name="TSortField">Type of class that contains all sortable fields.</typeparam>
    public interface ILoadMoreSortInfoVisitor< TSortField >
    {
        /// <summary>
        /// Visits a <see cref="LoadMoreSortInfo{TSortField,TValue}"/> Sorting Field
        /// </summary>
        /// <typeparam name="TValue">Type of value the sort criteria uses.</typeparam>
        /// <param name="sortInfo"><see cref="LoadMoreSortInfo{TSortField,TValue}"/> to visit.</param>
        void Visit<TValue>( LoadMoreSortInfo<TSortField, TValue> sortInfo );
    }
}
