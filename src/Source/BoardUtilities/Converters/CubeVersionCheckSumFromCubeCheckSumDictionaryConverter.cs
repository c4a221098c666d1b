/*
 * Multi-binding converter that takes a cube version and a check-sum table keyed by version number,
 * and shows that version's check sum as text. values[0] is read as a CubeVersion and values[1] as
 * a GenericSerializableHashtable<int, double>, and the version's VersionNumber selects the entry.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Globalization;
using System.Security.Cryptography;
using BoardUtilities.Globalization;

namespace BoardUtilities
{
    public class CubeVersionCheckSumFromCubeCheckSumDictionaryConverter :  IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Length != 2)
                throw new Exception( Localize.Me("Invalid parameter number"));
            else
            {
                if (!(values[0] is BoardSharedStructures.CubeVersion) && !(values[1] is System.Collections.Generic.Dictionary<int, double>))
                    throw new Exception( Localize.Me("Invalid parameter type"));
            }          
            BoardSharedStructures.CubeVersion value1 = (values[0] as BoardSharedStructures.CubeVersion);
            GenericSerializableHashtable<int, double> value2 = (values[1] as GenericSerializableHashtable<int, double>);

            // Returns null when either value fails its cast or the table has no entry for the
            // version. Otherwise it formats with the current culture, so 1234.5 gives "1,234.50"
            // under en-US.
            if (value1 != null && value2 != null && value2.ContainsKey(value1.VersionNumber))
                    return value2[value1.VersionNumber].ToString("#,##0.00");
            return null;
        }

        /// <summary>
        /// The conversion is one-way, and this always throws.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new Exception(Localize.Me("The method or operation is not implemented."));
        }

        #endregion
    }
}
