namespace BoardUtilities
{
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// Interface IClipboard
    /// </summary>
    public interface IClipboard
    {
        /// <summary>
        /// Copies the can execute.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CanExecuteRoutedEventArgs" /> instance containing the event data.</param>
        void CopyCanExecute(object sender, CanExecuteRoutedEventArgs e);

        /// <summary>
        /// Copies the executed.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs" /> instance containing the event data.</param>
        void CopyExecuted(object target, ExecutedRoutedEventArgs e);

        /// <summary>
        /// Cuts the can execute.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CanExecuteRoutedEventArgs" /> instance containing the event data.</param>
        void CutCanExecute(object sender, CanExecuteRoutedEventArgs e);

        /// <summary>
        /// Cuts the executed.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs" /> instance containing the event data.</param>
        void CutExecuted(object target, ExecutedRoutedEventArgs e);

        /// <summary>
        /// Pastes the can execute.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CanExecuteRoutedEventArgs" /> instance containing the event data.</param>
        void PasteCanExecute(object sender, CanExecuteRoutedEventArgs e);

        /// <summary>
        /// Pastes the executed.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs" /> instance containing the event data.</param>
        void PasteExecuted(object target, ExecutedRoutedEventArgs e);
    }
}
