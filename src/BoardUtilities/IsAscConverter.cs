/*
 * Maps AscDesc to a bool that is true only for Ascending. The value must be a boxed AscDesc, so a
 * null value throws on the unboxing cast.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace BoardUtilities
{
    /// <summary>
    /// Converter that converts Ascending to True or False.
    /// </summary>
    [ValueConversion(typeof(AscDesc), typeof(bool))]
    public class IsAscConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
          object parameter, CultureInfo culture)
        {
            return (AscDesc)value == AscDesc.Ascending;
        }

        public object ConvertBack(object value, Type targetType, 
          object parameter, CultureInfo culture)
        {
            // The result is a numeric cast: true gives the AscDesc whose underlying value is 1,
            // and false gives the one whose value is 0.
            return (AscDesc)(((bool)value) ? 1 : 0);
        }
    }

}
