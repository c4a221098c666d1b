namespace BoardUtilities
{
    using System.Windows;

    /// <summary>
    /// Delegate ObjectDeletedDelegate
    /// </summary>
    public delegate void ObjectDeletedDelegate(object sender, FrameworkElement deletedElement);
}
