namespace BoardUtilities
{
    /// <summary>
    /// A list read by position, walked with a <see cref="BoardAbstractListEnumerator{T}"/>.
    /// </summary>
    public abstract class BoardBindableAbstractList<T>
    {
        /// <summary>
        /// The enumerator reads by position, so Count and the indexer must describe the same items.
        /// </summary>
        public abstract int Count { get; }

        public abstract T this[int index] { get; }
    }
}
