using System;
using System.Threading;
using System.Threading.Tasks;
using BoardUtilities;

namespace BoardSharedStructures
{
    /// <summary>
    /// Class to retrive data from a dictionary for excel plugin
    /// </summary>
    public interface IExcelDataRetriever
    {
        /// <summary>
        /// Execute a layout to get a data for a pivot table
        /// </summary>
        /// <param name="coreLayout">The layout to execute</param>
        /// <param name="databaseName">The dictionary to run the layout in</param>
        /// <param name="clientFilters">Client filter</param>
        /// <param name="screenId">Associated ScreenId, it will be used to query the screen name for logging purpouse</param>
        /// <param name="token">cancellationtoken</param>
        Task<LayoutResponse> ExecuteLayoutToPivotTableAsync(CoreLayout coreLayout, string databaseName, ClientFilters clientFilters, Guid screenId, CancellationToken? token = default(CancellationToken?));

        /// <summary>
        /// Execute a layout to get a data for a pivot table
        /// </summary>
        /// <param name="coreLayout">The layout to execute</param>
        /// <param name="databaseName">The dictionary to run the layout in</param>
        /// <param name="clientFilters">Client filter</param>
        /// <param name="screenId">Associated ScreenId, it will be used to query the screen name for logging purpouse</param>
        /// <param name="token">cancellationtoken</param>
        Task<LayoutResponse> ExecuteLayoutToSpreadAsync(CoreLayout coreLayout, string databaseName, ClientFilters clientFilters, Guid screenId,  CancellationToken? token = default(CancellationToken?));

        /// <summary>
        /// Gets the rows format of the requested entity
        /// </summary>
        /// <param name="databaseName">The db in which find the entity</param>
        /// <param name="entityIdx">The index of the entity</param>
        /// <param name="styleName">The style name to get the rowsformat of</param>
        /// <param name="token "> the cancellation token</param>
        Task<GenericSerializableHashtable<int, RowFormat>> EntityRowsFormatLoadAsync(string databaseName, int entityIdx, string styleName, CancellationToken? token = default(CancellationToken?));
    }
}
