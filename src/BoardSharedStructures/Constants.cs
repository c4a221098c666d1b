/*
 * Repeats BoardDataContractNamespace.CS as a constant of Constants under the same name.
 */
namespace BoardSharedStructures
{
    public static class Constants
    {
        /// <summary>
        /// The global:: qualifier is needed: unqualified, the name would resolve to this constant
        /// itself and refer to its own value.
        /// </summary>
        public const string BoardDataContractNamespace = global::BoardSharedStructures.BoardDataContractNamespace.CS;
    }
}
