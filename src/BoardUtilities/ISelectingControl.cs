namespace BoardUtilities
{
    using System.Collections.Generic;
    using BoardSharedStructures;

    /// <summary>
    /// Interface ISelectingControl
    /// </summary>
    public interface ISelectingControl
    {
        /// <summary>
        /// Gets or sets the current user selections.
        /// </summary>
        /// <value>
        /// The current user selections.
        /// </value>
        GenericSerializableHashtable<string, SortedDictionary<int, List<int>>> CurrentUserSelections { get; set; }
    }
}
