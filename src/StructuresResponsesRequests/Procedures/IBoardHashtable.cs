using System.Collections;

namespace BoardUtilities
{
    /// <summary>
    /// A keyed table of the serializable structures.
    /// </summary>
    public interface IBoardHashtable<TKey, TValue>
    {
        ICollection Keys { get; }

        TValue this[TKey key] { get; }

        void Add(TKey key, TValue value);
    }
}
