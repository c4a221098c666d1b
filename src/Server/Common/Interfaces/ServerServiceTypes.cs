using System;
using System.Runtime.Serialization;

namespace BoardSharedStructures
{
    /// <summary>
    /// Answer of IBoardServerService.DataReader_GetSqlTablesList.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = BoardDataContractNamespace.CS)]
    public class DataReadSqlTablesResponse
    {
    }

    /// <summary>
    /// One hit of IBoardServerService.CrawlerFind.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = BoardDataContractNamespace.CS)]
    public class CrawlerResult
    {
    }

    /// <summary>
    /// A Nexel configuration stored per database by IBoardServerService.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = BoardDataContractNamespace.CS)]
    public class NexelConfiguration
    {
    }
}
