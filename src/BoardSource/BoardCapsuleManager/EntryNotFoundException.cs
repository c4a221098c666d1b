/*
 * Defines a serializable exception that carries only a message; the protected constructor lets it
 * be rebuilt from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace BoardCapsuleManager
{
    [Serializable]
    public class EntryNotFoundException : Exception
    {
        public EntryNotFoundException(String message) : base(message)
        {
        }

        protected EntryNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
