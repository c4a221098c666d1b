using System;

namespace BoardSilverlightSharedStructures
{
    /// <summary>
    /// The string (separator or regex fragment) that stands for an enum value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class BoardStringAttribute : Attribute
    {
        public BoardStringAttribute(string value)
        {
            Value = value;
        }

        public string Value { get; private set; }
    }
}
