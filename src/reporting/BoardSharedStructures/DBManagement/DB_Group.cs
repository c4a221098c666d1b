/*
 * Holds a named group of integer items with value equality: two groups are equal when their
 * descriptions match and their items match in the same order. NeedsSaving applies this equality
 * pairwise to two lists of groups to detect any change.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Collections.Generic;
using BoardSilverlightSharedStructures;

namespace BoardSharedStructures.DBManagement
{
    #region CLIENT SHARED
    [Serializable]
	[DataContract(Namespace = "http://jalmenia.com/Schemas/")]
	[XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
	public class DB_Group : IDB_Group
	{
		private List<int> _items;

		[DataMember]
		[XmlAttribute]
		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}

		[DataMember]
		public List<int> Items
		{
			// Creates the list on first read, so Items never returns null, even when
			// deserialization leaves the field unset.
			get { return _items??(_items=new List<int>()); }
			set { _items = value; }
		}

		public override bool Equals(object obj)
		{
			if (!(obj is DB_Group))
			{
				return base.Equals(obj);
			}
			DB_Group DB_Groupobj = (DB_Group)obj;
			// Replaces a null description with "" on both objects, which changes them, so null and
			// "" compare as equal.
			if (_description == null)
			{
				_description = string.Empty;
			}
			if (DB_Groupobj._description == null)
			{
				DB_Groupobj._description = string.Empty;
			}
			if (Description.Equals(DB_Groupobj.Description) == false)
			{
				return false;
			}
			if (DB_Groupobj.Items.Count != Items.Count)
			{
				return false;
			}
            // Order matters, so items [1,2] and [2,1] make the groups unequal.
            for (int i = 0; i < _items.Count; i++)
            {
                if (Items[i].Equals(DB_Groupobj.Items[i]) == false)
                    return false;
            }

			return true;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		private string _description = string.Empty;

		public DB_Group()
		{
		}

		public DB_Group(string description)
		{
			Description = description;
		}

		/// <summary>
		/// Returns true when the counts differ or any groups at the same index differ, so the same
		/// groups in a different order also count as needing a save.
		/// </summary>
		public static bool NeedsSaving(List<DB_Group> firstList, List<DB_Group> secondList)
		{
			if (firstList.Count != secondList.Count)
			{
				return true;
			}
			for (int i = 0; i < firstList.Count; i++)
			{
				if (firstList[i].Equals(secondList[i]) == false)
					return true;
			}
			return false;
		}
#endregion
	}
}
