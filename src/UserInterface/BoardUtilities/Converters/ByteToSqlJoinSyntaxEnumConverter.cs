using System;
using System.Windows.Data;
using System.Linq;
using System.Windows.Markup;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Resources;

namespace BoardUtilities
{
    [ValueConversion(typeof(byte), typeof(SqlJoinSyntaxEnum))]
    public class ByteToSqlJoinSyntaxEnumConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// value must be a boxed byte. 0 maps to Where and every other byte to Join.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // This handles a conversion from source property to target
            if ((byte)value == 0) 
                return SqlJoinSyntaxEnum.Where;
            else
                return  SqlJoinSyntaxEnum.Join;
        }

        /// <summary>
        /// Writes back 0 or 1 only, so stored bytes above 1 come back as 1 after a round trip.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // This handles a conversion from the target property back to the source property
            if ( (SqlJoinSyntaxEnum)value == SqlJoinSyntaxEnum.Where) 
                return (byte)0;
            else
                return  (byte)1;
        }
        #endregion
    }
}
