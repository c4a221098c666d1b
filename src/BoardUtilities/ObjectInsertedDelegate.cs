namespace BoardUtilities
{
    using System.Windows;

    /// <summary>
    /// Delegate ObjectInsertedDelegate
    /// </summary>
    public delegate void ObjectInsertedDelegate(object sender, FrameworkElement insertedElement);
}
