/*
 * Defines two serializable response types: ActionResponse adds three boolean flags to
 * SelectResponse, and DbVerifyActionResponse adds a message string on top of that. KnownType and
 * XmlInclude on ActionResponse let the data-contract and XML serializers accept a
 * DbVerifyActionResponse or a DataReadStatistics wherever an ActionResponse is declared. Every
 * setter stores its value and raises NotifyPropertyChanged with the property name.
 */
#region

using System.Runtime.Serialization;
using System.Xml.Serialization;

#endregion

namespace BoardSharedStructures
{
    [System.Serializable]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    [KnownType(typeof(DbVerifyActionResponse))]
    [XmlInclude(typeof(DbVerifyActionResponse))]
    [KnownType(typeof(DataReadStatistics))]
    [XmlInclude(typeof(DataReadStatistics))]
    public class ActionResponse : SelectResponse
    {
        private bool m_ContinueProcedure;
        private bool m_RefreshScreen;
        private bool m_ExitCapsule;

        /// <summary>
        /// Obsolete with error set to true makes any source that names ContinueProcedure,
        /// ExitCapsule or RefreshScreen fail to compile. The backing fields and the DataMember and
        /// XmlAttribute markings remain in place.
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [System.Obsolete("E' un retaggio di B6?", true)]
        public bool ContinueProcedure
        {
            get
            {
                return m_ContinueProcedure;
            }
            set
            {
                m_ContinueProcedure = value;
                NotifyPropertyChanged("ContinueProcedure");
            }
        }


        [DataMember]
        [XmlAttribute]
        [System.Obsolete("E' un retaggio di B6?", true)]
        public bool ExitCapsule
        {
            get
            {
                return m_ExitCapsule;
            }
            set
            {
                m_ExitCapsule = value;
                NotifyPropertyChanged("ExitCapsule");
            }
        }


        [DataMember]
        [XmlAttribute]
        [System.Obsolete("E' un retaggio di B6?", true)]
        public bool RefreshScreen
        {
            get
            {
                return m_RefreshScreen;
            }
            set
            {
                m_RefreshScreen = value;
                NotifyPropertyChanged("RefreshScreen");
            }
        }
    }

    [System.Serializable]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    public class DbVerifyActionResponse : ActionResponse
    {
        private string m_VerifyMessage;


        /// <summary>
        /// XmlAttribute makes the message a single attribute value on the response element rather
        /// than a child element, so it must be plain text.
        /// </summary>
        [DataMember]
        [XmlAttribute]
        public string VerifyMessage
        {
            get
            {
                return m_VerifyMessage;
            }
            set
            {
                m_VerifyMessage = value;
                NotifyPropertyChanged("VerifyMessage");
            }
        }
    }
}
