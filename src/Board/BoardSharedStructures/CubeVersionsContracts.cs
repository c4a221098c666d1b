/*
 * Keeps cube versions in a collection indexed by each item's VersionNumber, so a version can be
 * looked up by number.
 */
using BoardUtilities;
using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
namespace BoardSharedStructures
{
    [Serializable]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    [CollectionDataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class CubeVersionCollection : KeyedCollection<short, CubeVersion>
    {
        protected override short GetKeyForItem(CubeVersion item)
        {
            // Adding two items with the same VersionNumber throws ArgumentException.
            return item.VersionNumber;
        }
    } 
}
