using System;
using System.Xml.Serialization;

namespace BoardSharedStructures
{
    /// <summary>
    /// Cubes dimensions elements type
    /// </summary>
    public enum DataTypeEnum
    {       
        /// <summary>
        /// XmlEnum names are the serialized text and are case-sensitive; this one alone is
        /// capitalized.
        /// </summary>
        [XmlEnum(Name = "Single")]
        Single = 1,
        [XmlEnum(Name = "double")]
        Double = 2,
        [XmlEnum(Name = "currency")]
        Currency = 4,
        [XmlEnum(Name = "integer")]
        Integer = 3,
        [XmlEnum(Name = "text64")]
        Text64 = 5,
        [XmlEnum(Name = "text224")]
        Text224 = 6,
         [XmlEnum(Name = "mxc")]
        MXC = 10,
        [XmlEnum(Name = "date")]
        Date = 7,
        [XmlEnum(Name = "rtf")]
        Rtf = 12,
        /// <summary>
        /// Implicit values follow Rtf = 12: Picture 13, Excel 14, Word 15, PowerPoint 16, Custom
        /// 17, Pdf 18.
        /// </summary>
        [XmlEnum(Name = "picture")]
        Picture,
        /// <summary>
        /// Indica i campi di tipo excel
        /// </summary>
        [XmlEnum(Name = "excel")]
        Excel,
        [XmlEnum(Name = "word")]
        Word,
        [XmlEnum(Name = "powerpoint")]
        PowerPoint,
        /// <summary>
        /// indica i campi di tipo custom
        /// </summary>
        [XmlEnum(Name = "custom")]
        Custom,
        [XmlEnum(Name="pdf")]
        Pdf
    }  
}
