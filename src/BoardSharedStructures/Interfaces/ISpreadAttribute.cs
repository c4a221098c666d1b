namespace BoardSharedStructures
{
    /// <summary>
    /// Descrive un attributo di spread (riga o colonna della griglia)
    /// </summary>
    public interface ISpreadAttribute
    {
        int EntityIdx { get; }

        int ElementIdx { get; }

        string ElementDescription { get; }

        int GetPosition();

        bool IsValue();
    }
}
