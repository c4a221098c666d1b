using System.Collections.Generic;

namespace BoardSharedStructures.DBManagement
{
    /// <summary>
    /// A named group of entities or cubes (by idx)
    /// </summary>
    public interface IDB_Group
    {
        string Description { get; }

        List<int> Items { get; }
    }
}
