namespace DORRINIA.Core.Logic
{
    /// <summary>
    /// Values start at 1, so the default of 0 is neither operator.
    /// </summary>
    public enum LogicOperator
    {
        /// <summary>
        /// Logical And.
        /// </summary>
        And = 1,
        /// <summary>
        /// Logical Or.
        /// </summary>
        Or = 2
    }
}
