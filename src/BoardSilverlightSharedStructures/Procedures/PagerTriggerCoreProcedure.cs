/*
 * A procedure with two flags that control layout refresh. It derives directly from CoreProcedure,
 * not from TriggerCoreProcedure.
 */
namespace Procedures
{
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class PagerTriggerCoreProcedure : CoreProcedure
    {
        

        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool DisableLayoutRefresh { get; set; }
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool RefreshAlsoOnReset { get; set; }

        public PagerTriggerCoreProcedure()
        {
        }

        /// <summary>
        /// Copies the four base fields from cp. DisableLayoutRefresh and RefreshAlsoOnReset both
        /// start false.
        /// </summary>
        public PagerTriggerCoreProcedure(CoreProcedure cp)
            : base(cp.Name, cp.Description, cp.DefaultDatabase, cp.ProcedureType)
        {
        }
    }
}
