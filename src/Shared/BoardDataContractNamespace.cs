namespace BoardSharedStructures
{
    /// <summary>
    /// The XML namespace of the data contracts. The other names of it point here.
    /// </summary>
    public static class BoardDataContractNamespace
    {
        public const string CS = "http://jalmenia.com/Schemas/";
    }
}
