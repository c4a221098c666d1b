/*
 * Groups caller-supplied delegates for fetching, merging and creating time-range settings and for
 * listing databases. Each stays null until assigned, so invoking an unset one throws.
 */
#region

using System;
using System.Collections.Generic;

#endregion
namespace BoardSharedStructures.DBManagement
{
    public class TimeRangeServerCalls
    {
        public Func<string, DBManager_TimeProperties> GetTimeRangeCallBack { get; set; }
        public Action<DBManager_TimeProperties, string> MergeTimeRangeCallBack { get; set; }
        public Action<DBManager_TimeProperties, string> CreateNewTimeRangeCallBack { get; set; }
        public Func<IEnumerable<string>> GetAvailableDatabases { get; set; }
    }
}
