/*
 * Keeps a lazily loaded list of elements for an entity, plus an index from each element's Idx to
 * that element. Subclasses supply the list through GetElements(). The Elements getter and the
 * Idx-based batch lookups call LoadElements when the list is null, and LoadElements rebuilds the
 * sorted index from the new list. Each settable query property nulls the list so the next read
 * reloads it, and raises change notifications for itself and for Elements. Lookups by code or
 * description scan the list in order, while lookups by Idx go through the index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardUtilities;
using System.ComponentModel;
using BoardBaseClasses;

namespace BoardSharedStructures
{
	public abstract class BaseEntityElementsList : BoardBindableClass
	{
		private Entity m_entity;
		private string m_DBName;
		private string m_filter;
		private BoardUtilities.SearchOption m_searchOption;
		/// <summary>
		/// Cached result of GetElements; null means not yet loaded or invalidated, and every query
		/// property setter below resets it to null.
		/// </summary>
		protected List<Element> m_elements;
		private int m_MaxNonCachedElements = 300;
		/// <summary>
		/// Maps Idx to element; rebuilt only by LoadElements, so it reflects the most recent load.
		/// </summary>
		protected SortedDictionary<int, Element> m_elementsHashtable;
		private ClientFilters m_clientFilters;
		private DataDictionary _dataDictionary; 

		#region LoadElements
		/// <summary>
		/// Returns the elements for the current Entity, DBName, Filter, SearchOption and
		/// ClientFilters; in this class it is called only from LoadElements, and it may return
		/// null.
		/// </summary>
		protected abstract List<Element> GetElements();
		#endregion

		#region Properties
		public BoardSharedStructures.Entity Entity
		{
			get { return m_entity; }
			set { m_entity = value; m_elements = null; NotifyPropertyChanged("Entity"); NotifyPropertyChanged("Elements"); }
		}

		public String DBName
		{
			get { return m_DBName; }
			// Besides invalidating the list, a new database name also raises the Entity
			// notification, so bindings on the entity refresh as well.
			set { m_DBName = value; m_elements = null; NotifyPropertyChanged("DBName"); NotifyPropertyChanged("Elements"); NotifyPropertyChanged("Entity"); }
		}

		public String Filter
		{
			get { return m_filter; }
			set { m_filter = value; m_elements = null; NotifyPropertyChanged("Filter"); NotifyPropertyChanged("Elements");}
		}

		public BoardUtilities.SearchOption SearchOption
		{
			get { return m_searchOption; }
			set { m_searchOption = value; m_elements = null; NotifyPropertyChanged("SearchOption"); NotifyPropertyChanged("Elements"); }
		}

		public ClientFilters ClientFilters
		{
			get { return m_clientFilters; }
			set { m_clientFilters = value; m_elements = null; NotifyPropertyChanged("ClientFilters"); NotifyPropertyChanged("Elements"); }
		}

		public Int32 MaxNonCachedElements
		{
			get { return m_MaxNonCachedElements; }
			set { m_MaxNonCachedElements = value; m_elements = null; NotifyPropertyChanged("MaxNonCachedElements"); NotifyPropertyChanged("Elements"); }
		}

		public List<Element> Elements
		{
			get
			{
				// If GetElements returned null, m_elements stays null, so every read of Elements
				// runs the load again.
				if (m_elements == null)
					LoadElements();

				return m_elements;
			}
			private set { m_elements = value; }
		}

        public DataDictionary DataDictionary
        {
            get { return _dataDictionary; }

            set
            {
                _dataDictionary = value;
                NotifyPropertyChanged("DataDictionary");
            }
        }

		#endregion
		#region constructors
		protected BaseEntityElementsList()
		{ }

		/// <summary>
		/// Assigns through the properties, so each step raises notifications and clears the list;
		/// nothing is loaded until Elements is first read.
		/// </summary>
		protected BaseEntityElementsList(Entity entity, String dbName, String filter, SearchOption searchOption)
		{
			Entity = entity;
			DBName = dbName;
			Filter = filter;
			SearchOption = searchOption; 
		}
		#endregion
		#region internal methods
		public void LoadElements()
		{
			// A duplicate Idx makes SortedDictionary.Add throw ArgumentException, leaving
			// m_elements set but the index only partly filled.
			m_elements = GetElements();
			m_elementsHashtable = new SortedDictionary<int, Element>();

			if (m_elements == null)
				return;

			foreach (Element element in m_elements)
				m_elementsHashtable.Add(element.Idx, element);
		}
		#endregion
		#region public methods
		public Element GetElement(int idx)
		{
			// Reads only the index and never triggers a load, so it returns null until Elements or
			// another loading call has run.
			if (m_elementsHashtable == null || !m_elementsHashtable.ContainsKey(idx))
				return null;

			return (Element)m_elementsHashtable[idx];
		}

		public Element GetElementByCode(String code)
		{
			if (Elements == null)
				return null;

			return Elements.FirstOrDefault((element) => (element.Code == code));
		}

		public Element GetElementByDescription(String desc)
		{
			if (Elements == null)
				return null;

			return Elements.FirstOrDefault((element) => (element.Description == desc));
		}

		/// <summary>
		/// A Code match wins: if one element's Code and another's Description both equal the
		/// pattern, the element matched by Code is returned.
		/// </summary>
		public Element GetElementByCodeOrDescription(String searchPattern)
		{
			if (Elements == null)
				return null;

			Element elt = GetElementByCode(searchPattern);
			if (elt != null) return elt;

			return GetElementByDescription(searchPattern);
		}

		public List<Element> GetElements(List<int> idxs)
		{
			// Entity must be non-null because its Caching flag is read first; entities without
			// caching get null instead of a list.
			if (!Entity.Caching)
				return null;

			if(m_elements == null)
				LoadElements();

			if (m_elementsHashtable == null)
				return null;

			// Builds new Element objects from Idx, Code and Description in the order of idxs;
			// unknown indices are skipped and repeats are kept, so [5, 9, 5] with 9 absent yields
			// two copies of element 5.
			List<Element> a = new List<Element>();

			foreach (Int32 tmpInt in idxs)
				if (m_elementsHashtable.ContainsKey(tmpInt))
					a.Add(new Element(tmpInt, m_elementsHashtable[tmpInt].Code, m_elementsHashtable[tmpInt].Description));

			return a;
		}

		public List<String> GetElementCodes(List<int> idxs)
		{
			return this.GetElementsCodeDesc(idxs, true);
		}

		public List<String> GetElementsDesc(List<Int32> idxs)
		{
			return this.GetElementsCodeDesc(idxs, false);
		}

		/// <summary>
		/// Shared body of GetElementCodes and GetElementsDesc, with the same caching check and lazy
		/// load as GetElements(List&lt;int&gt;); the code flag picks Code when true and Description
		/// when false for each known Idx.
		/// </summary>
		private List<string> GetElementsCodeDesc(List<int> idxs, bool code)
		{
			if (!Entity.Caching)
				return null;

			if (m_elements == null)
				LoadElements();

			if (m_elementsHashtable == null)
				return null;

			List<String> a = new List<String>();

			foreach (Int32 tmpInt in idxs)
				if (m_elementsHashtable.ContainsKey(tmpInt))
				{
					if (code)
					{
						a.Add(m_elementsHashtable[tmpInt].Code);
					}
					else
					{
						a.Add(m_elementsHashtable[tmpInt].Description);
					}
				}
                    

			return a;
		}

		public List<Element> GetActiveElements(BoardSharedStructures.FilterParams ServerSelection)
		{
			// Uses Elements, so the list is loaded first if needed; the selection object decides
			// which elements count as active.
			return ServerSelection.GetActiveElements(Elements);
		}

		public List<Element> GetActiveElements(BoardSharedStructures.FilterParams ServerSelection, List<Element> allElements)
		{
			return GetStaticActiveElements(ServerSelection, allElements);
		}

		/// <summary>
		/// The static form filters any element list without an instance; the instance overload
		/// above forwards here.
		/// </summary>
		public static List<Element> GetStaticActiveElements(BoardSharedStructures.FilterParams ServerSelection, List<Element> allElements)
		{
			return ServerSelection.GetActiveElements(allElements);
		}

		#endregion
	}	
}
