using System;
using BoardSharedStructures;
using System.Windows.Controls;

namespace BoardUtilities
{
    public static class Checkers
    {
        #region method

        /// <summary>
        /// Perform a check wheter or not an object is null.
        /// </summary>
        /// <param name="obj"> Object to evaluate</param>
        /// <param name="message">Message of the exception thrown if the object is null</param>
        /// <exception cref="BoardClientException">If the object is null. The exception contains a message of type string.</exception>
        public static void CheckNotNull(Object obj, string message)
        {
            // The message is passed to the exception as given, without localization.
            if (null == obj)
                throw new BoardClientException(message);
        }

        /// <summary>
        /// Perform a check wheter or not an object is null.
        /// </summary>
        /// <param name="obj"> Object to evaluate</param>
        /// <returns><c>false</c> if the object is null, true otherwise</returns>
        public static bool CheckNotNull(Object obj)
        {
            if (null == obj)
                return false;
            return true;
        }

        /// <summary>
        /// Check that strings length is within a certain range
        /// </summary>
        /// <param name="strBeingChecked">String that will be checked</param>
        /// <param name="minimumLength">Minimum length, is ignored if 0 is given</param>
        /// <param name="maximumLength">Maximum length, is ignored if 0 (zero) is given.</param>
        public static ValidationResult StringRangeChecker(string strBeingChecked, uint minimumLength, uint maximumLength)
        {
            if (null == strBeingChecked)
                return new ValidationResult(false, "Value can't be null.");
            // Length is measured after trimming, so surrounding spaces do not count. For example,
            // "  ab  " has length 2 and fails a minimum of 3.
            string strToCheck = (strBeingChecked ??  string.Empty).ToString().Trim();
            // A minimum of 0 never fails, since length is never negative. A maximum of 0 means no
            // upper bound.
            if (strToCheck.Length < minimumLength || (maximumLength > 0 && strToCheck.Length > maximumLength))
                return new ValidationResult(false, "The length must be between " + minimumLength + " and " + maximumLength);

            return new ValidationResult(true, null);
        }
        #endregion

    }
}
