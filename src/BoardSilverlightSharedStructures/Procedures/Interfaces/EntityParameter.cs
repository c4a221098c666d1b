/*
 * Copies an entity's index and extended text into a serializable object. ToString shows the
 * extended text.
 */
using BoardSharedStructures;

namespace Procedures.Interfaces
{
    using System;

    [Serializable]
    public class EntityParameter
    {
        private int _entityIdx;
        private string _entityExtended;

        public int EntityIdx
        {
            get { return _entityIdx; }
            set { _entityIdx = value; }
        }

        public string EntityExtended
        {
            get { return _entityExtended; }
            set { _entityExtended = value; }
        }

        public EntityParameter()
        {
        }

        public EntityParameter(Entity entity)
        {
            // A null entity is accepted and leaves EntityIdx at 0 and EntityExtended null.
            // ToString then returns null.
            if (entity != null)
            {
                EntityIdx = entity.Idx;
                EntityExtended = entity.Extended;
            }
        }

        public override string ToString()
        {
            return EntityExtended;
        }
    }
}
