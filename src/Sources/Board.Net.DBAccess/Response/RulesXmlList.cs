/*
 * Response object that carries a list of DB_Group entries and a list of RecordRule entries. It is
 * marked for binary, XML and data-contract serialization under one schema namespace. Both lists
 * are created empty on first read, so the getters never return null, even after a setter has
 * stored null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Serialization;
using BoardSharedStructures.DBManagement;

namespace BoardSharedStructures
{
    [Serializable()]
    [XmlRootAttribute(Namespace = "http://jalmenia.com/Schemas/")]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class RulesXmlList : IServerActionResponse
    {
        private List<DB_Group> _groups;
        [DataMember()]
        public List<DB_Group> Groups
        {
            get
            {
                // A null field can come from a setter given null or from a deserializer that
                // skipped this member. The getter replaces it here, so callers can Add at once.
                if (_groups == null)
                {
                    _groups = new List<DB_Group>();
                }
                return _groups;
            }
            set { _groups = value; }
        }

        private List<RecordRule> _records;
        [DataMember()]
        public List<RecordRule> Records
        {
            get
            {
                if (_records == null)
                {
                    _records = new List<RecordRule>();
                }
                return _records;
            }
            set { _records = value; }
        }
    }
}
