namespace Procedures.Action
{
    /// <summary>
    /// The kind of data-read protocol a data reader action runs (see the DataReadProtocol classes).
    /// </summary>
    public enum DataReadProtocolType
    {
        Ascii,
        ODBC,
        ROLAP,
        DrillThrough
    }
}
