using System.Collections.Generic;
using System.Globalization;

namespace BoardSharedStructures
{
    /// <summary>
    /// Builds fresh names: the prefix followed by the first counter (1, 2, …) that gives a name not yet used.
    /// </summary>
    public static class NextCounterOfWords
    {
        public static string GetNextCount(List<string> existingNames, string prefix)
        {
            int counter = 1;
            while (existingNames != null && existingNames.Contains(prefix + counter.ToString(CultureInfo.InvariantCulture)))
            {
                counter++;
            }
            return prefix + counter.ToString(CultureInfo.InvariantCulture);
        }
    }
}
