using System;

namespace BoardSharedStructures.Json
{
    /// <summary>
    /// Marks a property that the server writes in its JSON.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class JsonServerSerializeAttribute : Attribute
    {
    }
}
