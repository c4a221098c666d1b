/*
 * Holds one changed value. The row and the column are each located by an entity index and an
 * element index, and the entry keeps both the previous and the new value plus a short BlockDDv
 * field. The properties do no validation; each one reads or writes its field directly.
 */
using System;
using System.ComponentModel;

namespace BoardSharedStructures
{
    public class DataEntry 
    {
        // row dimension
        private int m_RowEntityIdx;
        private int m_RowElementIdx;

        // column dimension
        private int m_ColEntityIdx;
        private int m_ColElementIdx;

        /// <summary>
        /// Stored as short, so values are limited to the range -32768 to 32767.
        /// </summary>
        private short m_BlockDDv;

        /// <summary>
        /// Both values are kept side by side, with no check that they differ.
        /// </summary>
        private Double m_oldValue;
        private Double m_newValue;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int RowEntityIdx
        {
            set { m_RowEntityIdx = value; }
            get { return m_RowEntityIdx; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int RowElementIdx
        {
            set { m_RowElementIdx = value; }
            get { return m_RowElementIdx; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int ColEntityIdx
        {
            set { m_ColEntityIdx = value; }
            get { return m_ColEntityIdx; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int ColElementIdx
        {
            set { m_ColElementIdx = value; }
            get { return m_ColElementIdx; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public short BlockDDv
        {
            set { m_BlockDDv = value; }
            get { return m_BlockDDv; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Double OldValue
        {
            set { m_oldValue = value; }
            get { return m_oldValue; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Double NewValue
        {
            set { m_newValue = value; }
            get { return m_newValue; }
        }
    }
}
