/*
 * SCHEMA repeats BoardDataContractNamespace.CS, so the two constants always hold one value.
 */
namespace BoardSharedStructures
{
    public static class BoardServiceSchemaDefinitions
    {
        public const string SCHEMA = BoardDataContractNamespace.CS;
    }
}
