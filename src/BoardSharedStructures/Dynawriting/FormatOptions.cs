/*
 * Chooses automatic or manual formatting; Automatic is zero, so it is the default.
 */
namespace BoardSharedStructures
{
    public enum FormatOptions
    {
        Automatic = 0,
        Manual = 1
    }
}
