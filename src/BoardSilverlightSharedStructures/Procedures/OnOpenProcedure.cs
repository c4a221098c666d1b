/*
 * A trigger procedure whose ExecuteBeforeLayouts flag is kept in the inherited m_Value field.
 */
namespace Procedures
{
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract(Namespace="http://jalmenia.com/Schemas/")]
    public class OnOpenCoreProcedure : TriggerCoreProcedure
    {
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool ExecuteBeforeLayouts
        {
            get { return m_Value; }
            set {m_Value = value;}
        }
    
        public OnOpenCoreProcedure()
        {
        }

        /// <summary>
        /// Copies only name, description, database and type from cp. A null description reads back
        /// as the name. The flag starts false.
        /// </summary>
        public OnOpenCoreProcedure(CoreProcedure cp)
            : base(cp.Name, cp.Description, cp.DefaultDatabase, cp.ProcedureType)
        {
        }
    }
}
