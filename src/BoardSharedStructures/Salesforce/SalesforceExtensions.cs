namespace BoardSharedStructures.Salesforce
{
    /// <summary>
    /// Readable forms of Salesforce describe values
    /// </summary>
    public static class SalesforceExtensions
    {
        /// <summary>
        /// Comma separated list of the values (empty when there are none)
        /// </summary>
        public static string FriendyToString(this string[] values)
        {
            // A null array yields an empty string instead of throwing; {"a", "b"} gives "a, b".
            return values == null ? string.Empty : string.Join(", ", values);
        }
    }
}
