namespace BoardSharedStructures.DBManagement
{
    /// <summary>
    /// Month on which bimonths begin
    /// </summary>
    public enum BimonthBeginEnum
    {
        /// <summary>
        /// Sole member, and also the default (zero) of any field of this type left unset.
        /// </summary>
        January
    }

    /// <summary>
    /// Language of the time entities' descriptions
    /// </summary>
    public enum TimeLanguage
    {
        English
    }

    /// <summary>
    /// Rule for the first week of the year
    /// </summary>
    public enum FirstWeekOfTheYearEnum
    {
        FirstDay,
        FirstFullWeek,
        FirstFourDays
    }
}
