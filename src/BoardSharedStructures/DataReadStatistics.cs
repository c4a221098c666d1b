#region

using System.Runtime.Serialization;
using System.Xml.Serialization;

#endregion

namespace BoardSharedStructures
{
    /// <summary>
    /// The response of a data-read action.
    /// </summary>
    [System.Serializable]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    public class DataReadStatistics : ActionResponse
    {
    }
}
