namespace BoardUtilities
{
    using System.Collections.ObjectModel;

    /// <summary>
    /// Interface ISelectableDirectory
    /// </summary>
    public interface ISelectableDirectory
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        string Name { get; }

        /// <summary>
        /// Gets the path.
        /// </summary>
        /// <value>
        /// The path.
        /// </value>
        string Path { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is drive.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is drive; otherwise, <c>false</c>.
        /// </value>
        bool IsDrive { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is file.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is file; otherwise, <c>false</c>.
        /// </value>
        bool IsFile { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is selectable.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is selectable; otherwise, <c>false</c>.
        /// </value>
        bool IsSelectable { get; }

        /// <summary>
        /// Gets the sub directories.
        /// </summary>
        /// <value>
        /// The sub directories.
        /// </value>
        ReadOnlyCollection<ISelectableDirectory> SubDirectories { get; }
    }
}
