namespace BoardUtilities
{
    /// <summary>
    /// Enum KindOfBubble
    /// </summary>
    public enum KindOfBubble
    {
        /// <summary>
        /// The less than20 bubbles
        /// </summary>
        LessThan20Bubbles,

        /// <summary>
        /// The less than300 bubbles
        /// </summary>
        LessThan300Bubbles,

        /// <summary>
        /// The more than300 bubbles
        /// </summary>
        MoreThan300Bubbles
    }
}
