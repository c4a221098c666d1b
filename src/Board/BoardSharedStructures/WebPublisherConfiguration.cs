using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// The web publishing settings of a capsule. It holds no settings yet, so there is nothing to store.
    /// </summary>
    [Serializable]
    public class WebPublisherConfiguration
    {
        public bool ShouldSerialize()
        {
            return false;
        }
    }
}
