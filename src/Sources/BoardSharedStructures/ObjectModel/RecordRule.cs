/*
 * Serializable rule record holding a title, a rule index, an entity index, a user-created flag and
 * an array of RuleElementType entries. The element array is created empty on first read whenever
 * it is null, so length checks and loops never meet a null array. Idx is a read-only alias of
 * RuleIdx that neither serializer writes. Equals compares the title, both indexes and each element
 * pair in array order; it ignores IsUserCreated.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BoardSharedStructures
{
    [Serializable()]
    [XmlRootAttribute(Namespace = "http://jalmenia.com/Schemas/")]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class RecordRule
    {
        private string _title;
        private int _ruleIdx;
        private int _entityIdx;
        private RuleElementType[] _ruleElement;
        private Boolean _isUsedCreated;

        [XmlAttribute]
        [DataMember()]
        public String Title
        {
            get { return _title; }
            set { _title = value; }
        }

        [XmlAttribute]
        [DataMember()]
        public int RuleIdx
        {
            get { return _ruleIdx; }
            set { _ruleIdx = value; }
        }

        [XmlAttribute]
        [DataMember()]
        public int EntityIdx
        {
            get { return _entityIdx; }
            set { _entityIdx = value; }
        }

        /// <summary>
        /// This property has no XmlAttribute, so XmlSerializer writes the array as child elements
        /// instead of attributes.
        /// </summary>
        [DataMember()]
        public RuleElementType[] RuleElement
        {
            get
            {
                // Because the getter swaps null for an empty array, a record with a null array and
                // one with an empty array look alike to every reader.
                if (_ruleElement == null)
                {
                    _ruleElement = new RuleElementType[0];
                }
                return _ruleElement;
            }
            set { _ruleElement = value; }
        }

        /// <summary>
        /// The property is backed by _isUsedCreated; both serializers write it.
        /// </summary>
        [XmlAttribute()]
        [DataMember()]
        public Boolean IsUserCreated
        {
            get { return _isUsedCreated; }
            set { _isUsedCreated = value; }
        }
        
        /// <summary>
        /// Marked XmlIgnore and has no DataMember, so neither serializer writes it. It always
        /// returns the same value as RuleIdx.
        /// </summary>
        [XmlIgnore()]
        public int Idx
        {
            get { return _ruleIdx; }
        }

        public RecordRule()
        {
        }

        public override bool Equals(object obj)
        {
            // The is check returns false for null. It accepts subclasses of RecordRule.
            if (!(obj is RecordRule))
            {
                return false;
            }
            RecordRule record = (RecordRule)obj;
            // String != compares values ordinally, so two null titles count as equal.
            if (record.Title != Title)
            {
                return false;
            }
            if (record.RuleIdx != RuleIdx)
            {
                return false;
            }
            if (record.EntityIdx != EntityIdx)
            {
                return false;
            }
            // Reading RuleElement on both records replaces a null array with an empty one, so this
            // comparison never dereferences null.
            if (record.RuleElement.Length != RuleElement.Length)
            {
                return false;
            }
            // Order matters here. For example, elements [1, 2] and [2, 1] with the same formulas
            // make the records unequal.
            for (int i = 0; i < RuleElement.Length; i++)
            {
                RuleElementType ruleElement1 = RuleElement[i];
                RuleElementType ruleElement2 = record.RuleElement[i];
                // ElementIdx and Formula are compared directly, not through
                // RuleElementType.Equals, which checks only ElementIdx. A null entry in either
                // array throws NullReferenceException.
                if (ruleElement1.ElementIdx != ruleElement2.ElementIdx)
                {
                    return false;
                }
                if (ruleElement1.Formula != ruleElement2.Formula)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the inherited object hash, which does not use any of the compared properties.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
