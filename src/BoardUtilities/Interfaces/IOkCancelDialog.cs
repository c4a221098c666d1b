/*
 * Gives callers read-only access to a dialog's OK and Cancel buttons.
 */
using System.Windows.Controls;

namespace BoardUtilities.Interfaces
{
    /// <summary>
    /// Interface IOkCancelDialog
    /// </summary>
    public interface IOkCancelDialog
    {
        Button OKButton { get;  }
        Button CancelButton { get; }
    }
}
