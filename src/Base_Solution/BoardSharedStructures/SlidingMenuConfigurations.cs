/*
 * Top-level settings of the sliding menu: flags for images and same-tab behavior, the per-level
 * item styles in MenuItemsConfigurations, and a panel background persisted as XAML text.
 * IsMediaOnlyXaml is the check that this class and MenuItemConfigurations run before passing
 * stored brush text to XamlReader.Parse.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml;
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
        /// <summary>
        /// Both flags default to true until they are set or deserialized.
        /// </summary>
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
            // Created on first read, so callers never get null.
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
                // Parses SerializedBackground when IsMediaOnlyXaml accepts it, otherwise falls
                // back to white, and caches the brush.
                return _background ?? (_background = SerializedBackground != null && IsMediaOnlyXaml(SerializedBackground)
                    ? (Brush)XamlReader.Parse(SerializedBackground)
                    : Brushes.White);
            }
            set
            {
                // A null value keeps the stored text but clears the cache, so the next read parses
                // that text again.
                if (value != null)
                {
                    SerializedBackground = XamlWriter.Save(value);
                }
                _background = value;
                NotifyPropertyChanged("Background");
            }
        }

        /// <summary>
        /// Accepts text only if each element's namespace is mapped, by an XmlnsDefinition in the
        /// assembly that defines Brush, to System.Windows.Media. The part of the element name
        /// before a dot must also name a type in that namespace of that assembly. Attributes must
        /// be unprefixed or namespace declarations, and no value may start with { after leading
        /// spaces. Example: a SolidColorBrush with a Color attribute passes, but adding x:Key
        /// fails. Malformed XML throws XmlException to the caller.
        /// </summary>
        internal static bool IsMediaOnlyXaml(string xaml)
        {
            var assembly = typeof(Brush).Assembly;
            var definitions = assembly.GetCustomAttributes(typeof(XmlnsDefinitionAttribute), false);
            using (var reader = XmlReader.Create(new StringReader(xaml)))
            {
                while (reader.Read())
                {
                    if (reader.NodeType != XmlNodeType.Element) continue;
                    var mapped = false;
                    foreach (XmlnsDefinitionAttribute definition in definitions)
                    {
                        if (definition.XmlNamespace == reader.NamespaceURI && definition.ClrNamespace == "System.Windows.Media")
                            mapped = true;
                    }
                    // Property elements such as LinearGradientBrush.GradientStops are checked as
                    // their owning type.
                    var typeName = reader.LocalName.Split('.')[0];
                    if (!mapped || assembly.GetType("System.Windows.Media." + typeName) == null) return false;
                    while (reader.MoveToNextAttribute())
                    {
                        if (reader.Value.TrimStart().StartsWith("{") || (reader.NamespaceURI.Length != 0 && reader.NamespaceURI != "http://www.w3.org/2000/xmlns/")) return false;
                    }
                    reader.MoveToElement();
                }
            }
            return true;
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
