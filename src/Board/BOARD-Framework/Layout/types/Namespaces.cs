/*
 * Exposes BoardDataContractNamespace.CS as the namespace constant for layout types.
 */
namespace BoardSharedStructures
{
    public static class Namespaces
    {
        public const string LAYOUT_NAMESPACE = BoardDataContractNamespace.CS;
    }
}
