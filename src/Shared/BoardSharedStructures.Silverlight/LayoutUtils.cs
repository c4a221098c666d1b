using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace BoardUtilities
{
    /// <summary>
    /// Block letters of a layout and the algorithm variables that name them
    /// </summary>
    public static class LayoutUtils
    {
        /// <summary>
        /// Words of the algorithm language that are never block letters
        /// </summary>
        private static readonly HashSet<string> ReservedWords = new HashSet<string>
        {
            "if", "and", "or", "not", "abs", "int", "round", "min", "max", "sqrt", "exp", "ln", "log", "mod"
        };

        private static readonly Regex QuotedString = new Regex("\"[^\"]*\"");
        private static readonly Regex Variable = new Regex("[a-z]+");

        /// <summary>
        /// Gets the letter of the block at the given position: 0 is "a", 25 is "z", 26 is "aa"; empty for a negative position.
        /// </summary>
        public static string GetLetter(int position)
        {
            if (position < 0)
            {
                return String.Empty;
            }
            StringBuilder sb = new StringBuilder();
            int n = position + 1;
            while (n > 0)
            {
                n--;
                sb.Insert(0, (char)('a' + n % 26));
                n /= 26;
            }
            return sb.ToString();
        }

        /// <summary>
        /// True if the word belongs to the algorithm language and does not name a block
        /// </summary>
        public static bool IsReserved(string word)
        {
            return word != null && ReservedWords.Contains(word);
        }

        /// <summary>
        /// Replaces the variable oldVar with newVar in the algorithm text, leaving quoted strings and reserved words alone.
        /// When swap is set, newVar is replaced with oldVar at the same time.
        /// </summary>
        public static string ReplaceAlgorithmVariables(string oldVar, string newVar, string text, bool swap)
        {
            if (String.IsNullOrEmpty(text))
            {
                return text;
            }
            StringBuilder result = new StringBuilder();
            int last = 0;
            foreach (Match quoted in QuotedString.Matches(text))
            {
                result.Append(ReplaceInPlainText(oldVar, newVar, text.Substring(last, quoted.Index - last), swap));
                result.Append(quoted.Value);
                last = quoted.Index + quoted.Length;
            }
            result.Append(ReplaceInPlainText(oldVar, newVar, text.Substring(last), swap));
            return result.ToString();
        }

        private static string ReplaceInPlainText(string oldVar, string newVar, string text, bool swap)
        {
            return Variable.Replace(text, m =>
            {
                if (IsReserved(m.Value))
                {
                    return m.Value;
                }
                if (m.Value == oldVar)
                {
                    return newVar;
                }
                if (swap && m.Value == newVar)
                {
                    return oldVar;
                }
                return m.Value;
            });
        }
    }
}
