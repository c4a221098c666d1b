/*
 * OData entity set model that pairs a set name with an EntityType named from service metadata.
 * Create accepts a plain name pair, or an entity set from either EDM library, and all overloads
 * funnel into the string version.
 */
using Microsoft.Data.Edm;
using System;
using System.Xml.Serialization;

namespace BoardSharedStructures.Odata.Model
{
    [Serializable]
    public class EntitySet: BoardConnectorTable
    {
        private string _name = "";
        private EntityType _entityType = new EntityType();

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public EntityType EntityType
        {
            get { return _entityType; }
            set { _entityType = value; }
        }

        /// <summary>
        /// Returns Name, so the string form of the item is the set name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        public static EntitySet Create(string name, string entityTypeName)
        {
            EntitySet entitySet = new EntitySet();
            entitySet.EntityType = new EntityType();
            entitySet.Name = name;
            entitySet.EntityType.Name = entityTypeName;
            return entitySet;
        }

        public static EntitySet Create(IEdmEntitySet set)
        {
            return Create(set.Name, set.ElementType.ToString());
        }

        public static EntitySet Create(Microsoft.OData.Edm.IEdmEntitySet set)
        {
            // With the newer library, the entity type is named by its full, namespace-qualified
            // name.
            return Create(set.Name, Microsoft.OData.Edm.ExtensionMethods.FullName(Microsoft.OData.Edm.ExtensionMethods.EntityType(set)));
        }

    }
}
