/*
 * Defines a named holder for style settings that raises change notices, an abstract preview that
 * renders a bitmap from its configuration, and a display item that pairs a property name with
 * localized text. Setting a preview's configuration stores it, passes the result of
 * Cloner.XamlClone to GenerateImage, and then notifies for both the configuration and the image.
 * The image getter generates only when nothing has been stored yet.
 */
using System;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using System.Windows;

namespace BoardUtilities
{
    public class BaseStyle : DependencyObject, INotifyPropertyChanged
    {
        private ControlConfigurationProperties confSettings;

        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
        public virtual ControlConfigurationProperties ConfigurationSettings
        {
            get
            {
                return confSettings;
            }
            set
            {
                confSettings = value;
                NotifyPropertyChanged("ConfigurationSettings");
            }
        }

        private string m_name;
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
                NotifyPropertyChanged("Name");
            }
        }

        public override string ToString()
        {
            return Name;
        }

        #region PropertyChanged handling

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// With no subscribers PropertyChanged is null and the call is skipped.
        /// </summary>
        protected virtual void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        #endregion
    }


    public abstract class StylePreview : BaseStyle
    {
        private BitmapSource m_image;

        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
        public override ControlConfigurationProperties ConfigurationSettings
        {
            get
            {
                return base.ConfigurationSettings;
            }
            set
            {
                base.ConfigurationSettings = value;
                GenerateImage(Cloner.XamlClone<ControlConfigurationProperties>(ConfigurationSettings));
                // Raised after GenerateImage has run, so listeners re-read the image once the new
                // bitmap is in place.
                NotifyPropertyChanged("Image");
            }
        }

        protected abstract void GenerateImage(ControlConfigurationProperties confSettings);
        public BitmapSource Image
        {
            get
            {
                // m_image is private, so it becomes non-null only if GenerateImage assigns through
                // the Image setter. Otherwise every read calls GenerateImage again and returns
                // null.
                if (m_image == null)
                    GenerateImage(Cloner.XamlClone<ControlConfigurationProperties>(ConfigurationSettings));
                return m_image;
            }
            set
            {
                m_image = value;
                NotifyPropertyChanged("Image");
            }
        }
    }

    public class FormattingObject
    {
        string _displayedName;
        string _propertyName;
        static FormattingObject _entireControl;

        public string DisplayedName
        {
            // Localizes on every assignment, so the stored text is already translated, while
            // PropertyName keeps the raw string.
            set { _displayedName = Globalization.Localize.Me(value); }
            get { return _displayedName; }
        }
        public string PropertyName
        {
            set { _propertyName = value; }
            get { return _propertyName; }
        }

        public FormattingObject(string displayedName)
        {
            // With one argument, the raw string becomes the property name and its localized form
            // becomes the display name.
            this.DisplayedName = displayedName;
            this.PropertyName = displayedName;
        }
        public FormattingObject(string propertyName, string displayedName)
        {
            this.PropertyName = propertyName;
            this.DisplayedName = displayedName;
        }

        public override string ToString()
        {
            return DisplayedName;
        }

        public static FormattingObject EntireControl
        {
            get
            {
                // Built on first read and shared afterwards. Its empty PropertyName sets it apart
                // from the per-property entries.
                if (_entireControl == null)
                {
                    _entireControl = new FormattingObject(string.Empty, "<" + Globalization.Localize.Me("Entire Control") + ">");
                }
                return _entireControl;
            }
        }
    }

}
