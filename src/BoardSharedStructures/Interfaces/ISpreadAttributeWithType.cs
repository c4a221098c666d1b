namespace BoardSharedStructures
{
    /// <summary>
    /// Descrive un attributo di spread legato a un tipo
    /// </summary>
    public interface ISpreadAttributeWithType : ISpreadAttribute
    {
        /// <summary>
        /// Tipo di inserimento. Determina se posizionare su celle a view su cloni o a full elenco
        /// </summary>
        LTVGenum LTVGtype { get; }
    }
}
