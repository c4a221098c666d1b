using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;





namespace BoardUtilities
{
    /// <summary>
    /// Removes margin from any parent element it's contained in.
    /// </summary>
    /// <remarks>
    /// Intended for DockPanel usage to remove margin - putting this into a DockPanel cell
    /// with any parent element will remove the margin for the parent element.
    /// </remarks>
    public class RemoveParentMargin : Decorator
    {
        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            base.OnVisualParentChanged(oldParent);
            // Runs on every reparent and overwrites any margin the new parent had. A previous
            // parent's margin is not restored, and parents that are not a FrameworkElement are
            // left alone.
            var parent = VisualTreeHelper.GetParent(this) as FrameworkElement;
            if (object.ReferenceEquals(parent,null) == false)
            {
                parent.Margin = new Thickness(0);
            }
        }
    }
}
