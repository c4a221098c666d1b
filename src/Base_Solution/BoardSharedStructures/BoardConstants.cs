/*
 * Gives the schema namespace the value of BoardDataContractNamespace.CS.
 */
namespace BoardSharedStructures
{
    public static class BoardConstants
    {
        public const string SchemaNamespace = BoardDataContractNamespace.CS;
    }
}
