/*
 * Entity wraps a lazily created CoreEntity, which holds the identity and descriptive data (Idx,
 * description, element range, row formatter). It adds layout state of its own, such as tree kind,
 * level, position, replica indices and flags, and each setter raises a property-change
 * notification. Entities form a graph through LessAggregate and MoreAggregate, and
 * collection-change handlers keep the two sides mirrored, so adding B to A's LessAggregate also
 * puts A into B's MoreAggregate. While one side is being mirrored, the other entity's handlers are
 * paused through HandleCollectionEvents so the change does not echo back. Equality and hashing go
 * by Idx alone.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BoardBaseClasses;
using BoardSilverlightSharedStructures;
using BoardUtilities;
using BoardUtilities.Globalization;

namespace BoardSharedStructures
{
    [Serializable]
    [XmlRoot(Namespace = "http://vendor.example/Schemas/")]
    [DataContract(Namespace = "http://vendor.example/Schemas/")]
    public class Entity : BoardBindableClass, Grouping.IItem, Grouping.ITreeListViewItem, INotifyPropertyChanged, IEntity
    {
        /// <summary>
        /// Backing field for CoreEntity; the getter creates an empty CoreEntity on first read, so
        /// reads through the property never see null, even after null has been assigned.
        /// </summary>
        private CoreEntity _coreEntity;

        [DataMember]
        public CoreEntity CoreEntity
        {
            get
            {
                if (_coreEntity == null)
                {
                    _coreEntity = new CoreEntity();
                }
                return _coreEntity;
            }
            set
            {
                _coreEntity = value;
                NotifyPropertyChanged("CoreEntity");
            }
        }

        private bool m_caching;
        [XmlAttribute]
        [DataMember]
        public bool Caching
        {
            get { return m_caching; }
            set
            {
                m_caching = value;
                NotifyPropertyChanged("Caching");
            }
        }

        private bool m_LangOn;
        [XmlAttribute]
        [DataMember]
        public bool LangOn
        {
            get { return m_LangOn; }
            set
            {
                m_LangOn = value;

                NotifyPropertyChanged("LangOn");
            }
        }

        private bool m_enabled;
        /// <summary>
        /// Tree kind code read by the Is* properties: 0 is stand-alone, 1 temporal, -9 time;
        /// ToEnabled also needs it to be nonzero.
        /// </summary>
        private int m_tree;
        private BoardList<Entity> m_lessAggregate;
        private BoardList<Entity> m_moreAggregate;

        /// <summary>
        /// Gate checked first by both collection handlers. Its initializer is not run when the
        /// object is deserialized, so AfterDeserialization sets it back to true.
        /// </summary>
        [NonSerialized] private bool HandleCollectionEvents = true;

        private string m_AssignedGroup;
        private short m_level;
        private float _hpos;
        private int m_IdxOriginal;
        private int m_IdxReplicated;
        private int m_AssignedPosition;
        private bool m_compliant;

        public Entity()
        {
        }

        /// <summary>
        /// Copies the scalar state but passes the same CoreEntity object, so the copy and the
        /// source share Idx, description and formatter. The aggregate lists, AssignedGroup and
        /// AssignedPosition are not copied, and they start out empty or default.
        /// </summary>
        public Entity(Entity e)
        {
            EntityInitialization(e.CoreEntity, e.m_caching, e.m_enabled, e.Tree, e.Level, e.HPos, e.IdxOriginal, e.IdxReplicated, e.LangOn, e.DefaultRowFormatter, e.Compliant);
        }

        public Entity(int idx,
                      string description,
                      short codeWidth,
                      short descWidth,
                      int itemNumber,
                      int maxItemNumber,
                      SortByEnum sortBy,
                      DisplayEnum display,
                      bool isRollupEntity,
                      bool allowUserView,
                      bool caching,
                      bool enabled,
                      int elementidxmin,
                      int elementidxmax,
                      int tree,
                      short level,
                      float hpos,
                      int idxOriginal,
                      int idxReplicated,
                      bool langOn,
                      string defaultRowFormatter,
                      bool isDefaultTemporal,
                      bool compliant,
                      string group)
        {
            // The group argument goes into CoreEntity, not into AssignedGroup.
            EntityInitialization(new CoreEntity(idx, description, codeWidth, descWidth, itemNumber, maxItemNumber, sortBy, display, isRollupEntity, allowUserView, elementidxmin, elementidxmax, isDefaultTemporal, group), caching, enabled, tree, level, hpos, idxOriginal, idxReplicated, langOn, defaultRowFormatter, compliant);
        }

        /// <summary>
        /// Goes through the public setters so each value raises its notification. CoreEntity must
        /// be set first because DefaultRowFormatter writes into it; setting CoreEntity later would
        /// lose the formatter along with the replaced object.
        /// </summary>
        private void EntityInitialization(CoreEntity entity, bool caching, bool enabled, int tree, short level, float hpos, int idxOriginal, int idxReplicated, bool langOn, string defaultRowFormatter, bool compliant)
        {
            CoreEntity = entity;
            Caching = caching;
            Enabled = enabled;
            Tree = tree;
            Level = level;
            HPos = hpos;
            IdxOriginal = idxOriginal;
            IdxReplicated = idxReplicated;
            LangOn = langOn;
            DefaultRowFormatter = defaultRowFormatter;
            Compliant = compliant;
        }

        /// <summary>
        /// Creates each list at most once and subscribes its handler at that moment. The getters of
        /// both aggregate properties call this, so merely reading them allocates the lists.
        /// </summary>
        private void CheckInitializeCollections()
        {
            if (m_lessAggregate == null)
            {
                m_lessAggregate = new BoardList<Entity>();
                m_lessAggregate.Observable.CollectionChanged += lessAggregate_CollectionChanged;
            }

            if (m_moreAggregate == null)
            {
                m_moreAggregate = new BoardList<Entity>();
                m_moreAggregate.Observable.CollectionChanged += moreAggregate_CollectionChanged;
            }
        }

        /// <summary>
        /// Only flips the gate flag; the subscriptions themselves stay in place.
        /// </summary>
        public void AddCollectionChangeEventHandlers()
        {
            HandleCollectionEvents = true;
        }

        public void RemoveCollectionChangeEventHandlers()
        {
            HandleCollectionEvents = false;
        }

        /// <summary>
        /// Mirrors additions: for A.LessAggregate.Add(B), B's handlers are paused, A is added to
        /// B.MoreAggregate, and then B's handlers resume. Without the pause, B's handler would add
        /// B into A.LessAggregate a second time. Removal throws here, Reset is ignored without
        /// touching the other side, and Replace or Move throw.
        /// </summary>
        private void lessAggregate_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (!HandleCollectionEvents) return;

            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (Entity ent in e.NewItems)
                {
                    ent.RemoveCollectionChangeEventHandlers();
                    ent.MoreAggregate.Add(this);
                    ent.AddCollectionChangeEventHandlers();
                }
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                throw new Exception(Localize.Me("(debug) operation not supported"));
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
            {
            }
            else
            {
                throw new Exception(string.Format(Localize.Me("operation not supported: {0}"), e.Action.ToString()));
            }
            NotifyPropertyChanged("MoreAggregate");
            NotifyPropertyChanged("LessAggregate");
        }

        /// <summary>
        /// Mirrors both additions and removals into the other entity's LessAggregate. Removing A
        /// from B.MoreAggregate takes B out of A.LessAggregate while A's handlers are paused, so
        /// A's handler returns early instead of throwing; this is the side on which a link can be
        /// undone.
        /// </summary>
        private void moreAggregate_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (!HandleCollectionEvents) return;

            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (var ent in e.NewItems.Cast<Entity>())
                {
                    ent.RemoveCollectionChangeEventHandlers();
                    ent.LessAggregate.Add(this);
                    ent.AddCollectionChangeEventHandlers();
                }
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (var ent in e.OldItems.Cast<Entity>())
                {
                    ent.RemoveCollectionChangeEventHandlers();
                    ent.LessAggregate.Remove(this);
                    ent.AddCollectionChangeEventHandlers();
                }
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
            {
            }
            else
            {
                throw new Exception(string.Format(Localize.Me("operation not supported: {0}"), e.Action.ToString()));
            }

            // Both names are raised after any handled action, Reset included.
            NotifyPropertyChanged("MoreAggregate");
            NotifyPropertyChanged("LessAggregate");
        }

        public override string ToString()
        {
            return Description;
        }

        [XmlIgnore] public int ElementIdxMax { get { return CoreEntity.ElementIdxMax; } set { CoreEntity.ElementIdxMax = value; NotifyPropertyChanged("ElementIdxMax"); } }

        [XmlIgnore] public int ElementIdxMin { get { return CoreEntity.ElementIdxMin; } set { CoreEntity.ElementIdxMin = value; NotifyPropertyChanged("ElementIdxMin"); } }

        [XmlIgnore] public int Idx { get { return CoreEntity.Idx; } set { CoreEntity.Idx = value; NotifyPropertyChanged("Idx"); } }

        /// <summary>
        /// Read-only alias of Extended; a change to Extended raises only "Extended", not
        /// "Description".
        /// </summary>
        [XmlIgnore] public string Description { get { return Extended; } }

        /// <summary>
        /// True when the entity caches and is not stand-alone (Tree nonzero).
        /// </summary>
        [XmlIgnore] public bool ToEnabled { get { return Caching && Tree != 0; } }

        [XmlIgnore] public string Extended { get { return CoreEntity.Description; } set { CoreEntity.Description = value; NotifyPropertyChanged("Extended"); } }

        [XmlIgnore] public bool IsDescriptionEnabled { get { return true; } }

        /// <summary>
        /// True when there are no less aggregates or none of them is Enabled. With two children
        /// that are both disabled it returns true, and one enabled child makes it false.
        /// </summary>
        public bool IsLeastAggregate_OrLessAggregatesAreDisabled()
        {
            if (!HasLessAggregate) return true;

            foreach (var e in LessAggregate)
            {
                if (e.Enabled)
                    return false;
            }
            return true;
        }

        public bool IsLeastAggregate()
        {
            return !HasLessAggregate;
        }

        [XmlIgnore]
        [SkipChangeTracking]
        public BoardList<Entity> LessAggregate
        {
            get
            {
                CheckInitializeCollections();
                return m_lessAggregate;
            }
            // A null value keeps the current list, but the notification is still raised. Assigning
            // a list does not mirror its existing entries into the other entities; only later
            // collection changes are mirrored.
            set
            {
                if (value != null)
                {
                    m_lessAggregate = value;
                    m_lessAggregate.Observable.CollectionChanged += lessAggregate_CollectionChanged;
                }
                NotifyPropertyChanged("LessAggregate");
            }
        }

        [XmlIgnore]
        [SkipChangeTracking]
        public BoardList<Entity> MoreAggregate
        {
            get
            {
                CheckInitializeCollections();
                return m_moreAggregate;
            }
            set
            {
                if (value != null)
                {
                    m_moreAggregate = value;
                    m_moreAggregate.Observable.CollectionChanged += moreAggregate_CollectionChanged;
                }
                NotifyPropertyChanged("MoreAggregate");
            }
        }

        /// <summary>
        /// Reading LessAggregate creates the lists when they are missing, so this check can
        /// allocate.
        /// </summary>
        [XmlIgnore] public bool HasLessAggregate { get { return LessAggregate != null && LessAggregate.Count > 0; } }

        [XmlIgnore]
        [SkipChangeTracking]
        public List<Entity> MoreAggregate_EnabledOnly
        {
            // Builds a new list on each read, so changing the returned list does not change
            // MoreAggregate.
            get
            {
                var el = new List<Entity>();
                foreach (var item in MoreAggregate)
                {
                    if (item.Enabled)
                    {
                        el.Add(item);
                    }
                }
                return el;
            }
        }

        [XmlIgnore] public bool HasMoreAggregate { get { return MoreAggregate != null && MoreAggregate.Count > 0; } }

        [XmlIgnore]
        [SkipChangeTracking]
        public bool IsStandAlone { get { return Tree == 0; } }

        [XmlIgnore]
        [SkipChangeTracking]
        public bool IsTemporal { get { return Tree == 1; } }

        [XmlAttribute]
        [DataMember]
        public bool Compliant
        {
            get { return m_compliant; }
            set
            {
                m_compliant = value;
                NotifyPropertyChanged("Compliant");
            }
        }

        [XmlIgnore]
        [SkipChangeTracking]
        public bool IsDefaultTemporal { get { return CoreEntity.IsDefaultTemporal; } }

        [XmlIgnore]
        [SkipChangeTracking]
        public bool IsTime { get { return Tree == -9; } }

        [XmlIgnore]
        [SkipChangeTracking]
        public bool IsRoot
        {
            // For Idx 1 to 10 the entity is a root when it has no less aggregates or all of them
            // are disabled, so Idx 5 with one disabled child is a root. Idx 0 or below is always a
            // root. Above 10, any less aggregate, enabled or not, makes it non-root, so Idx 25
            // with one disabled child is not a root.
            get
            {
                // Comparing for reserved idx is faster than enumerating less aggregate
                if (Idx > 0 && Idx <= 10)
                    return IsLeastAggregate_OrLessAggregatesAreDisabled();

                return Idx <= 10
                    || !HasLessAggregate;
            }
        }

        [XmlAttribute]
        [DataMember]
        public int AssignedPosition
        {
            get { return m_AssignedPosition; }
            set
            {
                m_AssignedPosition = value;
                NotifyPropertyChanged("AssignedPosition");
            }
        }

        [XmlAttribute]
        [DataMember]
        public string AssignedGroup
        {
            get { return m_AssignedGroup; }
            set
            {
                m_AssignedGroup = value;
                NotifyPropertyChanged("AssignedGroup");
            }
        }

        /// <summary>
        /// Stored in CoreEntity, so entities sharing one CoreEntity also share the formatter.
        /// </summary>
        [XmlAttribute] [DataMember] public string DefaultRowFormatter { get { return CoreEntity.DefaultRowFormatter; } set { CoreEntity.DefaultRowFormatter = value; NotifyPropertyChanged("DefaultRowFormatter"); } }

        [XmlAttribute]
        [DataMember]
        public bool Enabled
        {
            get { return m_enabled; }
            set
            {
                m_enabled = value;
                NotifyPropertyChanged("Enabled");
            }
        }

        [XmlIgnore] public bool AllowUserView { get { return CoreEntity.AllowUserView; } }

        [XmlAttribute]
        [DataMember]
        public int Tree
        {
            get { return m_tree; }
            set
            {
                m_tree = value;
                NotifyPropertyChanged("Tree");
            }
        }

        public IEnumerable<int> GetLessAggregateIdxs()
        {
            // Both Idx methods return a new list taken at call time, so later changes to the
            // aggregates do not show in it.
            return LessAggregate.Select(x => x.Idx).ToList();
        }

        public IEnumerable<int> GetMoreAggregateIdxs()
        {
            return MoreAggregate.Select(x => x.Idx).ToList();
        }

        [XmlAttribute]
        [DataMember]
        public short Level { get { return m_level; } set { m_level = value; NotifyPropertyChanged("Level"); } }

        [XmlAttribute]
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public float HPos
        {
            get { return _hpos; }
            set
            {
                _hpos = value;
                NotifyPropertyChanged("HPos");
            }
        }

        [XmlAttribute]
        [DataMember]
        public int IdxReplicated
        {
            get { return m_IdxReplicated; }
            set
            {
                m_IdxReplicated = value;
                NotifyPropertyChanged("IdxReplicated");
            }
        }

        [XmlAttribute]
        [DataMember]
        public int IdxOriginal
        {
            get { return m_IdxOriginal; }
            set
            {
                m_IdxOriginal = value;
                NotifyPropertyChanged("IdxOriginal");
            }
        }

        /// <summary>
        /// A positive IdxOriginal marks a replica; 0 or a negative value means the entity is not
        /// one.
        /// </summary>
        [XmlIgnore] public bool IsReplica { get { return IdxOriginal > 0; } }

        /// <summary>
        /// Hash and Equals both use Idx only, so two entities with the same Idx count as equal even
        /// when every other value differs. Idx must not change while an entity sits as a key in a
        /// hashed collection.
        /// </summary>
        public override int GetHashCode()
        {
            return CoreEntity.Idx;
        }

        /// <summary>
        /// Arguments that are not an Entity, null included, go to the base class's Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is Entity)
            {
                var argEnt = (Entity)obj;
                return argEnt.Idx == Idx;
            }

            return base.Equals(obj);
        }

        /// <summary>
        /// Returns true when the argument is found among this entity's descendants through
        /// LessAggregate, searching depth first and matching by Idx. With A.LessAggregate = {B} and
        /// B.LessAggregate = {C}, A.IsAncestor(C) is true. The LessAggregate links must not form a
        /// cycle, or the recursion does not end.
        /// </summary>
        public bool IsAncestor(Entity ancestor)
        {
            // Recursive Algorithm
            foreach (Entity child in LessAggregate)
            {
                if (ancestor.Idx == child.Idx || child.IsAncestor(ancestor))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reattaches the handlers to any lists present after deserialization, since
        /// deserialization goes through neither CheckInitializeCollections nor the property
        /// setters. The gate is reset for the reason given on its field.
        /// </summary>
        [OnDeserialized]
        private void AfterDeserialization(StreamingContext sc)
        {
            HandleCollectionEvents = true;

            if (m_lessAggregate != null)
            {
                m_lessAggregate.Observable.CollectionChanged += lessAggregate_CollectionChanged;
            }
            if (m_moreAggregate != null)
            {
                m_moreAggregate.Observable.CollectionChanged += moreAggregate_CollectionChanged;
            }
        }

        /// <summary>
        /// Collects the entities one level below ent in MoreAggregate, starting only from a
        /// temporal entity or from a time entity whose Extended begins with "_". A time child whose
        /// name begins with "_" is not returned itself but is replaced by its own children,
        /// recursively, while non-time children are returned as they are. For a temporal T at Level
        /// 1 with a plain child X and a time child "_h" at Level 2, the result is X plus the
        /// qualifying Level 3 children of "_h".
        /// </summary>
        private List<Entity> GetTemporalChildren(Entity ent)
        {
            var toReturn = new List<Entity>();

            if (!ent.IsTemporal && (!ent.IsTime || !ent.Extended.StartsWith("_")))
                return toReturn;

            if (!ent.HasMoreAggregate)
                return toReturn;

            foreach (var e in ent.MoreAggregate)
            {
                if (e.Level == ent.Level + 1)
                {
                    if (e.IsTime)
                    {
                        if (e.IsTime && !e.Extended.StartsWith("_"))
                            toReturn.Add(e);
                        else
                            toReturn.AddRange(GetTemporalChildren(e));
                    }
                    else
                        toReturn.Add(e);
                }
            }
            return toReturn;
        }

        /// <summary>
        /// Lets outside code raise a change notification under any property name.
        /// </summary>
        public void NotifyChanged(string propInfo)
        {
            NotifyPropertyChanged(propInfo);
        }
    }
}
