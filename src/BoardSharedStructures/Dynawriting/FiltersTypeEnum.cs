/*
 * Lists the ways a filter selection can be expressed, including included or excluded element index
 * lists.
 */
using System.Xml.Serialization;

namespace BoardSharedStructures
{
    public enum FiltersTypeEnum
    {
        NotApplicable = 0,
        Zero = 1,
        All = 2,
        SameAsActiveElements = 3,
        BytePosition = 4,
        ElementsIdxList = 5,
        ElementsIdxListExclude = 6
    }
}
