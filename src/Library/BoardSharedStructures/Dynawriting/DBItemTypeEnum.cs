using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// Type of a data dictionary item
    /// </summary>
    [Serializable]
    public enum DBItemTypeEnum
    {
        /// <summary>
        /// Cube
        /// </summary>
        Cube = 0,
        /// <summary>
        /// Entity
        /// </summary>
        Entity = 1,
        /// <summary>
        /// Selection object
        /// </summary>
        SelectionObject = 2
    }
}
