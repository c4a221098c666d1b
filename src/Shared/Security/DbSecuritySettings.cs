/*
 * Holds database security settings, two Boolean flags and a DatabaseAccessMode, as
 * change-notifying properties serialized both as data contract members and XML attributes. Each
 * setter stores the value and then calls NotifyPropertyChanged with the property's name, even when
 * the value is unchanged.
 */
using System;
using BoardBaseClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BoardSharedStructures
{
	[Serializable]
	[DataContract(Namespace = BoardDataContractNamespace.CS)]
	[XmlRoot(Namespace = BoardDataContractNamespace.CS)]
	public class DbSecuritySettings : BoardBindableClass
	{
		private Boolean _IsProfileManager;
		private Security.DatabaseAccessMode _dbAccessMode;
		private Boolean _HasSelectOnProfile;
		
		


		[XmlAttribute]
		[DataMember]
		public Boolean HasSelectOnProfile
		{
			get { return _HasSelectOnProfile; }
			set { _HasSelectOnProfile = value; NotifyPropertyChanged("HasSelectOnProfile"); }
		}
		
	     [DataMember]
		 [XmlAttribute]
		 public Boolean IsProfileManager
		 {
			 get { return _IsProfileManager; }
			 set { _IsProfileManager = value; NotifyPropertyChanged("IsProfileManager"); }
		 }

		 [XmlAttribute]
		 [DataMember]
		 public Security.DatabaseAccessMode DbAccessMode
		 {
			 get { return _dbAccessMode; }
			 set { _dbAccessMode = value; NotifyPropertyChanged("DbAccessMode"); }
		 }

		 
	}
}
