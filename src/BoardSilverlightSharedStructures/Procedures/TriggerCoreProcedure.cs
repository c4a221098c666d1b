/*
 * The abstract base for trigger procedures. It lists the open and close subclasses as known types
 * and holds m_Value, which each subclass exposes under its own flag name.
 */
namespace Procedures
{
    using System;
    using System.Runtime.Serialization;
   
    [Serializable]
    [KnownType(typeof(OnOpenCoreProcedure))]
    [KnownType(typeof(OnCloseCoreProcedure))]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public abstract class TriggerCoreProcedure : CoreProcedure
    {
        protected bool m_Value;

        protected TriggerCoreProcedure()
        {
        }

        protected TriggerCoreProcedure(string name, string description, string defaultDatabase,ProcedureType type)
            : base(name, description, defaultDatabase,type)
        {
        }
    }
}
