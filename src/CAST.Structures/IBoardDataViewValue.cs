using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// A cell value of a Board grid
    /// </summary>
    public interface IBoardDataViewValue
    {
        string GetFormattedValue();

        Guid GetBlockID();

        int GetColumnLTVGenum();

        int GetColumnTypeEnum();

        int GetRowLTVGenum();

        bool HasColumnAttribute();

        bool IsLTVGValue();

        bool IsLTVGValueOrTotal();
    }
}
