namespace BoardSharedStructures.BoardBaseClasses
{
    /// <summary>
    /// Translates the texts shown to the user.
    /// </summary>
    public interface IBoardLocalizer
    {
        string BoardLocalize(string text);
    }
}
