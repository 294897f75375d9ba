using System;

namespace BasicMathOperations
{
    /// <summary>
    /// Type of Sorting.
    /// </summary>
    public enum SortDirections
    {
        /// <summary>
        /// Numbering starts at one, so a default (zero) value matches no named direction.
        /// </summary>
        Sort_Ascending = 1,
        Sort_Descending,
        Sort_Same
    }
}
