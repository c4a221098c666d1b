/*
 * Drill-down action that targets a screen. It holds a screen Guid, a drill mode, a self flag and a
 * block-based Guid, and each is serialized as an XML element and a data member.
 */
using System;
using System.Xml.Serialization;

namespace BoardSharedStructures
{
	/// <summary>
	/// Class specifying the need to drill into a screen.
	/// </summary>
	[Serializable]
    [XmlRoot("GotoScreenDrillDownAction", Namespace = @"http://jalmenia.com/Schemas/")]
    [System.Runtime.Serialization.DataContract(Namespace = @"http://jalmenia.com/Schemas/")]
    public class GotoScreenDrillDownAction : AbstractDrillDownAction
    {
        public GotoScreenDrillDownAction() : base()
        {
        }

        /// <summary>
        /// Fills all four properties. The parameterless constructor leaves both Guids empty, Self
        /// false and the mode at its enum default, so deserializers must supply every value.
        /// </summary>
        public GotoScreenDrillDownAction(Guid id, bool self, Guid dynamicScreenBasedOnBlock, DrillToScreenMode drillToScreenMode)
		{
			ScreenGuid=id;
			Self=self;
		    DynamicScreenBasedOnBlock = dynamicScreenBasedOnBlock;
		    DrillToScreenMode = drillToScreenMode;
		}
		
        [XmlElement]
        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        public Guid ScreenGuid { get; set; }

        [XmlElement]
        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        public DrillToScreenMode DrillToScreenMode { get; set; }

        [XmlElement]
        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        public bool Self { get; set; }

        [XmlElement]
        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        public Guid DynamicScreenBasedOnBlock { get; set; }
    }
}
