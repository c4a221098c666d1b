using BoardSharedStructures;

namespace BoardUtilities
{
    /// <summary>
    /// A grid of Board values
    /// </summary>
    public interface IBoardDataTable
    {
        int RowsCount { get; }

        int ColumnsCount { get; }

        BoardDataViewValue GetCell(int row, int col);

        double GetColumnMaxValue(int originalCol);

        double GetColumnMinValue(int originalCol);
    }
}
