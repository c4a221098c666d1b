/*
 * Plain implementation of IEntityTreeItem holding an entity, its name and its child items;
 * EntityTree leaves Children null rather than an empty list when an entity has no children.
 */
using System.Collections.Generic;

using BoardSharedStructures.Grouping;

namespace BoardSharedStructures
{
    public class EntityTreeBaseItem : IEntityTreeItem
    {
        #region IEntityTreeItem Members

        public string EntityName
        {
            get;
            set;
        }

        public Entity Entity
        {
            get;
            set;
        }
        public IList<IEntityTreeItem> Children { get; set; }

        #endregion  
    }
}
