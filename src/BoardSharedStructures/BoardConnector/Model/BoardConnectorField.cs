/*
 * Data-contract record for one connector column: a name, a description and a type as text, each a
 * DataMember in the shared schema namespace.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace BoardSharedStructures
{
    [System.Serializable]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class BoardConnectorField
    {
        [DataMember]
        public string FieldName { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public string Type { get; set; }
    }
}
