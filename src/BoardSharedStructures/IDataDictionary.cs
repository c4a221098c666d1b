namespace BoardSharedStructures
{
    /// <summary>
    /// The data dictionary of a database, as seen by cubes.
    /// </summary>
    public interface IDataDictionary
    {
        /// <summary>
        /// Entities are addressed by int index, like the keys of DataDictionary.Entities.
        /// </summary>
        IEntity GetEntityFromIdx(int entityIdx);
    }
}
