namespace BoardUtilities
{
    using System.Windows;

    /// <summary>
    /// Interface IBoardTrellisControl
    /// </summary>
    public interface IBoardTrellisControl
    {
        /// <summary>
        /// Controls the dropped.
        /// </summary>
        /// <param name="element">The element.</param>
        void ControlDropped(FrameworkElement element);
    }
}
