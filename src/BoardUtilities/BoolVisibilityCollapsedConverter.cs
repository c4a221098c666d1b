using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BoardUtilities
{
    /// <summary>
    /// Converter that shows an element for true and collapses it for false.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class BoolVisibilityCollapsedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
          object parameter, CultureInfo culture)
        {
            // Null or non-bool values give Collapsed.
            return (value is bool && (bool)value) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType,
          object parameter, CultureInfo culture)
        {
            // Only Visible maps back to true; Hidden and Collapsed give false.
            return value is Visibility && (Visibility)value == Visibility.Visible;
        }
    }

    /// <summary>
    /// Converter that collapses an element for true and shows it for false.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class BoolVisibilityCollapsedInverseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
          object parameter, CultureInfo culture)
        {
            // Null or non-bool values give Visible.
            return (value is bool && (bool)value) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType,
          object parameter, CultureInfo culture)
        {
            // Only Visible maps back to false; Hidden, Collapsed and non-Visibility values give
            // true.
            return !(value is Visibility && (Visibility)value == Visibility.Visible);
        }
    }
}
