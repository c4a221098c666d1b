namespace BoardUtilities
{
    using System;

    /// <summary>
    /// Interface ILayoutListener
    /// </summary>
    public interface ILayoutListener
    {
        /// <summary>
        /// Previews the layout invalidated.
        /// </summary>
        /// <param name="doNotInvalidateThisLayout">The do not invalidate this layout.</param>
        /// <param name="invalidateOnlyThisDb">The invalidate only this database.</param>
        void PreviewLayoutInvalidated(Guid doNotInvalidateThisLayout, string invalidateOnlyThisDb);

        /// <summary>
        /// Layouts the invalidated.
        /// </summary>
        /// <param name="doNotInvalidateThisLayout">The do not invalidate this layout.</param>
        /// <param name="invalidateOnlyThisDb">The invalidate only this database.</param>
        void LayoutInvalidated(Guid doNotInvalidateThisLayout, string invalidateOnlyThisDb);
    }
}
