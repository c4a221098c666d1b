/*
 * Bundles the inputs for running one layout: database name, owning screen, filters and master
 * selection, all fixed at construction. It also holds a CoreLayout, which is the only part with a
 * setter, so code that runs the layout can put an updated layout back into the same object.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BoardSharedStructures
{
    [DataContractAttribute(Namespace = "http://schemas.example/Schemas/")]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    [Serializable]
    public class ExecuteLayoutArgument { 
        /// <summary>
        /// No field or property carries DataMember, so DataContract serialization writes none of
        /// them.
        /// </summary>
        private readonly Guid m_OwnerScreen;
        private readonly string m_DBName;
        private readonly global::BoardBaseClasses.MasterSelection m_MasterSelection;
        private readonly ClientFilters m_Filters;
        private CoreLayout m_CoreLayout;

        public ExecuteLayoutArgument(string dbName, Guid ownerScreen, CoreLayout coreLayout, ClientFilters filters, global::BoardBaseClasses.MasterSelection masterSelection)
        {
            m_DBName = dbName;
            m_CoreLayout = coreLayout;
            m_Filters = filters;
            m_OwnerScreen = ownerScreen;
            m_MasterSelection = masterSelection;
            
        }

        public ClientFilters Filters
        {
            get { return m_Filters; }
        }

        public string DBName
        {
            get { return m_DBName; }
        }

        public global::BoardBaseClasses.MasterSelection MasterSelection
        {
            get { return m_MasterSelection; }
        }

        /// <summary>
        /// This allows determining to re-write/update the pointer
        /// After the CLR is called, it may have updated the CoreLayout.
        /// </summary>
        public CoreLayout Layout
        {
        get { return m_CoreLayout; }
        set { m_CoreLayout = value; }
        }

        public Guid OwnerScreen { get { return m_OwnerScreen; } }

    }

}
