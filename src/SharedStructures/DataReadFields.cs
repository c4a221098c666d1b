using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BoardSharedStructures
{
    /// <summary>
    /// A field of an ODBC data-read protocol
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    [DataContract(Namespace = "http://schemas.example/Schemas/")]
    public class ODBCDataReadField
    {
    }

    /// <summary>
    /// A field of an ASCII data-read protocol
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    [DataContract(Namespace = "http://schemas.example/Schemas/")]
    public class AsciiDataReadField
    {
    }
}
