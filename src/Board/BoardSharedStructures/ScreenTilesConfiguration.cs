using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using BoardUtilities;

namespace BoardSharedStructures
{
    /// <summary>
    /// The tile layouts of the capsule's screens, by screen guid.
    /// </summary>
    [Serializable]
    public class ScreenTilesConfiguration
    {
        private ScreenTileConfigurations _configurations;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ScreenTileConfigurations Configurations
        {
            get { return _configurations ?? (_configurations = new ScreenTileConfigurations()); }
            set { _configurations = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HasConfigurations
        {
            get { return _configurations != null && _configurations.Count > 0; }
        }
    }

    /// <summary>
    /// The screens' tile layouts, by screen guid, in a store that XmlSerializer takes.
    /// </summary>
    [Serializable]
    public class ScreenTileConfigurations : GenericSerializableHashtableFast<Guid, ScreenTileConfiguration>
    {
        [XmlIgnore]
        public new Dictionary<Guid, ScreenTileConfiguration>.ValueCollection Values
        {
            get { return data.Values; }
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
