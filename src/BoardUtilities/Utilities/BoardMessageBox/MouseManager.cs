using System.Windows.Input;

namespace BoardUtilities
{
    /// <summary>
    /// Application-wide mouse cursor handling.
    /// </summary>
    public static class MouseManager
    {
        /// <summary>
        /// Removes the cursor that overrides the application's own (the wait cursor, typically).
        /// </summary>
        public static void SetToNull()
        {
            Mouse.OverrideCursor = null;
        }
    }
}
