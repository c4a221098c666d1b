/*
 * Contract for a component that displays a result given as a DataTable.
 */
using System.Data;

namespace BoardSharedStructures
{
    public interface IBoardResultViewer
    {
        void ShowResult(DataTable table);
    }
}
