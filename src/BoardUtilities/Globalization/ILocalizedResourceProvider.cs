namespace BoardUtilities.Globalization
{
    /// <summary>
    /// Key-based lookup of localized values. GetValue returns object, so callers cast the result;
    /// ContainsKey tests a key without fetching it.
    /// </summary>
    public interface ILocalizedResourceProvider
    {
        /// <summary>
        /// Gets the localized value.
        /// </summary>
        /// <param name="key">the key value</param>
        /// <param name="addNewValues">if set to <c>true</c> [add new values].</param>
        /// <returns>localized value</returns>
        object GetValue(string key, bool addNewValues);

        /// <summary>
        /// Determines whether resource dictionary contains the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns><c>true</c> if resource dictionary contains the specified key; otherwise, <c>false</c>.</returns>
        bool ContainsKey(string key);
    }
}
