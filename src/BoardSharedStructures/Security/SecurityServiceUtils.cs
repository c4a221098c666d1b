/*
 * Password rule helpers that return a pass/fail result and set a fixed error message through an
 * out parameter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace BoardSharedStructures
{
    public static class SecurityServiceUtils
    {
        // At least 8 characters with a digit, a lower case and an upper case letter
        public static bool IsPasswordComplex(string password)
        {
            // Lookaheads require at least 8 characters, a digit, a lowercase letter and an
            // uppercase letter. For example, "Passw0rd" passes and "password1" fails because it
            // has no capital. A null password makes Regex throw.
            return Regex.IsMatch(password, "^.*(?=.{8,})(?=.*\\d)(?=.*[a-z])(?=.*[A-Z]).*$");
        }

        public static bool CheckPasswordComplexity(string password, out string errorMessage)
        {
            if (IsPasswordComplex(password))
            {
                errorMessage = string.Empty;
                return true;
            }

            errorMessage = "The password should consist of a minimum of 8 characters \n and must contain a capital letter and a number. ";
            return false;
        }

        public static bool IsPasswordInsideLastUsed(string password, List<string> lastUsedPasswords, out string errorMessage)
        {
            // The comparison is exact and case-sensitive, so "Abcdefg1" and "abcdefg1" count as
            // different passwords.
            if (lastUsedPasswords.Any(el => el == password))
            {
                errorMessage = "Choose a password you haven't previously used with this account.";
                return true;
            }

            errorMessage = string.Empty;
            return false;
        }
    }
}
