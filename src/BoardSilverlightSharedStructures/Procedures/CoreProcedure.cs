/*
 * Holds the serializable fields shared by procedures: name, description, type, default database
 * and the last capsule and screen used. Description falls back to Name the first time it is read
 * while unset. Setting Description raises PropertyChanged through NotifyPropertyChanged. Equality
 * looks only at Name, ProcedureType and DefaultDatabase. ToString gives Name.
 */
using System.Diagnostics.CodeAnalysis;

namespace Procedures
{
    using System;
    using System.Runtime.Serialization;
    using System.ComponentModel;


    /// <summary>
    /// Defines the Common Procedure elements.
    /// </summary>
    [Serializable]
    [KnownType(typeof(TriggerCoreProcedure))]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    [KnownType(typeof(TriggerCoreProcedure))]
    public class CoreProcedure : System.ComponentModel.INotifyPropertyChanged
    {    
         [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string DefaultDatabase { get; set; }

         [DefaultValue(null)]
         [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
         [DataMember]
         public string LastCapsuleUsed { get; set; }

         [DefaultValue(null)]
         [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
         [DataMember]
         public Guid LastScreenUsed { get; set; }
        
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ProcedureType ProcedureType { get; set; }

        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string Name { get; set; }
        private string m_Description;

        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string Description
        {
            // When no description is set, the first read copies the current Name into the field,
            // so later changes to Name no longer show here. For example, Name "Load" gives
            // Description "Load", and that value stays.
            get { return m_Description ?? (m_Description = Name); }
            // Among the properties here, only this setter raises PropertyChanged.
            set { m_Description = value; NotifyPropertyChanged("Description"); }
        }

        [DefaultValue(false)]
        [Obsolete]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DataMember]
        public bool IsLocked { private get; set; }

        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime DeserializedDateTime { get; set; }
       
        public override string ToString()
        {
            return Name;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // A match needs equal Name, ProcedureType and DefaultDatabase. Description, the
            // last-used values and IsLocked are ignored. Any other argument goes to object.Equals,
            // which gives false for null or for a non-CoreProcedure.
            var other = obj as CoreProcedure;

            if (other != null)
            {
                return Name == other.Name && ProcedureType == other.ProcedureType &&
                       DefaultDatabase == other.DefaultDatabase;
            }

            return base.Equals(obj);
        }

      
        
        /// <summary>
        /// A new procedure defaults to the Capsule type.
        /// </summary>
        public CoreProcedure()
        {
            ProcedureType = Procedures.ProcedureType.Capsule;
        }

        public CoreProcedure(string name,string description, string defaultDatabase,ProcedureType type)
        {
            DefaultDatabase = defaultDatabase;
            // Description is set before Name. If the description passed in is null, a later read
            // of Description falls back to the name set on the next line.
            Description = description;           
            Name = name;
            ProcedureType = type;
        }

        /// <summary>
        /// Marking the backing field NonSerialized keeps subscribed handlers out of binary
        /// serialization.
        /// </summary>
        [field:NonSerialized]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        

        /// <summary>
        /// Raises the event only when at least one handler is attached. Otherwise the call does
        /// nothing.
        /// </summary>
        protected void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }
}
