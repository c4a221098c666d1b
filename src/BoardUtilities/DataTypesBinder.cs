using System;
using System.Linq;
using System.Runtime.Serialization;

using BoardUtilities.Globalization;


namespace BoardUtilities
{
    /// <summary>
    /// Lets the binary formatter build only plain data: primitives, strings, enums and, with no root types, this
    /// library's own types and the framework's collections; with root types, only those and the types derived from them.
    /// Any other type named in the data is refused.
    /// </summary>
    internal sealed class DataTypesBinder : SerializationBinder
    {
        private readonly Type[] m_roots;

        public DataTypesBinder(params Type[] roots)
        {
            m_roots = roots;
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName, true);
            if (!IsAllowed(type))
            {
                throw new SerializationException(string.Format(
                    Localize.Me("Type '{0}' is not allowed in the serialized data."), type.FullName));
            }
            return type;
        }

        private bool IsAllowed(Type type)
        {
            if (type.IsArray)
                return IsAllowed(type.GetElementType());

            if (type.IsGenericType)
            {
                if (!type.GetGenericArguments().All(IsAllowed))
                    return false;
                type = type.GetGenericTypeDefinition();
            }

            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) ||
                type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid))
                return true;

            if (m_roots.Length > 0)
                return m_roots.Any(root => root.IsAssignableFrom(type));

            return type.Assembly == typeof(DataTypesBinder).Assembly || type == typeof(Nullable<>) ||
                   typeof(StringComparer).IsAssignableFrom(type) || type.Namespace == "System.Collections" ||
                   type.Namespace == "System.Collections.Generic" || type.Namespace == "System.Collections.ObjectModel" ||
                   type.Namespace == "System.Globalization";
        }
    }
}
