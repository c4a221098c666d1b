using System.Xml.Serialization;
using System.ComponentModel;

namespace BoardSharedStructures
{
    ///<summary>Indicates the type of versioning analysis to perform when changing aims</summary>
    public enum CubeVersionsCreationMode : short
    {
        ///<summary>No versioning</summary>
        [Description("None")]
        Off = 0,
        ///<summary>Do not add/remove any version, just regenerate up to the current number of versions</summary>
        [Description("Few")]
        Low = 1,
        ///<summary>Regenerate up to the maximum between current and the on in processing</summary>
        [Description("Normal")]
        Medium = 2,
        ///<summary>Regenerate up to the current defined versions number and create nn more for the one in processing</summary>
        [Description("Many")]
        High = 3,
        ///<summary>Regenerate all versions up to the current defined versions number and create up to  more for the one in processing</summary>
        [Description("Huge")]
        Huge = 4
    }
}
