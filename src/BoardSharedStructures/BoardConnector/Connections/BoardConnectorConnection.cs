/*
 * Defines the abstract base for connections. Each instance gets a new Guid Id at construction, and
 * subclasses supply the name and description.
 */
using System;
using System.Runtime.Serialization;
using BoardSharedStructures.Salesforce;

namespace BoardSharedStructures
{

    #region Connection

    [Serializable]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public abstract class BoardConnectorConnection
    {
        [DataMember]
        public abstract string ConnectionName { get; set; }
        
        [DataMember]
        public Guid Id { get; private set; }

        [DataMember]
        public abstract string Description { get; set; }

        protected BoardConnectorConnection()
        {
            Id = Guid.NewGuid();
        }

        /// <summary>
        /// Returns ConnectionName, so list displays show the name; the result is null when no name
        /// is set.
        /// </summary>
        public override string ToString()
        {
            return ConnectionName;
        }
    }


    #endregion Connection
}
