/*
 * OData entity container holding a name and its entity sets, typed as BoardConnectorTable, which
 * EntitySet derives from. Both start as empty values rather than null.
 */
using System.Collections.ObjectModel;

namespace BoardSharedStructures.Odata.Model
{

    public class EntityContainer
    {
        private string _name = "";
        private ObservableCollection<BoardConnectorTable> _entitySets = new ObservableCollection<BoardConnectorTable>();

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public ObservableCollection<BoardConnectorTable> EntitySets
        {
            get { return _entitySets; }
            set { _entitySets = value; }
        }

    }
}
