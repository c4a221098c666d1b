/*
 * Value converter that shows a double with thousands separators and two decimals in the current
 * culture, and parses such text back into a double.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Globalization;


namespace BoardUtilities
{
    /// <summary>
    /// Convert a double into a string that can be displayed
    /// </summary>   
    [ValueConversion(typeof(double), typeof(string))]
    public class CurrencyConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            
            try
            {
                // Null and the empty string skip formatting. The culture argument is ignored in
                // favour of CultureInfo.CurrentCulture.
                if (value != null && !Object.Equals(string.Empty, value))
                {
                    return ((double)value).ToString("#,##0.00", CultureInfo.CurrentCulture);
                }
            }
            catch (System.FormatException)
            {
            }
            catch (System.OverflowException)
            {
            }
            // In the fallback, null becomes an empty string and any other value is shown as its
            // own text.
            return string.Format(CultureInfo.CurrentCulture, "{0}", value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // NumberStyles.Currency accepts currency symbols, group separators and parentheses, so
            // "(1,234.50)" parses to -1234.5 under en-US.
            return Double.Parse(value as string, NumberStyles.Currency, CultureInfo.CurrentCulture);
        }

        #endregion
    }
}
