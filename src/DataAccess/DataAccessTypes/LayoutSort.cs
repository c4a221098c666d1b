/*
 * Holds a bindable sort choice: a block to sort by, a direction, a KeepTop count and a KeepTotals
 * flag. Every setter raises NotifyPropertyChanged with its own property name. AscSort and DescSort
 * are boolean views over SortDirection, and IsEnabled depends only on ChosenBlock. Reset restores
 * the direction, count and totals flag to fixed values.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using BoardUtilities;
using System.Xml.Serialization;

namespace BoardSharedStructures 
{
    [DataContractAttribute(Namespace = "http://schemas.example/Schemas/")]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    [Serializable]
    public class LayoutSort : global::BoardBaseClasses. BoardBindableClass
    {
        private Guid _chosenBlock;
        private AscDesc _sortDirection;
        private int _keepTop;
        
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsEnabled { get { return ChosenBlock != Guid.Empty; } }
        
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Guid ChosenBlock
        {
            get { return _chosenBlock; }
            set { _chosenBlock = value; NotifyPropertyChanged("ChosenBlock"); }
        }

        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public AscDesc SortDirection
        {
            get { return _sortDirection; }
            set { _sortDirection = value; NotifyPropertyChanged("SortDirection"); }
        }

        /// <summary>
        /// Not a data member; its state lives entirely in SortDirection.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AscSort
        {
            get { return (SortDirection == AscDesc.Ascending); }
            // Setting true switches SortDirection to Ascending, which notifies SortDirection and
            // then AscSort. Setting false leaves the direction unchanged but still notifies
            // AscSort. DescSort works the same way for Descending.
            set { if (value) SortDirection = AscDesc.Ascending; NotifyPropertyChanged("AscSort"); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DescSort
        {
            get { return (SortDirection == AscDesc.Descending); }
            set { if (value) SortDirection = AscDesc.Descending; NotifyPropertyChanged("DescSort"); }
        }


        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int KeepTop
        {
            get { return _keepTop; }
            set { _keepTop = value; NotifyPropertyChanged("KeepTop"); }
        }

        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool KeepTotals
        {
            get { return _keepTotals; }
            set { _keepTotals = value; NotifyPropertyChanged("KeepTotals"); }
        }

        /// <summary>
        /// Initialized to true before the constructor body runs, so a new sort keeps totals, just
        /// as after Reset.
        /// </summary>
        private bool _keepTotals = true;

        public LayoutSort()
        {
            ChosenBlock = Guid.Empty;

        }

        public void Reset()
        {
            ChosenBlock = Guid.Empty;
            // After Reset the direction is Descending, KeepTop is 0 and KeepTotals is true. The
            // constructor sets only ChosenBlock, so a new instance starts with the default AscDesc
            // value instead.
            SortDirection = AscDesc.Descending;
            KeepTop = 0;
            KeepTotals = true;
        }
    }
}
