/*
 * Carries available-license counts back to a caller: one count per LicenseType plus a separate
 * MSOffice counter. It is marked for binary, XML and data-contract serialization.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BoardUtilities;

namespace BoardSharedStructures.Security
{
    [Serializable]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class GetAvailableLicensesResponse
    {
        private int m_MSOfficeCounter;

        [XmlAttribute]
        [DataMember]
        public int MSOfficeCounter
        {
            get { return m_MSOfficeCounter; }
            set { m_MSOfficeCounter = value; }
        }


        /// <summary>
        /// Starts as an empty table, so a fresh response never has a null LicenseCounter unless the
        /// setter assigns null.
        /// </summary>
        private GenericSerializableHashtable<LicenseType, int> licenseCounter =
            new GenericSerializableHashtable<LicenseType, int>();

        [XmlAttribute]
        [DataMember]
        public GenericSerializableHashtable<LicenseType, int> LicenseCounter
        {
            get { return licenseCounter; }
            set { licenseCounter = value; }
        }
    }
}
