using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BoardSharedStructures
{
  /// <summary>
  /// Arguement class for layout respose event.
  /// </summary>
  [Serializable()]
  [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
  [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
  public sealed class LayoutResponseEventArgs : EventArgs
  {
    /// <summary>
    /// The explicit Name values fix the wire names, so renaming these private fields does not
    /// change the data contract.
    /// </summary>
    [DataMember(Name = "Response")]
    private readonly LayoutResponse m_Response;
    [DataMember(Name = "ControlId")]
    private readonly Guid m_ControlId;
    [DataMember(Name = "ErrorMessage")]
    private readonly string m_ErrorMessage;

    /// <summary>
    /// Value indicating what is the error message..
    /// </summary>
    [XmlAttribute]
    public string ErrorMessage
    {
      get
      {
        return m_ErrorMessage;
      }
    }

    /// <summary>
    /// The layout response.
    /// </summary>
    [XmlAttribute]
    public LayoutResponse Response
    {
      get
      {
        return m_Response;
      }
    }

    /// <summary>
    /// Value indicating id of the control.
    /// </summary>
    [XmlAttribute]
    public Guid ControlId
    {
      get
      {
        return m_ControlId;
      }
    }

    /// <summary>
    /// Every value is set only here, since the fields are readonly.
    /// </summary>
    public LayoutResponseEventArgs(LayoutResponse response, Guid controlId, string errorMessage)
    {
      m_ErrorMessage = errorMessage;
      m_Response = response;
      m_ControlId = controlId;
    }

    /// <summary>
    /// ErrorMessage stays null with this overload.
    /// </summary>
    public LayoutResponseEventArgs(LayoutResponse response, Guid controlId)
    {
      m_Response = response;
      m_ControlId = controlId;
    }
  }
}
