using System.Collections.Generic;
using BoardBaseClasses;
using BoardUtilities;
using BoardUtilities.Globalization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Serialization;
using Procedures;
using System.Web;
using BoardSharedStructures.Utilities.Collections;
using Microsoft.OData.Edm.Vocabularies.V1;


namespace BoardSharedStructures
{
	/// <summary>
	/// Capsule class
	/// </summary>
	[XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
	public class Capsule : BoardBindableClass
	{
		#region privates
		private string _openingSecurityToken;
		private string _editingSecurityToken;
		private List<CoreProcedure> _proceduresList;
		/// <summary>
		/// The opened-screen and opened-template maps are runtime state only; they are exposed only
		/// through XmlIgnore properties and are ordered by Guid.
		/// </summary>
		private System.Collections.Generic.SortedDictionary<Guid, Screen> _screens = new System.Collections.Generic.SortedDictionary<Guid, Screen>();
		/// <summary>
		/// All Templates
		/// </summary>
		private System.Collections.Generic.SortedDictionary<Guid, Screen> _templates = new System.Collections.Generic.SortedDictionary<Guid, Screen>();
		private GenericSerializableHashtable<Guid, string> _screenList;
		private GenericSerializableHashtable<Guid, string> _screenTemplateList;
		private GenericSerializableHashtable<Guid, Guid> _templatesMapping;
		private GenericSerializableHashtable<Guid, MediaMetaData> _mediaMetaData;
		private GenericSerializableHashtable<Guid, PrintTemplateData> _printTemplateList;
		private Guid _selectedPrintTemplate = Guid.Empty;
		private GenericSerializableHashtable<Guid, string> _notYetSavedScreens;
		private string _capsuleName;
		private Guid _homeScreen;
		private string _path;
		private LocationEnum _location;
		/// <summary>
		/// Starts at int.MinValue rather than 0 until a version is assigned.
		/// </summary>
		private int _version = int.MinValue;
		private string _lastHostName = null;
		/// <summary>
		/// Filled from the running system at construction; the SystemVersion getter also falls back
		/// to this when the stored value is null or 0.0.
		/// </summary>
		private Version _systemVersion = Utils.GetSystemVersion();
        private Guid _LastMaskSelected = Guid.Empty;

		/// <summary>
		/// NonSerialized only affects binary serialization; XML skips this value through XmlIgnore
		/// on the HasBeenLocked property.
		/// </summary>
		[NonSerialized]
		private bool _overwrite = false;

		[NonSerialized]
		private bool _hasBeenLocked = false;

		private bool _hideScreenList = false;

		private bool _isMobile;
		private bool _disableSharing;
		private string _defaultTileBackground;
		#endregion

		#region publicProperties

		private SiteMapDefinition _siteMapDefinition;
		private SiteMapDefinition _slidingMenuStructure;
		private SlidingPanelSettings _slidingPanelSettings;
		private SlidingMenuConfigurations _slidingMenuConfigurations;
		private ScreenTilesConfiguration _screenTilesConfiguration;
		private WebPublisherConfiguration _webPublisherConfiguration;

		/// <summary>
		/// Defines whether the file is optimized for Mobile.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[DefaultValue(false)]
		public bool IsMobile
		{
			get { return _isMobile; }
			set
			{
				_isMobile = value;
				this.NotifyPropertyChanged("IsMobile");
			}
		}

		[DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public bool DisableSharing
		{
			get { return _disableSharing; }
			set
			{
				_disableSharing = value;
				this.NotifyPropertyChanged("DisableSharing");
			}
		}

		[DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public bool HideScreenList
		{
			get { return _hideScreenList; }
			set
			{
				_hideScreenList = value;
				this.NotifyPropertyChanged("HideScreenList");
			}
		}

		/// <summary>
		/// XmlSerializer and the designer pick up this ShouldSerialize pattern to decide whether to
		/// write the property. Reading WebPublisherConfiguration here creates an empty instance if
		/// none exists.
		/// </summary>
		public bool ShouldSerializeWebPublisherConfiguration()
		{
			return WebPublisherConfiguration.ShouldSerialize();
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public WebPublisherConfiguration WebPublisherConfiguration
		{
			get { return _webPublisherConfiguration ?? (_webPublisherConfiguration = new WebPublisherConfiguration()); }
			set
			{
				_webPublisherConfiguration = value;
				NotifyPropertyChanged("WebPublisherConfiguration");
			}
		}

		/// <summary>
		/// Same pattern: the tiles configuration is written only when it holds configurations, and
		/// the check lazily creates an empty one.
		/// </summary>
		public bool ShouldSerializeScreenTilesConfiguration()
		{
			return ScreenTilesConfiguration.HasConfigurations;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ScreenTilesConfiguration ScreenTilesConfiguration
		{
			get { return _screenTilesConfiguration ?? (_screenTilesConfiguration = new ScreenTilesConfiguration()); }
			set
			{
				_screenTilesConfiguration = value;
				NotifyPropertyChanged("ScreenTilesConfiguration");
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SlidingMenuConfigurations SlidingMenuConfigurations
		{
			get { return _slidingMenuConfigurations ?? (_slidingMenuConfigurations = new SlidingMenuConfigurations()); }
			set
			{
				_slidingMenuConfigurations = value;
				NotifyPropertyChanged("SlidingMenuConfigurations");
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SlidingPanelSettings SlidingPanelSettings
		{
			get { return _slidingPanelSettings ?? (_slidingPanelSettings = new SlidingPanelSettings()); }
			set
			{
				_slidingPanelSettings = value;
				NotifyPropertyChanged("SlidingPanelSettings");
			}
		}
        
		/// <summary>
		/// Defines the structure of the site map. It overrides the default menu structure
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SiteMapDefinition SiteMapDefinition
		{
			get {return _siteMapDefinition ?? (_siteMapDefinition = new SiteMapDefinition());}
			set
			{
				_siteMapDefinition = value;
				NotifyPropertyChanged("SiteMapDefinition");
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SiteMapDefinition SlidingMenuStructure
		{
			get { return _slidingMenuStructure ?? (_slidingMenuStructure = new SiteMapDefinition()); }
			set
			{
				_slidingMenuStructure = value;
				NotifyPropertyChanged("SlidingMenuStructure");
			}
		}

		/// <summary>
		/// Gets or sets if the capsule has already been locked. Set to true if a screen is set to licenced=true
		/// </summary>
		[Obsolete("No longer used, we lock the single screens instead")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[XmlIgnore]
		[DefaultValue(false)]
		public bool HasBeenLocked
		{
			get { return _hasBeenLocked; }
			set
			{
				_hasBeenLocked = value;
				NotifyPropertyChanged("HasBeenLocked");
			}
		}

		/// <summary>
		/// The version of this Capsule.
		/// It must match with the current installation of the server (if it differs, it can't be opened).
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[XmlIgnore]
		public Version SystemVersion
		{
			get 
			{
				// A stored version of 0.0 or null is replaced by the current system version on
				// read, so the getter never returns null.
				if (_systemVersion == new Version(0, 0) || _systemVersion == null)
				{
					_systemVersion = Utils.GetSystemVersion();
				}

				return _systemVersion;
			}

			set 
			{
				// Assigning null keeps the previous version, yet the notification still fires.
				if (value != null)
				{
					_systemVersion = value;
				}

				NotifyPropertyChanged("SystemVersion");
			}
		}
        
		/// <summary>
        /// Get or sets the last mask selected
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Guid LastMaskSelected
        {
            get { return _LastMaskSelected; }
            set
            {
                _LastMaskSelected = value;
                NotifyPropertyChanged("LastMaskSelected");
            }
        }

		/// <summary>
		/// Serializes the SystemVersion
		/// </summary>
        public string SystemVersionSerialize
        {
			get 
			{
				// SystemVersion never returns null, so a stored "0.0" round-trips as the current
				// system version rather than staying "0.0".
				if (this.SystemVersion == null)
				{
					return new Version(0, 0).ToString();
				}
				return this.SystemVersion.ToString(); 
			}
			
			set 
			{
				if (value == null)
					this.SystemVersion = null;
				else
					this.SystemVersion = new Version(value); 

				NotifyPropertyChanged("SystemVersionSerialize");
			}
        }

		/// <summary>
		/// The version of this Capsule.
		/// It is incremented each time an element is locked, and each time a Guid number is assigned to a library element
		/// </summary>
		public int Version
		{
			get { return _version; }
			set 
			{
				_version = value;
				NotifyPropertyChanged("Version");
			}
		}


		/// <summary>
		/// Gets or sets the flag that tells if intentionally overwriting this capsule maximum version is needed on Save
		/// </summary>
		[XmlIgnore]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Overwrite
		{
			// Read-once flag: the getter returns the current value and resets it to false without
			// notification. A second read, including one from a binding or a debugger watch,
			// returns false.
			get
			{
				bool temp = _overwrite;

				if (_overwrite)
				{
					_overwrite = false;
				}

				return temp;
			}

			set 
			{
				_overwrite = value;
				NotifyPropertyChanged("Overwrite");
			}
		}

		#region Security Tokens

		public string OpeningSecurityToken
		{
			get { return _openingSecurityToken; }
			set
			{
				_openingSecurityToken = value;
				NotifyPropertyChanged("OpeningSecurityToken");
			}
		}

		public string EditingSecurityToken
		{
			get { return _editingSecurityToken; }
			set
			{
				_editingSecurityToken = value;
				NotifyPropertyChanged("EditingSecurityToken");
			}
		}
		#endregion

		public GenericSerializableHashtable<Guid, string> ScreenList
		{
			get
			{
				// Collection getters create an empty table when the field is null. Assigning null
				// therefore reads back as a fresh, empty, non-null table.
				if (_screenList == null)
					_screenList = new GenericSerializableHashtable<Guid, string>();

				return _screenList;
			}
			set
			{
				_screenList = value;
				NotifyPropertyChanged("ScreenList");
			}
		}

		public GenericSerializableHashtable<Guid, string> ScreenTemplateList
		{
			get
			{
				if (_screenTemplateList == null)
					_screenTemplateList = new GenericSerializableHashtable<Guid, string>();

				return _screenTemplateList;
			}
			set
			{
				_screenTemplateList = value;
				NotifyPropertyChanged("ScreenTemplateList");
			}
		}

		/// <summary>
		/// Contains the mapping between screenGuid and its template, if the screen has one
		/// </summary>
		public GenericSerializableHashtable<Guid, Guid> TemplatesMapping
		{
			get
			{
				if (_templatesMapping == null)
					_templatesMapping = new GenericSerializableHashtable<Guid, Guid>();

				return _templatesMapping;
			}
			set
			{
				_templatesMapping = value;
				NotifyPropertyChanged("TemplatesMapping");
			}
		}

		/// <summary>
		/// Gets/sets the collection of Procedures in this Capsule
		/// </summary>
		public List<CoreProcedure> ProceduresList
		{
			get
			{
				if (_proceduresList == null)
				{
					_proceduresList = new List<CoreProcedure>();
				}
				return _proceduresList;
			}

			set
			{
				_proceduresList = value;
				NotifyPropertyChanged("ProceduresList");
			}
		}

		/// <summary>
		/// Contains the last build SHA256hash for every screen in ScreenList.<br></br>
		/// This is used then to verify if the screen should be rebuilded, comparing the hash build with the hash generated now during the check
		/// It is not serialized
		/// </summary>
		[Obsolete("Gli hash ora sono in BoardContext", true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[XmlIgnore]
		public GenericSerializableHashtable<Guid, string> ScreenHashes
		{
			// Always returns null; the setter discards the value and only raises the notification.
			get { return null; }
			set { NotifyPropertyChanged("ScreenHashes"); }
			
		}


		/// <summary>
		/// Contains the list of the metadata of the media
		/// </summary>
		[DataMember]
		public GenericSerializableHashtable<Guid, MediaMetaData> MediaMetaData
		{
			get
			{
				if (_mediaMetaData == null)
					_mediaMetaData = new GenericSerializableHashtable<Guid, MediaMetaData>();

				return _mediaMetaData;
			}
			set
			{
				_mediaMetaData = value;
				NotifyPropertyChanged("MediaMetaData");
			}
		}

		[DataMember]
		public GenericSerializableHashtable<Guid, PrintTemplateData> PrintTemplateList
		{
			get
			{
				if (_printTemplateList == null)
					_printTemplateList = new GenericSerializableHashtable<Guid, PrintTemplateData>();

				return _printTemplateList;
			}
			set
			{
				_printTemplateList = value;
				NotifyPropertyChanged("PrintTemplateList");
			}
		}

		[DataMember]
		public Guid SelectedPrintTemplate
		{
			get { return _selectedPrintTemplate; }
			set
			{
				_selectedPrintTemplate = value;
				NotifyPropertyChanged("SelectedPrintTemplate");
			}
		}


		/// <summary>
		/// This list contains the guids of the Opened screens that have never been saved vs the name generated from
		/// Localize.Me(@"New ") + Localize.Me(scr.TemplateName) + @" " + NextCounterOfWords.GetNextCount(Localize.Me(@"New ") + Localize.Me(scr.TemplateName) + @" ")
		/// </summary>
		[XmlIgnore]
		public GenericSerializableHashtable<Guid, string> NotYetSavedScreens
		{
			get
			{
				if (_notYetSavedScreens == null)
					_notYetSavedScreens = new GenericSerializableHashtable<Guid, string>();

				return _notYetSavedScreens;
			}
			set
			{
				_notYetSavedScreens = value;
				NotifyPropertyChanged("NotYetSavedScreens");
			}
		}

		[XmlIgnore]
		public ReadOnlyDictionary<Guid, Screen> Screens
		{
			get
			{
				// Built on each read from _screens. It exposes only non-template screens added
				// through AddScreenToOpenedScreens, and callers cannot add or remove through it.
				return new ReadOnlyDictionary<Guid, Screen>(_screens);
			}
		}

		[XmlIgnore]
		public ReadOnlyDictionary<Guid, Screen> Templates
		{
			get
			{
				return new ReadOnlyDictionary<Guid, Screen>(_templates);
			}
		}

		/// <summary>
		/// The name of this Capsule.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[XmlIgnore]
		[Obsolete("Unused property", true)]
		public string CapsuleName
		{
			get { return _capsuleName; }
			set
			{
				_capsuleName = value;
				NotifyPropertyChanged("CapsuleName");
			}
		}

		/// <summary>
		/// The description (that corresponds to file name without extension) of this Capsule.
		/// </summary>
		public string Name
		{
			get
            {
				// For example, "C:\Caps\Sales.cpn" gives "Sales"; a null or empty Path gives the
				// localized "Untitled Capsule".
				if (!string.IsNullOrEmpty(Path))
				{
                    string result = System.IO.Path.GetFileNameWithoutExtension(Path);
                    return result;
				}
				return Localize.Me("Untitled Capsule");
			}
		}

		/// <summary>
		/// Stores rhe GUID of the screen that is the Home Screen for this Capsule
		/// </summary>
		public Guid HomeScreen
		{
			get { return _homeScreen; }
			set
			{
				_homeScreen = value;
				NotifyPropertyChanged("HomeScreen");
			}
		}

		/// <summary>
		/// Stores the path of this Capsule.
		/// In serialization only the path relative to the repository is stored.
		/// </summary>
		public string Path
		{
			get { return _path; }
			set
			{
				// The value is URL-decoded on every set: "My%20Capsule.cpn" is stored as "My
				// Capsule.cpn", and '+' also becomes a space. Setting an already decoded path that
				// contains '%' or '+' changes it. Name is derived from Path, so both notifications
				// are raised.
				_path = HttpUtility.UrlDecode(value);
				NotifyPropertyChanged("Path");
				NotifyPropertyChanged("Name");
			}
		}

		/// <summary>
		/// Stores the location of this Capsule
		/// </summary>
		[XmlIgnore]
		public LocationEnum Location
		{
			get { return _location; }
			set
			{
				_location = value;
				NotifyPropertyChanged("Location");
			}
		}

		/// <summary>
		/// Stores the path of the last host using this capsule<br/>
		/// Used to update the config.xml
		/// </summary>
		[DataMember]
		public string LastHostName
		{
            get { return _lastHostName; }
			set
			{
                _lastHostName = value;
				NotifyPropertyChanged("LastHostName");
			}
		}

		/// <summary>
		/// Gets/sets the Default tile background for mobile (when bgColor is not selected)
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[DefaultValue(null)]
		public string DefaultTileBackground
		{
			get { return _defaultTileBackground; }
			set
			{
				_defaultTileBackground = value;
				this.NotifyPropertyChanged("DefaultTileBackground");
			}
		}

        // Metodi aggiunti per sostituire la capsula che si occupava da sola della gestione
        // delle liste di schermi aperti

        public void AddScreenToOpenedScreens(Screen scr)
        {          
            // Templates are silently ignored here. Adding a Guid that is already open throws from
            // SortedDictionary.Add.
            if (scr.ScreenType != ScreenType.Template)
            {
                this._screens.Add(scr.Guid, scr);
            }
        }


        public void AddScreenToOpenedTemplates(Screen scr)
        {
            // Only templates are accepted; the Guid must not already be present, or Add throws.
            if (scr.ScreenType == ScreenType.Template)
            {
                this._templates.Add(scr.Guid, scr);
            }
        }

        public void RemoveScreenFromOpenedScreens(Screen scr)
        {
            this.RemoveScreenFromOpenedScreens(scr.Guid);
        }

		public void RemoveScreenFromOpenedScreens(Guid id)
		{
            // Disposes the screen before removing it; use the WithoutDisposing variant when the
            // caller still needs the instance.
            id = this.RemoveScreenFromList(id, this._screens);
        }

        public void RemoveScreenFromOpenedScreensWithoutDisposing(Guid id)
        {
            // Removes the entry without disposing the screen; an unknown Guid is a no-op.
            if (this._screens.ContainsKey(id))
            {
                _screens.Remove(id);
            }
        }

		public void RemoveTemplateFromOpenedTemplates(Screen scr)
		{
			this.RemoveTemplateFromOpenedTemplates(scr.Guid);
		}

        public void RemoveTemplateFromOpenedTemplatesWithoutDisposing(Guid id)
        {
            // Removes the template without disposing it; an unknown Guid is a no-op.
            if (this._templates.ContainsKey(id))
            {
                _templates.Remove(id);
            }
        }

        public void RemoveTemplateFromOpenedTemplates(Guid id)
        {
            id = this.RemoveScreenFromList(id, _templates);
        }

        /// <summary>
        /// Removes all screens from the list of opened screens
        /// </summary>
        public void RemoveAllScreens()
        {
            // Clear drops the references without disposing any screen, unlike
            // RemoveScreenFromOpenedScreens.
            this._screens.Clear();
        }

        /// <summary>
        /// Removes all templates from the list of opened templates
        /// </summary>
        public void RemoveAllTemplates()
        {
            // Clear drops the references without disposing any template.
            this._templates.Clear();
        }


        /// <summary>
        /// Disposes the stored screen when it is non-null, then removes the key. An unknown Guid
        /// does nothing, and the id is returned unchanged.
        /// </summary>
        private Guid RemoveScreenFromList(Guid id, System.Collections.Generic.SortedDictionary<Guid, Screen> list)
        {
            if (list.ContainsKey(id))
            {
                if (list[id] != null)
                {
                    list[id].Dispose();

                }
                list[id] = null;

                list.Remove(id);
            }
            return id;
        }

		/// <summary>
		/// Return the generic name of a fresh screen (New screen x ) not already listed in the input list of names 
		/// </summary>
		/// <param name="existingNames"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		public string GetFreshScreenName(List<string> existingNames, string name)
		{
			// The base name is localized and given a trailing space before NextCounterOfWords
			// looks for a free counter among existingNames.
			return NextCounterOfWords.GetNextCount(existingNames, Localize.Me(name) + " ");
		}

		#endregion
	}


}
