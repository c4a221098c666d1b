/*
 * A drill-down action that holds a list of procedures. The list is created on first read.
 * SerializableProcedures exposes it as an array copy; its setter ignores null and otherwise
 * replaces the list with a copy of the array.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BoardSharedStructures
{
	[Serializable()]
	[XmlRoot(Namespace="http://jalmenia.com/Schemas/")]
	[DataContract( Namespace = "http://jalmenia.com/Schemas/" )]
	public class ProcedureDrillDownAction : AbstractDrillDownAction
	{
        private List<Procedures.CoreProcedure> m_Procedures;

        /// <summary>
        /// Obsolete as an error: reading returns null, and assigning a non-null procedure appends
        /// it to Procedures instead of replacing the list.
        /// </summary>
        [Obsolete("Use the list!", true), XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Procedures.CoreProcedure Procedure
        {
            get { return null; } set {
                if (value != null) Procedures.Add(value);  
            }
        }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<Procedures.CoreProcedure> Procedures
        { get { if (m_Procedures == null) { m_Procedures = new List<Procedures.CoreProcedure>(); } return m_Procedures; } set { m_Procedures = value; } }

        [DataMember]
        [XmlElement]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Procedures.CoreProcedure[] SerializableProcedures { get { return Procedures.ToArray(); } set
            {
                if (value != null) {m_Procedures = new List<Procedures.CoreProcedure>(value); }
            }
        }
	}
}
