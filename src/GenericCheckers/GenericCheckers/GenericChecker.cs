using System;
using System.Collections.Generic;
using BoardUtilities;
using System.Windows.Controls;

namespace BoardUtilities
{
    /// <summary>
    /// Checker generic methods;
    /// </summary>
    public static class GenericCheckers<T>
    {
        /// <summary>
        /// Check if it's possible to get a value at index of List.
        /// </summary>
        /// <param name="list">The list</param>
        /// <param name="index">The index</param>
        /// <returns>true if index lies in the range of the list, false otherwise</returns>
        public static bool CheckListIndex(IList<T> list, int index)
        {
            // Besides returning false, this shows a message box. Outside an interactive session
            // that Show throws a BoardClientException instead.
            if (null != list && index < list.Count && index >= 0)
                return true;
            BoardMessageBox.Show("Index out of bounds");
            return false;
        }

    }
}
