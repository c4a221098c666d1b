using System.Collections.Generic;

namespace BoardSharedStructures
{
    /// <summary>
    /// An entity of the data dictionary, as seen by cubes.
    /// </summary>
    public interface IEntity
    {
        int Idx { get; }

        bool IsTemporal { get; }

        IEnumerable<int> GetLessAggregateIdxs();
    }
}
