/*
 * Holds one database's metadata (entities, cubes, their groups, custom expressions and rules) as a
 * bindable object that raises a change notification when a property is set. Many read-only entity
 * views (flat, normal, temporal, roots) are computed on first read under double-checked locks,
 * then kept in non-serialized fields for the life of the instance. Each view is first sorted by
 * group order through SortByGroup, and most are then regrouped by Tree and Level through
 * OrderEntities. Less-aggregate links between entities travel through serialization as index
 * arrays in EntityRelationsSerialize and are relinked by looking the indexes up in Entities. The
 * object and per-entity element lists can be saved to a per-user, per-host disk cache encrypted
 * with DPAPI, and element lists are also kept in a process-wide static dictionary. A saved
 * dictionary is loaded back only when a companion .cv file holds the current system version
 * string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using System.ComponentModel;
using BoardSilverlightSharedStructures;
using BoardSharedStructures.DBManagement;
using BoardBaseClasses;
using BoardUtilities;
using BoardUtilities.Globalization;
using System.Windows.Data;

namespace BoardSharedStructures
{
    [Serializable]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class DataDictionary : BoardBindableClass, IDataDictionary
    {
        #region Costanti

        /// <summary>
        /// Root of every cache path in this class, built by string concatenation from the user's
        /// temp folder; Path.GetTempPath already ends with a separator, so the result is
        /// "&lt;temp&gt;\Board\".
        /// </summary>
        private static readonly string TMP_DIRECTORY = System.IO.Path.GetTempPath() + "Board\\";
        /// <summary>
        /// Extra entropy given to both ProtectedData.Protect and Unprotect as Unicode bytes; a file
        /// can only be decrypted with the same bytes, so changing this makes every existing cache
        /// file fail, which Deserialize and GetCachedElements handle by deleting the cache.
        /// </summary>
        [NonSerialized]
        private const string ENTROPY = "ENTROPY_PLACEHOLDER";

        #endregion

        #region Campi

        /// <summary>
        /// Static, so it is shared by all instances: the background write in SaveInCache and the
        /// read in Deserialize both take it, and a read in this process never overlaps a write of
        /// the dictionary file.
        /// </summary>
        private static readonly object myLock = new object();
        private string m_CacheVersion;
        private int _DBVersion;
        // SERIALIZZATO
        // ELENCO ENTITA
        private GenericSerializableHashtable<int, Entity> m_Entities;
        /// <summary>
        /// Keyed by entity Idx, one list of row strings per entity; it has no DataMember, so the
        /// DataContractSerializer leaves it out under this class's DataContract, while the
        /// BinaryFormatter still writes the field.
        /// </summary>
        private GenericSerializableHashtable<int, List<string>> m_EntityRowFormats;
        //SERIALIZZATO - Elenco dei cubi disponibili
        private List<Cube> m_Cubes;

        // Elenco dei cubi con varianze disponibili
        private List<Cube> m_CubesWithVariations;

        /// <summary>
        /// Name-to-cube map filled from Cubes on the first GetCube(string) call and kept from then
        /// on; it is NonSerialized, so a deserialized copy rebuilds it on first use, and two cubes
        /// with the same Name make ToDictionary throw.
        /// </summary>
        [NonSerialized]
        private Dictionary<string, Cube> _cubesCache;

        /// <summary>
        /// Same as _cubesCache but keyed by cube Idx and filled by GetCube(int); duplicate Idx
        /// values make ToDictionary throw.
        /// </summary>
        [NonSerialized]
        private Dictionary<int, Cube> _cubesIdxCache;

        // SERIALIZZATO -  Elenco custom delle espressioni
        private List<string> m_Expressions;
        /// <summary>
        /// Group order and item order here define the entity order used by SortByGroup and the
        /// positions given by AssignEntityGroups.
        /// </summary>
        private List<DBManagement.DB_Group> _entityGroups;
        /// <summary>
        /// Defaults to 1000 for instances made by either constructor; the setter can replace it.
        /// </summary>
        private int _entitiesCutOff = 1000;
        private bool _entitiesBooster;

        /// <summary>
        /// Process-wide in-memory copy of element lists, keyed by database name and then entity
        /// Idx, shared by every DataDictionary instance. WriteCachedElements and GetCachedElements
        /// fill it through UpdateCache, and ResetCachedElements drops a whole database's entry.
        /// </summary>
        [NonSerialized]
        private static readonly Dictionary<string, Dictionary<int, ElementsResponse>> _elementsCache = new Dictionary<string, Dictionary<int, ElementsResponse>>();
        private bool _hasReplication;
        private PageSize _PageSize;
        private List<DBManagement.DB_Group> _cubeGroups;
        private GenericSerializableHashtable<int, string> _rulesList;

        #endregion

        #region Costruttori
        /// <summary>
        /// Costruttore di default
        /// </summary>
        public DataDictionary(string filename)
        {
            // Only the cache file location; the field is NonSerialized, so SaveInCache and
            // Deserialize set it again themselves.
            m_filename = filename;
        }

        public DataDictionary()
        {
            m_filename = "";
        }
        #endregion

        #region Proprietà

        /// <summary>
        /// Elenco delle entità
        /// </summary>
        [DataMember(Order = 0)]
        [XmlElement(Order = 0)]
        public GenericSerializableHashtable<int, Entity> Entities
        {
            get
            {
                // The getter never returns null: a null assigned through the setter is replaced by
                // an empty table on the next read. The same lazy pattern is used by
                // EntityRowFormats, Cubes, Expressions, EntityGroups, CubeGroups and RulesList.
                if (m_Entities == null)
                {
                    m_Entities = new GenericSerializableHashtable<int, Entity>();
                }
                return m_Entities;
            }
            set
            {
                m_Entities = value;
                // The cached entity views further down are not cleared here; once read, they keep
                // the entities they computed from the earlier table.
                NotifyPropertyChanged( "Entities");
            }
        }



        /// <summary>
        /// Per ogni entità è un'elenco delle righe da visualizzare
        /// </summary>
        public GenericSerializableHashtable<int, List<string>> EntityRowFormats
        {
            get
            {
                if (m_EntityRowFormats == null)
                {
                    m_EntityRowFormats = new GenericSerializableHashtable<int, List<string>>();
                }
                return m_EntityRowFormats;
            }
            set
            {
                m_EntityRowFormats = value;
                NotifyPropertyChanged( "EntityRowFormats");
            }
        }

        [XmlAttribute]
        [DataMember(Order = 1)]
        public string CacheVersion
        {
            get
            {
                return m_CacheVersion;
            }
            set
            {
                m_CacheVersion = value;
                NotifyPropertyChanged( "CacheVersion");
            }
        }

       /// <summary>
       /// Members with no Order, such as this one, are written by the DataContractSerializer before
       /// all ordered members, in alphabetical order.
       /// </summary>
       [XmlAttribute]
       [DataMember]
       public int DBVersion
       {
            get
            {
                return _DBVersion;
            }
            set
            {
                _DBVersion = value;
                NotifyPropertyChanged( "DBVersion");
            }
        }

       [DataMember]
       [XmlAttribute]
       public PageSize PageSize
       {
            get { return _PageSize; }
            set
           {
                _PageSize = value;
                NotifyPropertyChanged( "PageSize");
            }
        }

       [DataMember]
       [XmlAttribute]
       public bool HasReplication
       {
            get
           {
                return _hasReplication;
            }
            set
           {
                _hasReplication = value;
                NotifyPropertyChanged( "HasReplication");
            }
        }

        /// <summary>
        /// Elenco dei cubi disponibili
        /// </summary>
        [DataMember(Order = 2)]
        [XmlElement(Order = 1)]
        public List<Cube> Cubes
        {
            get
            {
                if (m_Cubes == null)
                {
                    m_Cubes = new List<Cube>();
                }
                return m_Cubes;
            }
            set
            {
                m_Cubes = value;
                NotifyPropertyChanged( "Cubes");
            }
        }

        /// <summary>
        /// Not part of the XML or data contract output; built on demand from Cubes instead.
        /// </summary>
        [XmlIgnore]
        public List<Cube> CubesWithVariations
        {
            get
            {
                if (m_CubesWithVariations == null)
                {
                    // The outer null check avoids taking the lock on every read; the inner check
                    // stops a thread that waited on the lock from building the list a second time.
                    // Every cached view below uses the same double-checked pattern with its own
                    // lock object.
                    lock (Lck_CubesWithVariations)
                    {
                        if (m_CubesWithVariations == null)
                        {
                            m_CubesWithVariations = new List<Cube>();
                            // Each cube is followed by one CubeVariance per entry in its
                            // VarianceModeList: cubes A with no modes and B with two modes give
                            // [A, B, B-variance1, B-variance2], four items.
                            foreach (Cube cube in Cubes)
                            {
                                m_CubesWithVariations.Add(cube);
                                if (cube.VarianceModeList.Count > 0)
                                {
                                    //Aggiungo i cubi corrispondenti alle versioni distorte
                                    foreach (VarianceModeEnum mode in cube.VarianceModeList)
                                    {
                                        m_CubesWithVariations.Add(new CubeVariance(cube, mode));
                                    }
                                }

                            }
                        }
                    }
                }
                return m_CubesWithVariations;
            }
            set
            {
                // Setting null makes the next read rebuild the list from the current Cubes.
                m_CubesWithVariations = value;
                NotifyPropertyChanged( "CubesWithVariations");
            }
        }

        /// <summary>
        /// Instance-level lock, so building this list in one DataDictionary never blocks another
        /// instance.
        /// </summary>
        private object Lck_CubesWithVariations = new object();


        /// <summary>
        /// Elenco delle espressioni custom
        /// </summary>
        [XmlElement]
        [DataMember]
        public List<string> Expressions
        {
            get
            {
                if (m_Expressions == null)
                {
                    m_Expressions = new List<string>();
                }
                return m_Expressions;
            }
            set
            {
                m_Expressions = value;
                NotifyPropertyChanged( "Expressions");
            }
        }

        /// <summary>
        /// DataMember Order 3 sits between Cubes (2) and CubeGroups (5) in the data contract
        /// output.
        /// </summary>
        [XmlElement(Order = 2)]
        [DataMember(Order = 3)]
        public List<DBManagement.DB_Group> EntityGroups
        {
            get
            {
                if (_entityGroups == null)
                    _entityGroups = new List<DBManagement.DB_Group>();
                return _entityGroups;
            }
            set
            {
                _entityGroups = value;
                NotifyPropertyChanged( "EntityGroups");
            }
        }

        [DataMember(Order = 4)]
        [XmlAttribute]
        public int EntitiesCutOff
        {
            get
            {
                return _entitiesCutOff;
            }
            set
            {
                _entitiesCutOff = value;
                NotifyPropertyChanged( "EntitiesCutOff");
            }
        }

        [DataMember]
        [XmlAttribute]
        public bool EntitiesBooster
        {
            get
            {
                return _entitiesBooster;
            }
            set
            {
                _entitiesBooster = value;
                NotifyPropertyChanged( "EntitiesBooster");
            }
        }

        [DataMember(Order = 5)]
        [XmlElement(Order = 3)]
        public List<DBManagement.DB_Group> CubeGroups
        {
            get
            {
                if (_cubeGroups == null)
                    _cubeGroups = new List<DBManagement.DB_Group>();
                return _cubeGroups;
            }
            set
            {
                _cubeGroups = value;
                NotifyPropertyChanged( "CubeGroups");
            }
        }

        /// <summary>
        /// Stands in for the object links in Entity.LessAggregate, which are sent as index arrays;
        /// Order 6 puts it after Entities (Order 0), so the entities exist when the setter looks
        /// them up.
        /// </summary>
        [DataMember(Order = 6)]
        [XmlElement(Order = 4)]
        public GenericSerializableHashtable<int, int[]> EntityRelationsSerialize
        {
            get
            {
                // A new table on every read; entities with an empty LessAggregate get no entry.
                // Entity 12 whose LessAggregate holds entities 11 and 10 becomes the entry 12 ->
                // {11, 10}.
                GenericSerializableHashtable<int, int[]> lessAggs = new GenericSerializableHashtable<int, int[]>();
                foreach (Entity ent in this.Entities.Values)
                {
                    if (ent.LessAggregate.Count == 0)
                        continue;
                    int[] lessIdxs = new int[ent.LessAggregate.Count];
                    for (int i = 0; i < lessIdxs.Length; i++)
                    {
                        lessIdxs[i] = ent.LessAggregate[i].Idx;
                    }
                    lessAggs.Add(ent.Idx, lessIdxs);
                }
                return lessAggs;
            }
            set
            {
                // A null value links nothing but still raises the notification below.
                if (value != null)
                {
                    foreach (int key in value.data.Keys)
                    {
                        // Each key and each listed index is resolved through GetEntity, i.e. the
                        // Entities indexer; a null result stops the whole relink with an
                        // exception, leaving the entities handled so far already linked.
                        Entity curEnt = this.GetEntity(key);
                        if (curEnt == null)
                            throw new Exception(Localize.Me("Base entity not found while populating relations after serialization."));
                        int[] lessIdxs = value[key];

                        for (int i = 0; i < lessIdxs.Length; i++)
                        {
                            Entity lessEnt = this.GetEntity(lessIdxs[i]);
                            if (lessEnt == null)
                                throw new Exception(Localize.Me("Less aggregate entity not found while populating relations after serialization."));
                            // Links are appended, not replaced, so applying the same table twice
                            // adds each link twice.
                            curEnt.LessAggregate.Add(lessEnt);
                        }
                    }
                }
                NotifyPropertyChanged( "EntityRelationsSerialize");
            }
        }

        [DataMember(Order = 7)]
        [XmlElement(Order = 5)]
        public GenericSerializableHashtable<int, string> RulesList
        {
            // The null-coalescing assignment creates the table on first read, as the other lazy
            // getters do.
            get { return _rulesList ?? (_rulesList = new GenericSerializableHashtable<int, string>()); }
            set
            {
                _rulesList = value;
                NotifyPropertyChanged("RulesList");
            }
        }

        /// <summary>
        /// Filename relativo alla DB dell'oggetto
        /// Viene utilizzato per la serializzazione su cache disco dei metadati
        /// </summary>
        [NonSerialized]
        private string m_filename;
        /// <summary>
        /// Ignored by XmlSerializer and backed by a NonSerialized field, so it is never stored with
        /// the data.
        /// </summary>
        [XmlIgnore]
        public string Filename
        {
            get
            {
                return m_filename;
            }
            set
            {
                m_filename = value;
                NotifyPropertyChanged( "Filename");
            }
        }

        /// <summary>
        /// Sorts the given list in place. The order key is every entity Idx across EntityGroups,
        /// taken group by group and item by item; an Idx listed in two groups appears twice in it.
        /// How entities are compared, including ones in no group, is decided by
        /// EntityGroupsOrderComparator.
        /// </summary>
        public void SortByGroup(List<Entity> l)
        {
            List<int> entsIdxInGroups = new List<int>();
            foreach (DB_Group group in this.EntityGroups)
                foreach (int entIdx in group.Items)
                    entsIdxInGroups.Add(entIdx);
            // List.Sort is not stable, so entities the comparator ranks as equal may come out in
            // any order.
            l.Sort(new EntityGroupsOrderComparator(entsIdxInGroups));
        }

        /// <summary>
        /// Numbers cubes from 0 in group order and item order and stores the group description on
        /// each. Groups G1 {5, 7} and G2 {3} give cube 5 -&gt; 0/G1, cube 7 -&gt; 1/G1, cube 3
        /// -&gt; 2/G2. An item with no matching cube takes no number, and a cube listed in two
        /// groups keeps the later position and group.
        /// </summary>
        public void AssignCubesGroups()
        {
            int index = 0;
            foreach (DB_Group group in this.CubeGroups)
            {
                foreach (int cubeIdx in group.Items)
                {
                    // Linear search through Cubes for each item; the break stops at the first cube
                    // with that Idx.
                    foreach (Cube cube in this.Cubes)
                    {
                        if (cubeIdx == cube.Idx)
                        {
                            cube.AssignedPosition = index++;
                            cube.AssignedGroup = group.Description;
                            break;
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Grouped entities are numbered from 15 in group and item order, skipping indexes missing
		/// from Entities. Afterwards entities 1 to 10 are forced to their own index as position and
		/// to the localized "Time Entities" group, even when a group already listed them. With G1
		/// {20, 2}, entity 20 gets 15/G1 and entity 2 first gets 16/G1, then 2/"Time Entities".
		/// This loop never assigns positions 11 to 14.
		/// </summary>
		public void AssignEntityGroups()
		{
			int index = 15;
			foreach (DB_Group group in this.EntityGroups)
			{
				foreach (int entIdx in group.Items)
				{
					if (this.Entities.ContainsKey(entIdx))
					{
						Entity ent = this.Entities[entIdx];
						ent.AssignedPosition = index++;
						ent.AssignedGroup = group.Description;
					}
				}
			}
			for (int i = 1; i < 11; i++)
			{
				if (this.Entities.ContainsKey(i))
				{
					Entity ent = this.Entities[i];
					ent.AssignedPosition = i;
					ent.AssignedGroup = Localize.Me("Time Entities");
				}
			}
		}

        /// <summary>
        /// Builds a tree from Roots_Normal through EntityTree.GetTree, wrapping each entity with
        /// the delegate below. It then flattens the tree in pre-order, drops entities for which
        /// ExclusionFunc returns true and removes repeats with Distinct. The filter runs after
        /// flattening, so excluding a parent does not remove its children.
        /// </summary>
        public IEnumerable<Entity> GetEntityTreeAsList(Func<Entity, bool> ExclusionFunc)
        {
            Func<Entity, IList<IEntityTreeItem>, IEntityTreeItem> getEntityTreeBaseData = delegate(Entity ent, IList<IEntityTreeItem> children)
            {
                return new EntityTreeBaseItem()
                {
                    Entity = ent,
                    EntityName = ent.Extended,
                    Children = children
                };
            };

            var all = new List<Entity>();
            IList<IEntityTreeItem> ents = EntityTree.GetTree(this.Roots_Normal, getEntityTreeBaseData);

            FlattenEntityTree(ents, all);
            var res = all
                .Where(ent => !ExclusionFunc(ent))
                .Distinct()
                .ToList();
            return res;
        }

        /// <summary>
        /// Pre-order walk that appends each item and then, recursively, its children; recursion
        /// depth equals tree depth, and null Children ends a branch.
        /// </summary>
        private void FlattenEntityTree(IList<IEntityTreeItem> ents, List<Entity> all)
        {
            foreach (var item in ents)
            {
                all.Add(item.Entity);
                if (item.Children != null)
                    FlattenEntityTree(item.Children, all);
            }
        }

        /// <summary>
        /// Enabled entities in group order only, without the Tree/Level regrouping of
        /// OrderEntities. The cache is NonSerialized, so a deserialized copy computes it again on
        /// first read.
        /// </summary>
        [XmlIgnore]
        [SkipChangeTracking]
        public ReadOnlyCollection<Entity> Entities_Flat
        {
            get
            {
                if (_entities_flat == null)
                {
                    lock (Lck_Entities_Flat)
                    {
                        if (_entities_flat == null)
                        {
                            List<Entity> l = new List<Entity>();
                            foreach (Entity ent in this.Entities.Values)
                            {
                                if (ent.Enabled)
                                    l.Add(ent);
                            }
                            SortByGroup(l);
                            _entities_flat = new ReadOnlyCollection<Entity>(l);
                        }
                    }
                }
                return _entities_flat;
            }
        }

        /// <summary>
        /// Same as Entities_Flat but also requires CoreEntity.AllowUserView.
        /// </summary>
        [XmlIgnore]
        [SkipChangeTracking]
        public ReadOnlyCollection<Entity> Entities_Flat__UserView
        {
            get
            {
                if (_entities_flat__userView == null)
                {
                    lock (Lck_Entities_Flat__UserView)
                    {
                        if (_entities_flat__userView == null)
                        {
                            List<Entity> l = new List<Entity>();
                            foreach (Entity ent in this.Entities.Values)
                            {
                                if (ent.Enabled && ent.CoreEntity.AllowUserView)
                                    l.Add(ent);
                            }
                            SortByGroup(l);
                            _entities_flat__userView = new ReadOnlyCollection<Entity>(l);
                        }
                    }
                }
                return _entities_flat__userView;
            }
        }

        /// <summary>
        /// Same filter as Entities_Flat, then passed through OrderEntities, so entities are grouped
        /// by Tree and Level.
        /// </summary>
        [XmlIgnore]
        [SkipChangeTracking]
        public ReadOnlyCollection<Entity> Entities_Normal
        {
            get
            {
                if (_entities_normal == null)
                {
                    lock (Lck_Entities_Normal)
                    {
                        if (_entities_normal == null)
                        {
                            List<Entity> l = new List<Entity>();
                            foreach (Entity ent in this.Entities.Values)
                            {
                                if (ent.Enabled)
                                    l.Add(ent);
                            }
                            SortByGroup(l);
                            _entities_normal = new ReadOnlyCollection<Entity>(OrderEntities(l));
                        }
                    }
                }
                return _entities_normal;
            }
        }

        /// <summary>
        /// Enabled entities whose CoreEntity.AllowUserView is set, sorted by group and then by
        /// OrderEntities.
        /// </summary>
        [XmlIgnore]
        [SkipChangeTracking]
        public ReadOnlyCollection<Entity> Entities_Normal__UserView
        {
            get
            {
                if (_entities_normal__userView == null)
                {
                    lock (Lck_Entities_Normal__UserView)
                    {
                        if (_entities_normal__userView == null)
                        {
                            List<Entity> l = new List<Entity>();
                            foreach (Entity ent in this.Entities.Values)
                            {
                                if (ent.Enabled && ent.CoreEntity.AllowUserView)
                                    l.Add(ent);
                            }
                            SortByGroup(l);
                            _entities_normal__userView = new ReadOnlyCollection<Entity>(OrderEntities(l));
                        }
                    }
                }
                return _entities_normal__userView;
            }
        }

        /// <summary>
        /// Not cached: every read builds a new collection by filtering Entities_Normal__UserView,
        /// keeping its order and dropping temporal and time entities.
        /// </summary>
        [XmlIgnore]
        [SkipChangeTracking]
        public ReadOnlyCollection<Entity> Entities_NormalNoTemporal__UserView
        {
            get
            {
                ReadOnlyCollection<Entity> entities = this.Entities_Normal__UserView;
                List<Entity> res = new List<Entity>();

                if (entities != null)
                {
                    lock (Lck_Entities_NormalNoTemporal__UserView)
                    {
                        if (entities != null)
                        {
                            foreach (Entity ent in entities)
                            {
                                if (!ent.IsTemporal && !ent.IsTime)
                                    res.Add(ent);
                            }
                        }
                    }
                }
                return new ReadOnlyCollection<Entity>(res);
            }
        }

        /// <summary>
        /// Not cached: every read filters Entities_Normal, keeping its order and dropping temporal
        /// and time entities.
        /// </summary>
        [XmlIgnore]
        [SkipChangeTracking]
        public ReadOnlyCollection<Entity> Entities_NormalNoTemporal
        {
            get
            {
                ReadOnlyCollection<Entity> entities = this.Entities_Normal;
                List<Entity> res = new List<Entity>();

                if (entities != null)
                {
                    lock (Lck_Entities_NormalNoTemporal)
                    {
                        if (entities != null)
                        {
                            foreach (Entity ent in entities)
                            {
                                if (!ent.IsTemporal && !ent.IsTime)
                                    res.Add(ent);
                            }
                        }
                    }
                }
                return new ReadOnlyCollection<Entity>(res);
            }
        }

        /// <summary>
        /// Unlike Entities_Normal, entities that are neither temporal nor time are kept whether
        /// enabled or not; temporal and time entities are kept only when enabled.
        /// </summary>
        [XmlIgnore]
        [SkipChangeTracking]
        public ReadOnlyCollection<Entity> Entities_NormalAll
        {
            get
            {
                if (_entities_normalAll == null)
                {
                    lock (Lck_Entities_NormalAll)
                    {
                        if (_entities_normalAll == null)
                        {
                            List<Entity> l = new List<Entity>();
                            foreach (Entity ent in this.Entities.Values)
                            {
                                if (ent.IsTemporal || ent.IsTime)
                                {
                                    if (ent.Enabled)
                                        l.Add(ent);
                                }
                                else
                                    l.Add(ent);
                            }
                            SortByGroup(l);
                            _entities_normalAll = new ReadOnlyCollection<Entity>(OrderEntities(l));
                        }
                    }
                }
                return _entities_normalAll;
            }
        }

        /// <summary>
        /// Builds a ListCollectionView over the list, grouped by Tree and sorted by Tree ascending,
        /// then by Level ascending. The view is read twice: entities with Tree &gt; 0 first, then
        /// those with Tree &lt; 1. Trees 0, 2 and 1 come out as tree 1 by level, tree 2 by level,
        /// then tree 0. "Tree" and "Level" are looked up by name, so they must match public
        /// properties of Entity.
        /// </summary>
        private static List<Entity> OrderEntities(List<Entity> all)
        {
            var q = new ListCollectionView(all);
            q.GroupDescriptions.Add(new PropertyGroupDescription("Tree"));
            q.SortDescriptions.Add(new SortDescription("Tree", System.ComponentModel.ListSortDirection.Ascending));
            q.SortDescriptions.Add(new SortDescription("Level", System.ComponentModel.ListSortDirection.Ascending));
            var nonRootEnts1 = new List<Entity>();
            foreach (Entity ent in q)
            {
                if (ent.Tree > 0)
                    nonRootEnts1.Add(ent);
            }
            foreach (Entity ent in q)
            {
                if (ent.Tree < 1)
                    nonRootEnts1.Add(ent);
            }
            return nonRootEnts1;
        }

        /// <summary>
        /// All time or temporal entities, enabled or not.
        /// </summary>
        [XmlIgnore]
        [SkipChangeTracking]
        public ReadOnlyCollection<Entity> Entities_TemporalAll
        {
            get
            {
                if (_entities_temporalAll == null)
                {
                    lock (Lck_Entities_TemporalAll)
                    {
                        if (_entities_temporalAll == null)
                        {
                            List<Entity> l = new List<Entity>();
                            foreach (Entity ent in this.Entities.Values)
                            {
                                if (ent.IsTime || ent.IsTemporal)
                                    l.Add(ent);
                            }

                            SortByGroup(l);
                            _entities_temporalAll = new ReadOnlyCollection<Entity>(OrderEntities(l));
                        }
                    }
                }
                return _entities_temporalAll;
            }
        }

        /// <summary>
        /// Temporal entities, enabled or not, plus time entities whose Extended name does not start
        /// with "_".
        /// </summary>
        [XmlIgnore]
        [SkipChangeTracking]
        public ReadOnlyCollection<Entity> Entities_TemporalActive
        {
            get
            {
                if (_entities_temporalActive == null)
                {
                    lock (Lck_Entities_TemporalActive)
                    {
                        if (_entities_temporalActive == null)
                        {
                            List<Entity> l = new List<Entity>();
                            foreach (Entity ent in this.Entities.Values)
                                if (ent.IsTemporal || (ent.IsTime && !ent.Extended.StartsWith("_")))
                                    l.Add(ent);

                            SortByGroup(l);
                            _entities_temporalActive = new ReadOnlyCollection<Entity>(OrderEntities(l));
                        }
                    }
                }
                return _entities_temporalActive;
            }
        }

        /// <summary>
        /// Enabled entities that are not temporal; a time entity that is not flagged temporal stays
        /// in.
        /// </summary>
        [XmlIgnore]
        [SkipChangeTracking]
        public ReadOnlyCollection<Entity> Entities_NoTemporal
        {
            get
            {
                if (_entities_noTemporal == null)
                {
                    lock (Lck_Entities_NoTemporal)
                    {
                        if (_entities_noTemporal == null)
                        {
                            List<Entity> l = new List<Entity>();
                            foreach (Entity ent in this.Entities.Values)
                                if (ent.Enabled && !ent.IsTemporal)
                                    l.Add(ent);

                            SortByGroup(l);
                            _entities_noTemporal = new ReadOnlyCollection<Entity>(OrderEntities(l));
                        }
                    }
                }
                return _entities_noTemporal;
            }
        }

        /// <summary>
        /// Enabled entities for which IsLeastAggregate_OrLessAggregatesAreDisabled returns true;
        /// GetEntityTreeAsList uses this as the top level of its tree.
        /// </summary>
        [XmlIgnore]
        [SkipChangeTracking]
        public ReadOnlyCollection<Entity> Roots_Normal
        {
            get
            {
                if (_roots_normal == null)
                {
                    lock (Lck_Roots_Normal)
                    {
                        if (_roots_normal == null)
                        {
                            List<Entity> l = new List<Entity>();
                            foreach (Entity ent in this.Entities.Values)
                            {
                                if (ent.Enabled && ent.IsLeastAggregate_OrLessAggregatesAreDisabled())
                                    l.Add(ent);
                            }
                            SortByGroup(l);
                            _roots_normal = new ReadOnlyCollection<Entity>(OrderEntities(l));
                        }
                    }
                }
                return _roots_normal;
            }
        }

        /// <summary>
        /// Time and temporal entities need Enabled and
        /// IsLeastAggregate_OrLessAggregatesAreDisabled; Enabled is not checked for the others.
        /// </summary>
        [XmlIgnore]
        [SkipChangeTracking]
        public ReadOnlyCollection<Entity> Roots_NormalAll
        {
            get
            {
                if (_roots_normalAll == null)
                {
                    lock (Lck_Roots_NormalAll)
                    {
                        if (_roots_normalAll == null)
                        {
                            List<Entity> l = new List<Entity>();
                            foreach (Entity ent in this.Entities.Values)
                            {
                                if (ent.IsTemporal || ent.IsTime)
                                {
                                    if (ent.Enabled && ent.IsLeastAggregate_OrLessAggregatesAreDisabled())
                                        l.Add(ent);
                                }
                                else
                                {
                                    // Among the other least-aggregate entities, a stand-alone one
                                    // is always added, while a non-stand-alone one competes with
                                    // the first entity already in l that has the same Tree. The
                                    // higher CoreEntity.ItemNumber wins. For example, A (100) then
                                    // B (250) in tree 4 leaves B; A (100) then B (50) leaves A.
                                    if (ent.IsLeastAggregate())
                                    {
                                        Entity currentItem = l.FirstOrDefault(x => x.Tree == ent.Tree);
                                        if (currentItem != null && !ent.IsStandAlone)
                                        {
                                            if (ent.CoreEntity.ItemNumber > currentItem.CoreEntity.ItemNumber)
                                            {
                                                l.Remove(currentItem);
                                                l.Add(ent);
                                            }
                                        }
                                        else
                                            l.Add(ent);
                                    }
                                }
                            }
                            SortByGroup(l);
                            _roots_normalAll = new ReadOnlyCollection<Entity>(OrderEntities(l));
                        }
                    }
                }
                return _roots_normalAll;
            }
        }

        /// <summary>
        /// Same per-Tree selection by highest ItemNumber as Roots_NormalAll, but only for entities
        /// that are neither temporal nor time, with no Enabled check.
        /// </summary>
        [XmlIgnore]
        [SkipChangeTracking]
        public ReadOnlyCollection<Entity> Roots_NoTemporal
        {
            get
            {
                if (_roots_noTemporal == null)
                {
                    lock (Lck_Roots_NoTemporal)
                    {
                        if (_roots_noTemporal == null)
                        {
                            List<Entity> l = new List<Entity>();
                            foreach (Entity ent in this.Entities.Values)
                            {
                                if (!ent.IsTemporal && !ent.IsTime && ent.IsLeastAggregate())
                                {
                                    Entity currentItem = l.FirstOrDefault(x => x.Tree == ent.Tree);
                                    if (currentItem != null && !ent.IsStandAlone)
                                    {
                                        if (ent.CoreEntity.ItemNumber > currentItem.CoreEntity.ItemNumber)
                                        {
                                            l.Remove(currentItem);
                                            l.Add(ent);
                                        }
                                    }
                                    else
                                        l.Add(ent);
                                }
                            }
                            SortByGroup(l);
                            _roots_noTemporal = new ReadOnlyCollection<Entity>(OrderEntities(l));
                        }
                    }
                }
                return _roots_noTemporal;
            }
        }

        /// <summary>
        /// Enabled temporal entities, or time entities whose Extended name does not start with "_",
        /// and only those passing IsLeastAggregate_OrLessAggregatesAreDisabled; the cache field is
        /// named _roots_Temporal.
        /// </summary>
        [XmlIgnore]
        [SkipChangeTracking]
        public ReadOnlyCollection<Entity> Roots_TemporalActive
        {
            get
            {
                if (_roots_Temporal == null)
                {
                    lock (Lck_Roots_TemporalActive)
                    {
                        if (_roots_Temporal == null)
                        {
                            List<Entity> l = new List<Entity>();
                            foreach (Entity ent in this.Entities.Values)
                            {
                                if ((ent.IsTemporal && ent.Enabled) || (ent.IsTime && !ent.Extended.StartsWith("_")))
                                {
                                    if (ent.IsLeastAggregate_OrLessAggregatesAreDisabled())
                                        l.Add(ent);
                                }
                            }
                            SortByGroup(l);
                            _roots_Temporal = new ReadOnlyCollection<Entity>(OrderEntities(l));
                        }
                    }
                }
                return _roots_Temporal;
            }
        }

        /// <summary>
        /// Roots_NormalAll filtered to entities with HasMoreAggregate. The cached object is a
        /// mutable List, so a change a caller makes to it stays for later readers.
        /// </summary>
        [XmlIgnore]
        [SkipChangeTracking]
        public List<Entity> TreesForDBManager
        {
            get
            {
                if (_treesForDBManager == null)
                {
                    lock (Lck_TreesForDBManager)
                    {
                        if (_treesForDBManager == null)
                        {
                            _treesForDBManager = new List<Entity>();
                            foreach (Entity ent in this.Roots_NormalAll)
                            {
                                if (ent.HasMoreAggregate)
                                    _treesForDBManager.Add(ent);
                            }
                        }
                    }
                }
                return _treesForDBManager;
            }
        }

        /// <summary>
        /// Obsolete with a warning only. Idx 1 to 3 and 6 to 8 are included only when enabled. Any
        /// other Idx up to 10, including 0 and negatives, is included unless its Description starts
        /// with "_", and every Idx above 10 is included. Idx 2 disabled or Idx 4 described "_x" is
        /// left out.
        /// </summary>
        [XmlIgnore]
        [SkipChangeTracking]
        [Obsolete("usare una delle altre property", false)]
        public ReadOnlyObservableCollection<Entity> EntitiesDisplayFlatListForDBManager
        {
            get
            {
                if (_entitiesDisplayFlatListForDBManager == null)
                {
                    lock (Lck_EntitiesDisplayFlatListForDBManager)
                    {
                        if (_entitiesDisplayFlatListForDBManager == null)
                        {
                            List<Entity> l = new List<Entity>(this.Entities.Values.Count);

                            foreach (Entity ent in this.Entities.Values)
                            {
                                if (ent.Idx <= 10)
                                {
                                    if ((ent.Idx >= 1 && ent.Idx <= 3) || (ent.Idx >= 6 && ent.Idx <= 8))
                                    {
                                        if (ent.Enabled)
                                            l.Add(ent);
                                    }
                                    else
                                    {
                                        if (!ent.Description.StartsWith("_"))
                                            l.Add(ent);
                                    }
                                }
                                else
                                {
                                    l.Add(ent);
                                }
                            }
                            SortByGroup(l);
                            _entitiesDisplayFlatListForDBManager = new ReadOnlyObservableCollection<Entity>(new ObservableCollection<Entity>(l));
                        }
                    }
                }
                return _entitiesDisplayFlatListForDBManager;
            }
        }

        private object Lck_EntitiesDisplayFlatListForDBManager = new object();

        /// <summary>
        /// Obsolete with error set to true, so any reference to this property fails to compile.
        /// </summary>
        [XmlIgnore]
        [SkipChangeTracking]
        [Obsolete("do not use this property anymore -chiedere a XY", true)]
        public ReadOnlyCollection<Entity> LeastAggregatesForDBManager
        {
            get
            {                
                if (_leastAggregatesForDBManager == null)
                {
                    lock (Lck_LeastAggregatesForDBManager)
                    {
                        if (_leastAggregatesForDBManager == null)
                        {
                            var result = new List<Entity>();                            

                            var l = new List<Entity>();
                            var l1 = new List<Entity>();
                            
                            // Enabled entities passing
                            // IsLeastAggregate_OrLessAggregatesAreDisabled are split into temporal
                            // (l1) and other (l), each keeping the order of the flat list.
                            foreach (Entity ent in this.EntitiesDisplayFlatListForDBManager)
                            {
                                if (ent.Enabled)
                                {
                                    if (ent.IsTemporal)
                                    {
                                        if (ent.IsLeastAggregate_OrLessAggregatesAreDisabled())
                                            l1.Add(ent);
                                    }
                                    else
                                    {
                                        if (ent.IsLeastAggregate_OrLessAggregatesAreDisabled())
                                            l.Add(ent);
                                    }
                                }
                            }                            

                            // Temporal entities come first in the result, then the others.
                            result.AddRange(l1);
                            result.AddRange(l);
                    
                            _leastAggregatesForDBManager = new ReadOnlyCollection<Entity>(result);
                        }
                    }
                }
                return _leastAggregatesForDBManager;
            }
        }

        private object Lck_LeastAggregatesForDBManager = new object();        
        [NonSerialized]
        private ReadOnlyObservableCollection<Entity> _entitiesDisplayFlatListForDBManager;
        [NonSerialized]
        private ReadOnlyCollection<Entity> _leastAggregatesForDBManager;

        [NonSerialized]
        private ReadOnlyCollection<Entity> _entities_flat;
        private object Lck_Entities_Flat = new object();

        [NonSerialized]
        private ReadOnlyCollection<Entity> _entities_flat__userView;
        private object Lck_Entities_Flat__UserView = new object();

        [NonSerialized]
        private ReadOnlyCollection<Entity> _entities_normal;
        private object Lck_Entities_Normal = new object();

        [NonSerialized]
        private ReadOnlyCollection<Entity> _entities_normal__userView;
        private object Lck_Entities_Normal__UserView = new object();

        [NonSerialized]
        private ReadOnlyCollection<Entity> _entities_normalAll;
        private object Lck_Entities_NormalAll = new object();

        [NonSerialized]
        private ReadOnlyCollection<Entity> _entities_temporalAll;
        private object Lck_Entities_TemporalAll = new object();

        [NonSerialized]
        private ReadOnlyCollection<Entity> _entities_temporalActive;
        private object Lck_Entities_TemporalActive = new object();

        [NonSerialized]
        private ReadOnlyCollection<Entity> _entities_noTemporal;
        private object Lck_Entities_NoTemporal = new object();

        private object Lck_Entities_NormalNoTemporal = new object();
        private object Lck_Entities_NormalNoTemporal__UserView = new object();

        [NonSerialized]
        private ReadOnlyCollection<Entity> _roots_normal;
        private object Lck_Roots_Normal = new object();

        [NonSerialized]
        private ReadOnlyCollection<Entity> _roots_normalAll;
        private object Lck_Roots_NormalAll = new object();

        [NonSerialized]
        private ReadOnlyCollection<Entity> _roots_noTemporal;
        private object Lck_Roots_NoTemporal = new object();

        [NonSerialized]
        private ReadOnlyCollection<Entity> _roots_Temporal;
        private object Lck_Roots_TemporalActive = new object();

        [NonSerialized]
        private List<Entity> _treesForDBManager;
        private object Lck_TreesForDBManager = new object();

        public static string DataDictionaryCacheDirectory
        {
            get
            {
                //If no host is selected, use the User Local Temp Data path
                if (BoardContext.Current.SelectedHost == null)
                {
                    return TMP_DIRECTORY + "Cache\\LocalDll";
                }

                //An host has been selected, we can use the host's username as path id
                var hostUsername = BoardContext.Current.SelectedHost.ProvidesPassword ? BoardContext.Current.SelectedHost.Username : BoardContext.Current.CurrentWindowsUser;
                hostUsername = hostUsername == null ? "unknown_user" : CleanForFileName(hostUsername);

                //If the selected host has no valid host, use the username as path
                if (string.IsNullOrEmpty(BoardContext.Current.SelectedHost.Host))
                {
                    return TMP_DIRECTORY + "Cache\\" + hostUsername + "@LocalDll";
                }

                //Use username@host as cache path
                return TMP_DIRECTORY + "Cache\\" + hostUsername + "@" + CleanForFileName(BoardContext.Current.SelectedHost.Host);
            }
        }

        /// <summary>
        /// Replaces each character that is invalid in a file name with '.'; null or empty input is
        /// returned unchanged.
        /// </summary>
        static string CleanForFileName(string str)
        {
            if (string.IsNullOrEmpty(str))
                return str;

            string clean = str;
            foreach (char c in System.IO.Path.GetInvalidFileNameChars())
            {
                clean = clean.Replace(c, '.');
            }
            return clean;
        }

        /// <summary>
        /// dbName is appended without cleaning. Callers add ".cache" or ".cv" for sibling files, or
        /// "\&lt;idx&gt;.cache" for element files inside the folder: X\Sales.cache, X\Sales.cv,
        /// X\Sales\12.cache.
        /// </summary>
        public static string GetDatabaseCacheDirectory(string dbName)
        {
            return DataDictionaryCacheDirectory + "\\" + dbName;
        }
        #endregion

        #region Metodi
        /// <summary>
        /// Restituisce l'entità di indice <paramref name="idx"/> tra quelle che compongono il dataDictionary
        /// </summary>
        /// <param name="idx">Indice dell'entità da restituire</param>
        /// <returns>Entità corrispondente all'indice specificato</returns>
        public Entity GetEntity(int idx)
        {
            // Direct indexer access; what happens for an unknown idx is decided by
            // GenericSerializableHashtable.
            return Entities[idx];
        }

        public Cube GetCube(string name)
        {
            // The map is built before the null check, so even GetCube(null) fills it on first use;
            // it reflects Cubes as they were at that first call.
            if (_cubesCache == null)
            {
                _cubesCache = Cubes.ToDictionary(x => x.Name, t => t);
            }
            if (name == null)
                return null;
            if (!_cubesCache.ContainsKey(name))
                return null;
            return _cubesCache[name];
        }

        public Cube GetCube(int idx)
        {
            if (_cubesIdxCache == null)
            {
                _cubesIdxCache = Cubes.ToDictionary(x => x.Idx, t => t);
            }
            // An unknown Idx gives null rather than an exception.
            if (!_cubesIdxCache.ContainsKey(idx))
                return null;
            return _cubesIdxCache[idx];
        }

        /// <summary>
        /// Permette di serializzare su memoria cache il DataDictionary corrente
        /// </summary>
        public void SaveInCache(string databaseName)
        {
            // This guard (full trust required, not running as proxy service) is repeated in every
            // member that touches the disk cache.
            if (!PermissionChecker.IsFullTrust || BoardContext.Current.IsProxyService)
                return;

            // Filename is set on this instance before the worker starts, and its value is the file
            // name handed to the worker at the end of this method.
            Filename = GetDatabaseCacheDirectory(databaseName) + ".cache";

            //Delete element in cache
            ResetCachedElements(databaseName	);


            //Use a background worker to not block UI for sure (this can be slow)
            System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
            // The serialization and file write run on a background worker under the static lock,
            // so the caller returns before the file exists.
            worker.DoWork += (o, e) =>
            {
                lock (myLock)
                {
                    // Result starts true and turns false only on an exception; the .cv file is
                    // written only after the .cache file has been fully written.
                    e.Result = true;
                    try
                    {
                        // Argument slot 0 is the target file name and slot 1 the object to
                        // serialize, as passed to RunWorkerAsync below.
                        var curFilename = (string) ((object[]) e.Argument)[0];

                        byte[] encryptedBuffer;
                        using (MemoryStream ms = new MemoryStream())
                        {
                            BinaryFormatter bf = new BinaryFormatter();
                            bf.Serialize(ms, ((object[]) e.Argument)[1]);

                            // CurrentUser scope means only the same Windows user can decrypt the
                            // file with Unprotect.
                            encryptedBuffer = ProtectedData.Protect(
                                ms.GetBuffer(),
                                Encoding.Unicode.GetBytes(ENTROPY),
                                DataProtectionScope.CurrentUser);
                        }

                        if (!System.IO.Directory.Exists(Path.GetDirectoryName(curFilename)))
                            System.IO.Directory.CreateDirectory(Path.GetDirectoryName(curFilename));
                        // FileMode.Create replaces any earlier file for this database.
                        using (var file = new FileStream(curFilename, FileMode.Create))
                        {
                            file.Write(encryptedBuffer, 0, encryptedBuffer.Length);
                            file.Flush();
                        }

                        if ((bool) e.Result)
                            SaveAssemblyVersion(databaseName, false);
                    }

                    catch (Exception)
                    {
                        // Failures are swallowed; no .cv is written, so Deserialize will treat a
                        // leftover .cache file without .cv as invalid.
                        e.Result = false;
                    }
                }
            };
            // The array holds the file name computed above and the object returned by
            // Cloner.Clone(this).
            worker.RunWorkerAsync(new object[] { Filename, Cloner.Clone(this) });
        }

        /// <summary>
        /// Permette di ricategorizzare un DataDictionary da una serializzazione nella cache su disco
        /// </summary>
        public static DataDictionary Deserialize(string databaseName)
        {
            // Returns null rather than throwing whenever the cache is unavailable, missing, stale
            // or unreadable, so callers must rebuild the dictionary in those cases.
            if (!PermissionChecker.IsFullTrust || BoardContext.Current.IsProxyService)
                return null;
            // The same static lock as the background save, so a load in this process waits for a
            // save in progress.
            lock (myLock)
            {
                var filename = GetDatabaseCacheDirectory(databaseName) + ".cache";
                if (!File.Exists(filename))
                {
                    return null;
                }

                try
                {
                    var version = GetDatabaseCacheDirectory(databaseName) + ".cv";
                    // A .cache file with no .cv beside it is deleted together with the database's
                    // element folder.
                    if (!File.Exists(version))
                    {
                        File.Delete(filename);
                        if (Directory.Exists(GetDatabaseCacheDirectory(databaseName)))
                            Directory.Delete(GetDatabaseCacheDirectory(databaseName), true);
                        return null;
                    }

                    string cv;
                    using (var reader = new StreamReader(version))
                    {
                        // Only the first line of the .cv file is compared.
                        cv = reader.ReadLine();
                    }

                    // When the stored version differs from the current system version string, the
                    // .cv, the .cache and the element folder are all deleted.
                    if (Utils.GetSystemVersionString() != cv)
                    {
                        File.Delete(version);
                        File.Delete(filename);
                        if (Directory.Exists(GetDatabaseCacheDirectory(databaseName)))
                            Directory.Delete(GetDatabaseCacheDirectory(databaseName), true);
                        return null;
                    }

                    using (var file = new FileStream(filename, FileMode.Open))
                    {
                        var encryptedBuffer = new byte[file.Length];
                        // The whole file is read into one buffer sized from the file length.
                        file.Read(encryptedBuffer, 0, encryptedBuffer.Length);

                        // Unprotect throws when the data was written by another user or with
                        // different entropy, which lands in the catch below.
                        var buffer = ProtectedData.Unprotect(
                            encryptedBuffer,
                            Encoding.Unicode.GetBytes(ENTROPY),
                            DataProtectionScope.CurrentUser);

                        using (MemoryStream ms = new MemoryStream(buffer))
                        {
                            BinaryFormatter bf = new BinaryFormatter();
                            DataDictionary result = (DataDictionary)bf.Deserialize(ms);
                            // Filename is NonSerialized, so it is set again on the loaded object.
                            result.Filename = filename;
                            return result;
                        }
                    }
                }
                catch (Exception )
                {
                    // On any failure the cache file and element folder are removed, ignoring
                    // errors, and then the .cv file is deleted as well.
                    try 
                    { 
                        File.Delete(filename);
                        if (Directory.Exists(GetDatabaseCacheDirectory(databaseName)))
                            Directory.Delete(GetDatabaseCacheDirectory(databaseName), true);
                    }
                    catch { } // ok to do nothing if it doesn't exist
                    SaveAssemblyVersion(databaseName, true);
                    return null;
                }
            }
        }


        /// <summary>
        /// Deletes the whole cache root for the current user and host, covering every database;
        /// errors such as a missing folder are ignored, and the static in-memory element cache is
        /// not touched.
        /// </summary>
        public static void CleanDiskCache()
        {
            if (!PermissionChecker.IsFullTrust || BoardContext.Current.IsProxyService)
                return;
            try
            {
                Directory.Delete(DataDictionaryCacheDirectory, true);
            }
            catch { }
        }

        /// <summary>
        /// With delete true it only removes the .cv file. Otherwise it writes the current system
        /// version string as a single line, creating the folder if needed; nothing is written when
        /// that string is null, and all errors are swallowed.
        /// </summary>
        private static void SaveAssemblyVersion(string databaseName, bool delete)
        {
            if (!PermissionChecker.IsFullTrust || BoardContext.Current.IsProxyService)
                return;
            try
            {
                var version = GetDatabaseCacheDirectory(databaseName) + ".cv";
                if (delete)
                {
                    if (File.Exists(version))
                        File.Delete(version);
                    return;
                }

                var cv = Utils.GetSystemVersionString();
                if (cv != null)
                {
                    if (!Directory.Exists(Path.GetDirectoryName(version)))
                        Directory.CreateDirectory(Path.GetDirectoryName(version));
                    using (var writer = new StreamWriter(version, false))
                    {
                        writer.WriteLine(cv);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Compone una stringa descrittiva della versione cubo
        /// </summary>
        /// <param name="version">Versione di cubo della quale serve la descrizione</param>
        /// <returns>Stringa con l'espressione della versione cubo</returns>
        public string CubeDimensionsToString(CubeVersion version)
        {
            // Uses the Extended name of each dimension's entity, looked up by EntityIdx:
            // dimensions on entities "Product" and "Region" give "Product, Region".
            var dims = new List<string>();
            foreach (Dimension d in version.Dimensions)
            {
                dims.Add(Entities[d.EntityIdx].Extended);
            }
            return string.Join(", ", dims.ToArray());
        }
        /// <summary>
        /// Restituisce l'elenco delle stringhe rappresentanti le diverse versioni possibili per un cubo
        /// </summary>
        /// <param name="cube">Cubo di cui si vuole l'elenco delle versioni possibili</param>
        /// <returns>Stringhe rappresentanti le diverse versioni possibili per il cubo specificato</returns>
        public List<string> CubeVersionsToString(Cube cube)
        {
            // One string per cube version, in the order of cube.Version.
            return  cube.Version.Select(CubeDimensionsToString).ToList();
        }
        /// <summary>
        /// Restituisce il dizionario delle stringe rappresentanti le diverse versioni possibilio per un cubo e della versione cubo corrispondente
        /// </summary>
        /// <param name="cube">Cubo di cui si vuole l'elenco delle versioni possibili</param>
        /// <returns>Dizionario delle stringhe rappresentanti le diverse versioni possibili per il cubo specificato e le versioni cubo corrispondenti</returns>
        public Dictionary<string, CubeVersion> CubeVersionsToStringDictionary(Cube cube)
        {
            // Keys are the dimension strings, so two versions with the same dimension list make
            // ToDictionary throw an ArgumentException.
            return cube.Version.ToDictionary(CubeDimensionsToString);
        }

        /// <summary>
        /// Restituisce una versione cubo del cubo a cui corrisponde la stringa in input.
        /// </summary>
        /// <param name="cube"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public CubeVersion CubeVersionFromString(Cube cube, string version)
        {
            // The dictionary is rebuilt on every call; a string that matches no version makes the
            // indexer throw KeyNotFoundException.
            Dictionary<string, CubeVersion> dict = CubeVersionsToStringDictionary(cube);
            return dict[version];
        }

        /// <summary>
        /// Restituisce true se l'entità specificata è usata da almeno un cubo
        /// </summary>
        /// <param name="entityIdx">Indice dell'entità</param>
        /// <returns></returns>
        public bool IsEntityUsedByCubes(int entityIdx)
        {
            // Whether an entity counts as used is decided by Cube.ContainsEntity.
            return Cubes.Any(cube => cube.ContainsEntity(entityIdx));
        }

        public Cube GetFirstCubeUsingEntity(int entityIdx)
        {
            return Cubes.FirstOrDefault(cube => cube.ContainsEntity(entityIdx));
        }

        /// <summary>
        /// Restituisce TypedPair di cubo e relativa versione cubo se l'entita' è attiva in qualcuna delle versioni
        /// </summary>
        /// <param name="entityIdx"></param>
        /// <returns></returns>
        public TypedPair<Cube, CubeVersion> IsEntityActivelyUsedByCubes(int entityIdx)
        {
            // Returns the first cube, in Cubes order, for which ContainsActiveEntity gives a
            // non-null pair, and null when no cube does.
            foreach (Cube cube in Cubes)
            {
                TypedPair<Cube, CubeVersion> res = cube.ContainsActiveEntity(entityIdx);
                if (res != null)
                    return res;
            }
            return null;
        }

        /// <summary>
        /// For each root in Roots_NormalAll, it scans the cube's entity indexes. A stand-alone cube
        /// entity brings in any root whose own Idx is among the cube's entities, and any other cube
        /// entity brings in roots with the same Tree. A cube with entity 12 (Tree 3) and
        /// stand-alone entity 40 returns the Tree 3 root and root 40. The result follows
        /// Roots_NormalAll order, and Contains prevents repeats.
        /// </summary>
        public ReadOnlyCollection<Entity> GetCubeRoots(Cube cube)
        {
            var roots = new List<Entity>();
            cube.GetCubeEntityIdxs();
            foreach (Entity rootEnt in this.Roots_NormalAll)
            {
                List<int> cubeEnts = cube.GetCubeEntityIdxs();
                foreach (int entIt in cubeEnts)
                {
                    Entity ent = this.Entities[entIt];
                    if (ent.IsStandAlone && cubeEnts.Contains(rootEnt.Idx) && !roots.Contains(rootEnt))
                        roots.Add(rootEnt);
                    else if (!ent.IsStandAlone && rootEnt.Tree == ent.Tree && !roots.Contains(rootEnt))
                        roots.Add(rootEnt);
                }
            }
            return new ReadOnlyCollection<Entity>(roots);
        }

        /// <summary>
        /// For each root, it collects entities from Entities_NormalAll. Tree 0 entities are added
        /// only when they are the root itself, and other entities are added when they share the
        /// root's Tree. Output is grouped by root order, then by Entities_NormalAll order, with
        /// Contains preventing repeats.
        /// </summary>
        public ReadOnlyCollection<Entity> GetCubeEntities(ICollection<Entity> cubeRoots)
        {
            var list = new List<Entity>();
            foreach (Entity ent in cubeRoots)
            {
                foreach (Entity normalAllEnt in this.Entities_NormalAll)
                {
                    if (normalAllEnt.Tree == 0)
                    {
                        if (normalAllEnt == ent && !list.Contains(normalAllEnt))
                            list.Add(normalAllEnt);
                    }
                    else if (normalAllEnt.Tree == ent.Tree && !list.Contains(normalAllEnt))
                        list.Add(normalAllEnt);
                }
            }

            return new ReadOnlyCollection<Entity>(list);
        }

        public ReadOnlyCollection<Entity> GetCubeEntities(Cube cube)
        {
            // Combines GetCubeRoots and GetCubeEntities(ICollection), so the result is every
            // entity from the trees the cube touches.
            return GetCubeEntities(GetCubeRoots(cube));
        }

        #region ElementsResponse cache

        /// <summary>
        /// Checks only that the file "&lt;db folder&gt;\&lt;idx&gt;.cache" exists, not the
        /// in-memory cache; any exception gives false.
        /// </summary>
        public bool HasCachedElements(string dbName, int entityIdx)
        {
            if (!PermissionChecker.IsFullTrust || BoardContext.Current.IsProxyService)
                return false;
            try
            {
                return File.Exists(GetDatabaseCacheDirectory(dbName) + "\\" + entityIdx + ".cache");
            }
            catch (Exception )
            {
                return false;
            }
        }

        /// <summary>
        /// Under the guard it returns an empty ElementsResponse instead of null.
        /// </summary>
        public ElementsResponse GetCachedElements(string dbName, int entityIdx)
        {
            if (!PermissionChecker.IsFullTrust || BoardContext.Current.IsProxyService)
            {
                return new ElementsResponse();
            }
            var filename = GetDatabaseCacheDirectory(dbName) + "\\" + entityIdx + ".cache";
            var bf = new BinaryFormatter();
            try
            {
                ElementsResponse r;
                // The in-memory entry wins over the disk file and is returned through GetCopy
                // rather than as the stored object.
                if (_elementsCache.ContainsKey(dbName) && _elementsCache[dbName].ContainsKey(entityIdx))
                {
                    r = _elementsCache[dbName][entityIdx].GetCopy();
                }
                else
                {
                    // On a memory miss the file is read, decrypted and deserialized, and the
                    // result is stored in memory; that same object is also returned to this first
                    // caller.
                    using (var file = new FileStream(filename, FileMode.Open))
                    {
                        var encryptedBuffer = new byte[file.Length];
                        file.Read(encryptedBuffer, 0, encryptedBuffer.Length);
                        file.Close();

                        var buffer = ProtectedData.Unprotect(
                            encryptedBuffer,
                            Encoding.Unicode.GetBytes(ENTROPY),
                            DataProtectionScope.CurrentUser);

                        using (var stream = new MemoryStream(buffer))
                        {
                            r = (ElementsResponse)bf.Deserialize(stream);
                            UpdateCache(dbName, entityIdx, r);
                        }
                    }
                }

                return r;
            }
            catch (Exception )
            {
                // Any failure, including a missing file for this one entity, deletes the whole
                // database's element folder and memory entry and returns null, so callers can
                // check HasCachedElements first.
                ResetCachedElements(dbName);
                return null;
            }
        }

        /// <summary>
        /// Directory.Delete here is not inside a try, so its errors reach the caller.
        /// </summary>
        public void ResetCachedElements(string dbName)
        {
            if (!PermissionChecker.IsFullTrust || BoardContext.Current.IsProxyService)
                return;

            if (Directory.Exists(GetDatabaseCacheDirectory(dbName)))
                Directory.Delete(GetDatabaseCacheDirectory(dbName), true);
            if (_elementsCache.ContainsKey(dbName))
                _elementsCache.Remove(dbName);
        }

        public void WriteCachedElements(ElementsResponse response, string dbName, int entityIdx)
        {
            if (!PermissionChecker.IsFullTrust || BoardContext.Current.IsProxyService)
                return;

            // Appending a separator makes GetDirectoryName return the database folder itself, e.g.
            // "X\Sales\" gives "X\Sales"; this step runs outside the try, so its errors propagate.
            if (!Directory.Exists(Path.GetDirectoryName(GetDatabaseCacheDirectory(dbName) + "\\")))
                Directory.CreateDirectory(Path.GetDirectoryName(GetDatabaseCacheDirectory(dbName) + "\\"));

            try
            {
                //Get blob to store
                byte[] encryptedBuffer;
                using (var stream = new MemoryStream())
                {
                    var bf = new BinaryFormatter();
                    bf.Serialize(stream, response);

                    var buffer = stream.ToArray();
                    // The memory cache is updated with the caller's object before encryption, so
                    // it holds the response even if the disk write below fails.
                    UpdateCache(dbName, entityIdx, response);

                    encryptedBuffer = ProtectedData.Protect(
                       buffer,
                       Encoding.Unicode.GetBytes(ENTROPY),
                       DataProtectionScope.CurrentUser);
                }

                if (encryptedBuffer == null)
                    return;

                // FileMode.Create overwrites any earlier file for this entity; write errors are
                // swallowed by the catch.
                using (var file = new FileStream(GetDatabaseCacheDirectory(dbName) + "\\" + entityIdx + ".cache", FileMode.Create))
                {
                    file.Write(encryptedBuffer, 0, encryptedBuffer.Length);
                    file.Flush();
                    file.Close();
                }
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// Adds or replaces the entry for this database and entity, creating the database's inner
        /// dictionary on first use.
        /// </summary>
        void UpdateCache(string dbName, int entityIdx, ElementsResponse elements)
        {
            if (!_elementsCache.ContainsKey(dbName))
                _elementsCache.Add(dbName, new Dictionary<int, ElementsResponse>());
            if (_elementsCache[dbName].ContainsKey(entityIdx))
            {
                _elementsCache[dbName][entityIdx] = elements;
            }
            else
            {
                _elementsCache[dbName].Add(entityIdx, elements);
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Returns the live EntityGroups list typed as an interface sequence, not a copy.
        /// </summary>
        public IEnumerable<IDB_Group> GetEntitiesGroups()
        {
            return this.EntityGroups;
        }

        public IEnumerable<IDB_Group> GetCubesGroups()
        {
            return this.CubeGroups;
        }

        /// <summary>
        /// A new dictionary on every call, keyed by each entity's own Idx; two entities with the
        /// same Idx make ToDictionary throw.
        /// </summary>
        public IDictionary<int, IEntity> GetEntities()
        {
            return
                this.Entities.Values.Cast<Entity>()
                .ToDictionary(entity => entity.Idx, entity => (IEntity) entity);
        }

        public IList<ICube> GetCubes()
        {
            // A new list, so adding to or removing from it leaves Cubes unchanged, though the cube
            // objects are shared.
            return new List<ICube>(this.Cubes);
        }

        public IEntity GetEntityFromIdx(int entityIdx)
        {
            // Same lookup as GetEntity, typed as IEntity.
            return GetEntity(entityIdx);
        }

        public ICube GetCubeFromIdx(int cubeIdx)
        {
            // Uses the Idx map of GetCube(int), so an unknown index gives null.
            return GetCube(cubeIdx);
        }
    }
}
