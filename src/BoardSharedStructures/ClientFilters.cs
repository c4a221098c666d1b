/*
 * Holds one client's filter state per database name: selection lists, page lists, and per-entity
 * active counts. The selection and page lists are exposed in several shapes for different
 * serializers. Data contracts and JSON use the raw tables, XML uses UserSelectionList wrappers
 * built by FromGenericHashtable and read back by FromSelectHashtable, and other properties use
 * SelectHashtable or plain Hashtable forms with string keys. Static helpers merge selection lists
 * by entity index, copy filters while sending pages to pagers, tuners or plain selections, and
 * rebuild selections while dropping dynamic selections on the same tree, using a DataDictionary.
 * The backing fields stay null until a getter creates them, so IsInitialized reads the fields
 * directly.
 */
using BoardBaseClasses;
using BoardUtilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BoardSharedStructures.Json;
using Newtonsoft.Json;
using System.Windows;

namespace BoardSharedStructures
{
    /// <summary>
    /// Selection and page lists are keyed by database name and hold UserSelection objects
    /// identified by EntityIdx. The two active-count tables map, per database, an entity index to
    /// an int.
    /// </summary>
    [XmlRoot(Namespace = "http://vendor.example/Schemas/")]
    [DataContract(Namespace = "http://vendor.example/Schemas/")]
    [Serializable]
    public class ClientFilters
    {
        #region VARIABLES

        /// <summary>
        /// Entity indices that GetTemporalUserSelections keeps and GetNonTemporalUserSelections
        /// excludes; the split depends only on membership in this fixed array.
        /// </summary>
        private static readonly int[] TEMPORAL_ENTITY_IDX_LIST = new int[] {1, 2, 3, 4, 5, 6, 7, 8, 9, 10};

        /// <summary>
        /// Filter selections per database; stays null until the Selections getter or a setter
        /// assigns it.
        /// </summary>
        private GenericSerializableHashtable<string, List<UserSelection>> m_selections;
        /// <summary>
        /// Page selections per database, created lazily in the same way as the selections table.
        /// </summary>
        private GenericSerializableHashtable<string, List<UserSelection>> m_pages;
        /// <summary>
        /// Per database, a map from entity index to a count; the Hashtable serializer properties
        /// turn its int keys into strings and back.
        /// </summary>
        private GenericSerializableHashtable<string, GenericSerializableHashtable<int, int>> m_activeCountSelection;
        private GenericSerializableHashtable<string, GenericSerializableHashtable<int, int>> m_activeCountPages;

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Leaves every table null, so a new instance reports IsInitialized as false until some
        /// table is created.
        /// </summary>
        public ClientFilters()
        {

        }

        /// <summary>
        /// Stores the given tables as they are, so the caller and this instance share them; null
        /// arguments leave the fields null.
        /// </summary>
        public ClientFilters(GenericSerializableHashtable<string, List<UserSelection>> selections, GenericSerializableHashtable<string, List<UserSelection>> pages)
        {
            this.Selections = selections;
            this.Pages = pages;
        }

        #endregion

        #region PROPERTIES

        /// <summary>
        /// The getter returns null when no selections exist; otherwise it returns cloned lists with
        /// their elements kept. The setter replaces the whole table, turning empty wrappers into
        /// null entries.
        /// </summary>
        [XmlIgnore]
        [JsonServerIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BoardUtilities.SelectHashtable SelectionsSerialize
        {
            get { return FromGenericHashtable<SelectHashtable>(new SelectHashtable(), m_selections, false); }
            set { m_selections = FromSelectHashtable<SelectHashtable>(value); }
        }

        /// <summary>
        /// Unlike the selection form, this passes true to FromGenericHashtable, so the cloned pages
        /// lose their element lists and only each page's other properties go out through this
        /// shape.
        /// </summary>
        [XmlIgnore]
        [JsonServerIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BoardUtilities.SelectHashtable PagesSerialize
        {
            get { return FromGenericHashtable<SelectHashtable>(new SelectHashtable(), m_pages, true); }
            set { m_pages = FromSelectHashtable<SelectHashtable>(value); }
        }

        /// <summary>
        /// Check if filters are empty, meaning "we don't care about anything"
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsEmpty
        {
            // Returns false for an uninitialized instance even though it holds nothing. Only
            // Selections are examined; pages and active counts never affect the result.
            get
            {
                if (!IsInitialized)
                    return false;

                // INS9335
                foreach (var key in Selections.Keys)
                {
                    // Databases whose list is null count as having no filter.
                    if (Selections[key] == null)
                        continue;

                    // A dynamic selection counts as a filter even with no elements, while a static
                    // one counts only when it lists elements. For example, a single UserSelection
                    // with zero elements gives true.
                    if (Selections[key].Any(sel => sel is DynamicUserSelection || sel.ElementsList.Count > 0))
                        return false;
                }
                return true;
            }
        }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsInitialized
        {
            get
            {
                // Reads the fields rather than the properties, because the lazy getters would
                // create empty tables and make every instance look initialized.
                return m_selections != null || m_pages != null || m_activeCountSelection != null || m_activeCountPages != null;
            }
        }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DataMember]
        [JsonServerSerialize]
        public GenericSerializableHashtable<string, List<UserSelection>> Selections
        {
            // Reading this never yields null, but the read itself creates the table and from then
            // on IsInitialized is true.
            get { return m_selections ?? (m_selections = new GenericSerializableHashtable<string, List<UserSelection>>()); }
            set { m_selections = value; }
        }

        /// <summary>
        /// In the XML form, each list is wrapped with a clone of its items and elements are kept,
        /// while null or empty lists are written as null. On read, the deserialized Items lists
        /// become the stored lists.
        /// </summary>
        [XmlElement][DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GenericSerializableHashtable<string, UserSelectionList> XmlSelections
        {
            get { return FromGenericHashtable(new GenericSerializableHashtable<string, UserSelectionList>(), m_selections, false); }
            set { m_selections = FromSelectHashtable(value); }
        }

        [XmlIgnore]
        [DataMember]
        [JsonServerSerialize]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GenericSerializableHashtable<string, List<UserSelection>> Pages
        {
            // Lazily creates the pages table, with the same effect on IsInitialized as Selections.
            get { return m_pages ?? (m_pages = new GenericSerializableHashtable<string, List<UserSelection>>()); }
            set { m_pages = value; }
        }

        [XmlElement][DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GenericSerializableHashtable<string, UserSelectionList> XmlPages
        {
            // Unlike PagesSerialize, this XML form keeps the page elements because it passes
            // false.
            get { return FromGenericHashtable(new GenericSerializableHashtable<string, UserSelectionList>(), m_pages, false); }
            set { m_pages = FromSelectHashtable(value); }
        }

        [DataMember] [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [JsonServerIgnore]
        public GenericSerializableHashtable<string, GenericSerializableHashtable<int, int>> ActiveCountSelection
        {
            // Lazily creates the active selection counts; the JSON attribute keeps them out of
            // that serializer.
            get { return m_activeCountSelection ?? (m_activeCountSelection = new GenericSerializableHashtable<string, GenericSerializableHashtable<int, int>>()); }
            set { m_activeCountSelection = value; }
        }

        [DataMember]
        [JsonServerIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GenericSerializableHashtable<string, GenericSerializableHashtable<int, int>> ActiveCountPages
        {
            // Lazily creates the active page counts in the same way.
            get { return m_activeCountPages ?? (m_activeCountPages = new GenericSerializableHashtable<string, GenericSerializableHashtable<int, int>>()); }
            set { m_activeCountPages = value; }
        }

        #endregion

        /// <summary>
        /// Fills ht from select and returns it; when select is null it returns default(T) without
        /// touching ht. A key with a null or empty list maps to null, so an empty list comes back
        /// as null after a round trip through FromSelectHashtable.
        /// </summary>
        private T FromGenericHashtable<T>(T ht, GenericSerializableHashtable<string, List<UserSelection>> select, bool doCleanElements)
            where T : IBoardHashtable<string, UserSelectionList>
        {
            if (select == null) return default(T);

            foreach (string key in select.Keys)
            {
                if (select[key] == null || select[key].Count == 0)
                {
                    ht.Add(key, null);
                    continue;
                }

                // Cloning keeps the output from sharing UserSelection objects with this instance,
                // so emptying element lists below does not alter the live data.
                var selectionList = new UserSelectionList { Items = Cloner.Clone(select[key]) };

                if (selectionList.Items != null)
                {
                    if (doCleanElements)
                    {
                        foreach (var item in selectionList.Items)
                        {
                            // Only the clones are emptied; the lists in this instance keep their
                            // elements.
                            item.ElementsList.Clear();
                        }
                    }
                }

                ht.Add(key, selectionList);
            }

            return ht;
        }

        /// <summary>
        /// Works in the reverse direction: a null table gives null, and a missing wrapper, null
        /// Items or empty Items gives a null entry. Otherwise the Items list is stored as the
        /// database's list.
        /// </summary>
        private GenericSerializableHashtable<string, List<UserSelection>> FromSelectHashtable<T>(T select) where T : class, IBoardHashtable<string, UserSelectionList>
        {
            if (select == default(T))
                return null;

            var ht = new GenericSerializableHashtable<string, List<UserSelection>>();

            foreach (string key in select.Keys)
            {
                if (select[key] == null || select[key].Items == null || select[key].Items.Count == 0)
                {
                    ht.Add(key, null);
                    continue;
                }

                ht.Add(key, select[key].Items);
            }

            return ht;
        }

        #region SERIALIZER METHODS
        #region ActiveCountSelectionSerialize

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Hashtable ActiveCountSelectionSerialize
        {
            // Builds nested non-generic Hashtables with entity indices written as decimal strings.
            // For example, {"Sales": {5: 12}} becomes {"Sales": {"5": 12}}.
            get
            {
                if (ActiveCountSelection == null)
                    return null;

                Hashtable ActiveCountSelectionSerialized = new Hashtable();
                foreach (string DBName in ActiveCountSelection.Keys)
                {
                    Hashtable activeCountContent = new Hashtable();
                    foreach (int EntityIdx in ActiveCountSelection[DBName].Keys)
                    {
                        activeCountContent.Add(EntityIdx.ToString(), ActiveCountSelection[DBName][EntityIdx]);
                    }

                    ActiveCountSelectionSerialized.Add(DBName, activeCountContent);
                }

                return ActiveCountSelectionSerialized;
            }
            set
            {
                // A null value sets the table to null, and the next read of ActiveCountSelection
                // recreates it empty.
                if (value == null)
                {
                    ActiveCountSelection = null;
                    return;
                }
                // Clearing keeps the same table instance, so any holder of ActiveCountSelection
                // sees the new contents.
                ActiveCountSelection.Clear();
                foreach (string DBName in value.Keys)
                {
                    GenericSerializableHashtable<int, int> activeCountContent = new GenericSerializableHashtable<int, int>();
                    foreach (string EntityIdxSTR in ((Hashtable)value[DBName]).Keys)
                    {
                        // Each inner value must be a Hashtable whose keys are strings that parse
                        // as int and whose values are boxed ints. Anything else throws from the
                        // cast or Int32.Parse after the table has already been cleared and partly
                        // refilled.
                        activeCountContent.Add(Int32.Parse(EntityIdxSTR), (int)((Hashtable)value[DBName])[EntityIdxSTR]);
                    }
                    ActiveCountSelection.Add(DBName, activeCountContent);
                }

            }
        }
        #endregion

        #region ActiveCountPagesSerialize

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Hashtable ActiveCountPagesSerialize
        {
            // Uses the same string-keyed conversion as ActiveCountSelectionSerialize, applied to
            // ActiveCountPages.
            get
            {
                if (ActiveCountPages == null)
                    return null;

                Hashtable ActiveCountPagesSerialized = new Hashtable();
                foreach (string DBName in ActiveCountPages.Keys)
                {
                    Hashtable activeCountContent = new Hashtable();
                    foreach (int EntityIdx in ActiveCountPages[DBName].Keys)
                    {
                        activeCountContent.Add(EntityIdx.ToString(), ActiveCountPages[DBName][EntityIdx]);
                    }

                    ActiveCountPagesSerialized.Add(DBName, activeCountContent);
                }

                return ActiveCountPagesSerialized;
            }
            set
            {
                // The null handling and in-place refill match the selection counterpart, including
                // partial contents if parsing fails.
                if (value == null)
                {
                    ActiveCountPages = null;
                    return;
                }
                ActiveCountPages.Clear();
                foreach (string DBName in value.Keys)
                {
                    GenericSerializableHashtable<int, int> activeCountContent = new GenericSerializableHashtable<int, int>();
                    foreach (string EntityIdxSTR in ((Hashtable)value[DBName]).Keys)
                    {
                        activeCountContent.Add(Int32.Parse(EntityIdxSTR), (int)((Hashtable)value[DBName])[EntityIdxSTR]);
                    }
                    ActiveCountPages.Add(DBName, activeCountContent);
                }

            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Merge filters with a context maybe better suited to 
        /// </summary>
        /// <param name="contextFilters"></param>
        /// <param name="actionFilters"></param>
        /// <param name="DBName"></param>
        public static void MergeFilters(ClientFilters contextFilters, ClientFilters actionFilters, string DBName)
        {
            // Only the DBName selection lists are merged; pages and active counts of actionFilters
            // are ignored. When actionFilters has no DBName entry, contextFilters is left
            // unchanged.
            if (contextFilters.Selections.ContainsKey(DBName) && actionFilters.Selections.ContainsKey(DBName))
            {
                List<UserSelection> actionSelections = actionFilters.Selections[DBName];
                List<UserSelection> contextSelections = contextFilters.Selections[DBName];

                // Action entries act as the source, so they replace context entries with the same
                // entity index.
                contextSelections = MergeFilters(actionSelections, contextSelections);

                contextFilters.Selections[DBName] = contextSelections;
            }
            else if (actionFilters.Selections.ContainsKey(DBName))
            {
                // The action list object itself is stored in contextFilters, so both instances
                // share it afterwards.
                contextFilters.Selections.Add(DBName, actionFilters.Selections[DBName]);
            }
        }

        /// <summary>
        /// Each source selection replaces the first destination selection with the same EntityIdx,
        /// or is appended if there is none. Replaced entries lose their position. For example,
        /// destination [A(1), B(2)] and source [C(2), D(3)] give [A(1), C(2), D(3)]. Two source
        /// entries with the same EntityIdx leave only the later one.
        /// </summary>
        public static List<UserSelection> MergeFilters(List<UserSelection> sourceSelections, List<UserSelection> destinationSelections)
        {
            if (sourceSelections != null)
            {
                foreach (var actionSelection in sourceSelections)
                {
                    UserSelection foundSelection = null;
                    if (destinationSelections != null)
                    {
                        foreach (UserSelection contextSelection in destinationSelections)
                        {
                            if (actionSelection.EntityIdx == contextSelection.EntityIdx)
                            {
                                foundSelection = contextSelection;
                                break;
                            }
                        }
                    }

                    // A null destination becomes a new list only when there is at least one source
                    // item. A null or empty source returns destination unchanged, which may be
                    // null.
                    if (destinationSelections == null)
                        destinationSelections = new List<UserSelection>();

                    if (foundSelection != null)
                    {
                        // The destination list is changed in place, so callers holding it see the
                        // merge even without the return value.
                        destinationSelections.Remove(foundSelection);
                    }

                    destinationSelections.Add(actionSelection);
                }
            }

            return destinationSelections;
        }

        /// <summary>
        /// When DBName has no entry, a new list holding newSelection is added, even when
        /// newSelection is null. With an existing entry, a null newSelection leaves the list as it
        /// is.
        /// </summary>
        public static void MergeFilters(ClientFilters contextFilters, UserSelection newSelection, string DBName, bool addInsteadOfReplace = false)
        {
            if (contextFilters.Selections.ContainsKey(DBName))
            {
                var selections = contextFilters.Selections[DBName];
                if (newSelection != null)
                {
                    if(selections != null)
                    {
                        UserSelection foundSelection = null;
                        foreach (UserSelection contextSelection in selections)
                        {
                            if (newSelection.EntityIdx == contextSelection.EntityIdx)
                            {
                                foundSelection = contextSelection;
                                break;
                            }
                        }
                        if(foundSelection != null)
                        {
                            if(addInsteadOfReplace)
                            {
                                // In add mode, new elements whose ElementIdx is not already
                                // present are appended to the existing selection, and newSelection
                                // itself is discarded with its Mode. For example, existing {1,2}
                                // plus new {2,3} gives {1,2,3}.
                                foundSelection.ElementsList.AddRange(newSelection.ElementsList.Where(x => foundSelection.ElementsList.All(y => y.ElementIdx != x.ElementIdx)));
                                return;
                            }
                            else
                            {
                                selections.Remove(foundSelection);
                            }
                        }
                    }
                    if (selections == null)
                        selections = new List<UserSelection>();
                    selections.Add(newSelection);
                }

                // The list is written back because it may have been created just above when the
                // stored list was null.
                contextFilters.Selections[DBName] = selections;
            }
            else
            {
                List<UserSelection> userSelections = new List<UserSelection> { newSelection };
                contextFilters.Selections.Add(DBName, userSelections);
            }
        }

        public static ClientFilters CopySelectionKeepingPagersWhenPossible(ClientFilters source, IEnumerable<IPagerControl> destinationPagerControls)
        {
            // Same copy as the overload below, with no tuners, so unmatched pages fall back to
            // plain selections.
            return CopySelectionKeepingPagersAndTunersWhenPossible(source, destinationPagerControls, null);
        }

        /// <summary>
        /// Copy all selection without modifying the source.
        /// If we can't add a selection to selections, we will do as following :
        ///     - If pager controls are provided, try to find the corresponding pager and copy the selection to the filter pages.
        ///     - If pager controls are not provided OR not found a specific corresponding pager, try to find the tuner controls and change the page content
        ///     - If we don't find a pager or a tuner, simply copy the selection   
        /// </summary>
        /// <param name="source"></param>
        /// <param name="destinationPagerControls"></param>
        /// <returns></returns>
        public static ClientFilters CopySelectionKeepingPagersAndTunersWhenPossible(ClientFilters source, IEnumerable<IPagerControlBase> destinationPagerControls, IEnumerable<ITunerState> destinationTunerControls)
        {
            // Cloning first leaves source untouched. The result then shares the cloned Selections
            // table and starts with an empty Pages table, so pages are rebuilt entirely by the
            // loop below.
            ClientFilters tmpSource = Cloner.Clone(source);
            ClientFilters tmpDestination = new ClientFilters(tmpSource.Selections, new GenericSerializableHashtable<string, List<UserSelection>>());
            // Reading these properties creates empty count tables, so active counts are never
            // carried into the result.
            tmpDestination.ActiveCountSelection.Clear();
            tmpDestination.ActiveCountPages.Clear();

            foreach (string dbName in tmpSource.Pages.Keys)
            {
                if (tmpSource.Pages[dbName] == null)
                    continue;

                foreach (var page in tmpSource.Pages[dbName])
                {
                    // Pages without elements are dropped here; they can only return as empty
                    // placeholders for pagers after the inner loop.
                    if (page.ElementsList.Count == 0)
                        continue;

                    //check if there is a corresponding pager control
                    IPagerControlBase foundPager = null;
                    if (destinationPagerControls != null)
                        foundPager = destinationPagerControls.FirstOrDefault(pgr => pgr.GetDatabase() == dbName && pgr.GetEntityIdx() == page.EntityIdx);

                    // then we add the page in the filters
                    if (foundPager != null)
                    {
                        tmpDestination.AddToPages(dbName, page);
                    }
                    else    // check if there is a corresponding tuner control
                    {
                        ITunerState foundTuner = null;
                        if (destinationTunerControls != null)
                            foundTuner = destinationTunerControls.FirstOrDefault(tnr => tnr.DataBaseName == dbName && tnr.SelectedEntityIdx == page.EntityIdx);

                        if (foundTuner != null)
                        {
                            // Only the page's first element is pushed to the tuner, and the page
                            // is not copied into the result.
                            foundTuner.SetElement(page.ElementsList[0].ElementIdx);
                        }
                        else  //  copy the selection
                        {
                            // The cloned page is switched to Keep mode and moved into Selections,
                            // replacing any selection there with the same entity index.
                            page.Mode = UserSelectionMode.Keep;
                            tmpDestination.AddToSelects(dbName, page);

                        }
                    }
                }

                // BIL9453 To always print what we selected as a page 
                // we should find the pagerControlBase with the same EntityIdx contained in destinationPagerControls but wo/ a selection
                if (destinationPagerControls != null)
                {
                    // Every pager of this database with no matching page in the result gets an
                    // empty Keep page with its PagerNoAll and PagerPeriod. This runs inside the
                    // database loop, so pagers of databases missing from source Pages get no
                    // placeholder.
                    var pagersWithoutSelection = destinationPagerControls.Where(pgr => pgr.GetDatabase() == dbName && (!tmpDestination.Pages.ContainsKey(dbName) || tmpDestination.Pages[dbName] == null || !tmpDestination.Pages[dbName].Exists(page => page.EntityIdx == pgr.GetEntityIdx())));
                    foreach (var pager in pagersWithoutSelection)
                    {
                        tmpDestination.AddToPages(dbName,
                            new UserSelection(pager.GetEntityIdx(), UserSelectionMode.Keep)
                            {
                                PagerNoAll = pager.PagerNoAll,
                                PagerPeriod = pager.PagerPeriod,
                                ElementsList = new List<UserSelectionElement>()
                            });
                    }
                }
            }

            return tmpDestination;

        }

        /// <summary>
        /// Each tuner becomes a page under its database. If a page with the same entity exists, its
        /// elements are replaced by the tuner's single element; otherwise a new Keep page is
        /// appended. A later tuner for the same database and entity overwrites an earlier one.
        /// </summary>
        public static void ConvertTunersIntoPages(ClientFilters destination, IEnumerable<TunerElement> tuners)
        {
            try
            {
                if (tuners != null)
                {
                    if (destination == null)
                    {
                        destination = new ClientFilters();
                    }

                    foreach (var tnr in tuners)
                    {
                        if (!destination.Pages.Contains(tnr.DbName))
                        {
                            destination.Pages.Add(tnr.DbName, new List<UserSelection>()); //if user queried multiple page from the same DB
                        }

                        bool eltFound = false;

                        // A key that is present but holds a null list is given an empty list
                        // before it is iterated.
                        if (destination.Pages[tnr.DbName] == null)
                            destination.Pages[tnr.DbName] = new List<UserSelection>();

                        foreach (var select in destination.Pages[tnr.DbName])
                        {
                            if (tnr.Entity.Idx == select.EntityIdx)
                            {
                                select.ElementsList.Clear();
                                select.ElementsList.Add(new UserSelectionElement(tnr.Element));
                                eltFound = true;
                                break;
                            }
                        }

                        if (!eltFound)
                        {
                            var sel = new UserSelection(tnr.Entity, UserSelectionMode.Keep);
                            sel.ElementsList.Add(new UserSelectionElement(tnr.Element));
                            destination.Pages[tnr.DbName].Add(sel);
                        }
                    }
                }
            }
            catch
            {
                // Any exception is caught and reported with a message box; pages changed before
                // the failure stay changed.
                BoardMessageBox.Show("Cannot merge pagers into filters");
            }
        }

        /// <summary>
        /// elementsIdx must not be null because it is enumerated twice. The change to filters is
        /// made by UpdateFilters at the end.
        /// </summary>
        public static void AddAndUpdate(DataDictionary dataDictionary, string database, ClientFilters filters, 
            int entityIdx, List<int> elementsIdx, UserSelectionMode mode = UserSelectionMode.Keep)
        {
            List<UserSelection> selections = filters.GetSelection(database).ToList();

            var listElementIdx = elementsIdx.Select(idx => new UserSelectionElement { ElementIdx = idx }).ToList();

            //remove the Selection with the same entityIdx.
            UserSelection sel = selections.FirstOrDefault(s => s.EntityIdx == entityIdx);
            
            if (sel != null)
                selections.Remove(sel);
            
            RemoveDynamicSelectionOnSameTree(selections, entityIdx, dataDictionary);
            selections.Add(new UserSelection {Mode = mode, EntityIdx = entityIdx, ElementsList = listElementIdx});
            
            // A one-entry map keyed by entityIdx; ToList copies the caller's element indices.
            var selectionList = new SortedDictionary<int, List<int>> { { entityIdx, elementsIdx.ToList() } };
            // UpdateFilters replaces any selection for entityIdx in filters.Selections[database]
            // with one that uses the given mode and these elements.
            UpdateFilters(database, filters, selectionList, dataDictionary, mode);
        }

        /// <summary>
        /// Update current clientFilters with new selection from SelectionList passed in parameter
        /// </summary>
        /// <param name="database"></param>
        /// <param name="filters"></param>
        /// <param name="selectionList">selection is a pair of entityIdx / elementIdx</param>
        public static void UpdateFilters(string database, ClientFilters filters, SortedDictionary<int, List<int>> selectionList)
        {
            // Uses the data dictionary from the current board context for this database and Keep
            // mode.
            UpdateFilters(database, filters, selectionList, BoardContext.Current.GetDataDictionary(database), UserSelectionMode.Keep);
        }

        public static void UpdateFilters(string database, ClientFilters filters, SortedDictionary<int, List<int>> selectionList, DataDictionary dd, UserSelectionMode mode = UserSelectionMode.Keep)
        {
            // Empty input changes nothing, and the database key is not created.
            if (selectionList.Count > 0)
            {
                if (!filters.Selections.ContainsKey(database))
                {
                    filters.Selections.Add(database, new List<UserSelection>());
                }
                if (filters.Selections[database] == null)
                {
                    filters.Selections[database] = new List<UserSelection>();
                }

                // Entities are handled in ascending index order because the map is a
                // SortedDictionary, so the new selections are appended in that order.
                foreach (int entityIDX in selectionList.Keys)
                {
                    if (filters.ContainsClientSelection(database, entityIDX))
                    {
                        // RemoveAll drops every selection with this index, unlike the single
                        // Remove in the merge helpers.
                        filters.Selections[database].RemoveAll(x => x.EntityIdx == entityIDX);
                    }

                    var userSelection = new UserSelection { Mode = mode, EntityIdx = entityIDX };

                    // Dynamic selections of other entities on the same tree are dropped before the
                    // new selection is added, unless the new entity is stand-alone.
                    RemoveDynamicSelectionOnSameTree(filters.Selections[database], entityIDX, dd);

                    // An empty element list still adds a selection with no elements, which IsEmpty
                    // treats as no filter.
                    foreach (int elementIdx in selectionList[entityIDX])
                    {

                        userSelection.ElementsList.Add(new UserSelectionElement(elementIdx));
                    }
                    filters.Selections[database].Add(userSelection);
                }
            }
        }

        /// <summary>
        /// Creates the list if it is missing or null, replaces the first page with the same entity
        /// index, and appends; a replaced page moves to the end.
        /// </summary>
        private void AddToPages(string dbName, UserSelection sel)
        {
            if (!Pages.ContainsKey(dbName))
                Pages.Add(dbName, new List<UserSelection>());

            if (Pages[dbName] == null)
                Pages[dbName] = new List<UserSelection>();

            var found = Pages[dbName].FirstOrDefault(it => it.EntityIdx == sel.EntityIdx);
            if (found != null)
                Pages[dbName].Remove(found);

            Pages[dbName].Add(sel);
        }

        /// <summary>
        /// Follows the same replace-then-append rule as AddToPages, applied to Selections.
        /// </summary>
        private void AddToSelects(string dbName, UserSelection sel)
        {
            if (!Selections.ContainsKey(dbName))
                Selections.Add(dbName, new List<UserSelection>());

            if (Selections[dbName] == null)
                Selections[dbName] = new List<UserSelection>();

            var found = Selections[dbName].FirstOrDefault(it => it.EntityIdx == sel.EntityIdx);
            if (found != null)
                Selections[dbName].Remove(found);

            Selections[dbName].Add(sel);
        }

        public static void RemoveDynamicSelectionOnSameTree(List<UserSelection> currentSelection, int newUserSelectionEntityIdx, DataDictionary CurrentDataDictionary)
        {
            // The candidates are collected before anything is removed, so enumeration inside the
            // helper is never disturbed by the removal.
            List<UserSelection> toRemove = DynamicSelectionShouldBeRemoved(currentSelection, newUserSelectionEntityIdx, CurrentDataDictionary);

            if (toRemove.Count > 0)
            {
                toRemove.ForEach(r => currentSelection.Remove(r));
            }
        }

        /// <summary>
        /// For each database, the selection at position i is checked against the ones before it, so
        /// an earlier dynamic selection is removed when a later entry is on the same tree. For
        /// example, [dynamic A on tree T, B on tree T] removes A and keeps B.
        /// </summary>
        public static void RemoveDynamicSelectionOnSameTree(ClientFilters clientFilters)
        {
            if (clientFilters.Selections == null || clientFilters.Selections.DataValuesSerialize == null)
                return;

            foreach (var usersel in clientFilters.Selections.DataValuesSerialize)
            {
                // Databases with a null list are skipped, so no data dictionary is fetched for
                // them.
                if (usersel.Second == null) continue;
                var dd = BoardContext.Current.GetDataDictionary(usersel.First);

                List<UserSelection> toRemove = new List<UserSelection>();
                for (int i = 1; i < usersel.Second.Count; i++)
                {
                    // GetRange copies the prefix, so the lists stay unchanged until the removal
                    // loop. An entry found more than once is removed only once; later removals of
                    // it do nothing.
                    toRemove.AddRange(DynamicSelectionShouldBeRemoved(usersel.Second.GetRange(0, i), usersel.Second[i].EntityIdx, dd));
                }

                if (toRemove != null)
                {
                    foreach (var sel in toRemove)
                    {
                        usersel.Second.Remove(sel);
                    }
                }
            }
        }

        /// <summary>
        /// A dynamic selection is listed when it has a different entity index, its entity lies on
        /// the same Tree as the new entity, and the new entity is not stand-alone. Both indices are
        /// looked up in currentDataDictionary.Entities, but only for dynamic entries whose index
        /// differs.
        /// </summary>
        private static List<UserSelection> DynamicSelectionShouldBeRemoved(List<UserSelection> currentSelection, int newUserSelectionEntityIdx, DataDictionary currentDataDictionary)
        {
            List<UserSelection> toRemove = new List<UserSelection>();

            //search for other dynamic selection
            toRemove.AddRange(currentSelection.OfType<DynamicUserSelection>().Where(s =>
                s.EntityIdx != newUserSelectionEntityIdx &&
                currentDataDictionary.Entities[s.EntityIdx].Tree == currentDataDictionary.Entities[newUserSelectionEntityIdx].Tree &&
                currentDataDictionary.Entities[newUserSelectionEntityIdx].IsStandAlone == false));

            return toRemove;
        }

        #region Internal Methods

        #region Selection Editing

        #region Filter

        /// <summary>
        /// Reads the field directly so that no table is created. Returns false when the database is
        /// absent or its list is null.
        /// </summary>
        public bool ContainsClientSelection(string database, int entityIdx)
        {
            if (m_selections == null || !m_selections.ContainsKey(database) || m_selections[database] == null)
                return false;

            foreach (UserSelection sel in m_selections[database])
            {
                if (sel.EntityIdx == entityIdx)
                    return true;
            }
            return false;
        }

        public List<UserSelection> GetClientSelectionExcludingListOfEntity(string database, IEnumerable<int> entityIdxList)
        {
            return GetClientSelection(database, entityIdxList, false);
        }

        public List<UserSelection> GetClientSelectionBaseOnList(string database, IEnumerable<int> entityIdxList)
        {
            return GetClientSelection(database, entityIdxList, true);
        }

        /// <summary>
        /// When include is true, entities in entityIdxList are kept; when false, they are excluded.
        /// The result is a new list, empty when the database is absent, but it holds the same
        /// UserSelection objects.
        /// </summary>
        private List<UserSelection> GetClientSelection(string database, IEnumerable<int> entityIdxList, bool include)
        {
            if (m_selections == null || !m_selections.ContainsKey(database) || m_selections[database] == null)
                return new List<UserSelection>();

            return m_selections[database].Where(s => entityIdxList.Contains(s.EntityIdx)==include).ToList();
        }

        public UserSelection GetClientSelection(string database, int entityIdx)
        {
            // Returns the first selection with this entity index, or null.
            return GetClientSelectionBaseOnList(database, new[] { entityIdx }).FirstOrDefault();
        }

        #endregion

        #region User Selections

        public List<UserSelection> GetTemporalUserSelections(string database)
        {
            // Selections whose entity index is in the fixed temporal array.
            return GetClientSelectionBaseOnList(database, TEMPORAL_ENTITY_IDX_LIST);
        }

        public List<UserSelection> GetNonTemporalUserSelections(string database)
        {
            // Selections whose entity index is outside the fixed temporal array.
            return GetClientSelectionExcludingListOfEntity(database, TEMPORAL_ENTITY_IDX_LIST);
        }

        #endregion

        #endregion

        #region Page Editing
        public void RemovePageSelection(string db, int entityIdx)
        {
            if (Pages[db] != null)
            {
                // Only the first page with this entity index is removed.
                UserSelection selection = Pages[db].FirstOrDefault(el => el.EntityIdx == entityIdx);
                if (selection != null)
                    Pages[db].Remove(selection);
            }
        }
        #endregion

        #region Update filter
            
        /// <summary>
        /// Set Selections for the DB if a list is defined. If no selection, reset state
        /// </summary>
        /// <param name="dbName"></param>
        public void SetSelect(string dbName, List<UserSelection> select)
        {
            // Removing the key first means a null select leaves no entry for the database at all,
            // rather than a null entry.
            if (Selections == null && select == null)
                return;

            if (Selections.ContainsKey(dbName))
                Selections.Remove(dbName);

            if (select != null)
                Selections[dbName] = select;
        }

        /// <summary>
        /// Set Pages for the DB if a list is defined. If no pages, reset state
        /// </summary>
        /// <param name="dbName"></param>
        public void SetPage(string dbName, List<UserSelection> page)
        {
            // Follows the same rule as SetSelect: a null page removes the database key, and
            // otherwise the list is stored by reference.
            if (Pages == null && page == null)
                return;
            if (Pages.ContainsKey(dbName))
                Pages.Remove(dbName);

            if (page != null)
                Pages[dbName] = page;
        }

        #endregion

        #region ActiveCount Manager

        public void SetActiveCountPages(string dbName, GenericSerializableHashtable<int, int> activeCount)
        {
            // Replaces the count table for the database; a null activeCount just removes it.
            if (ActiveCountPages.ContainsKey(dbName))
                ActiveCountPages.Remove(dbName);
            if (activeCount != null)
                ActiveCountPages.Add(dbName, activeCount);
        }

        public void SetActiveCountSelects(string dbName, GenericSerializableHashtable<int, int> activeCount)
        {
            // Follows the same replace-or-remove rule, applied to the selection counts.
            if (ActiveCountSelection.ContainsKey(dbName))
                ActiveCountSelection.Remove(dbName);
            if (activeCount != null)
                ActiveCountSelection.Add(dbName, activeCount);
        }
        #endregion

        /// <summary>
        /// Update the current clientFilters from the clientFilters passed in parameter. 
        /// Update keep an existing value (from the current filter) if the new value is null
        /// </summary>
        /// <param name="newfilters"></param>
        public void UpdateSelection(ClientFilters newfilters)
        {
            // Null lists in newfilters are skipped, so existing selections for those databases
            // stay. Non-null lists, even empty ones, replace them by reference. Pages and page
            // counts are not touched here.
            foreach (var key in newfilters.Selections.Keys)
            {
                if (newfilters.Selections[key] != null)
                {
                    SetSelect(key, newfilters.Selections[key]);
                }
            }
            // Count tables follow the same rule: null entries keep the current table, and others
            // are shared with newfilters.
            foreach (var key in newfilters.ActiveCountSelection.Keys)
            {
                if (newfilters.ActiveCountSelection[key] != null && newfilters.ActiveCountSelection.Count > 0)
                {
                    SetActiveCountSelects(key, newfilters.ActiveCountSelection[key]);
                }
            }
        }

        /// <summary>
        /// Set the current clientFilters from the clientFilters passed in parameter. 
        /// Set overwrite any existing values
        /// </summary>
        /// <param name="newfilters"></param>
        public void UpdateFilters(ClientFilters newfilters)
        {
            // Selections and their counts are applied first, then pages and page counts, using the
            // same skip-null rule.
            UpdateSelection(newfilters);

            foreach (var key in newfilters.Pages.Keys)
            {
                if (newfilters.Pages[key] != null)
                {
                    SetPage(key, newfilters.Pages[key]);
                }
            }

            foreach (var key in newfilters.ActiveCountPages.Keys)
            {
                if (newfilters.ActiveCountPages[key] != null && newfilters.ActiveCountPages.Count > 0)
                {
                    SetActiveCountPages(key, newfilters.ActiveCountPages[key]);
                }
            }
        }

        /// <summary>
        /// Update existing filters with selections and pages in local filters
        /// </summary>
        /// <param name="filters"></param>
        public void UpdatePagesAndSelections(ClientFilters filters)
        {
            // A selection list is taken from filters only where this instance's list for that key
            // is null.
            foreach (var key in filters.Selections.Keys)
            {
                if (Selections[key] == null)
                    Selections[key] = filters.Selections[key];
            }
            // A page list is taken from filters only where this instance already has a non-null
            // list for that key.
            foreach (var key in filters.Pages.Keys)
            {
                if (Pages[key] != null)
                    Pages[key] = filters.Pages[key];
            }
        }

        #endregion
    }
}
