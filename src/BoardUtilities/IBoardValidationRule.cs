namespace BoardUtilities
{
    using System.Windows.Controls;

    /// <summary>
    /// Interface IBoardValidationRule
    /// </summary>
    public interface IBoardValidationRule
    {
        /// <summary>
        /// Gets or sets the board validation parameters.
        /// </summary>
        /// <value>
        /// The board validation parameters.
        /// </value>
        BoardValidationParameters BoardValidationParameters { get; set; }
    }
}
