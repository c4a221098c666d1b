/*
 * Message object that carries a row number, a CoreLayout and the list of changed cells for that
 * row. Each property is marked as a data contract member.
 */
namespace BoardUtilities
{
    using System;
    
    using System.Xml.Serialization;
    using System.Runtime.Serialization;
    using BoardSharedStructures;

    [Serializable]
    [DataContract( Namespace = "http://jalmenia.com/Schemas/" )]
    [XmlRoot( Namespace = "http://jalmenia.com/Schemas/" )]
    public class SpreadGroupChangedCells
    {
        private CoreLayout m_coreLayout;
        [DataMember]
        public CoreLayout CoreLayout
        {
            get { return m_coreLayout; }
            set { m_coreLayout = value; }
        }


        private int m_row;
        [DataMember]
        public int Row
        {
            get { return m_row; }
            set { m_row = value; }
        }

        private System.Collections.Generic.List<BoardSharedStructures.SpreadCellChangedClassExcel> m_changedCells;

        [DataMember]
        public System.Collections.Generic.List<BoardSharedStructures.SpreadCellChangedClassExcel> ChangedCells
        {
            get { return m_changedCells; }
            set { m_changedCells = value; }
        }

        /// <summary>
        /// Stores the layout and list references as given without copying, so later changes to the
        /// caller's list show through ChangedCells.
        /// </summary>
        public SpreadGroupChangedCells(CoreLayout coreLayout, System.Collections.Generic.List<SpreadCellChangedClassExcel> changedCells, int row)
        {
            this.CoreLayout = coreLayout;
            this.ChangedCells = changedCells;
            this.Row = row;
        }
    }
}
