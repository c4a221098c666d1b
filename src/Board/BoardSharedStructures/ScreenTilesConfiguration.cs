using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace BoardSharedStructures
{
    /// <summary>
    /// The tile layouts of the capsule's screens, by screen guid.
    /// </summary>
    [Serializable]
    public class ScreenTilesConfiguration
    {
        private Dictionary<Guid, ScreenTileConfiguration> _configurations;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Dictionary<Guid, ScreenTileConfiguration> Configurations
        {
            get { return _configurations ?? (_configurations = new Dictionary<Guid, ScreenTileConfiguration>()); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HasConfigurations
        {
            get { return _configurations != null && _configurations.Count > 0; }
        }
    }

    /// <summary>
    /// The tile layout of one screen, serialized.
    /// </summary>
    [Serializable]
    public class ScreenTileConfiguration
    {
        public string SerializedLayout { get; set; }
    }
}
