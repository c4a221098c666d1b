namespace BoardSharedStructures.Odata.Model
{
    /// <summary>
    /// A structural or navigation property of an OData entity type
    /// </summary>
    public interface IEntityTypeProperty
    {
        string Name { get; }

        string Type { get; }

        string ObjectPropertyType { get; }
    }
}
