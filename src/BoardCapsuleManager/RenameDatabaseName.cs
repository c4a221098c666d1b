/*
 * Pairs an old database name with a new one in a bindable, serializable object that carries its
 * own Guid, and rewrites screen text so each quoted old name becomes the quoted new name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BoardBaseClasses;

namespace BoardCapsuleManager
{
    [Serializable]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    public class RenameDatabaseName : BoardBindableClass
    {
        /// <summary>
        /// The constructor gives each instance a fresh Guid; the setter replaces it and raises the
        /// change notification.
        /// </summary>
        private Guid _id;
        [DataMember]
        public Guid Id
        {
            get { return _id; }
            set { _id = value; NotifyPropertyChanged("Id"); }
        }

        private string _oldDbName;
        [DataMember]
        public string OldDbName
        {
            get { return _oldDbName; }
            set { _oldDbName = value; NotifyPropertyChanged("OldDbName"); }
        }

        private string _newDbName;
        [DataMember]
        public string NewDbName
        {
            get { return _newDbName; }
            set { _newDbName = value; NotifyPropertyChanged("NewDbName"); }
        }

        public RenameDatabaseName() : this(string.Empty, string.Empty)
        {}

        /// <summary>
        /// Backing fields are set directly, so construction raises no change notifications.
        /// </summary>
        public RenameDatabaseName(string oldDbName, string newDbName)
        {
            _id = Guid.NewGuid();
            _oldDbName = oldDbName;
            _newDbName = newDbName;
        }
    }

    public static class RenameDatabasesUtilities
    {
        /// <summary>
        /// Only names wrapped in double quotes match: with Sales renamed to Sales2, "Sales" becomes
        /// "Sales2" but SalesData is left alone. Pairs apply in list order to the already changed
        /// text, so A to B followed by B to C leaves C. Null or empty screen text gives an empty
        /// string.
        /// </summary>
        public static string RenameScreenDatabases(string strScreen, List<RenameDatabaseName> renameDbList)
        {
            if (string.IsNullOrEmpty(strScreen)) { return string.Empty; }
            if ((renameDbList == null) || (renameDbList.Count == 0))
            { return strScreen; }

            foreach (RenameDatabaseName rdbn in renameDbList)
            {
                if (!string.Equals(rdbn.OldDbName, rdbn.NewDbName) && (!string.IsNullOrEmpty(rdbn.NewDbName)) &&
                        (!string.IsNullOrEmpty(rdbn.OldDbName)) && (strScreen.Contains(@"""" + rdbn.OldDbName + @"""")))
                {
                    strScreen = strScreen.Replace(@"""" + rdbn.OldDbName + @"""", @"""" + rdbn.NewDbName + @"""");
                }
            }
            return strScreen;
        }
    }

}
