using System;
using System.Collections.Generic;
using BoardSharedStructures;
using BoardUtilities;

namespace Procedures
{
    /// <summary>
    /// Client filters in a form that XAML and the procedures' hashtables can store:
    /// the pages go through a SelectHashtable, as ClientFilters does for its own serialization.
    /// </summary>
    [Serializable]
    public class SerializableClientFilters
    {
        public static GenericSerializableHashtable<string, List<UserSelection>> FromSelectHashtable(SelectHashtable select)
        {
            return new ClientFilters { SelectionsSerialize = select }.Selections;
        }

        public static SelectHashtable FromGenericHashtable(GenericSerializableHashtable<string, List<UserSelection>> pages)
        {
            return new ClientFilters(pages, null).SelectionsSerialize;
        }
    }
}
