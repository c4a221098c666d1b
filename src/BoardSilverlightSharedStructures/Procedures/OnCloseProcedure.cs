/*
 * A trigger procedure whose ExecuteOnlyOnChanged flag is kept in the inherited m_Value field.
 */
namespace Procedures
{
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class OnCloseCoreProcedure : TriggerCoreProcedure
    {
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool ExecuteOnlyOnChanged
        {
            get { return m_Value; }
            set { m_Value = value;}
        }
    
        public OnCloseCoreProcedure()
        {
        }
        
        /// <summary>
        /// Copies only name, description, database and type from cp. The flag starts false. cp must
        /// not be null.
        /// </summary>
        public OnCloseCoreProcedure(CoreProcedure cp) : base(cp.Name,cp.Description,cp.DefaultDatabase,cp.ProcedureType) { }
    }
}
