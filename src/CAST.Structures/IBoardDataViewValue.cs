namespace BoardSharedStructures
{
    /// <summary>
    /// A cell value of a Board grid
    /// </summary>
    public interface IBoardDataViewValue
    {
    }
}
