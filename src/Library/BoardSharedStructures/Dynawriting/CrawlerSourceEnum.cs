/*
 * Tags the source of a crawler match; stored as a byte, Capsule is zero.
 */
namespace BoardSharedStructures
{
    public enum CrawlerSourceEnum : byte
    {
        Capsule,
        ScreenTitle,
        CubeName,
        EntityName,
        EntityMember
    }
}
