/*
 * Holds a bindable filter choice: a block to filter on and optional minimum and maximum values.
 * Each setter raises NotifyPropertyChanged with its own property name. IsEnabled depends only on
 * whether a block is chosen, and Reset returns all three values to their starting state.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Xml.Serialization;

namespace BoardSharedStructures {

    [DataContractAttribute(Namespace = "http://schemas.example/Schemas/")]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    [Serializable]
    public class LayoutFilter : global::BoardBaseClasses.BoardBindableClass
    {
        private Guid _chosenBlock;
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

        private double? _minValue;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DataMember]
        public double? MinValue
        {
            get { return _minValue; }
            set { _minValue = value; NotifyPropertyChanged("MinValue"); }
        }

        private double? _maxValue;
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public double? MaxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; NotifyPropertyChanged("MaxValue"); }
        }

       
        public LayoutFilter()
        {
            // Guid.Empty is already the field's default, but assigning through the setter also
            // raises a ChosenBlock change notification.
            ChosenBlock = Guid.Empty;

        }

        public void Reset()
        {
            ChosenBlock = Guid.Empty;
            // After Reset, both bounds are null and IsEnabled is false; each assignment raises its
            // own notification.
            MinValue = null;
            MaxValue = null;

        }
    }
}
