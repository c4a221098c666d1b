/*
 * Multi-binding converter that turns a data dictionary and a cube version into the text describing
 * that cube's dimensions. It does this by passing the version to
 * DataDictionary.CubeDimensionsToString.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using BoardSharedStructures;
using BoardUtilities.Globalization;

namespace BoardUtilities
{
    public class CubeVersionDimensionsToStringConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Exactly two bound values are required, and any other count throws with a localized
            // message.
            if (values.Length != 2)
                throw new Exception(Localize.Me("Invalid parameter number"));
            else
            {
                if (!(values[0] is DataDictionary) && !(values[1] is CubeVersion))
                    throw new Exception(Localize.Me("Invalid parameter type"));
            }
            DataDictionary value1 = (values[0] as DataDictionary);
            CubeVersion value2 = (values[1] as CubeVersion);

            // Returns null if either value is missing or of another type, which leaves the bound
            // text empty.
            if (value1 != null && value2 != null)
                return value1.CubeDimensionsToString(value2);
            return null;

        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new Exception( Localize.Me("The method or operation is not implemented."));
        }

        #endregion
    }
}
