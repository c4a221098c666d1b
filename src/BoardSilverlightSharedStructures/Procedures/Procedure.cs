using System.Collections.Generic;
using BoardSharedStructures.Grouping;
using Procedures.Action;

namespace Procedures
{
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;

    /// <summary>
    /// A procedure with its actions, stored as XAML (Capsule and Database procedures).
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class Procedure : CoreProcedure
    {
        private List<ISimpleAction> m_Actions;

        [NonSerialized]
        private AdvancedObservableDataModel<ISimpleAction> m_AdvancedObservableDataModel;

        [DataMember]
        [DefaultValue(ProcedureBehaviours.CanExecute)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ProcedureBehaviours ProcedureBehaviour { get; set; }

        /// <summary>
        /// The steps of the procedure, in execution order.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public List<ISimpleAction> Actions
        {
            get { return m_Actions ?? (m_Actions = new List<ISimpleAction>()); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AdvancedObservableDataModel<ISimpleAction> AdvancedObservableDataModel
        {
            get { return m_AdvancedObservableDataModel ?? (m_AdvancedObservableDataModel = new AdvancedObservableDataModel<ISimpleAction>(Actions)); }
        }

        /// <summary>
        /// The 1-based row of the action in the procedure (0 if the action is not one of its steps).
        /// The action is found by ID, since a resumed context holds its own copies of the actions.
        /// </summary>
        public int GetRowPosition(IAction action)
        {
            var actions = AdvancedObservableDataModel.ObservableDataModel;
            for (int i = 0; i < actions.Count; i++)
            {
                if (actions[i].ID == action.ID)
                {
                    return i + 1;
                }
            }
            return 0;
        }

        public Procedure()
        {
        }
    }
}
