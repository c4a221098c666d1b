/*
 * Serializable record of three integer indexes and a boolean flag, written both as XML attributes
 * and as data-contract members. The properties only store and return their backing fields. Nothing
 * checks that the indexes are in range or differ from one another. The empty constructor leaves
 * every index at zero and the flag false; XmlSerializer needs it to create instances before it
 * sets members.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BoardSharedStructures
{
    [Serializable()]
    [XmlRootAttribute(Namespace = "http://jalmenia.com/Schemas/")]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class NormalizationPath
    {
        private int _lessEntityIdx;
        private int _moreEntityIdx;
        private int _implicitIdx;
        private Boolean _canExec;

        [XmlAttribute]
        [DataMember()]
        public int LessEntityIdx
        {
            get { return _lessEntityIdx; }
            set { _lessEntityIdx = value; }
        }

        [XmlAttribute]
        [DataMember()]
        public int MoreEntityIdx
        {
            get { return _moreEntityIdx; }
            set { _moreEntityIdx = value; }
        }

        [DataMember()]
        [XmlAttribute()]
        public int ImplicitIdx
        {
            get { return _implicitIdx; }
            set { _implicitIdx = value; }
        }


        [DataMember()]
        [XmlAttribute()]
        public Boolean CanExec
        {
            get { return _canExec; }
            set { _canExec = value; }
        }

        public NormalizationPath()
        {
        }

        /// <summary>
        /// The four arguments go through the properties in order. Any int is accepted, negatives
        /// included.
        /// </summary>
        public NormalizationPath(int lessEntityIdx, int moreEntityIdx, int impliciIdx, Boolean canExec)
        {
            LessEntityIdx = lessEntityIdx;
            MoreEntityIdx = moreEntityIdx;
            ImplicitIdx = impliciIdx;
            CanExec = canExec;
        }
    }
}
