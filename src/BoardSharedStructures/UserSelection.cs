/*
 * Defines the serializable selection model. UserSelection records which elements of one entity are
 * selected, plus a mode and pager settings. DynamicUserSelection adds period and offset flags,
 * UserSelectionElement wraps one element index, and UserSelectionList carries many selections as a
 * response. The classes carry both XML and data-contract attributes. Every UserSelection setter
 * raises a property-change notification through the base class. List properties create their list
 * on first read and have array twins that copy to and from the list, with only the list twin
 * marked DataMember. RowFormatterSettings and TunerElement are plain value holders.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BoardUtilities;

namespace BoardSharedStructures
{
    /// <summary>
    /// XmlInclude and KnownType let a DynamicUserSelection be serialized and read back where a
    /// UserSelection is declared.
    /// </summary>
    [XmlInclude(typeof (DynamicUserSelection))]
    [KnownType(typeof (DynamicUserSelection))]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    [DataContract(Namespace = "http://schemas.example/Schemas/")]
    [Serializable]
    public class UserSelection : global::BoardBaseClasses.BoardBindableClass
    {
        [XmlAttribute]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DataMember]
        public int EntityIdx
        {
            get { return m_EntityIdx; }
            set
            {
                m_EntityIdx = value;
                NotifyPropertyChanged("EntityIdx");
            }
        }

        /// <summary>
        /// Keep is the mode for instances made through the parameterless constructor until Mode is
        /// set.
        /// </summary>
        private UserSelectionMode m_Mode = UserSelectionMode.Keep;
        private int m_EntityIdx;
        private List<UserSelectionElement> m_ElementsList;
        /// <summary>
        /// The getter never returns null. Reading it on a fresh instance creates and stores an
        /// empty list without raising a notification. The setter accepts null, which the next read
        /// replaces with a new empty list.
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<UserSelectionElement> ElementsList
        {
            get
            {
                if (m_ElementsList == null)
                {
                    m_ElementsList = new List<UserSelectionElement>();
                }
                return m_ElementsList;
            }
            set
            {
                m_ElementsList = value;
                NotifyPropertyChanged("ElementsList");
            }
        }

        /// <summary>
        /// Works on copies: changing the returned array leaves the selection untouched, and the
        /// setter builds a new list from the input. Unlike ElementsList, it returns null when no
        /// list exists yet, so reading it never creates one.
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public UserSelectionElement[] ElementsListSerialize
        {
            get
            {
                if (m_ElementsList != null)
                {
                    return m_ElementsList.ToArray();
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (value == null)
                {
                    m_ElementsList = null;
                }
                else
                {
                    m_ElementsList = new List<UserSelectionElement>(value);
                }
                // Both names are raised because the list and its array view change together.
                NotifyPropertyChanged("ElementsListSerialize");
                NotifyPropertyChanged("ElementsList");
            }
        }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HasElements
        {
            // Reads the field rather than ElementsList, so asking the question does not create a
            // list.
            get { return m_ElementsList != null && m_ElementsList.Count > 0; }
        }

        [XmlAttribute]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DataMember]
        public UserSelectionMode Mode
        {
            get { return m_Mode; }
            set
            {
                m_Mode = value;
                NotifyPropertyChanged("Mode");
            }
        }

        /// <summary>
        /// XmlSerializer leaves out an attribute whose value equals its DefaultValue, so Clicked
        /// None and PagerNoAll false are not written.
        /// </summary>
        private PagerActionEnum m_clicked;
        [XmlAttribute]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DefaultValue(PagerActionEnum.None)]
        [DataMember]
        public PagerActionEnum Clicked
        {
            get { return m_clicked; }
            set
            {
                m_clicked = value;
                NotifyPropertyChanged("Clicked");
            }
        }
        
        private bool m_pagerNoAll;
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [XmlAttribute]
        [DataMember]
        public bool PagerNoAll
        {
            get { return m_pagerNoAll; }
            set
            {
                m_pagerNoAll = value;
                NotifyPropertyChanged("PagerNoAll");
            }
        }

        private DynabarPeriodOptionsEnum m_pagerPeriod;
        [XmlAttribute]
        [DefaultValue(DynabarPeriodOptionsEnum.None)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DataMember]
        public DynabarPeriodOptionsEnum PagerPeriod
        {
            get { return m_pagerPeriod; }
            set
            {
                m_pagerPeriod = value;
                NotifyPropertyChanged("PagerPeriod");
            }
        }
        
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create instances while
        /// reading.
        /// </summary>
        public UserSelection() { }

        public UserSelection(int entityIdx, UserSelectionMode mode)
        {
            EntityIdx = entityIdx;
            Mode = mode;
        }

        /// <summary>
        /// Only the entity's Idx is kept; a null entity throws when Idx is read.
        /// </summary>
        public UserSelection(Entity entity, UserSelectionMode mode)
        {
            EntityIdx = entity.Idx;
            Mode = mode;
        }

        /// <summary>
        /// Lets outside code raise a notification. Changing ElementsList in place, such as the
        /// AddRange calls in Create, raises none by itself.
        /// </summary>
        public void NotifyChanged(string propName)
        {
            NotifyPropertyChanged(propName);
        }

        /// <summary>
        /// Each index becomes one element, in input order with repeats kept: (7, mode, [1, 2, 2])
        /// gives entity 7 with three elements. A null sequence makes Select throw
        /// ArgumentNullException.
        /// </summary>
        public static UserSelection Create(int entityIdx, UserSelectionMode mode, IEnumerable<int> elementsIdx)
        {
            var selection = new UserSelection(entityIdx, mode);
            selection.ElementsList.AddRange(elementsIdx.Select(it => new UserSelectionElement(it)));
            return selection;
        }

        public static UserSelection Create(int entityIdx, UserSelectionMode mode, IEnumerable<Element> elements)
        {
            var selection = new UserSelection(entityIdx, mode);
            selection.ElementsList.AddRange(elements.Select(it => new UserSelectionElement(it.Idx)));
            return selection;
        }

        public static UserSelection Create(int entityIdx, UserSelectionMode mode, PagerActionEnum clicked, List<int> elements)
        {
            // The object initializer runs after the constructor, so Clicked is set through its
            // setter and raises its own notification.
            var us = new UserSelection(entityIdx, mode) {Clicked = clicked};
            us.ElementsList.AddRange(elements.Select(idx => new UserSelectionElement(idx)));
            return us;
        }
    }


    /// <summary>
    /// Extends UserSelection with flags for moving, cube-based, offset and previous-period
    /// selections. Each setter notifies like the base class.
    /// </summary>
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    [DataContract(Namespace = "http://schemas.example/Schemas/")]
    [Serializable]
    public class DynamicUserSelection : UserSelection
    {
        [XmlAttribute]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DataMember]
        public bool Moving
        {
            get { return _moving; }
            set
            {
                _moving = value;
                NotifyPropertyChanged("Moving");
            }
        }

        /// <summary>
        /// Moving and BasedOnLastPeriodSaved start as true for constructed instances, while the
        /// other flags and numbers start at false or 0.
        /// </summary>
        private bool _moving = true;

        private int _basedOnCubeIdx;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [XmlAttribute]
        [DataMember]
        public int BasedOnCubeIdx
        {
            get { return _basedOnCubeIdx; }
            set
            {
                _basedOnCubeIdx = value;
                NotifyPropertyChanged("BasedOnCubeIdx");
            }
        }

        private bool _basedOnLastPeriodSaved = true;

        [XmlAttribute]
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool BasedOnLastPeriodSaved
        {
            get { return _basedOnLastPeriodSaved; }
            set
            {
                _basedOnLastPeriodSaved = value;
                NotifyPropertyChanged("BasedOnLastPeriodSaved");
            }
        }

        private int _offsetValue;
        [XmlAttribute]
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int OffsetValue
        {
            get { return _offsetValue; }
            set
            {
                _offsetValue = value;
                NotifyPropertyChanged("OffsetValue");
            }
        }

        private bool _isPreviousPeriod;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [XmlAttribute]
        [DataMember]
        public bool IsPreviousPeriod
        {
            get { return _isPreviousPeriod; }
            set
            {
                _isPreviousPeriod = value;
                NotifyPropertyChanged("IsPreviousPeriod");
            }
        }

        private bool _isOffset;

        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [XmlAttribute]
        public bool IsOffset
        {
            get { return _isOffset; }
            set
            {
                _isOffset = value;
                NotifyPropertyChanged("IsOffset");
            }
        }
    }

    /// <summary>
    /// Unlike UserSelection it raises no change notifications; it only holds one element index.
    /// </summary>
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    [DataContract(Namespace = "http://schemas.example/Schemas/")]
    [Serializable]
    public class UserSelectionElement
    {
        /// <summary>
        /// Written in XML as the attribute Idx, not ElementIdx.
        /// </summary>
        [DataMember]
        [XmlAttribute(AttributeName = "Idx")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int ElementIdx
        {
            get { return m_ElementIdx; }
            set
            {
                m_ElementIdx = value;
            }
        }
        private int m_ElementIdx;

        
        public UserSelectionElement() { }

        public UserSelectionElement(int elementIdx)
        {
            ElementIdx = elementIdx;
        }

        public UserSelectionElement(Element element)
        {
            ElementIdx = element.Idx;
        }
         
    }


    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    [DataContract(Namespace = "http://schemas.example/Schemas/")]
    [Serializable]
    public class UserSelectionList : IServerActionResponse, IResponse
    {
        /// <summary>
        /// Created on first read of Items, so Items is never null to a caller.
        /// </summary>
        private List<UserSelection> m_items;

        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<UserSelection> Items
        {
            get
            {
                if (m_items == null)
                {
                    m_items = new List<UserSelection>();
                }
                return m_items;
            }
            set { m_items = value; }
        }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public UserSelection[] ItemsSerialize
        {
            // Goes through Items, so the getter returns an empty array rather than null. Passing
            // null to the setter makes the List constructor throw ArgumentNullException.
            get { return Items.ToArray(); }
            set
            {
                Items = new List<UserSelection>(value);
            }
        }
    }

    public class RowFormatterSettings
    {
        public string Name { get; set; }

        public int EntityIdx { get; set; }

        public GenericSerializableHashtable<int, RowFormat> RowFormatter { get; set; }

        public GenericSerializableHashtable<int, RowFormat> GroupByRowFormatter { get; set; }

        public RowFormat DefaultRowFormat { get; set; }

        public RowFormatterMode RowFormatterMode { get; set; }

        /// <summary>
        /// True only when EntityIdx is 0 and there is no default format. Name and both row tables
        /// are not looked at, so EntityIdx 0 with a filled RowFormatter still counts as empty.
        /// </summary>
        public bool IsEmpty()
        {
            return EntityIdx == 0 && this.DefaultRowFormat == null;
        }
    }

    public class TunerElement
    {
        public string DbName { get; set; }
        public Entity Entity { get; set; }
        public Element Element { get; set; }

        public TunerElement(string dbName, Entity entity, Element element)
        {
            this.DbName = dbName;
            this.Entity = entity;
            this.Element = element;
        }

        /// <summary>
        /// Reads the tuner's database name, selected entity and selected element once. Later
        /// changes to the tuner's selection are not reflected, and a null tuner throws.
        /// </summary>
        public static TunerElement Create(ITunerState tuner)
        {
           return new TunerElement(tuner.DataBaseName, tuner.SelectedEntity, tuner.SelectedElement);
        }
    }
     
}
