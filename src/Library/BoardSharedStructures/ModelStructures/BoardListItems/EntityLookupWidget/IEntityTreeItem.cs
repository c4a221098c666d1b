using BoardSharedStructures;
using System.Collections.Generic;

namespace BoardSharedStructures
{
    /// <summary>
    /// Represents an entity that may have other entity childs
    /// </summary>
    public interface IEntityTreeItem
    {
        /// <summary>
        /// Gets the entity name
        /// </summary>
        string EntityName { get; set; }

        /// <summary>
        /// Gets the entity
        /// </summary>
        Entity Entity { get; set; }

        /// <summary>
        /// Gets the related child entities
        /// </summary>
        IList<IEntityTreeItem> Children { get; set; }
    }
}
