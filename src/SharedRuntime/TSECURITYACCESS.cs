namespace BoardSharedStructures
{
    /// <summary>
    /// Access right on a capsule folder. Ordered: a higher right includes the lower ones.
    /// </summary>
    public enum TSECURITYACCESS
    {
        ALLOW_READ = 1,
        ALLOW_WRITE = 2
    }
}
