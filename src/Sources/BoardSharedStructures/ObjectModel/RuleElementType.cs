/*
 * Serializable pair of an element index and a formula string, both written as XML attributes and
 * as data-contract members. Equals treats two instances as equal when their ElementIdx values
 * match and ignores Formula. For any other argument, including null, it falls back to reference
 * equality. GetHashCode returns the inherited object hash.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BoardSharedStructures
{
    [Serializable()]
    [XmlRootAttribute(Namespace = "http://jalmenia.com/Schemas/")]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class RuleElementType
    {
        private int _elementIdx;
        private string _formula;

        [XmlAttribute]
        [DataMember()]
        public int ElementIdx
        {
            get { return _elementIdx; }
            set { _elementIdx = value; }
        }

        [XmlAttribute]
        [DataMember()]
        public String Formula
        {
            get { return _formula; }
            set { _formula = value; }
        }

        public RuleElementType()
        {
        }

        public override bool Equals(object obj)
        {
            if (obj is RuleElementType)
            {
                // For example, (3, "A+B") equals (3, "C") under this method. RecordRule.Equals, by
                // contrast, also compares Formula.
                return ((RuleElementType)obj).ElementIdx == ElementIdx;
            }
            else
                return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
