/*
 * Holds the look of one sliding-menu entry (brushes, font style, weight, size and family, and icon
 * size) both as bindable WPF values and as strings that serialization keeps. Brushes and font
 * style and weight live in NonSerialized fields. Their persisted form is XAML text written by
 * XamlWriter.Save and read back with XamlReader.Parse, and brush text is parsed only after
 * SlidingMenuConfigurations.IsMediaOnlyXaml accepts it. The brush and font setters, and
 * SerializedForeground, end by calling notifyChangesToParent, which forwards the change to the
 * IActionExecuter that MenuItemsConfigurations pushes into each item.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml.Serialization;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using BoardBaseClasses;

namespace BoardSharedStructures
{
    [Serializable]
    [DataContractAttribute(Namespace = BoardConstants.SchemaNamespace)]
    [XmlRootAttribute(Namespace = BoardConstants.SchemaNamespace)]
    public class MenuItemConfigurations : BoardBindableClass
    {
        /// <summary>
        /// Cache for Background; because it isn't serialized, it is rebuilt from
        /// SerializedBackground on the first read after loading.
        /// </summary>
        [NonSerialized]
        private Brush mBackground;
        /// <summary>
        /// Fallback used by the Background getter when there is no acceptable serialized
        /// background.
        /// </summary>
        [NonSerialized]
        private Brush mDefaultBackground;
        [NonSerialized]
        private FontStyle mFontStyle;
        [NonSerialized]
        private FontWeight mFontWeight;
        [NonSerialized]
        private Brush mForeground;
        /// <summary>
        /// These strings are the persisted form of the brush and font fields above and hold XAML
        /// text produced by XamlWriter.Save.
        /// </summary>
        private string mSerializedBackground;
        private string mSerialzedStyle;
        private string mSerialzedFontWeight;
        private string mSerialzedForeground;
        private Visibility mImageVisibility;
        /// <summary>
        /// Receiver of change notifications; it is not persisted, so it must be assigned again
        /// after deserialization before notifyChangesToParent reaches anyone.
        /// </summary>
        [NonSerialized]
        private IActionExecuter mActionExecuter;
        
        [NonSerialized]
        private Brush mDefaultIcon;
        /// <summary>
        /// Defaults used until a value is set or deserialized: font size 11, Tahoma, and a 16 by 16
        /// icon.
        /// </summary>
        private double mFontSize = 11;
        private string mFontFamily = "Tahoma";
        private double mIconWidth = 16;
        private double mIconHeight = 16;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public Visibility ImageVisibility
        {
            get { return this.mImageVisibility; }
            set
            {
                mImageVisibility = value;
                NotifyPropertyChanged("ImageVisibility");
            }
        }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Brush DefaultIcon
        {
            get { return this.mDefaultIcon; }
            set
            {
                this.mDefaultIcon = value;
                this.NotifyPropertyChanged("DefaultIcon");
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public double IconWidth
        {
            get { return this.mIconWidth; }
            set
            {
                this.mIconWidth = value;
                this.NotifyPropertyChanged("IconWidth");
            }
        }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double IconHeight
        {
            get { return this.mIconHeight; }
            set
            {
                this.mIconHeight = value;
                this.NotifyPropertyChanged("IconHeight");
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public IActionExecuter ActionExecuter
        {
            get { return this.mActionExecuter; }
            set
            {
                this.mActionExecuter = value;
                this.NotifyPropertyChanged("ActionExecuter");
            }
        }

        /// <summary>
        /// Setting this string directly also notifies the executer, unlike SerializedBackground.
        /// The cached mForeground is not cleared, so if Foreground was already read it keeps
        /// returning the earlier brush.
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string SerializedForeground
        {
            get { return this.mSerialzedForeground; }
            set
            {
             this.mSerialzedForeground = value;
             this.NotifyPropertyChanged("SerializedForeground");
             this.notifyChangesToParent();
            }
        }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Brush Foreground
        {
            // Builds the brush lazily: parses SerializedForeground only when IsMediaOnlyXaml
            // accepts it, otherwise uses black, and caches the result. Malformed XML in the string
            // makes IsMediaOnlyXaml throw XmlException out of this getter.
            get
            {
                return mForeground ?? (mForeground = SerializedForeground != null && SlidingMenuConfigurations.IsMediaOnlyXaml(SerializedForeground)
                         ? (Brush)XamlReader.Parse(SerializedForeground)
                         : Brushes.Black); 
            }
            set
            {
                // A null value leaves the serialized text in place while clearing the cache, so
                // the next read parses that text again or falls back to black. A non-null value
                // reaches notifyChangesToParent twice, once through the SerializedForeground
                // setter and once below.
                if (value != null)
                {
                    SerializedForeground = XamlWriter.Save(value);
                }
                mForeground = value;
                NotifyPropertyChanged("Foreground");
                this.notifyChangesToParent();
            } 
        }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Brush DefaultBackground //does not correspond to DefaultIcon it is simply used to get not loaded configurations bg.
        {
            get { return this.mDefaultBackground; }
            set
            {
                this.mDefaultBackground = value;
                this.NotifyPropertyChanged("DefaultBackground");
            }
        }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Brush Background
        {
            get
            {
                // Same lazy pattern as Foreground, but the fallback is DefaultBackground. A
                // non-null fallback is cached, so later DefaultBackground changes have no effect
                // here until Background is set, while a null fallback is tried again on each read.
                return mBackground ?? (mBackground = SerializedBackground != null && SlidingMenuConfigurations.IsMediaOnlyXaml(SerializedBackground)
                         ? (Brush) XamlReader.Parse(SerializedBackground)
                         : DefaultBackground);
            }
            set
            {
                // Unlike Foreground, null also clears the serialized text, so after Background =
                // null reads fall back to DefaultBackground; the SerializedBackground setter
                // raises no executer call, so only the call below does.
                SerializedBackground = value !=null ? XamlWriter.Save(value) : null;
                mBackground = value;
                NotifyPropertyChanged("Background");
                this.notifyChangesToParent();
            }
        }

        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SerializedBackground
        {
            get { return mSerializedBackground; }
            set
            {
                mSerializedBackground = value;
                NotifyPropertyChanged("SerializedBackground");
            }
        }

        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SerializedFontStyle
        {
            get { return mSerialzedStyle; }
            set
            {
                mSerialzedStyle = value;
                NotifyPropertyChanged("SerializedFontStyle");
            }
        }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public FontStyle FontStyle
        {
            get
            {
                // Parsed on every read rather than cached, so a change to SerializedFontStyle
                // shows at once; a null string gives Normal, and mFontStyle only mirrors the last
                // read.
                return mFontStyle = SerializedFontStyle != null
                         ? (FontStyle) XamlReader.Parse(SerializedFontStyle)
                         : FontStyles.Normal; 
            }
            set
            {
                SerializedFontStyle = XamlWriter.Save(value);
                mFontStyle = value;
                NotifyPropertyChanged("FontStyle");
                this.notifyChangesToParent();
            }
        }

        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SerializedFontWeight
        {
            get { return mSerialzedFontWeight; }
            set
            {
                mSerialzedFontWeight = value;
                NotifyPropertyChanged("SerializedFontWeight");
            }
        }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public FontWeight FontWeight
        {
            get
            {
                // Same pattern as FontStyle: parsed again on each read, and Normal when
                // SerializedFontWeight is null.
                return mFontWeight = SerializedFontWeight != null
                         ? (FontWeight) XamlReader.Parse(SerializedFontWeight)
                         : FontWeights.Normal; 
            }
            set
            {
                SerializedFontWeight = XamlWriter.Save(value);
                mFontWeight = value;
                NotifyPropertyChanged("FontWeight");
                this.notifyChangesToParent();
            }
        }

        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public double FontSize
        {
            get { return mFontSize; }
            set
            {
                mFontSize = value;
                NotifyPropertyChanged("FontSize");
                this.notifyChangesToParent();
            }
        }

        /// <summary>
        /// Persisted font name that FontFamily reads and writes; setting it here raises no executer
        /// call.
        /// </summary>
        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SerializableFontFamily
        {
            get { return mFontFamily; }
            set
            {
                mFontFamily = value;
                NotifyPropertyChanged("SerializableFontFamily");
            }
        }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public FontFamily FontFamily
        {
            // Resolves the stored name through FontFamilyComboBox.GetFontFamily on every read, so
            // the name string is the only state kept.
            get { return FontFamilyComboBox.GetFontFamily(mFontFamily); }
            set
            {
                // FontFamily.ToString gives the family source name; a null value stores null.
                mFontFamily = value != null ? value.ToString() : null;
                NotifyPropertyChanged("FontFamily");
                this.notifyChangesToParent();
            }
        }

        /// <summary>
        /// Tells the owner that a style changed by calling Execute with an empty string; with no
        /// executer assigned, the change is only raised as a property change.
        /// </summary>
        protected void notifyChangesToParent()
        {
            if (ActionExecuter != null)
            {
                ActionExecuter.Execute(string.Empty);
            }
        }
    }
}
