using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BoardSharedStructures
{
    /// <summary>
    /// Treemap layout: the base layout, with no checks of its own
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "http://vendor.example/Schemas/")]
    [DataContract(Namespace = "http://vendor.example/Schemas/")]
    public class TreemapLayout : Layout
    {
    }
}
