using System.Collections.Generic;

namespace BoardUtilities
{
    using BoardSharedStructures;

    /// <summary>
    /// Interface IPagerControl
    /// </summary>
    public interface IPagerControl : IPagerControlBase, IRefreshableControl
    {
        /// <summary>
        /// Moves to next element.
        /// </summary>
        void MoveToNextElement();

        /// <summary>
        /// Moves to previous element.
        /// </summary>
        void MoveToPreviousElement();

        /// <summary>
        /// Moves to first.
        /// </summary>
        void MoveToFirst();

        /// <summary>
        /// Clears the element.
        /// </summary>
        void ClearElement();

        /// <summary>
        /// Resets the data base.
        /// </summary>
        void ResetDataBase();

        /// <summary>
        /// Gets the elements count.
        /// </summary>
        /// <value>
        /// The elements count.
        /// </value>
        int ElementsCount { get; }

        /// <summary>
        /// Gets the current position.
        /// </summary>
        /// <value>
        /// The current position.
        /// </value>
        int CurrentPosition { get; }

        /// <summary>
        /// Gets the elements.
        /// </summary>
        /// <value>
        /// The elements.
        /// </value>
        List<Element> Elements { get; }


        /// <summary>
        /// Gets the initial selected element position.
        /// </summary>
        /// <returns>position</returns>
        int GetInitialSelectedElementIdx();
    }
}
