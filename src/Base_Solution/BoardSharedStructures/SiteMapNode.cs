using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace BoardSharedStructures
{
    /// <summary>
    /// A site map entry referring to a screen or capsule by ID. Its name is looked up in the open
    /// capsule's ScreenList unless set directly.
    /// </summary>
    [Serializable]
    [XmlRootAttribute(Namespace = BoardConstants.SchemaNamespace)]
    public class SiteMapNode : SiteMapContainer
    {
        private NodeType _nodeType;
        private string _name;
        private string _realName;
       
        /// <summary>
        /// Getter: It can return null if there is no capsule open or there is no object selected.
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string RealName
        {
            get
            {
                // Without an explicit value, this is looked up on every read and not cached. ID
                // must be a GUID string.
                if (this._realName == null)
                {
                    if (global::BoardBaseClasses.BoardContext.Current.CurrentCapsule == null || this.ID == null)
                        return null;

                    return global::BoardBaseClasses.BoardContext.Current.CurrentCapsule.ScreenList[new Guid(this.ID)];
                }
                    
                else
                    return _realName;
            }
            set
            {
                _realName = value;
                NotifyPropertyChanged("RealName");
            }
        }

        #region IValidable Members

        public override bool IsValid()
        {
            // Capsule nodes are valid whether or not a capsule is open.
            if (this.NodeType == NodeType.Capsule)
                return true;

            if (global::BoardBaseClasses.BoardContext.Current.CurrentCapsule == null || this.ID == null)
                return false;

            //In this case, the Item is a screen. it isvalid if its ID exists in the capsule.ScreenList
            return global::BoardBaseClasses.BoardContext.Current.CurrentCapsule.ScreenList.ContainsKey(new Guid(this.ID));
        }

        #endregion

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string Name
        {
            get
            {
                // if _name is null it seems it is first time used
                if (this._name == null)
                {
                    // With no capsule or no ID, null is returned and nothing is stored, so a later
                    // read tries again. After a lookup succeeds, the name is kept in _name, so
                    // later ScreenList changes are not seen until Name is set.
                    if (global::BoardBaseClasses.BoardContext.Current.CurrentCapsule == null || this.ID == null)
                        return null;
                    // so we try to get it based on ID (if it's a screen has not a Node) from the ScreenList.
                    this._name = global::BoardBaseClasses.BoardContext.Current.CurrentCapsule.ScreenList[new Guid(this.ID)];
                }
                    return this._name;
            }
            set
            {
                // when it changes the _name is changed.
                this._name = value;
                NotifyPropertyChanged("Name");
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public NodeType NodeType
        {
            get { return this._nodeType; }
            set { this._nodeType = value; NotifyPropertyChanged("NodeType"); }
        }

        public override string DefaultIcon
        {
            get { return this.NodeType == NodeType.Screen ? "pack://application:,,,/BoardUILibrary;component/Images/WorkspaceIcons/16/screen_16.png" : "pack://application:,,,/BoardUILibrary;component/FolderPicker/file.png"; }
        }

        /// <summary>
        /// Lets callers raise a change for any property name, as UpdateName does for "Name".
        /// </summary>
        public void Notify(string str)
        {
            NotifyPropertyChanged(str);
        }
        #region Constructors
        public SiteMapNode()
        {
            ;
        }

        public SiteMapNode(string ID)
            : this(ID, null)
        { }

        /// <summary>
        /// ID-based constructors default to Screen. The parameterless one keeps the enum's default
        /// value. The node is not added to the parent's Folders here.
        /// </summary>
        public SiteMapNode(string ID, SiteMapFolder parent)
        {
            this.ID = ID;
            this.Parent = parent;

            this.NodeType = NodeType.Screen;
        }
        #endregion
    }
}
