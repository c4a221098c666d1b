using BoardSharedStructures.BoardBaseClasses;

namespace BoardUtilities.Globalization
{
    /// <summary>
    /// Translates the texts shown to the user through the localized resource provider set by the application.
    /// Without a provider, or for a text the provider does not know, the text is given back unchanged.
    /// </summary>
    public static partial class Localize
    {
        private static readonly IBoardLocalizer m_localizer = new BoardLocalizer();

        /// <summary>
        /// The provider of the localized texts (set by the application at startup).
        /// </summary>
        public static ILocalizedResourceProvider Provider { get; set; }

        /// <summary>
        /// The localizer to hand to the code that takes an IBoardLocalizer.
        /// </summary>
        public static IBoardLocalizer Localizer
        {
            get { return m_localizer; }
        }

        /// <summary>
        /// Gets the localized text.
        /// </summary>
        /// <param name="text">the text to translate</param>
        /// <returns>the translated text, or the text itself when no translation is known</returns>
        public static string Me(string text)
        {
            ILocalizedResourceProvider provider = Provider;
            if (text == null || provider == null || !provider.ContainsKey(text))
            {
                return text;
            }
            object value = provider.GetValue(text, false);
            return value == null ? text : value.ToString();
        }

        private class BoardLocalizer : IBoardLocalizer
        {
            public string BoardLocalize(string text)
            {
                return Me(text);
            }
        }
    }
}
