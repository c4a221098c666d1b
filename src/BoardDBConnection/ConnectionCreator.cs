using System.ComponentModel;

namespace BoardDBConnection {

    /// <summary>
    /// Defines the type of connection that will be created by the connection creator. This defines the database compatibility
    /// of the DataManager object returned by the connection creator
    /// </summary>
    public enum ConnectionType {

        /// <summary>
        /// When this connection type is provided, the Connection creator will try to provide a connection for the Microsoft Jet engine
        /// </summary>
        [Description("OleDB")]
        OleDB,

        /// <summary>
        /// When this connection type is provided, the Connection creator will try to provide a connection for a database accessible with the ODBC protocol
        /// </summary>
        [Description("ODBC")]
        ODBC,

        /// <summary>
        /// When this connection type is provided, the Connection creator will try to provide a connection for the SQL Server engine
        /// </summary>
        [Description("MSSQL")]
        MSSQL
    }
}
