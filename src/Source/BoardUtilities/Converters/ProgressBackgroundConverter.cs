/*
 * Value converter that turns a progress percentage into a vertical two-stop gradient, running from
 * red through yellow to green as progress rises. Both stops share the same hue, and the top stop
 * is a darker variant whose channels are capped at 200 instead of 255.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows;

namespace BoardUtilities
{
    [ValueConversion(typeof(double), typeof(LinearGradientBrush))]
    public class ProgressBackgroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null or non-double input is treated as 0, which gives a fully red brush.
            double progress = 0.0;

            if (value != null && value is double)
            {
                // Clamp between 0 and 100
                progress = Math.Min(Math.Max((double)value, 0.0), 100.0);
            }

            // Define two colors, to be processed
            Color color1 = new Color();
            color1.A = 255;
            color1.B = 0;

            Color color2 = new Color();
            color2.A = 255;
            color2.B = 0;

            // Process progress to determine level of red and green
            if (progress <= 50)
            {
                // Map progress 0-50 to 0-255
                color1.G = (byte)(5.1 * progress);
                // Below the midpoint, red stays full and green rises. For example, progress 25
                // gives color1 G = (byte)127.5 = 127 and color2 G = 100.
                color1.R = 255;

                // Map progress 0-50 to 0-200
                color2.G = (byte)(4 * progress);
                color2.R = 200;
            }
            else
            {
                // Map progress 51-100 to 255-0
                color1.G = 255;
                // Above the midpoint, green stays full and red falls. Progress 75 gives color1 R =
                // (byte)127.5 = 127 and color2 R = 100, and progress 100 gives 0 for both.
                color1.R = (byte)(-5.1 * progress + 2 * 255);

                // Map progress 51-100 to 200-0
                color2.G = 200;
                color2.R = (byte)(-4 * progress + 2 * 200);
            }

            // Compile linear gradient brush
            LinearGradientBrush brush = new LinearGradientBrush();
            brush.StartPoint = new Point(0.5, 0.0);
            brush.EndPoint = new Point(0.5, 1.0);
            // The darker colour sits at the top (offset 0) and the brighter one at the bottom.
            brush.GradientStops.Add(new GradientStop(color2, 0.0));
            brush.GradientStops.Add(new GradientStop(color1, 1.0));

            return brush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
