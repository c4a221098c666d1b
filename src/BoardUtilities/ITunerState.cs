using System;

namespace BoardUtilities
{
    using System.Windows;
    using BoardSharedStructures;

    /// <summary>
    /// Interface ITunerState
    /// </summary>
    public interface ITunerState
    {
        /// <summary>
        /// Gets or sets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is enabled; otherwise, <c>false</c>.
        /// </value>
        bool IsEnabled { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is set.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is set; otherwise, <c>false</c>.
        /// </value>
        bool IsSet { get; }

        /// <summary>
        /// Gets the selected element.
        /// </summary>
        /// <value>
        /// The selected element.
        /// </value>
        Element SelectedElement { get; }

        /// <summary>
        /// Gets the selected entity.
        /// </summary>
        /// <value>
        /// The selected entity.
        /// </value>
        Entity SelectedEntity { get; }

        /// <summary>
        /// Gets the selected entity idx.
        /// </summary>
        /// <value>
        /// The selected entity idx.
        /// </value>
        int SelectedEntityIdx { get; }

        /// <summary>
        /// Gets the name of the data base.
        /// </summary>
        /// <value>
        /// The name of the data base.
        /// </value>
        string DataBaseName { get; }

        /// <summary>
        /// Sets the element.
        /// </summary>
        /// <param name="elementIdx">Index of the element.</param>
        void SetElement(int elementIdx);
    }
}
