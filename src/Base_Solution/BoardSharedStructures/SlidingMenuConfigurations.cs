using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml.Serialization;
using BoardBaseClasses;

namespace BoardSharedStructures
{
    [Serializable]
    [DataContractAttribute(Namespace = BoardConstants.SchemaNamespace)]
    [XmlRootAttribute(Namespace = BoardConstants.SchemaNamespace)]
    public class SlidingMenuConfigurations : BoardBindableClass
    {
        [NonSerialized]
        private Brush _background;
        private bool _showImages = true;
        private bool _sameTabCheked = true;
        private string _serializedBackground;
        private MenuItemsConfigurations _menuItemsConfigurations;

        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool SameTabCheked
        {
            get { return _sameTabCheked; }
            set
            {
                _sameTabCheked = value;
                NotifyPropertyChanged("SameTabCheked");
            }
        }

        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool ShowImages
        {
            get { return _showImages; }
            set
            {
                _showImages = value;
                NotifyPropertyChanged("ShowImages");
            }
        }

        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public MenuItemsConfigurations MenuItemsConfigurations
        {
            get { return _menuItemsConfigurations ?? (_menuItemsConfigurations = new MenuItemsConfigurations()); }
            set
            {
                _menuItemsConfigurations = value;
                NotifyPropertyChanged("MenuItemsConfigurations");
            }
        }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Brush Background
        {
            get
            {
                return _background ?? (_background = SerializedBackground != null
                    ? (Brush)XamlReader.Parse(SerializedBackground)
                    : Brushes.White);
            }
            set
            {
                if (value != null)
                {
                    SerializedBackground = XamlWriter.Save(value);
                }
                _background = value;
                NotifyPropertyChanged("Background");
            }
        }

        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SerializedBackground
        {
            get { return _serializedBackground; }
            set
            {
                _serializedBackground = value;
                NotifyPropertyChanged("SerializedBackground");
            }
        }
    }
}
