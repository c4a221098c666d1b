/*
 * Carries the filters sent back for a select request: client-side user selections and server-side
 * filter parameters, each grouped by database name. Both filter properties create an empty
 * container on first read, so callers can index into them without null checks. The setters raise a
 * change notification. Create builds a response for one database from a single user selection and
 * mirrors it as a server-side element-index filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BoardBaseClasses;
using BoardUtilities;

namespace BoardSharedStructures
{
    [Serializable]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    [XmlInclude(typeof(LayoutResponse))]
    [XmlInclude(typeof(DataReadStatistics))]
    [XmlInclude(typeof(ActionResponse))]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    [KnownType(typeof(LayoutResponse))]
    [KnownType(typeof(ActionResponse))]
    [KnownType(typeof(DataReadStatistics))]
    public class SelectResponse : ServerResponse
    {
      private ServerFilters m_serverFilters;
      private ClientFilters m_clientFilters;

      [DataMember]
      public ServerFilters ServerFilters
      {
        // Lazily creates an empty container on first read, so assigning null through the setter
        // only makes the next read create a fresh one.
        get
        {
          if (m_serverFilters == null)
          {
            m_serverFilters = new ServerFilters();
          }
          return m_serverFilters;
        }
        set
        {
          m_serverFilters = value;
          NotifyPropertyChanged("ServerFilters");
        }
      }

      [DataMember]
      public ClientFilters ClientFilters
      {
        get
        {
          if (m_clientFilters == null)
          {
            m_clientFilters = new ClientFilters();
          }
          return m_clientFilters;
        }
        set
        {
          m_clientFilters = value;
          NotifyPropertyChanged("ClientFilters");
        }
      }

      /// <summary>
      /// Marked obsolete with the error flag, so any use in source fails to compile; the getter
      /// always returns null and the setter discards its value, only raising the notification.
      /// </summary>
      [DataMember]
      [Obsolete("Use ClientFilters instead", true)]
      public UserSelectionList UserSelection
      {
        get { return null; }
        set { NotifyPropertyChanged("UserSelection"); }
      }

      [DataMember]
      [Obsolete("Use ServerFilters instead", true)]
      public ServerSelectionList Selection
      {
        get { return null; }
        set { NotifyPropertyChanged("Selection"); }
      }

	    /// <summary>
	    /// The database key always gets a list, which stays empty when userSelection is null.
	    /// Otherwise the selection is stored, and ServerFilters is replaced by a new instance
	    /// holding one ElementsIdxList filter for entityIdx. For elements with ElementIdx 3 and 7,
	    /// the filter's ElementIdxList is [3, 7].
	    /// </summary>
	    public static SelectResponse Create(UserSelection userSelection, string dbName, int entityIdx)
	    {
		    var self = new SelectResponse();
				self.ClientFilters.Selections[dbName] = new List<UserSelection>();
		    if (userSelection != null)
		    {
					self.ClientFilters.Selections[dbName].Add(userSelection);
					self.ServerFilters = new ServerFilters();
					self.ServerFilters.Selections[dbName] = new List<FilterParams>
					{
						new FilterParams
						{
							EntityIdx = entityIdx, 
							FilterMode = FiltersTypeEnum.ElementsIdxList,
							ElementIdxList = userSelection.ElementsList.Select(x => x.ElementIdx).ToArray()
						}
					};
		    }
		    return self;
	    }
    }
}
