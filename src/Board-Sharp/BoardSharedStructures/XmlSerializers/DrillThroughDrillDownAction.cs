/*
 * Drill-down action carrying only an integer index, serialized as a data member under the same
 * schema namespace as the other drill-down actions.
 */
using System;
using System.Xml.Serialization;

namespace BoardSharedStructures
{
	[Serializable]
    [XmlRoot("DrillThroughDrillDownAction", Namespace = @"http://jalmenia.com/Schemas/")]
    [System.Runtime.Serialization.DataContract(Namespace = @"http://jalmenia.com/Schemas/")]
    public class DrillThroughDrillDownAction : AbstractDrillDownAction
	{
        public DrillThroughDrillDownAction() : base()
        {
        }

        public DrillThroughDrillDownAction(int idx)
		{
			Idx=idx;
		}

        [System.Runtime.Serialization.DataMember]
        public int Idx { get; set; }
    }
}
