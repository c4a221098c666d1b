/*
 * Empty base type for drill-down actions; its KnownType attributes let data contract serialization
 * read and write the four listed subclasses through a base-typed reference.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BoardSharedStructures
{
	[Serializable()]
	[DataContract( Namespace = "http://jalmenia.com/Schemas/" )]
	[XmlRoot(Namespace="http://jalmenia.com/Schemas/")]
	[KnownType( typeof( DrillThroughDrillDownAction ) )]
    [KnownType( typeof( ContinueDrillDownAction ) )]
    [KnownType( typeof (ProcedureDrillDownAction))]
    [KnownType( typeof( GotoScreenDrillDownAction ) )]
	public abstract class AbstractDrillDownAction
	{
	}
}
