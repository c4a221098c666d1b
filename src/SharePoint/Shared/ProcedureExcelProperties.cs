using System;
using System.Runtime.Serialization;

namespace Procedures.Excel
{
    /// <summary>
    /// Excel procedure information of an Excel spread (OnDataAvailableProcedure and its parameters)
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class ProcedureExcelProperties
    {
    }
}
