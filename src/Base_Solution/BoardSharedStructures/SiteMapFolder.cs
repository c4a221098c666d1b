/*
 * A site-map folder: a named container whose Folders collection holds both subfolders and screen
 * nodes, with level giving its depth for indented display. AddContainer and RemoveContainer keep
 * each child's Parent in step with its membership. Equals compares folders by ID, which also
 * decides what Folders.Remove finds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml.Serialization;
using BoardSilverlightSharedStructures;

namespace BoardSharedStructures
{
    [Serializable]
    [XmlRootAttribute(Namespace = BoardConstants.SchemaNamespace)]
    public class SiteMapFolder : SiteMapContainer, IVisitableItem
    {
        private string _name;
        private ObservableCollection<SiteMapContainer> _Folders;
        // it's easier for it to not be XmlIgnore so the level is persisted.
        public int level;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string Name
        {
            get { return this._name; }
            set { _name = value; NotifyPropertyChanged("Name"); }
        }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string RealName //as the name, but without folder indentation...
        {
            get { return this._name; }
        }


        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string NameForStartFolderCombo //as the name, but with the indentation but without trimming
        {
            // Indents by two spaces per level, so level 2 puts four spaces before the name.
            get { return "".PadLeft(2*level)+this._name; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ObservableCollection<SiteMapContainer> Folders
        {
            get { return this._Folders ?? (this._Folders = new ObservableCollection<SiteMapContainer>()); }
            set { _Folders = value; NotifyPropertyChanged("Folders"); }
        }

        public SiteMapFolder()
        {
           ;
        }

        public SiteMapFolder(string name)
            : this(name, null)
        {}

        public SiteMapFolder(string name, SiteMapFolder parent)
        {
            this.Name = name;
            this.Parent = parent;
            // level is taken from the parent only here; SiteMapDefinition.SetParent recomputes it
            // for a whole tree.
            if(Parent != null)
                this.level = Parent.level +1;
        }

        /// <summary>
        /// Adds a child and sets its Parent to this folder. Only nodes are checked for duplicates,
        /// by ID, so a folder is added even when an equal one is already present.
        /// </summary>
        public void AddContainer(SiteMapContainer newSiteMapContainer)
        {
            bool isAlreadyAdded = false;

            //if newSiteMapContainer is a SiteMapNode search if it is already added.
            if (newSiteMapContainer is SiteMapNode)
            {
                foreach (var child in this.Folders)
                {
                    if (child is SiteMapNode && ((child as SiteMapNode).ID == (newSiteMapContainer as SiteMapNode).ID))
                    {
                        isAlreadyAdded = true;
                        break;
                    }
                }
            }
            if (!isAlreadyAdded)
            {
                this.Folders.Add(newSiteMapContainer);
                newSiteMapContainer.Parent = this;
            }
        }

        public void RemoveContainer(SiteMapContainer oldSiteMapContainer)
        {
            // Parent is cleared even when the container is not in this folder. Remove uses Equals,
            // so for folders the first entry with the same ID is removed.
            oldSiteMapContainer.Parent = null;
            this.Folders.Remove(oldSiteMapContainer);
        }

        public override bool Equals(object obj)
        {
            SiteMapFolder that = obj as SiteMapFolder;
            if (that == null)
                return false;
            // When both IDs are null or empty, the base Equals decides; otherwise folders are
            // equal only when their ID strings match exactly.
            if (string.IsNullOrEmpty(this.ID) && string.IsNullOrEmpty(that.ID))
                return base.Equals(obj);
            return this.ID == that.ID;
        }

        public override string DefaultIcon
        {
            get { return "pack://application:,,,/BoardUILibrary;component/Images/WorkspaceIcons/16/OpenCapsule.png"; }
        }

        public override bool IsValid()
        {
            return true;
        }

        #region IVisitableItem Members

        public IEnumerable GetChildren()
        {
            return this.Folders;
        }

        #endregion
    }
}
