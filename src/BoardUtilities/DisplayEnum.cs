namespace BoardUtilities
{
    /// <summary>
    /// What an entity shows of its elements
    /// </summary>
    public enum DisplayEnum
    {
        Code,
        Desc,
        Both
    }
}
