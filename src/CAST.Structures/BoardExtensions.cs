/*
 * IsTransparent is true only for a SolidColorBrush whose alpha is 0; any other brush type returns
 * false.
 */
using System.Windows.Media;
namespace System.Windows.Media
{
    public static class BrushExtension
    {
        public static bool IsTransparent(this Brush first)
        {
            var solidColorBrush = first as SolidColorBrush;
            if (solidColorBrush != null)
            {
                return (solidColorBrush.Color.A == 0);
            }

            return false;
        }

    }
}
