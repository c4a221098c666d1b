using System.Collections;
using System.Windows;

namespace BoardUtilities
{
    /// <summary>
    /// A screen control that holds other controls (panels, tabs, …).
    /// </summary>
    public interface IBoardBaseContainerControl
    {
        IList GetControlList();

        FrameworkElement GetUserDroppedObject(object item);

        void RemoveControl(UIElement element);

        void ActivateControl(FrameworkElement element);
    }
}
