namespace BoardUtilities
{
    using System;
    using System.ComponentModel;
    using System.Reflection;

    /// <summary>
    /// Helpers for enum values.
    /// </summary>
    public static class EnumUtils
    {
        /// <summary>
        /// Gets the text of the [Description] attribute of the enum value, or its name when it has none.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            string name = value.ToString();
            FieldInfo field = value.GetType().GetField(name);
            if (field != null)
            {
                var attributes = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attributes.Length > 0)
                {
                    return attributes[0].Description;
                }
            }

            return name;
        }
    }
}
