using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// Enum that describes the type of internal error
    /// </summary>
    [Serializable]
    public enum ExceptionTypeEnum
    {
        /// <summary>
        /// Code error
        /// </summary>
        Recoverable = 0,
        /// <summary>
        /// Internal inconsistency error
        /// </summary>
        Unrecoverable,
        /// <summary>
        /// Eccezione per la quale sono in grado di dare una risposta.
        /// </summary>
        CanContinue
    }
}
