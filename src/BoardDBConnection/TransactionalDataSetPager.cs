using System.Data;

namespace BoardDBConnection {
    /// <summary>
    /// Both ResetCursor and Abort discard uncommitted changes. Only ResetCursor also returns the
    /// cursor to the start.
    /// </summary>
    public interface ITransactionalDataSetPager {
        /// <summary>
        /// Uncommit the changes and put the cursor back to the start.
        /// </summary>
        void ResetCursor();
        /// <summary>
        /// Close the connection
        /// </summary>
        void Close();
        /// <summary>
        /// Rollback all the changes performed
        /// </summary>
        void Abort();

        /// <summary>
        /// Insert a new row
        /// </summary>
        /// <param name="dr"></param>
        void InsertRow(DataRow dr);

        DataRow MoveNext();
        DataRow GetEmptyRow();
    }
}
