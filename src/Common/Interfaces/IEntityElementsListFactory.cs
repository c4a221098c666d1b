using BoardSharedStructures;

namespace BoardSharedStructures
{
    /// <summary>
    /// Create an EntityElementsList
    /// </summary>
    public interface IEntityElementsListFactory
    {
        /// <summary>
        /// Create an EntityElementsList
        /// </summary>
        /// <param name="entity">Entity</param>
        /// <param name="database">Name of current database</param>
        /// <param name="clientFilters">Client filters</param>
        /// <param name="dataDictionary">Data dictionary</param>
        /// <returns>BaseEntityElementsList</returns>
        BaseEntityElementsList Create(Entity entity, string database, ClientFilters clientFilters, DataDictionary dataDictionary);
    }
}
