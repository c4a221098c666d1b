using System;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows;

namespace BoardUtilities
{
    /// <summary>
    /// Puts the screenLayer in the correct position if the layer is zoomed.
    /// </summary>
    public class ScreenLayerLeftMarginConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            /* scale the margin with the scale factor, because the layer
             * should keep its position in the canvas display                */

            double margin = (double)values[0];
            // values[0] must be a boxed double holding the unscaled margin. values[1] may be
            // anything, and only a TransformGroup is used.
            TransformGroup scaleTFGroup = values[1] as TransformGroup;

            if (scaleTFGroup != null)
            {
                // Only the first ScaleTransform in the group counts; other transforms are ignored.
                ScaleTransform scale = scaleTFGroup.Children.OfType<ScaleTransform>().FirstOrDefault();

                if (scale != null)
                {
                    // Example: a margin of 40 with ScaleX 1.5 becomes a left margin of 60.
                    margin *= scale.ScaleX;
                }
            }

            return new Thickness(margin, 0, 0, 0);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
