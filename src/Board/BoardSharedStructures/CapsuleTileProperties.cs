using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// The properties of a capsule's tile, stored as XAML in the entry "CapsuleTileProperties.bcps" of the capsule.
    /// </summary>
    [Serializable]
    public class CapsuleTileProperties
    {
        public CapsuleTileProperties()
        {
        }
    }
}
