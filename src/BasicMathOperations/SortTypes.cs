namespace BasicMathOperations
{
    /// <summary>
    /// Sort types to sort XSpec class
    /// </summary>
    public enum SortTypes
    {
        /// <summary>
        /// Numbering starts at one, so a zero value names neither sort type.
        /// </summary>
        Sort_XSort = 1,
        Sort_YSort
    }
}
