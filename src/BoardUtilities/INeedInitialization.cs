namespace BoardUtilities
{
    /// <summary>
    /// Interface INeedInitialization
    /// </summary>
    public interface INeedInitialization
    {
        /// <summary>
        /// Reinitializes the specified designer.
        /// </summary>
        /// <param name="designer">The designer.</param>
        void ReInitialize(IBoardPageDesigner designer);
    }
}
