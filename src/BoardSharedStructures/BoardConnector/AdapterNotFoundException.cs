using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// Thrown when no adapter is implemented for the requested extraction type or query.
    /// </summary>
    [Serializable]
    public class AdapterNotFoundException : Exception
    {
        public AdapterNotFoundException(string message)
            : base(message)
        {
        }
    }
}
