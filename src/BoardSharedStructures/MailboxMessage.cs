/*
 * Defines the messages stored in a user's mailbox: an abstract base with ID, text and session;
 * procedure messages that carry a context ID; and concrete kinds that override whether they are
 * executable, deletable and how urgent they are. The KnownType and XmlInclude lists let
 * data-contract and XML serializers round-trip a mailbox whose entries are typed as the base
 * class, and Serializable covers binary serialization of the fields. The mailbox manager keys
 * messages by Guid and calls OnDelete before removing one; MessageComparer orders them by
 * ExecutionPriority.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BoardProcedureRunner;
using BoardUtilities;
using Procedures;




namespace BoardSharedStructures
{
    /// <summary>
    /// A new message type must be added to both lists, here or on AbstractProcedureMessage for its
    /// subclasses, or serializers will reject it inside a collection of base references. The
    /// namespace is part of the serialized names, so changing it changes the stored format.
    /// </summary>
    [KnownType(typeof(DisconnectMessage))]
    [KnownType(typeof(FrozenProcedureMessage))]
    [KnownType(typeof(NewDataDictionaryMessage))]
    [KnownType(typeof(CurrentProcedureStoppedMessage))]
    [KnownType(typeof(AbstractProcedureMessage))]
    [KnownType(typeof(FailedProcedureMessage))]
    [KnownType(typeof(CheckpointedProcedureMessage))]
    [XmlInclude(typeof(DisconnectMessage))]
    [XmlInclude(typeof(FrozenProcedureMessage))]
    [XmlInclude(typeof(NewDataDictionaryMessage))]
    [XmlInclude(typeof(CurrentProcedureStoppedMessage))]
    [XmlInclude(typeof(AbstractProcedureMessage))]
    [XmlInclude(typeof(FailedProcedureMessage))]
    [XmlInclude(typeof(CheckpointedProcedureMessage))]
    [Serializable]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    public abstract class MailboxMessage
    {
        private Guid _ID;
        /// <summary>
        /// Each new message gets a fresh session ID unless a constructor or deserialization
        /// overwrites it.
        /// </summary>
        private Guid _sessionId = Guid.NewGuid();

        protected MailboxMessage()
        {
        }

        /// <summary>
        /// Called by the mailbox manager before the message is removed; the base does nothing.
        /// </summary>
        public virtual void OnDelete(string username)
        {
        }

        /// <summary>
        /// False by default; only CheckpointedProcedureMessage and FrozenProcedureMessage return
        /// true.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public virtual bool ExecutableMessage
        {
            get
            {
                return false;
            }
        }
        
        /// <summary>
        /// True by default; AbstractProcedureMessage limits it to a behaviour of CanExecute.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public virtual bool CanBeDeleted { get { return true; } }
        
        /// <summary>
        /// Normal by default; NewDataDictionaryMessage and FailedProcedureMessage lower it to Low,
        /// and FrozenProcedureMessage raises it to High.
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual ExecutionPriority ExecutionPriority { get { return ExecutionPriority.Normal; } }
        [DataMember]
        [XmlElement]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string Message { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DataMember]
        [XmlElement]
        public Guid SessionID { get { return _sessionId; } set { _sessionId = value; } }

        /// <summary>
        /// A message with no ID gets a new Guid on its first read, so any read, including one
        /// inside Equals, fixes its identity; the setter lets deserialization restore a stored ID.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DataMember]
        [XmlElement]
        public Guid Guid { get { if (_ID == Guid.Empty) _ID = Guid.NewGuid(); return _ID; } set { _ID = value; } }

        /// <summary>
        /// Two messages are equal when their Guids match, and the comparison can assign a Guid to
        /// either side that had none. Other objects fall back to the base comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as MailboxMessage;
            if (other != null) return Guid == other.Guid;
            return base.Equals(obj);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
    [KnownType(typeof(CheckpointedProcedureMessage))]
    [KnownType(typeof(FrozenProcedureMessage))]
    [XmlInclude(typeof(CheckpointedProcedureMessage))]
    [XmlInclude(typeof(FrozenProcedureMessage))]
    [Serializable]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    public abstract class AbstractProcedureMessage : MailboxMessage
    {
        /// <summary>
        /// Backing field shared by ContextID and the obsolete ProcedureID.
        /// </summary>
        private Guid _ContextId;
        private ProcedureBehaviours m_ProcedureBehaviour;

        protected AbstractProcedureMessage()
        {
        }

        [DataMember]
        [XmlElement]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ProcedureBehaviours ProcedureBehaviour { get { return m_ProcedureBehaviour; } set { m_ProcedureBehaviour = value; } }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool CanBeDeleted { get { return m_ProcedureBehaviour == ProcedureBehaviours.CanExecute; } }

        /// <summary>
        /// Marked obsolete as an error, so any use fails to compile. It reads and writes the same
        /// field as ContextID and is left out of XML and data-contract output.
        /// </summary>
        [XmlIgnore]
        [Obsolete("The right name is ContextID", true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Guid ProcedureID { get { return _ContextId; } set { _ContextId = value; } }

        /// <summary>
        /// CheckFrozenProcedures opens "&lt;ContextID&gt;.bpr" by this value, and
        /// CheckpointedProcedureMessage deletes its checkpoint with it.
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [XmlElement]
        public Guid ContextID { get { return _ContextId; } set { _ContextId = value; } }
    }

    /// <summary>
    /// Orders by the underlying values of ExecutionPriority through CompareTo; both messages must
    /// be non-null.
    /// </summary>
    public class MessageComparer : IComparer<MailboxMessage>
    {
        #region IComparer<MailboxMessage> Members
        public int Compare(MailboxMessage x, MailboxMessage y)
        {
            return x.ExecutionPriority.CompareTo(y.ExecutionPriority);
        }
        #endregion
    }
    [Serializable]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    public class DisconnectMessage : MailboxMessage
    {
    }

    [Serializable]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    public class NewDataDictionaryMessage : MailboxMessage
    {
        private string _dbName;

        /// <summary>
        /// Has no DataMember, so DataContractSerializer leaves it out, while XML and binary
        /// serialization keep it.
        /// </summary>
        public string DbName
        {
            get
            {
                return _dbName;
            }
            set
            {
                _dbName = value;
            }
        }

        public NewDataDictionaryMessage()
            : base()
        {
        }
        public NewDataDictionaryMessage(string databasename, Guid sessionID)
            : base()
        {
            _dbName = databasename;
            SessionID = sessionID;
        }

        #region MailboxMessage Overrides
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool ExecutableMessage
        {
            get
            {
                return false;
            }
        }
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override ExecutionPriority ExecutionPriority { get { return ExecutionPriority.Low; } }
        #endregion
    }

    [Serializable]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    public class CurrentProcedureStoppedMessage : MailboxMessage
    {
        /// <summary>
        /// The parameterless constructor serves serializers and keeps a random session; the other
        /// sets the session of the stopped run.
        /// </summary>
        public CurrentProcedureStoppedMessage() : base() { }
        public CurrentProcedureStoppedMessage(Guid sessionID) : base() { SessionID = sessionID; }

        #region MailboxMessage Overrides

        /// <summary>
        /// Read-only alias of Guid and not serialized on its own: LoadFailedProcedures sets Guid to
        /// the stopped procedure's context GUID, so this reports that context.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public Guid ContextID { get { return Guid; } }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool ExecutableMessage
        {
            get
            {
                return false;
            }
        }
        #endregion
    }

    [Serializable]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    public class FailedProcedureMessage : AbstractProcedureMessage
    {
        #region MailboxMessage Overrides
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override ExecutionPriority ExecutionPriority { get { return ExecutionPriority.Low; } }
        #endregion
    }

    [Serializable]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    public class CheckpointedProcedureMessage : AbstractProcedureMessage
    {
        /// <summary>
        /// Deleting the message from the mailbox also deletes the stored checkpoint for this
        /// context.
        /// </summary>
        public override void OnDelete(string username)
        {
            BoardProcedureRunner.BoardProcedureRunner.DeleteCheckpoint(username, ContextID.ToString());
        }

        #region MailboxMessage Overrides
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool ExecutableMessage
        {
            get
            {
                return true;
            }
        }
        #endregion
    }

    [Serializable]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    public class FrozenProcedureMessage : AbstractProcedureMessage
    {
        public FrozenProcedureMessage() : base() { }

        /// <summary>
        /// Only this constructor sets the session and the broadcast flag; the parameterless one
        /// keeps a random session for serializers.
        /// </summary>
        public FrozenProcedureMessage(Guid sessionID, bool isBroadcast) : base() 
        {
            SessionID = sessionID;
            IsBroadcast = isBroadcast;
        }

        /// <summary>
        /// Serialized in both forms, unlike the computed overrides below.
        /// </summary>
        [XmlElement]
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool IsBroadcast { get; set; }

        #region MailboxMessage Overrides
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool ExecutableMessage
        {
            get
            {
                return true;
            }
        }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override ExecutionPriority ExecutionPriority { get { return ExecutionPriority.High; } }
        #endregion
    }
}
