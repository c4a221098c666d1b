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
    [XmlRootAttribute(Namespace = BoardConstants.SchemaNamespace)]
    [XmlInclude(typeof(SiteMapNode))]
    [KnownType(typeof(SiteMapFolder))]
    [KnownType(typeof(SiteMapNode))]
    [XmlInclude(typeof(SiteMapFolder))]
    public abstract class SiteMapContainer : BoardBindableClass
    {
        private string _iconString;
        private string _id;
        private SiteMapFolder _Parent;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public ImageBrush Icon
        {
            get
            {
                if (BoardContext.Current.CurrentCapsule == null)
                    return null;

                if (!string.IsNullOrEmpty(this._iconString))
                {
                    try
                    {
                       var icon =  (ImageBrush)System.Windows.Markup.XamlReader.Parse(this._iconString);
                       if (!BoardContext.Current.IsProxyService && icon.ImageSource != null)
                       {
                           if (icon.ImageSource.Width == 0 || icon.ImageSource.Height == 0)
                           {
                               return null;
                           }
                       }
                       return icon;
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
                return null;
            }
            set
            {
                if (value == null)
                {
                     this._iconString = null;
                }
                else
                {
                     this._iconString = XamlWriter.Save(value);
                }
                NotifyPropertyChanged("Icon");
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string IconString
        {
            get { return this._iconString; }
            set { _iconString = value; NotifyPropertyChanged("IconString"); }
        }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SiteMapFolder Parent
        {
            get { return _Parent; }
            set { _Parent = value; NotifyPropertyChanged("Parent"); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string ID
        {
            get { return _id; }
            set { _id = value; NotifyPropertyChanged("ID"); }
        }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public abstract string DefaultIcon { get; }

        public abstract bool IsValid();
    }
}
