/*
 * Turns enum values into their Description text and strings back into enum values, using one
 * routine for both binding directions. The direction follows the runtime type of the incoming
 * value, not which method was called. The string lookup needs TypeArgument, which can be set as
 * XAML element content.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Markup;
using BoardSilverlightSharedStructures;
using BoardUtilities.Globalization;

namespace BoardUtilities
{
    [ContentProperty("TypeArgument")]
    public class GenericEnumValueDescriptionConverter : IValueConverter
    {
        public Type TypeArgument { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DoConvert(value, targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DoConvert(value, targetType, parameter, culture);
        }

        /// <summary>
        /// targetType, parameter and culture are ignored. Null passes through as null, and any
        /// value that is neither a string nor an Enum throws.
        /// </summary>
        private object DoConvert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
            if (value is string)
            {
                return StringToEnum((string)value);
            }
            if (value is Enum)
            {
                return ((Enum)value).GetDescription();
            }
            throw new ArgumentException(Localize.Me("Invalid arguments."));
        }

        private object StringToEnum(string value)
        {
            if (TypeArgument == null)
                throw new Exception(Localize.Me("You must provide a TypeArgument if you want to perform backConversion."));

            // The text is localized first, so it is matched against its localized form using
            // exact, case-sensitive Equals.
            var localizedValue = Localize.Me(value);

            foreach (FieldInfo field in TypeArgument.GetFields())
            {
                var attributes = field.GetCustomAttributes(typeof(DescriptionAttribute), false);
                // Only the first Description attribute of each field is checked. The first
                // matching field is parsed by name, and if nothing matches the result is null.
                if (attributes.Length > 0 && ((DescriptionAttribute)attributes[0]).Description.Equals(localizedValue))
                    return Enum.Parse(TypeArgument, field.Name);
            }

            return null;
        }
    }

}
