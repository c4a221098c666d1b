/*
 * Applies password rules behind the ManagePassword switch. When the switch is off, the complexity
 * check always passes and the history check always reports no reuse, with no dialog. When it is
 * on, both checks defer to SecurityServiceUtils and show its message in a modal exclamation box.
 * The complexity check returns true for an acceptable password, while the history check returns
 * true for a rejected one.
 */
using System.Collections.Generic;
using System.Windows;

namespace BoardSharedStructures
{
    public class DefaultSecurityService : ISecurityService
    {
        private List<string> _lastUsedPasswords;

        public bool ManagePassword { get; set; }

        public List<string> LastUsedPasswords
        {
            get
            {
                // The list is created lazily, so reads never return null. Assigning null gives a
                // fresh empty list on the next read.
                return _lastUsedPasswords ?? (_lastUsedPasswords = new List<string>());
            }
            set
            {
                _lastUsedPasswords = value;
            }
        }

        public bool NeedForceNewPassword { get; set; }

        public bool CheckPasswordComplexityAndShowErrorMessage(string password)
        {
            if (!ManagePassword)
                return true;

            string errorMessage;
            if (SecurityServiceUtils.CheckPasswordComplexity(password, out errorMessage))
                return true;

            ServiceLocator.MessageBoxService.Show(errorMessage, "Invalid Password", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            return false;
        }

        public bool IsPasswordInsideLastUsedAndShowErrorMessage(string password)
        {
            // Uses the lazy getter, so an empty history always passes.
            return IsPasswordInsideLastUsedAndShowErrorMessage(password, LastUsedPasswords);
        }

        public bool IsPasswordInsideLastUsedAndShowErrorMessage(string password, List<string> lastUsedPasswords)
        {
            if (!ManagePassword)
                return false;

            string errorMessage;
            if (SecurityServiceUtils.IsPasswordInsideLastUsed(password, lastUsedPasswords, out errorMessage))
            {
                ServiceLocator.MessageBoxService.Show(errorMessage, "Invalid Password", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return true;
            }

            return false;
        }
    }
}
