using System;
using System.Collections.Generic;
using BoardSharedStructures.DBManagement;
using BoardSharedStructures.Security;
using BoardUtilities;

namespace BoardSharedStructures
{
    /// <summary>
    /// Server operations grouped by area; most take the database name as their first argument.
    /// </summary>
    public interface IBoardServerService
    {
        /// <summary>
        /// Lock and unlock take the same database and lock type, so a caller can release exactly
        /// what it took.
        /// </summary>
        void LockDbManager(string database, BoardCapsuleManager.DbManagerLockType dbManagerLockType);
        void UnlockDbManager(string database, BoardCapsuleManager.DbManagerLockType dbManagerLockType);

        /// <summary>
        /// Procedure locks are keyed by database and procedure name, matching the unlock call
        /// below.
        /// </summary>
        void LockDatabaseProcedure(string database, string name);
        void UnlockDatabaseProcedure(string database, string name);

        void CheckIfThereIsANewDataDictionary(string dbName);

        ServerResponse CubeDefine(string dbName, Cube cube, CubeVersionsCreationMode cubeVersionsCreationMode,
            List<DB_Group> groupList, bool beamCalling, bool beamAutocomplete);
        ActionResponse ClearCube(string dbName, string cubeName, bool useFilters, ClientFilters filters);
        ActionResponse ClearCubes(string dbName, bool useFilters, ClientFilters filters, List<string> cubes);
        ServerResponse CubeDefineVariances(string dbName, Cube cube);

        ActionResponse ClearEntity(string dbName, string procedureName, string userName, int entityIdx);

        /// <summary>
        /// Row formats are keyed by entity index and style name; EntityRowsFormatSave and
        /// EntityRowsFormatDelete use the same key pair.
        /// </summary>
        GenericSerializableHashtable<int, RowFormat> EntityRowsFormatLoad(string dbName, int entityIdx, string styleName);
        void EntityRowsFormatSave(string dbName, int entityIdx, string styleName, GenericSerializableHashtable<int, RowFormat> rowsFormat, bool isDefault);
        void EntityRowsFormatDelete(string dbName, int entityIdx, string styleName);

        #region Federator
        List<string> GetSQLFederatorProtocols();
        #endregion
        /// <summary>
        /// Returns connection names as an array, unlike the List results used elsewhere in this
        /// interface.
        /// </summary>
        string[] DataReader_GetConnectionsList(string dbName);
        DataReadSqlTablesResponse DataReader_GetSqlTablesList(string dbName, string conName, string filter);

        Element GetElementByIdx(string dbName, int entityIdx, int elementIdx);
        SelectResponse GetFiltersBasedOn(string dbName, ClientFilters filters, int entityIdx, string cubeName, bool keepMode);


        #region Multiple Worker Contents

        /// <summary>
        /// Esegue il layout  passato. Se vengono passati dei filtri aggiuntivi a quelli di default del layout li fonde con quelli di dafault
        /// </summary>
        /// <param name="coreLayout">il layout da eseguire</param>
        /// <param name="filters">filtri aggiuntivi (opzionale)</param>
        /// <param name="cpsPath">percorso della capsula nel file system</param>
        /// <param name="screenName">nome della schermata che richiede l'esecuzione</param>
        /// <returns>il risultato dell'esecuzione del layout</returns>
        LayoutResponse ExecuteLayout(CoreLayout coreLayout, ClientFilters filters, string cpsPath, Guid ScreenID, string screenName);

        /// <summary>
        /// Committa le modifiche della raccolta dati all'interno del database
        /// </summary>
        /// <param name="controlID">Guid univoco del controllo che ha richiesto il commit</param>
        /// <param name="coreLayout">Layout corrente</param>
        /// <param name="filters">Filtri correnti</param>
        /// <param name="screenName">Nome della schermata sulla quale avviene il commit</param>
        /// <param name="capsulePath">Path della capsula da utilizzare</param>
        /// <param name="autoAlignCubeVersions">Flag per auto allineamento delle versioni</param>
        /// <returns>Ritorna il layout dopo l'avvenuto commit</returns>
        LayoutResponse CommitDataEntryChanges(Guid controlID, CoreLayout coreLayout, ClientFilters filters, string screenName, string capsulePath, bool autoAlignCubeVersions, GenericSerializableHashtable<Int16, TypedPair<String, Boolean>> basedOnBlocks, Guid ScreenID);

        //Relations
        GenericSerializableHashtable<int, int> RelationsMoreAggregateGetIdxs(string dbName, int entityIdx, int elementIdx);

        //Crawler
        Dictionary<CrawlerSourceEnum, List<TypedPair<Guid, CrawlerResult>>> CrawlerFind(string dbName, string text);
        List<string> CrawlerGetDbList();
        void CrawlerScan(string dbName);

        #endregion

        #region Mobile
        long GetScreenSize(string capsule, string screen);
        #endregion

        /// <summary>
        /// Gets the related network file from the current server to synchronize the local dictionary with the current server one.
        /// </summary>
        /// <param name="language">the language code of the physical file to look for</param>
        /// <param name="lastUpdateDateTime">the update time used to check if a newest file version exists or if the passed one is the top version</param>
        /// <returns>the physical and updated file only if it is the server top dictionary. it will returns a null value if the passed version is the server top one</returns>
        GlobalizationDictionaryFileInfo GetGlobalizationDictionary(string language, DateTime lastUpdateDateTime);
        #region Logs
        /// <summary>
        /// Each pair holds a string and a flag. SetLogConfigurationList takes the same shape back,
        /// so a read-modify-write round trip keeps the entries aligned.
        /// </summary>
        List<TypedPair<string,bool>> GetLogConfigurationList();
        bool SetLogConfigurationList(List<TypedPair<string,bool>> logs);
        #endregion

        #region Beam
        List<BeamScenarioModel> GetBeamScenarios(string dbname);
        /// <summary>
        /// Argument order differs from the other Beam calls: the model comes first and the database
        /// name second.
        /// </summary>
        void SaveBeamScenario(BeamScenarioModel beamScenario, string dbName, string scenarioName);
        bool RemoveBeamScenario(string dbname, string name);
        void RenameBeamScenario(string dbname, string oldName, string newName);
        string LoadBeamScenarioResults(string dbname, string name);
        string GetBeamXls(string dbName, string scenarioName);
        BLOBFileInfo GetBeamImage(string dbName, string scenarioName);
        #endregion

        #region Beam Clustering
        List<BeamClusteringModel> GetBeamClusterings(string dbname);
        /// <summary>
        /// Same order as SaveBeamScenario: the model first, then the database and the name.
        /// </summary>
        void SaveBeamClustering(BeamClusteringModel beamScenario,string dbName, string scenarioName);
        bool RemoveBeamClustering(string dbname, string name);
        void RenameBeamClustering(string dbname, string oldName, string newName);
        string LoadBeamClusteringResults(string dbname, string name);
        #endregion

        ActionResponse ClearVariance(string dbName, string cubeName, VarianceModeEnum variance);

        string GetPaCExcel(string dbName);
        
        void SaveNexelConfiguration(string dbName, NexelConfiguration configuration);
        List<NexelConfiguration> GetNexelConfigurations(string dbName);
        void RemoveNexelConfiguration(string dbName, string configurationName);
        /// <summary>
        /// Argument order differs from ExecuteLayout: filters come first and the layout comes last.
        /// </summary>
        LayoutResponse NexelWriteInplace(ClientFilters  filters, Guid ScreenID, Guid controlId, CoreLayout cLayout);
    }
}
