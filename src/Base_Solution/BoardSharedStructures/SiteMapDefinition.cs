/*
 * Owns the root of the site-map tree and runs recursive passes over it. The passes restore Parent
 * links and levels after loading, remove every entry whose ID matches a screen GUID, and raise
 * Name changes on matching nodes. Entries are matched by parsing their ID strings with new Guid,
 * so a non-GUID ID on a compared entry throws FormatException.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using BoardUtilities.Globalization;

namespace BoardSharedStructures
{
    [Serializable]
    [XmlRootAttribute(Namespace = BoardConstants.SchemaNamespace)]
    public class SiteMapDefinition : global::BoardBaseClasses.BoardBindableClass
    {
        private SiteMapFolder _root;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SiteMapFolder Root
        {
            // Created lazily with a localized name and a fresh GUID ID, so reading Root never
            // gives null.
            get { return _root ?? (_root = new SiteMapFolder(Localize.Me("Root"),null) {ID=Guid.NewGuid().ToString()}); }
            set
            {
                _root = value;
                NotifyPropertyChanged("Root");
            }
        }

        public SiteMapDefinition()
        {
            ;
        }

        public void SetParents()
        {
            SetParent(Root);
        }

        public void NotifyChanges()
        {
            NotifyPropertyChanged("Root");
        }

        /// <summary>
        /// Sets each child's Parent before recursing, so the child's level can be computed as the
        /// parent's level plus 1 on entry; the folder passed in keeps its own level when its Parent
        /// is null. Example: root level 0, child folder 1, grandchild 2.
        /// </summary>
        public static void SetParent(SiteMapFolder Container)
        {
            if(Container.Parent!=null)
            {
                Container.level = Container.Parent.level + 1;
            }
            if (Container.Folders == null)
                return;
            foreach (var siteMapContainer in Container.Folders)
            {
                siteMapContainer.Parent = Container;
                if (siteMapContainer is SiteMapFolder)
                {
                    SetParent((SiteMapFolder)siteMapContainer);
                }
            }
        }

        public void DeleteScreenRecursively(Guid IDScreen)
        {
            DeleteScreen(IDScreen, Root);
        }

        private void DeleteScreen(Guid IDscreen, SiteMapFolder startFolder)
        {
            // Walks backwards so removing an entry doesn't shift the indexes still to be visited.
            // A matching entry is removed through its Parent and stays when Parent is null, and a
            // matched folder is not searched further.
            for(int i = startFolder.Folders.Count()-1; i >=0; i--)
            {
                var container = startFolder.Folders[i];
                if(container != null && container.ID != null && new Guid(container.ID) == IDscreen)
                {
                    if (container.Parent != null)
                        container.Parent.RemoveContainer(container);
                }
                else if (container is SiteMapFolder)
                {
                    DeleteScreen(IDscreen, (SiteMapFolder)container);
                }
            }
        }

        public void UpdateNameRecursively(Guid IDScreen)
        {
            UpdateName(IDScreen, Root);
        }

        private void UpdateName(Guid IDscreen, SiteMapFolder startFolder)
        {
            for (int i = startFolder.Folders.Count() - 1; i >= 0; i--)
            {
                var container = startFolder.Folders[i];
                // Only nodes are compared, and a node with a null ID makes the Guid constructor
                // throw here.
                if (container is SiteMapNode && new Guid(container.ID) == IDscreen)
                {
                    ((SiteMapNode)container).Notify("Name");
                }
                else if (container is SiteMapFolder)
                {
                    UpdateName(IDscreen, (SiteMapFolder)container);
                }
            }
        }

    }
}
