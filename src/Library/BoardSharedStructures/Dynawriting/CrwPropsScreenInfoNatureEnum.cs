namespace BoardSharedStructures
{
    /// <summary>
    /// Represents the matched object/heading
    /// </summary>
    public enum CrwPropsScreenInfoNatureEnum
    {
        /// <summary>
        /// Not applicable.
        /// </summary>
        NA = 0,
        /// <summary>
        /// Matched is associated to an object, like a cube, an entity
        /// </summary>
        IsObject = 1,
        /// <summary>
        /// Matched is associated to a heading, like a title..
        /// </summary>
        IsHeading = 2
    }
}
