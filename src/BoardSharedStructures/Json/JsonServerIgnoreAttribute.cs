using System;

namespace BoardSharedStructures.Json
{
    /// <summary>
    /// Marks a property that the server leaves out of its JSON.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class JsonServerIgnoreAttribute : Attribute
    {
    }
}
