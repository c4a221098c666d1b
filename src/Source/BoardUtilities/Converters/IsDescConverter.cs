/*
 * Two-way converter between an AscDesc sort direction and a bool that is true only for Descending.
 */
using System;
using System.Windows.Data;
using System.Globalization;


namespace BoardUtilities
{
    [ValueConversion(typeof(AscDesc), typeof(bool))]
    public class IsDescConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (AscDesc)value == AscDesc.Descending;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // False maps back to Ascending, so the value round-trips in both directions.
            return (bool)value ? AscDesc.Descending : AscDesc.Ascending;
        }

        #endregion
    }
}
