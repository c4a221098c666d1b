using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BoardUtilities;

namespace BoardSharedStructures
{
    /// <summary>
    /// FormattedSize is not computed from Size here, so whoever fills the object must keep the two
    /// consistent.
    /// </summary>
    [DataContract(Namespace = BoardDataContractNamespace.CS)]
    [XmlRoot(Namespace = BoardDataContractNamespace.CS)]
    [Serializable]
    public class CubeSize
    {
        /// <summary>
        /// Dimensione del cubo in byte
        /// </summary>
        [DataMember]
        public Int64 Size { get; set; }

        /// <summary>
        /// Dimensione del cubo in byte in formato leggibile
        /// </summary>
        [DataMember]
        public String FormattedSize { get; set; }
    }
}
