/*
 * Maps AndOr to a bool that is true only for Or. The value must be a boxed AndOr, so a null value
 * throws on the unboxing cast.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace BoardUtilities
{
    /// <summary>
    /// Converter that converts Or to True or False.
    /// </summary>
    [ValueConversion(typeof(AndOr), typeof(bool))]
    public class IsOrConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
          object parameter, CultureInfo culture)
        {
            return (AndOr)value == AndOr.Or;
        }

        public object ConvertBack(object value, Type targetType, 
          object parameter, CultureInfo culture)
        {
            // The result is a numeric cast: true gives the AndOr whose underlying value is 1, and
            // false gives the one whose value is 0.
            return (AndOr)(((bool)value) ? 1 : 0);
        }
    }

}
