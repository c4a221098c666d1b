// Stands in for Microsoft.Data.Edm (the OData v3 EDM library), which this build does not reference beside the real
// Microsoft.OData.Edm (v4). Only the interfaces and members the project's OData model
// (src/BoardSharedStructures/Odata/Model) reads when it copies a v3 entity set or property; the v3 metadata reader
// that hands these objects in is outside the project.
namespace Microsoft.Data.Edm
{
    public enum EdmTypeKind
    {
        None = 0,
        Primitive = 1,
    }

    public interface IEdmType
    {
        EdmTypeKind TypeKind { get; }
    }

    public interface IEdmEntityType : IEdmType
    {
    }

    public interface IEdmTypeReference
    {
        bool IsNullable { get; }

        IEdmType Definition { get; }
    }

    public interface IEdmProperty
    {
        string Name { get; }

        IEdmTypeReference Type { get; }
    }

    public interface IEdmEntitySet
    {
        string Name { get; }

        IEdmEntityType ElementType { get; }
    }
}
