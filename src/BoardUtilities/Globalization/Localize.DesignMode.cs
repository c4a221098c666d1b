using BoardBaseClasses;

namespace BoardUtilities.Globalization
{
    public static partial class Localize
    {
        /// <summary>
        /// Localizes a text of the capsule; in design mode the designer sees the text as written.
        /// </summary>
        /// <param name="text">the text to translate</param>
        public static string CapsuleWithCheckDesignMode(string text)
        {
            if (BoardContext.Current != null && BoardContext.Current.IsDesignMode)
            {
                return text;
            }
            return Me(text);
        }
    }
}
