/*
 * OData entity type model: a named, keyed type holding separate observable lists of structural and
 * navigation properties, plus the two property classes. Each property class is built by Create
 * from a name and type string, or from an IEdmProperty of either EDM library. Each property class
 * reports a fixed ObjectPropertyType label, and AllProperties merges both lists for uniform
 * listing. Strings and collections start empty, not null.
 */
using Microsoft.Data.Edm;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;

namespace BoardSharedStructures.Odata.Model
{
    [Serializable]
    public class EntityType : BoardConnectorField
    {
        private string _name = "";
        private string _key = "";
        private ObservableCollection<EntityTypeStructuralProperty> _structuralProperties = new ObservableCollection<EntityTypeStructuralProperty>();
        private ObservableCollection<EntityTypeNavigationProperty> _navigationProperties = new ObservableCollection<EntityTypeNavigationProperty>();

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }

        /// <summary>
        /// Builds a new collection on each read, so adding to or removing from the result does not
        /// change StructuralProperties or NavigationProperties.
        /// </summary>
        public ObservableCollection<IEntityTypeProperty> AllProperties
        {
            get 
            {
                ObservableCollection<IEntityTypeProperty> reslist = new ObservableCollection<IEntityTypeProperty>();
                // Union puts structural properties first, then navigation ones, and drops repeats
                // by default equality. These classes compare by reference, so only the same object
                // listed twice is dropped.
                StructuralProperties.Union<IEntityTypeProperty>(NavigationProperties).ToList().ForEach(prop => reslist.Add(prop));
                return reslist;
            }
        }

        public ObservableCollection<EntityTypeStructuralProperty> StructuralProperties
        {
            get { return _structuralProperties; }
            set { _structuralProperties = value; }
        }

        public ObservableCollection<EntityTypeNavigationProperty> NavigationProperties
        {
            get { return _navigationProperties; }
            set { _navigationProperties = value; }
        }

    }

    /// <summary>
    /// Navigation property of an entity type: a name, a target type string and a Partner name,
    /// labelled Navigation Property.
    /// </summary>
    [Serializable]
    public class EntityTypeNavigationProperty : IEntityTypeProperty
    {

        private string _name = "";
        private string _type = "";
        private const string PROPERTYTYPE = "Navigation Property";
        private string _partner = "";

        public EntityTypeNavigationProperty()
        { }
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public string ObjectPropertyType
        {
            get { return PROPERTYTYPE; }
        }

        /// <summary>
        /// No Create overload sets Partner, so it stays empty unless a caller assigns it.
        /// </summary>
        public string Partner
        {
            get { return _partner; }
            set { _partner = value; }
        }

        public static EntityTypeNavigationProperty Create(string name, string type)
        {
            return new EntityTypeNavigationProperty()
            {
                Name = name,
                Type = type
            };
        }

        public static EntityTypeNavigationProperty Create(IEdmProperty property)
        {
            // The type string is Definition.ToString(), so its format is whatever the EDM library
            // renders; the overload below does the same.
            return Create(property.Name, property.Type.Definition.ToString());
        }

        public static EntityTypeNavigationProperty Create(Microsoft.OData.Edm.IEdmProperty property)
        {
            return Create(property.Name, property.Type.Definition.ToString());
        }
    }

   
    /// <summary>
    /// Structural property of an entity type: a name, type text, nullability and whether the type
    /// is primitive, labelled Structural Property.
    /// </summary>
    [Serializable]
    public class EntityTypeStructuralProperty : IEntityTypeProperty
    {
        private string _name = "";
        private string _type = "";
        private bool _nullable;
        private bool _isPrimitive;
        private const string PROPERTYTYPE = "Structural Property";

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        public string ObjectPropertyType
        {
            get { return PROPERTYTYPE; }
        }

        public bool Nullable
        {
            get { return _nullable; }
            set { _nullable = value; }
        }

        public bool IsPrimitive
        {
            get { return _isPrimitive; }
            set { _isPrimitive = value; }
        }

        /// <summary>
        /// In the initializer, the left IsPrimitive is the new object's property and the right one
        /// is the parameter.
        /// </summary>
        public static EntityTypeStructuralProperty Create(string name, string type, bool isNullable, bool IsPrimitive)
        {
            return new EntityTypeStructuralProperty()
                   {
                       Name = name,
                       Type = type,
                       Nullable = isNullable,
                       IsPrimitive = IsPrimitive
                   };
        }

        public static EntityTypeStructuralProperty Create(IEdmProperty property)
        {
            // IsPrimitive is true only when the definition's kind is Primitive, so complex, enum
            // or collection types give false. Nullable is copied from the type reference.
            return Create(property.Name,
                          property.Type.Definition.ToString(),
                          property.Type.IsNullable,
                          property.Type.Definition.TypeKind == EdmTypeKind.Primitive);
        }

        public static EntityTypeStructuralProperty Create(Microsoft.OData.Edm.IEdmProperty property)
        {
            return Create(property.Name,
                          property.Type.Definition.ToString(),
                          property.Type.IsNullable,
                          property.Type.Definition.TypeKind == Microsoft.OData.Edm.EdmTypeKind.Primitive);
        }

    }
}
