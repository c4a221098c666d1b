/*
 * WCF contract through which a caller reports a status description and a byte percent value.
 */
using System;
using System.ServiceModel;

namespace BoardSharedStructures
{
    [ServiceContract(Namespace = "http://vendor.example/Progress")]
    interface ICommandService
    {
        [OperationContract]
        void UpdateStatus(string description, Byte percent);
    }
}
