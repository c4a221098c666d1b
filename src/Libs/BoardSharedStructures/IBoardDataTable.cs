namespace BoardUtilities
{
    /// <summary>
    /// A grid of Board values
    /// </summary>
    public interface IBoardDataTable
    {
    }
}
