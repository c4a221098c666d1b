using System.Windows.Controls;

namespace BoardUtilities
{
    /// <summary>
    /// The check a CustomValidator runs on a value.
    /// </summary>
    public delegate ValidationResult CustomDelegate(object value);
}
