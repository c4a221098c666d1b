/*
 * Orders entities so that temporal ones (Tree 1) come first, sorted among themselves by ascending
 * Level. Equal-level temporal pairs and non-temporal pairs fall back to the position of each Idx
 * in the supplied list. An Idx missing from that list gets IndexOf -1, so it sorts before every
 * listed one.
 */
using System.Collections.Generic;

namespace BoardSharedStructures
{
    public sealed class EntityGroupsOrderComparator : IComparer<Entity>
    {
        readonly List<int> m_IdxList;

        public EntityGroupsOrderComparator(List<int> idxList)
        {
            m_IdxList = idxList;
        }

        public int Compare(Entity x, Entity y)
        {
            if (x == y) return 0;

            if (x.IsTemporal && !y.IsTemporal) return -1;
            if (!x.IsTemporal && y.IsTemporal) return +1;

            if (x.IsTemporal && y.IsTemporal)
            {
                if (x.Level < y.Level) return -1;
                if (x.Level > y.Level) return +1;
            }

            int xIdx = m_IdxList.IndexOf(x.Idx);
            int yIdx = m_IdxList.IndexOf(y.Idx);
            if (xIdx > yIdx)
                return +1;
            else if (xIdx < yIdx)
                return -1;
            return 0;
        }
    }
}
