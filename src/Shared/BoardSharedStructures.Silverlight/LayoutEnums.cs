namespace BoardUtilities
{
    /// <summary>
    /// Direction in which the blocks of a layout are laid out
    /// </summary>
    public enum AlignDirection
    {
        Horizontally,
        Vertically
    }

    /// <summary>
    /// Horizontal alignment, used for the side of the totals
    /// </summary>
    public enum HorizontalAlign
    {
        Left,
        Center,
        Right
    }

    /// <summary>
    /// How the members of an entity are shown: code, description or both
    /// </summary>
    public enum CodeDesc
    {
        Default,
        Code,
        Desc,
        CodeDesc
    }

    /// <summary>
    /// Axis of a layout entity
    /// </summary>
    public enum EntityGroup
    {
        ByRow,
        ByColumn,
        ByPage
    }

    /// <summary>
    /// Operator between the filters of a layout
    /// </summary>
    public enum AndOr
    {
        And = 0,
        Or = 1
    }

    /// <summary>
    /// Sort direction
    /// </summary>
    public enum AscDesc
    {
        Descending = 0,
        Ascending = 1
    }
}
