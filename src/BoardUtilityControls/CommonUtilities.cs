/*
 * A pair of optional dates that can be serialized as XML or as a data contract under the same
 * namespace. ToString shows whichever ends are set, each formatted with the current culture's
 * short date pattern, so the text varies with the thread culture.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml.Serialization;


namespace BoardUtilities
{

    [Serializable]
    [XmlRoot(Namespace = "http://company.example/Schemas/")]
    [DataContract(Namespace = "http://company.example/Schemas/")]
    public class BoardIntervalTime
    {
        private DateTime? m_First;
        private DateTime? m_Last;

        public BoardIntervalTime()
        {

        }

        public BoardIntervalTime(DateTime? first, DateTime? last)
        {
            m_First = first;
            m_Last = last;
        }

        [DataMember()]
        [XmlElement]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DateTime? First
        {
            get { return m_First; }
            set { m_First = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DataMember()]
        [XmlElement]
        public DateTime? Last
        {
            get { return m_Last; }
            set { m_Last = value; }
        }

        private string formattedShortDate(DateTime date)
        {
            return date.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
        }

        /// <summary>
        /// Both ends set gives "first ÷ last", one end set gives that date alone, and neither gives
        /// an empty string.
        /// </summary>
        public override string ToString()
        {
            if (m_First != null && m_Last != null)
                return formattedShortDate(m_First.GetValueOrDefault()) + " ÷ " + formattedShortDate(m_Last.GetValueOrDefault());

            if (m_First != null)
                return formattedShortDate(m_First.GetValueOrDefault());

            if (m_Last != null)
                return formattedShortDate(m_Last.GetValueOrDefault());

            return string.Empty;
        }

    }
}
