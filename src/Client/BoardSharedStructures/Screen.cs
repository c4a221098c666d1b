/*
 * Holds the object model of one screen: its identity, name, print and export settings,
 * orientation, mobile layer size, open and close procedures, and client and server filters. The
 * screen wraps an IBoardPageDesigner, which owns the live element tree. It finds elements by their
 * ID through reflection, keeps a list of printable element IDs that follows the designer's
 * children, and passes layout invalidation and data-entry save or undo on to the designer or its
 * containers. It tracks which controls have pending data entry and which layout is being edited,
 * and reports changes through the MvvmLight Messenger. Most setters raise PropertyChanged, and
 * most element work returns null or does nothing until PageDesigner is assigned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Xml.Serialization;

using System.Runtime.Serialization;

using BB = BoardBaseClasses;
using BU = BoardUtilities;
using System.Windows.Documents;
using System.Collections;
using GalaSoft.MvvmLight.Messaging;


namespace BoardSharedStructures
{
    /// <summary>
    /// This represents the object model of a Board screen
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    [DataContract(Namespace = "http://schemas.example/Schemas/")] 
    public class Screen : BB.BoardRunnable, INotifyPropertyChanged, IDisposable, IScreenPoolItem
    {





        #region DataMembers

        /// <summary>
        /// Both constructors fill this with the primary display's width and height. WPF reports
        /// those in device-independent units. Serialization keeps the value through
        /// ScreenResolution.
        /// </summary>
        private Size m_ScreenResolution;

        /// <summary>
        /// Starts null and changes only through ScreenRatioApplied. Because it is NonSerialized,
        /// binary deserialization leaves it null again.
        /// </summary>
        [NonSerialized]
        private Size? m_screenRatioApplied = null;

        /// <summary>
        /// Exposed as Guid and used as the key for messages, template mapping and data-entry
        /// notifications. The default constructor fills it with a fresh value; the other
        /// constructor takes it from the caller.
        /// </summary>
        private Guid m_screenGuid;

        /// <summary>
        /// Compared with IMasterLayout IDs by CurrentMasterSelection. Guid.Empty means no master,
        /// and then ShouldSerializeMasterGuid keeps MasterGuid out of serialized output.
        /// </summary>
        private Guid m_MasterControlGuid;
        /// <summary>
        /// Holds the ID of the layout control in edit mode, or Guid.Empty when none is. It is not
        /// serialized. The ControlLayoutUnderModification getter resets it when that control is
        /// gone from the designer.
        /// </summary>
        [NonSerialized]
        private Guid _ControlLayoutUnderModification;




        //users' reference to the screen e.g. to recall the screen when interactively browsing the database
        private string m_screenName;

        [NonSerialized]
        private bool m_DisableRefreshOnLoad;
        #endregion

        /// <summary>
        /// The Automatically open/close autonet screens for playback feature might encounter time propblem of dynamically generated control into screen, 
        /// this switch allows to disable that feature if needed.
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DisableAutoPlay { get; set; }

        /// <summary>
        /// The setter raises PropertyChanged. The property is hidden from XML and designer
        /// serialization and its field from binary serialization, so after a reload it reads false.
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DisableRefreshOnLoad
        {
            get { return m_DisableRefreshOnLoad; }
            set { m_DisableRefreshOnLoad = value; NotifyPropertyChanged("DisableRefreshOnLoad"); }
        }



        /// <summary>
        /// Landscape and portrait are two independent flags, and setting one does not clear the
        /// other. GetScreenPrintingMargin reads only IsPortraitDocument. So whenever that flag is
        /// false the landscape default margins apply, even if IsLandscapeDocument is also false.
        /// </summary>
        private bool m_isLandscapeDocument;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DataMember]
        public bool IsLandscapeDocument
        {
            get
            {
                return m_isLandscapeDocument;
            }
            set
            {
                m_isLandscapeDocument = value;
                SetMarginsBasedOnOrientation();
                NotifyPropertyChanged("IsLandscapeDocument");
            }
        }

        private bool m_isPortraitDocument;
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool IsPortraitDocument
        {
            get
            {
                return m_isPortraitDocument;
            }
            set
            {
                m_isPortraitDocument = value;
                SetMarginsBasedOnOrientation();
                NotifyPropertyChanged("IsPortraitDocument");
            }
        }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime DeserializedDateTime { get; set; }

        #region DataEntrySimulation Members

        /// <summary>
        /// Null until PrintSettings is set. While null, reads of PrintSettings fall back to the
        /// client-wide defaults.
        /// </summary>
        private BU.BoardPrintJobSettings m_printSettings;
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BoardUtilities.BoardPrintJobSettings PrintSettings
        {
            get
            {
                // While no screen-level settings are stored, each read returns the result of
                // Cloner.Clone on ClientSettings.Default.PrintSettings without storing it. Changes
                // made to that returned object are therefore not kept by the screen unless it is
                // assigned back through the setter.
                if (m_printSettings == null)
                {
                    return BoardUtilities.Cloner.Clone(ClientSettings.Default.PrintSettings);
                }
                return m_printSettings;
            }
            set
            {
                m_printSettings = value;
                NotifyPropertyChanged("PrintSettings");
            }
        }

        private bool _dataEntrySimulation = false;
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool DataEntrySimulation
        {
            get
            {
                // In a web environment the getter always reports false, whatever was stored. The
                // setter still stores the value, so it shows again once the context is not web.
                if (BB.BoardContext.Current.IsWebEnvironment)
                {
                    return false;
                }
                return _dataEntrySimulation;
            }
            set
            {
                _dataEntrySimulation = value;
                NotifyPropertyChanged("DataEntrySimulation");
            }
        }

        #endregion



        /// <summary>
        /// Backed by _saveUndoMode, which starts as true, so a new screen has undo saving on until
        /// told otherwise.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DataMember]
        public bool SaveUndoMode
        {
            get { return _saveUndoMode; }
            set
            {
                _saveUndoMode = value;
                NotifyPropertyChanged("SaveUndoMode");
            }
        }

        /// <summary>
        /// Backed by _RefreshAllOnSave, which also starts as true on a new screen.
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool RefreshAllOnSave
        {
            get { return _RefreshAllOnSave; }
            set
            {
                _RefreshAllOnSave = value;
                NotifyPropertyChanged("RefreshAllOnSave");
            }
        }

        private bool _denySelectOnScreen = false;
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool DenySelectOnScreen
        {
            get { return _denySelectOnScreen; }
            set { _denySelectOnScreen = value; NotifyPropertyChanged("DenySelectOnScreen"); }
        }


        private bool _denyLayoutConfigurationOnScreen = false;
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool DenyLayoutConfigurationOnScreen
        {
            get { return _denyLayoutConfigurationOnScreen; }
            set { _denyLayoutConfigurationOnScreen = value; NotifyPropertyChanged("DenyLayoutConfigurationOnScreen"); }
        }







        /// <summary>
        /// The width and height layers are set together by the SetMobileLayers presets. Zero in
        /// both means no mobile layer, which is what SetNoMobileLayers writes.
        /// </summary>
        private double _screenWidthLayer;
        private double _screenHeightLayer;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DefaultValue(0d)]
        [DataMember]
        public double ScreenWidthLayer
        {
            get
            {
                // Reading this property has side effects. When a capsule is current and is not
                // mobile, a non-zero stored width makes the getter call SetNoMobileLayers. That
                // zeroes width, height and the back-button flag and raises their change
                // notifications, and the getter then returns 0. With no current capsule the stored
                // value is returned unchanged.
                if (BB.BoardContext.Current.CurrentCapsule != null && !BB.BoardContext.Current.CurrentCapsule.IsMobile)
                {
                    // reset values if set and not in mobile mode
                    if (_screenWidthLayer != 0)
                    {
                        SetNoMobileLayers();
                    }
                }
                return _screenWidthLayer;
            }
            set { _screenWidthLayer = value; NotifyPropertyChanged("ScreenWidthLayer"); }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DefaultValue(0d)]
        [DataMember]
        public double ScreenHeightLayer
        {
            get
            {
                // Same reset rule as ScreenWidthLayer. A non-zero height read outside mobile mode
                // clears all three layer values before 0 is returned.
                if (BB.BoardContext.Current.CurrentCapsule != null && !BB.BoardContext.Current.CurrentCapsule.IsMobile)
                {
                    // reset values if set and not in mobile mode
                    if (_screenHeightLayer != 0)
                    {
                        SetNoMobileLayers();
                    }
                }
                return _screenHeightLayer;
            }
            set { _screenHeightLayer = value; NotifyPropertyChanged("ScreenHeightLayer"); }
        }
        private bool _showBackButtonInLayer;
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DataMember]
        public bool ShowBackButtonInLayer
        {
            get { return _showBackButtonInLayer; }
            set { _showBackButtonInLayer = value; NotifyPropertyChanged("ShowBackButtonInLayer"); }
        }

        /// <summary>
        /// Gets or sets the template mapped to this screen in the current capsule
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Guid ScreenTemplate
        {
            // The mapping lives on the current capsule, keyed by this screen's Guid, not on the
            // screen itself. It therefore changes when the current capsule changes and is not part
            // of the screen's serialized data.
            get
            {
                var capsule = BB.BoardContext.Current.CurrentCapsule;
                if (capsule == null)
                {
                    return Guid.Empty;
                }
                // A screen with no entry yields Guid.Empty, the same as when no capsule is loaded.
                if (capsule.TemplatesMapping.ContainsKey(Guid))
                {
                    return capsule.TemplatesMapping[Guid];
                }
                return Guid.Empty;
            }
            set
            {
                // With no current capsule the assignment is silently dropped. Otherwise an
                // existing entry is overwritten or a new one added, so each screen Guid has at
                // most one template.
                var capsule = BB.BoardContext.Current.CurrentCapsule;
                if (capsule == null)
                {
                    return;
                }
                if (capsule.TemplatesMapping.ContainsKey(Guid))
                {
                    capsule.TemplatesMapping[Guid] = value;
                }
                else
                {
                    capsule.TemplatesMapping.Add(Guid, value);
                }
            }
        }


        /// <summary>
        /// THe dpi resolution of the page
        /// </summary>
        private double m_DPIResolution = 0f;

        /// <summary>
        /// Gets or sets the dots-per-inch for this page
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public double DPIResolution
        {
            get
            {
                return m_DPIResolution;
            }
            // Values are clamped to the range 0 to 2400 before storing. For example, -5 is stored
            // as 0, 3000 as 2400, and 300 is kept. Notification is raised in all three cases.
            set
            {
                if (value < 0)
                {
                    m_DPIResolution = 0;
                }
                else if (value > 2400)
                {
                    m_DPIResolution = 2400;
                }
                else
                {
                    m_DPIResolution = value;
                }
                NotifyPropertyChanged("DPIResolution");
            }
        }

        [Obsolete]
        public int MarginTop
        {
            set
            {
            }
        }
        [Obsolete]
        public int MarginRight
        {
            set
            {
            }
        }
        [Obsolete]
        public int MarginLeft
        {
            set
            {
            }
        }
        [Obsolete]
        public int MarginBottom
        {
            set
            {
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public bool SkipPendingDataEntryCheck { get; set; }

        /// <summary>
        /// True while at least one control is registered through AddPendingDataEntryControls,
        /// unless SkipPendingDataEntryCheck is set. LayoutInvalidated clears that skip flag again.
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HasPendingDataEntry
        {
            get
            {
                if (SkipPendingDataEntryCheck)
                {
                    return false;
                }
                return m_PendingDataEntryControls.Count() > 0;
            }

        }

        /// <summary>
        /// A set, so registering the same control twice counts it once. The count sent in
        /// DataEntryMessage is the number of distinct controls.
        /// </summary>
        private HashSet<Guid> m_PendingDataEntryControls = new HashSet<Guid>();

        /// <summary>
        /// After adding, sends a DataEntryMessage with this screen's Guid, the control ID and the
        /// new distinct count. A duplicate add still sends a message with an unchanged count.
        /// </summary>
        public void AddPendingDataEntryControls(Guid ctrlID)
        {
            m_PendingDataEntryControls.Add(ctrlID);

            Messenger.Default.Send(new ViewModelUtils.DataEntryMessage(this.Guid, ctrlID, m_PendingDataEntryControls.Count));
        }

        /// <summary>
        /// Sends the same message after removal. Removing an ID that was never added leaves the set
        /// alone but still broadcasts the current count.
        /// </summary>
        public void RemovePendingDataEntryControls(Guid ctrlID)
        {
            m_PendingDataEntryControls.Remove(ctrlID);

            Messenger.Default.Send(new ViewModelUtils.DataEntryMessage(this.Guid, ctrlID, m_PendingDataEntryControls.Count));
        }


        /// <summary>
        /// Answers only from the pending set, without looking at the designer's children.
        /// </summary>
        public bool IsControlDoingDataEntry(Guid ctrlID)
        {
            return m_PendingDataEntryControls.Contains(ctrlID);
        }

        /// <summary>
        /// Margins are kept as text. GetScreenPrintingMargin treats null or empty as "use the
        /// orientation default" and parses anything else with double.Parse.
        /// </summary>
        private string m_MarginTop;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string MarginTopStr
        {
            get { return m_MarginTop; }
            set { m_MarginTop = value; NotifyPropertyChanged("MarginTopStr"); }
        }
        private string m_MarginLeft;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string MarginLeftStr
        {
            get { return m_MarginLeft; }
            set
            {
                m_MarginLeft = value;
                NotifyPropertyChanged("MarginLeftStr");
            }
        }

        private string m_MarginBottom;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string MarginBottomStr
        {
            get { return m_MarginBottom; }
            set { m_MarginBottom = value; NotifyPropertyChanged("MarginBottomStr"); }
        }
        private string m_MarginRight;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string MarginRightStr
        {
            get { return m_MarginRight; }
            set { m_MarginRight = value; NotifyPropertyChanged("MarginRightStr"); }
        }

        #region save documents & print


        private string m_saveDocFilePath = null;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string SaveDocFilePath
        {
            get { return m_saveDocFilePath; }
            set { m_saveDocFilePath = value; NotifyPropertyChanged("SaveDocFilePath"); }
        }
        private string m_savePPTFilePath = null;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string SavePPTFilePath
        {
            get { return m_savePPTFilePath; }
            set { m_savePPTFilePath = value; NotifyPropertyChanged("SavePPTFilePath"); }
        }

        private string m_savePDFFilePath = null;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string SavePDFFilePath
        {
            get { return m_savePDFFilePath; }
            set { m_savePDFFilePath = value; NotifyPropertyChanged("SavePDFFilePath"); }
        }

        private string m_saveXPSFilePath = null;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string SaveXPSFilePath
        {
            get { return m_saveXPSFilePath; }
            set { m_saveXPSFilePath = value; NotifyPropertyChanged("SaveXPSFilePath"); }
        }

        private string m_saveRTFFilePath = null;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string SaveRTFFilePath
        {
            get { return m_saveRTFFilePath; }
            set { m_saveRTFFilePath = value; NotifyPropertyChanged("SaveRTFFilePath"); }
        }

        private string m_saveTemplateDocFilePath = null;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string SaveTemplateDocFilePath
        {
            get { return m_saveTemplateDocFilePath; }
            set { m_saveTemplateDocFilePath = value; NotifyPropertyChanged("SaveTemplateDocFilePath"); }
        }
        private string m_saveTemplatePPTFilePath = null;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string SaveTemplatePPTFilePath
        {
            get { return m_saveTemplatePPTFilePath; }
            set { m_saveTemplatePPTFilePath = value; NotifyPropertyChanged("SaveTemplatePPTFilePath"); }
        }

        private bool m_printAnnotations = false;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool PrintAnnotations
        {
            get { return m_printAnnotations; }
            set { m_printAnnotations = value; NotifyPropertyChanged("PrintAnnotations"); }
        }

        private bool m_FitDataViewToPage = false;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool FitDataViewToPage
        {
            get { return m_FitDataViewToPage; }
            set { m_FitDataViewToPage = value; NotifyPropertyChanged("FitDataViewToPage"); }
        }

        private bool m_PrintCoverPage = false;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool PrintCoverPage
        {
            get { return m_PrintCoverPage; }
            set { m_PrintCoverPage = value; NotifyPropertyChanged("PrintCoverPage"); }
        }

        private bool m_AutoPrintDocFile = false;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool AutoPrintDocFile
        {
            get { return m_AutoPrintDocFile; }
            set { m_AutoPrintDocFile = value; NotifyPropertyChanged("AutoPrintDocFile"); }
        }
        #endregion



        #region PagerSelection
        /// <summary>
        /// Same as the two-argument overload with printing false, so the on-screen children are
        /// searched before the printing ones.
        /// </summary>
        public FrameworkElement GetElementFromID(Guid ID)
        {
            return GetElementFromID(ID, false);
        }

        /// <summary>
        /// Elements are matched by reading a public property named ID through reflection and
        /// unboxing it as a Guid. The first match wins. Children without such a property are
        /// skipped, and null is returned when PageDesigner is null or nothing matches.
        /// </summary>
        public FrameworkElement GetElementFromID(Guid ID, bool printing)
        {

            if (PageDesigner == null)
            {
                return null;
            }

            // When not printing, AllChildren is searched first. If that finds nothing, the
            // printing children are searched as a fallback, so an ID present in both lists
            // resolves to the on-screen element.
            if (!printing)
            {
                foreach (FrameworkElement childItem in PageDesigner.AllChildren)
                {

                    if (childItem != null)
                    {
                        System.Reflection.PropertyInfo prop = childItem.GetType().GetProperty("ID");
                        if (prop != null && ID == (Guid)prop.GetValue(childItem, null))
                        {
                            return childItem;
                        }
                    }
                }
            }

            // This loop runs in both modes. When printing it is the only search, so an element
            // found only in AllChildren is not returned.
            foreach (FrameworkElement childItem in PageDesigner.AllChildrenForPrinting)
            {

                if (childItem != null)
                {
                    System.Reflection.PropertyInfo prop = childItem.GetType().GetProperty("ID");
                    if (prop != null && ID == (Guid)prop.GetValue(childItem, null))
                    {
                        return childItem;
                    }
                }
            }


            return null;
        }

        /// <summary>
        /// Searches AllChildren and then the designer's Children by the same reflected ID match.
        /// The printing list is never searched here.
        /// </summary>
        public FrameworkElement GetAnyElementFromID(Guid ID)
        {

            if (PageDesigner == null )
            {
                return null;
            }

            foreach (FrameworkElement childItem in PageDesigner.AllChildren)
            {

                if (childItem != null)
                {
                    System.Reflection.PropertyInfo prop = childItem.GetType().GetProperty("ID");
                    if( prop != null && ID == (Guid)prop.GetValue(childItem, null))
                    {
                        return childItem;
                    }
                }
            }

            foreach (FrameworkElement childItem in PageDesigner.Children)
            {

                if (childItem != null)
                {
                    System.Reflection.PropertyInfo prop = childItem.GetType().GetProperty("ID");
                    if (prop != null && ID == (Guid)prop.GetValue(childItem, null))
                    {
                        return childItem;
                    }
                }
            }


            return null;
        }
        #endregion
        #region Printing list



        /// <summary>
        /// An ArrayList of boxed Guid IDs of printable BoardBaseControl children, in print order.
        /// It stays null until the PrintList getter, the setter or RemoveExcludedElements builds
        /// it.
        /// </summary>
        private ArrayList m_printList = null;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public ArrayList PrintList
        {
            // On first read the list is built from scratch. On later reads ResyncList appends
            // controls added since, and excluded IDs are then stripped. The returned reference is
            // the stored list itself, so callers that change it change the screen's print list.
            get
            {
                if (m_printList == null)
                {
                    InitPrintList();
                }
                else
                {
                    ResyncList();
                }

                RemoveExcludedElements();
                return m_printList;
            }


            set
            {
                m_printList = value;
                NotifyPropertyChanged("PrintList");
            }
        }

        /// <summary>
        /// IDs the user chose not to print. ResyncList checks it so that excluded controls are not
        /// added back, and RemoveExcludedElements removes them from the print list.
        /// </summary>
        private ArrayList m_notToPrintList = null;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public ArrayList NotToPrintList
        {
            get
            {
                // Created empty on first read, so callers never receive null from the getter.
                if (m_notToPrintList == null)
                    m_notToPrintList = new ArrayList();
                return m_notToPrintList;
            }
            // After replacing the exclusions the print list is cleaned at once, building it first
            // if needed. Both PrintList and NotToPrintList are then notified, since the visible
            // print list may have shrunk.
            set
            {
                m_notToPrintList = value;
                RemoveExcludedElements();
                NotifyPropertyChanged("NotToPrintList");
                NotifyPropertyChanged("PrintList");
            }
        }


        /// <summary>
        /// Initializes the Print list
        /// </summary>
        /// <remarks>
        /// The print list is an arraylist of IDs of each printable elements on the page
        /// </remarks>
        private void InitPrintList()
        {
            // A fresh list is filled with every printable control. The RemoveExcludedElements call
            // that follows finds m_printList already non-null, so it does not call back into this
            // method.
            m_printList = new ArrayList();
            FillListWithAllElements();
            RemoveExcludedElements();
        }
        private List<UIElement> AllChildrenForPrinting
        {
            get
            {
                return PageDesigner.AllChildrenForPrinting;
            }
        }
        /// <summary>
        /// Appends the ID of each BoardBaseControl that does not implement INotPrintable, in the
        /// order of AllChildrenForPrinting. Pager controls are not moved to the front here, unlike
        /// in ResyncList.
        /// </summary>
        private void FillListWithAllElements()
        {
            if (PageDesigner == null)
            {
                return;
            }

            foreach (var child in AllChildrenForPrinting)
            {
                if (child is BB.BoardBaseControl && !(child is BU.INotPrintable))
                {
                    m_printList.Add(((BB.BoardBaseControl)child).ID);
                }
            }
        }
        /// <summary>
        /// Brings an existing list up to date without reordering what is already there. Controls
        /// removed from the designer keep their IDs in the list.
        /// </summary>
        private void ResyncList()
        {
            if (PageDesigner == null)
            {
                return;
            }

            foreach (var child in AllChildrenForPrinting)
            {

                // A control is added only if it is printable, not excluded and not already listed.
                // This keeps repeated reads of PrintList from growing the list.
                if ((child is BB.BoardBaseControl && !(child is BU.INotPrintable)) && !NotToPrintList.Contains(((BB.BoardBaseControl)child).ID)
                     && !m_printList.Contains(((BB.BoardBaseControl)child).ID))
                {
                    // Newly found pager controls go to the head of the list and others to the
                    // tail. For example, with [A, B] and a new pager P and a new control C, the
                    // result is [P, A, B, C].
                    if (child is BU.IPagerControl)
                    {
                        m_printList.Insert(0, ((BB.BoardBaseControl)child).ID);
                    }
                    else
                    {
                        m_printList.Add(((BB.BoardBaseControl)child).ID);
                    }
                }


            }



        }
        /// <summary>
        /// Makes sure the print list exists and then drops every ID present in NotToPrintList.
        /// </summary>
        private void RemoveExcludedElements()
        {
            if (m_printList == null)
            {
                InitPrintList();
            }

            foreach (Guid id in NotToPrintList)
            {
                if (m_printList.Contains(id))
                {
                    // ArrayList.Remove takes out only the first equal entry, so an ID listed twice
                    // would keep one copy.
                    m_printList.Remove(id);
                }
            }
        }
        #endregion

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BU.ScreenType ScreenType
        {
            get { return m_screenType; }
            set { m_screenType = value; }
        }


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsChanged
        {
            get { return m_IsChanged; }
            set { m_IsChanged = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsExecutingLayouts
        {
            get
            {
                // Counts only the designer's direct Children that implement IWaitControl, not
                // nested ones. With no designer the answer is false.
                return PageDesigner != null && PageDesigner.Children.OfType<BU.IWaitControl>().Count() > 0;
            }
        }

        /// <summary>
        /// A procedure (block of commands) that's executed the first time the screen is being entered
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Procedures.OnOpenCoreProcedure OnOpenProcedure
        {
            get { return m_OnEnterProcedure; }
            set
            {
                m_OnEnterProcedure = value;
                NotifyPropertyChanged("OnEnterProcedure");
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DataMember]
        public Procedures.OnCloseCoreProcedure OnCloseProcedure
        {
            get { return m_OnCloseProcedure; }
            set
            {
                m_OnCloseProcedure = value;
                NotifyPropertyChanged("OnCloseProcedure");
            }

        }

        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool ParallelLayotExecution
        {
            get { return m_parallelLytExecution; }
            set { m_parallelLytExecution = value; }
        }

        /// <summary>
        /// Marked obsolete as an error, so new code cannot compile against it. Writing true maps to
        /// AdjustRatioStrategy.LockAspectRatio and false to UniformBasedOnWidth.
        /// </summary>
        [Obsolete("Use the AspectRatioStrategy property", true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool LockAspectRatio
        {
            set { AspectRatioStrategy = value ? AdjustRatioStrategy.LockAspectRatio : AdjustRatioStrategy.UniformBasedOnWidth; }
        }

        /// <summary>
        /// Defaults to UniformBasedOnWidth for a new screen. The setter raises no PropertyChanged.
        /// </summary>
        private AdjustRatioStrategy m_AdjustRatioStrategy = AdjustRatioStrategy.UniformBasedOnWidth;
        /// <summary>
        /// when screen load, if the resolution are off, how do we adjust the screen to expand and/or reduce accordingly
        /// Uses: <see cref="BoardSharedStructures.AdjustRatioStrategy"/>
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public AdjustRatioStrategy AspectRatioStrategy 
        { 
            get
            {
                return m_AdjustRatioStrategy;
            }
            set
            {
                m_AdjustRatioStrategy = value;
            }
        }


        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Size ScreenResolution
        {
            get { return m_ScreenResolution; }
            set
            {
                m_ScreenResolution = value;
            }
        }



        /// <summary>
        /// Read/Write access to the screen ratio property (private)
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Size? ScreenRatioApplied
        {
            get
            {
                return m_screenRatioApplied;
            }
            set
            {
                m_screenRatioApplied = value;
            }
        }


        /// <summary>
        /// To unambiguously identifies a screen throughout the boardapp
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Guid Guid
        {
            get { return m_screenGuid; }
            set { m_screenGuid = value; }
        }

        /// <summary>
        /// Follows the ShouldSerialize naming pattern, which serializers that honor it use to skip
        /// MasterGuid while it is Guid.Empty.
        /// </summary>
        public bool ShouldSerializeMasterGuid()
        {
            return m_MasterControlGuid != Guid.Empty;
        }

        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Guid MasterGuid
        {
            get { return m_MasterControlGuid; }
            set { m_MasterControlGuid = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Guid ControlLayoutUnderModification
        {
            get
            {
                // Before returning a non-empty ID, checks that a layout control with that ID still
                // exists among AllChildren. If not, the stored value is reset to Guid.Empty
                // without sending an end-editing message.
                if (_ControlLayoutUnderModification != Guid.Empty && PageDesigner != null)
                {
                    // check that the layout being edited still exists
                    // in case the page has been reloaded or the layout has been deleted
                    if (!PageDesigner.AllChildren.OfType<BU.IBoardToolboxControlWithLayout>().Any(x => x.ID == _ControlLayoutUnderModification))
                    {
                        _ControlLayoutUnderModification = Guid.Empty;
                    }
                }

                return _ControlLayoutUnderModification;
            }
            set
            {
                // Messages are sent only on a real change and before the field is updated.
                // Clearing sends EndLayoutEditingMessage with the old ID. Any non-empty value
                // sends StartLayoutEditingMessage with the new ID. Switching straight from one
                // layout to another therefore sends only a start message.
                if (_ControlLayoutUnderModification != value)
                    if (value == Guid.Empty)
                    {
                        Messenger.Default.Send(new ViewModelUtils.EndLayoutEditingMessage(this.Guid, _ControlLayoutUnderModification));
                    }
                    else
                    {
                        Messenger.Default.Send(new ViewModelUtils.StartLayoutEditingMessage(this.Guid, value));
                    }

                // The value is stored even when no designer is attached. Only the per-control
                // refresh below is skipped in that case.
                _ControlLayoutUnderModification = value;
                if (PageDesigner == null)
                    return;


                // Each layout-capable control re-reads its editing state, so the previously edited
                // and the newly edited control both update their display.
                foreach (var x in PageDesigner.AllChildren.OfType<BU.IBoardToolboxControlWithLayout>())
                {
                    x.RefreshIsEditingLayout();
                }
            }
        }



        private Guid m_selectedPager;

        /// <summary>
        /// Same ShouldSerialize pattern as MasterGuid: SelectedPager is left out of serialized
        /// output while it is Guid.Empty.
        /// </summary>
        public bool ShouldSerializeSelectedPager()
        {
            return m_selectedPager != Guid.Empty;
        }

        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Guid SelectedPager
        {
            get { return m_selectedPager; }
            set
            {
                m_selectedPager = value;
                NotifyPropertyChanged("SelectedPager");
            }
        }


        /// <summary>
        /// Read/Write access to the Screen Name property
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string ScreenName
        {
            get { return m_screenName; }
            set
            {
                m_screenName = value;
                NotifyPropertyChanged("ScreenName");
            }

        }



        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BU.IBoardPageDesigner PageDesigner
        {
            get { return m_pageDesigner; }
            set
            {
                // Keeps the designer's back-reference in step with this screen. The old designer
                // loses its OwnerScreen before the new one gains it, so at most one designer
                // points here through this property.
                if (m_pageDesigner != null)
                {
                    m_pageDesigner.OwnerScreen = null;
                }
                m_pageDesigner = value;
                if (m_pageDesigner != null)
                {
                    m_pageDesigner.OwnerScreen = this;
                }
            }
        }



        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string DefaultDatabase
        {
            get { return m_defaultDatabase; }
            set { m_defaultDatabase = value; }
        }



        /// <summary>
        /// Read/Write access to the Origin Filename of the screen
        /// 
        /// It is mainly used when saving template screens, to convert relative uri e.g. for templates pictures
        /// As such it should always be the full qualified local file path, and never be used with a local relative path name
        /// 
        /// When it is null, it implies that this screen haven't been ever saved
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string FileName
        {
            get { return m_fileName; }
            set { m_fileName = value; }
        }



        /// <summary>
        /// Gets or sets the selects defined on all databases
        /// </summary>
        /// <remarks>
        /// Part of the BXaml language
        /// </remarks>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BU.GenericSerializableHashtable<string, List<UserSelection>> Selects
        {
            get { return Filters.Selections; }
            set { Filters.Selections = value; }
        }

        /// <summary>
        /// Gets or sets the page defined on all databases
        /// </summary>
        /// <remarks>
        /// Part of the BXaml language
        /// </remarks>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BU.GenericSerializableHashtable<string, List<UserSelection>> Pages
        {
            get { return Filters.Pages; }
            set { Filters.Pages = value; }
        }


        /// <summary>
        /// Gets or sets the filters
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ClientFilters Filters
        {
            // Lazily created, so Filters, Selects and Pages never return null. Assigning null just
            // makes the next read create an empty ClientFilters.
            get { return m_filters ?? (m_filters = new ClientFilters()); }
            set { m_filters = value; }
        }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ServerFilters ServerFilters
        {
            // Same lazy creation as Filters. UpdateFilters replaces this object wholesale rather
            // than merging into it.
            get { return m_serverFilters ?? (m_serverFilters = new ServerFilters()); }
            set { m_serverFilters = value; }
        }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ClientFilters OriginalSelection
        {
            // The selection is stored as XAML text. Each read parses a new ClientFilters, so
            // changes to the returned object do not alter the stored snapshot. Null is returned
            // until a value has been saved.
            get
            {
                if (m_originalSelection == null)
                {
                    return null;
                }
                return (ClientFilters)XamlReader.Parse(m_originalSelection);
            }
            set { m_originalSelection = XamlWriter.Save(value); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public List<UIElement> ScreenObjects
        {
            // Returns a new list copied from AllChildren, so adding to or removing from it does
            // not touch the designer. It returns null when no designer is attached.
            get
            {
                if (PageDesigner == null)
                {
                    return null;
                }
                return new List<UIElement>(PageDesigner.AllChildren);
            }
        }

        public BB.MasterSelection CurrentMasterSelection
        {
            get
            {
                if (MasterGuid != Guid.Empty)
                {
                    // Returns the MasterSelection of the first IMasterLayout whose ID equals
                    // MasterGuid, or null when none matches.
                    return PageDesigner.AllChildren.OfType<BB.IMasterLayout>().Where(layout => layout.ID == MasterGuid).Select(layout => layout.MasterSelection).FirstOrDefault();
                }
                return null;
            }
        }



        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool IsSynchronized
        {
            get
            {
                return m_IsSynchronized;
            }
            set
            {
                m_IsSynchronized = value;
            }
        }
        /// <summary>
        /// This information is not used the UI. It aids post-load processing (when false), to identity whether some filters should be inherited
        /// </summary>
        /// <value>false if the object has inherited selects (but has not many any change, thus to be saved)</value>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HasInheritedSelects
        {
            get
            {
                return m_hasInheritedSelects;

            }
            set
            {
                m_hasInheritedSelects = value;
            }
        }








        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SelectedDatabase
        {
            // Reads and writes go straight to the page designer's database setting through
            // m_pageDesigner. The screen keeps no copy of its own.
            get { return m_pageDesigner.PageDesignerDatabase; }
            set { m_pageDesigner.PageDesignerDatabase = value; }
        }


        #region "no DataMember"
        /// <summary>
        /// Not kept by binary serialization. The PageDesigner setter is the writer that also
        /// maintains the designer's OwnerScreen link.
        /// </summary>
        [NonSerialized]
        private BU.IBoardPageDesigner m_pageDesigner;

        private string m_defaultDatabase; // page script tool box default DB



        [NonSerialized]
        private string m_fileName;

        private ClientFilters m_filters;

        private ServerFilters m_serverFilters;

        private bool m_IsSynchronized;


        private bool m_parallelLytExecution;



        [NonSerialized]
        private bool m_IsChanged;
        private Procedures.OnOpenCoreProcedure m_OnEnterProcedure;
        private Procedures.OnCloseCoreProcedure m_OnCloseProcedure;
        private BU.ScreenType m_screenType;



        [NonSerialized]
        private bool m_hasInheritedSelects;

        /// <summary>
        /// Holds the XAML text written by the OriginalSelection setter, or null when no selection
        /// has been saved.
        /// </summary>
        [NonSerialized]
        private string m_originalSelection = null;

        private bool _saveUndoMode = true;
        private bool _RefreshAllOnSave = true;
        #endregion



        #region Screen and Control Methods
        /// <summary>
        /// Builds a reverse map from each user-dropped element to the container holding it, over
        /// every container found under the designer's Children. If an element were reported by two
        /// containers, the one visited later would overwrite the first entry. The result feeds
        /// ActivateControl.
        /// </summary>
        public Dictionary<FrameworkElement, FrameworkElement> GenerateContainerStructure()
        {
            var echildlist = PageDesigner.Children;
            var dictContainerControl = new Dictionary<FrameworkElement, FrameworkElement>();
            foreach (var childcontainer in
                BoardUtilities.Utils.GetAllContainers(echildlist).OfType<BU.IBoardBaseContainerControl>().ToList())
            {
                foreach (var childitem in childcontainer.GetControlList())
                {
                    // Only items for which the container reports a user-dropped object are mapped.
                    // The key is that object, not the raw control-list item.
                    if (childcontainer.GetUserDroppedObject(childitem) != null)
                    {
                        dictContainerControl[childcontainer.GetUserDroppedObject(childitem)] =
                            (FrameworkElement)childcontainer;
                    }
                }
            }
            return dictContainerControl;
        }
        /// <summary>
        /// Walks outward from an element through its chain of containers, asking each to activate
        /// the child below it. For example, a control C in tab T inside panel P leads to
        /// T.ActivateControl(C) and then P.ActivateControl(T). An element absent from the map is
        /// left alone.
        /// </summary>
        public void ActivateControl(FrameworkElement element, Dictionary<FrameworkElement, FrameworkElement> containerDictionary)
        {
            if (!containerDictionary.ContainsKey(element))
                return;
            BU.IBoardBaseContainerControl item = (BU.IBoardBaseContainerControl)containerDictionary[element];

            item.ActivateControl(element);
            // Recursion continues only while the container itself appears as a key. Any exception
            // from the outer levels is caught and ignored, so the inner container stays activated
            // even if an outer one fails.
            if (containerDictionary.ContainsKey((FrameworkElement)item))
            {
                try
                {
                    ActivateControl((FrameworkElement)item, containerDictionary);
                }
                catch
                { }
            }
        }
        #endregion

        /// <summary>
        /// Each side uses the stored margin text when it is not null or empty. Otherwise it uses
        /// the default portrait or landscape margin, chosen by IsPortraitDocument alone.
        /// double.Parse uses the current culture and throws on text that is not a number. For
        /// example, MarginLeftStr "20" with the other sides empty gives Left 20 and default values
        /// for the rest.
        /// </summary>
        public System.Windows.Thickness GetScreenPrintingMargin()
        {
            double pagemarginleft = string.IsNullOrEmpty(MarginLeftStr)
                ? (IsPortraitDocument ? BoardUtilities.Utils.DefaultPrintMarginsPortrait.Left : BoardUtilities.Utils.DefaultPrintMarginsLandscape.Left)
                : double.Parse(MarginLeftStr);
            double pagemarginright = string.IsNullOrEmpty(MarginRightStr)
                ? (IsPortraitDocument ? BoardUtilities.Utils.DefaultPrintMarginsPortrait.Right : BoardUtilities.Utils.DefaultPrintMarginsLandscape.Right)
                : double.Parse(MarginRightStr);
            double pagemargintop = string.IsNullOrEmpty(MarginTopStr)
                ? (IsPortraitDocument ? BoardUtilities.Utils.DefaultPrintMarginsPortrait.Top : BoardUtilities.Utils.DefaultPrintMarginsLandscape.Top)
                : double.Parse(MarginTopStr);
            double pagemarginbottom = string.IsNullOrEmpty(MarginBottomStr)
                ? (IsPortraitDocument ? BoardUtilities.Utils.DefaultPrintMarginsPortrait.Bottom : BoardUtilities.Utils.DefaultPrintMarginsLandscape.Bottom)
                : double.Parse(MarginBottomStr);
            // Thickness takes its values in the order left, top, right, bottom, which differs from
            // the order of SetScreenPrintingMargin's parameters.
            return new System.Windows.Thickness(pagemarginleft, pagemargintop, pagemarginright, pagemarginbottom);
        }

        /// <summary>
        /// The strings are stored as given, without checking that they parse. Each assignment
        /// raises its own PropertyChanged.
        /// </summary>
        public void SetScreenPrintingMargin(string marginLeft, string marginTop, string marginRight, string marginBottom)
        {
            MarginLeftStr = marginLeft;
            MarginTopStr = marginTop;
            MarginBottomStr = marginBottom;
            MarginRightStr = marginRight;
        }
        private void SetMarginsBasedOnOrientation()
        {
        }



        #region Public Methods and Events

        public void PrepareForManualRefresh()
        {
            // Only BlackBoard screens are reset. Their client selects and pages and the
            // server-side selections and pages are all emptied before a manual refresh. Other
            // screen types keep their filters.
            if (ScreenType == BU.ScreenType.BlackBoard)
            {
                Selects.Clear();
                Pages.Clear();
                this.ServerFilters.Selections.Clear();
                this.ServerFilters.Pages.Clear();

            }
        }



        /// <summary>
        /// This event is raised right before PageDesigner.LayoutInvalidated and is used to determine whether a layout refresh
        /// should be delayed.
        /// </summary>
        /// <param name="doNotInvalidateThisLayout"></param>
        /// <param name="invalidateOnlyThisDb"></param>
        /// <remarks>No bxaml is emitted based on the result</remarks>
        public void PreviewLayoutInvalidated(Guid doNotInvalidateThisLayout, string invalidateOnlyThisDb)
        {

            // Forwards to the designer with the same arguments and does nothing when no designer
            // is attached.
            if (PageDesigner != null)
            {
                PageDesigner.PreviewLayoutInvalidated(doNotInvalidateThisLayout, invalidateOnlyThisDb);

            }

        }

        public void LayoutInvalidated(Guid doNotInvalidateThisLayout, string invalidateOnlyThisDb)
        {
            // The skip flag is reset first, so HasPendingDataEntry again reflects registered
            // controls after any invalidation. This happens even when no designer is attached.
            SkipPendingDataEntryCheck = false;
            if (PageDesigner != null)
            {

                PageDesigner.LayoutInvalidated(doNotInvalidateThisLayout, invalidateOnlyThisDb);


            }
        }

        public void SaveATO(Guid atoContainerGuid, bool disableRefresh)
        {
            if (PageDesigner != null)
            {
                // An empty GUID saves data entry on the designer itself, which is cast to
                // IATOContainer. The lookup by ID below still runs afterwards.
                if (atoContainerGuid == Guid.Empty)
                {
                    ((BU.IATOContainer)PageDesigner).SaveDataEntry(disableRefresh);
                }


                // Finds the first container, at any depth under the designer's Children, whose ID
                // matches. It saves only if that container is active.
                var atoContainer = BoardUtilities.Utils.GetAllContainers(PageDesigner.Children).OfType<BU.IATOContainer>().FirstOrDefault(i => i.ID == atoContainerGuid);
                if (atoContainer != null && atoContainer.IsActive)
                {
                    atoContainer.SaveDataEntry(disableRefresh);
                }
            }
        }

        /// <summary>
        /// Same dispatch as SaveATO. An empty GUID undoes on the designer, and a matching active
        /// container undoes its own data entry.
        /// </summary>
        public void UndoATO(Guid atoContainerGuid)
        {
            if (PageDesigner != null)
            {
                if (atoContainerGuid == Guid.Empty)
                {
                    ((BU.IATOContainer)PageDesigner).UndoDataEntry();
                }


                var atoContainer = BoardUtilities.Utils.GetAllContainers(PageDesigner.Children).OfType<BU.IATOContainer>().FirstOrDefault(i => i.ID == atoContainerGuid);
                if (atoContainer != null && atoContainer.IsActive)
                {
                    atoContainer.UndoDataEntry();
                }
            }
        }


        public virtual void Dispose()
        {
            if (PageDesigner != null)
            {
                // The designer is detached before it is disposed. Setting PageDesigner to null
                // afterwards runs the setter, which clears OwnerScreen once more and leaves the
                // screen with no designer.
                PageDesigner.OwnerScreen = null;
                if (PageDesigner is IDisposable)
                {
                    ((IDisposable)PageDesigner).Dispose();
                }
                PageDesigner = null;
            }

        }
        #endregion

        /// <summary>
        /// Writes the three layer values through their setters, so each raises PropertyChanged.
        /// </summary>
        private void SetMobileLayerOnScreen(double width, double height, bool showBackButton)
        {
            ScreenWidthLayer = width;
            ScreenHeightLayer = height;
            ShowBackButtonInLayer = showBackButton;
        }

        /// <summary>
        /// Zero width and height with no back button is the "no mobile layer" state. The width and
        /// height getters also fall back to it outside mobile mode.
        /// </summary>
        public void SetNoMobileLayers()
        {
            SetMobileLayerOnScreen(0, 0, false);
        }

        /// <summary>
        /// The presets differ in their back-button flag. 1024x704 turns it off, while 1366x768,
        /// 1024x768 and 1920x1080 turn it on.
        /// </summary>
        public void SetMobileLayers1366x768()
        {
            SetMobileLayerOnScreen(1366, 768, true);
        }

        public void SetMobileLayers1024x704()
        {
            SetMobileLayerOnScreen(1024, 704, false);
        }

        public void SetMobileLayers1024x768()
        {
            SetMobileLayerOnScreen(1024, 768, true);
        }

        public void SetMobileLayers1920x1080()
        {
            SetMobileLayerOnScreen(1920, 1080, true);
        }

        /// <summary>
        /// Returns a new ClientFilters holding only the selection and page entries for the named
        /// database, each under that same key.
        /// </summary>
        public ClientFilters GetFilters(string dbName)
        {
            var filter = new ClientFilters();

            var selectionHashtable = new BoardUtilities.GenericSerializableHashtable<string, List<UserSelection>>();
            selectionHashtable.Add(dbName, this.Filters.GetSelection(dbName));
            var pageHashtable = new BoardUtilities.GenericSerializableHashtable<string, List<UserSelection>>();
            pageHashtable.Add(dbName, this.Filters.GetPage(dbName));
            filter.Selections = selectionHashtable;
            filter.Pages = pageHashtable;
            return filter;
        }

        /// <summary>
        /// Client filters are merged into the existing Filters object. Server filters are replaced,
        /// and passing null makes the next ServerFilters read create an empty one.
        /// </summary>
        public void UpdateFilters(ClientFilters newfilters, ServerFilters serverFilters)
        {
            this.Filters.UpdateFilters(newfilters);
            this.ServerFilters = serverFilters;
        }












        #region INotifyPropertyChanged Members

        /// <summary>
        /// The event field is NonSerialized, so subscribers are not carried along when the screen
        /// is binary-serialized.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;




        /// <summary>
        /// Raises PropertyChanged with the given name. Nothing happens when there are no
        /// subscribers.
        /// </summary>
        protected virtual void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }



        #endregion




        /// <summary>
        /// A new screen gets a fresh Guid and the primary display's size as its resolution. It has
        /// no designer until PageDesigner is set.
        /// </summary>
        public Screen()
        {
            SkipPendingDataEntryCheck = false;
            Guid = Guid.NewGuid();
            ScreenResolution = new Size(System.Windows.SystemParameters.PrimaryScreenWidth, System.Windows.SystemParameters.PrimaryScreenHeight);
        }

        /// <summary>
        /// Rebuilds a screen around an existing identity. Assigning the designer through
        /// PageDesigner also sets the designer's OwnerScreen to this screen.
        /// </summary>
        public Screen(Guid existingGuid, string screenName, bool isSynchronized, BoardUtilities.IBoardPageDesigner designer, string defaultDatabase)
        {
            SkipPendingDataEntryCheck = false;
            ScreenResolution = new Size(System.Windows.SystemParameters.PrimaryScreenWidth, System.Windows.SystemParameters.PrimaryScreenHeight);
            Guid = existingGuid;
            ScreenName = screenName;
            IsSynchronized = isSynchronized;
            PageDesigner = designer;
            DefaultDatabase = defaultDatabase;


        }
    }



}
