namespace BoardUtilities
{
    /// <summary>
    /// Interface IStringSubstitution
    /// </summary>
    public interface IStringSubstitution
    {
        /// <summary>
        /// Displays the parsed string.
        /// </summary>
        void DisplayParsedString();
    }
}
