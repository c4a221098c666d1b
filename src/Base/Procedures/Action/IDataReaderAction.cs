/*
 * Declares the contract for procedure actions that read data through a chosen protocol, with
 * logging and stop-on-error flags.
 */
using System;
using BoardUtilities;



 namespace Procedures.Action
{
    public interface IDataReaderAction
    {
        ProcedureActionResponse Execute(ProcedureContext context);

        bool LogFileDo { get; set; }
        bool OnErrorStop { get; set; }
        int ProtocolIdx { get; set; }

        DataReadProtocolType ProtocolType { get; }
    }
}
