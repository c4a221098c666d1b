using System.Windows;

namespace BoardSharedStructures
{
    /// <summary>
    /// Layout options tab that raises StopLightChangeEvent as a routed event.
    /// </summary>
    public interface ILayoutOptionsTab
    {
        /// <summary>
        /// brodcast dello stop light delle opzioni
        /// </summary>
        event RoutedEventHandler StopLightChangeEvent;
    }

}
