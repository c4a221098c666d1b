namespace BoardUtilities
{
    /// <summary>
    /// Enum RDBMSType
    /// </summary>
    public enum RDBMSType : byte
    {
        /// <summary>
        /// The general
        /// </summary>
        GENERAL = 0, 
        
        /// <summary>
        /// The mssqlserver
        /// </summary>
        MSSQLSERVER = 1, 
        
        /// <summary>
        /// The msaccess
        /// </summary>
        MSACCESS = 2, 
        
        /// <summary>
        /// The ibmas400
        /// </summary>
        IBMAS400 = 3, 
        
        /// <summary>
        /// The oracle
        /// </summary>
        ORACLE = 4, 
        
        /// <summary>
        /// The sapnsx
        /// </summary>
        SAPNSX = 5, 
        
        /// <summary>
        /// The msexcel
        /// </summary>
        MSEXCEL = 6, 
        
        /// <summary>
        /// The mysql
        /// </summary>
        MYSQL = 7, 
        
        /// <summary>
        /// The textdriver
        /// </summary>
        TEXTDRIVER = 8, 

        /// <summary>
        /// The informix
        /// </summary>
        INFORMIX = 9,

        /// <summary>
        /// The oledbforolap
        /// </summary>
        OLEDBFOROLAP = 51,

        /// <summary>
        /// The msanalysisservices
        /// </summary>
        MSANALYSISSERVICES = 52,

        /// <summary>
        /// The applixtm1
        /// </summary>
        APPLIXTM1 = 53
    }
}
