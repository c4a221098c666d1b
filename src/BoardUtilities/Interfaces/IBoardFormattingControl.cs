namespace BoardUtilities.Interfaces
{
    /// <summary>
    /// Interface IBoardFormattingControl for Formatting Dialog
    /// </summary>
    public interface IBoardFormattingControl
    {
        /// <summary>
        /// Gets or sets the formatting object.
        /// </summary>
        /// <value>
        /// The formatting object.
        /// </value>
        System.Collections.Generic.List<FormattingObject> FormattingObject { get; set; }
    }
}
