namespace BoardUtilities
{
    /// <summary>
    /// Interface IBoardToolboxControlWithTheme
    /// </summary>
    public interface IBoardToolboxControlWithTheme
    {
        /// <summary>
        /// Gets the style ribbon configuration control.
        /// </summary>
        /// <returns>the style ribbon configuration control</returns>
        BoardRibbonConfigurationControl GetStyleRibbonConfigurationControl();
    }
}
