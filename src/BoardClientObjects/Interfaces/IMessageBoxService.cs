/*
 * Abstracts showing a message box and returns the user's MessageBoxResult; the overloads add a
 * title, then buttons, then an image, and each has a twin taking a doLocalize flag.
 */
using System.Windows;

namespace BoardSharedStructures
{
    public interface IMessageBoxService
    {
        MessageBoxResult Show(string message);
        MessageBoxResult Show(string message, bool doLocalize);

        MessageBoxResult Show(string message, string title);

        MessageBoxResult Show(string message, string title, bool doLocalize);

        MessageBoxResult Show(string message, string title, MessageBoxButton buttons);

        MessageBoxResult Show(string message, string title, MessageBoxButton buttons, bool doLocalize);

        MessageBoxResult Show(string message, string title, MessageBoxButton buttons, MessageBoxImage image);

        MessageBoxResult Show(string message, string title, MessageBoxButton buttons, MessageBoxImage image, bool doLocalize);
    }
}
