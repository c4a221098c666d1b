/*
 * Base of the site-map tree shared by folders and nodes: it carries an ID, a non-serialized Parent
 * link, and an icon stored as XAML text in IconString. Icon turns that text back into an
 * ImageBrush only after IsSafeIconMarkup has walked the markup and accepted every element and
 * attribute. For anything it can't use, Icon returns null instead of throwing. Subclasses supply
 * DefaultIcon and IsValid.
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
    [XmlRootAttribute(Namespace = BoardConstants.SchemaNamespace)]
    [XmlInclude(typeof(SiteMapNode))]
    [KnownType(typeof(SiteMapFolder))]
    [KnownType(typeof(SiteMapNode))]
    [XmlInclude(typeof(SiteMapFolder))]
    public abstract class SiteMapContainer : BoardBindableClass
    {
        private string _iconString;
        private string _id;
        /// <summary>
        /// Parent is XmlIgnore, so it is null after deserialization until
        /// SiteMapDefinition.SetParent restores it.
        /// </summary>
        private SiteMapFolder _Parent;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public ImageBrush Icon
        {
            get
            {
                // Returns null when no capsule is open, when the text is empty, when the markup
                // check fails, when parsing throws, or when the root is not an ImageBrush (the
                // cast throws and is caught below).
                if (BoardContext.Current.CurrentCapsule == null)
                    return null;

                if (!string.IsNullOrEmpty(this._iconString) && IsSafeIconMarkup(this._iconString))
                {
                    try
                    {
                       var icon =  (ImageBrush)System.Windows.Markup.XamlReader.Parse(this._iconString);
                       // Outside the proxy service, an image with zero width or height counts as
                       // unusable and gives null.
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
                     // Only Icon is raised, not IconString, although the text behind both changes.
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

        private const string PresentationNs = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private const string XamlNs = "http://schemas.microsoft.com/winfx/2006/xaml";
        private const string XmlnsNs = "http://www.w3.org/2000/xmlns/";
        private const string XmlNs = "http://www.w3.org/XML/1998/namespace";

        /// <summary>
        /// Element names allowed by IsSafeIconMarkup, compared after a property-element name is cut
        /// at its dot, so ImageBrush.RelativeTransform counts as ImageBrush.
        /// </summary>
        private static readonly string[] AllowedIconElements =
        {
            "ImageBrush", "BitmapImage", "TransformGroup", "TransformCollection", "MatrixTransform",
            "ScaleTransform", "TranslateTransform", "RotateTransform", "SkewTransform"
        };

        /// <summary>
        /// Reads the markup as plain XML with DTDs prohibited and no resolver. It returns false at
        /// the first element outside the presentation namespace or the allow list, and also on any
        /// XmlException such as malformed text.
        /// </summary>
        private static bool IsSafeIconMarkup(string markup)
        {
            try
            {
                var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                using (var reader = XmlReader.Create(new StringReader(markup), settings))
                {
                    while (reader.Read())
                    {
                        if (reader.NodeType != XmlNodeType.Element)
                            continue;
                        if (reader.NamespaceURI != PresentationNs)
                            return false;
                        string name = reader.LocalName;
                        int dot = name.IndexOf('.');
                        if (dot >= 0)
                            name = name.Substring(0, dot);
                        if (Array.IndexOf(AllowedIconElements, name) < 0)
                            return false;
                        while (reader.MoveToNextAttribute())
                        {
                            string ns = reader.NamespaceURI;
                            string value = reader.Value;
                            // Namespace declarations, including the default xmlns, may bind only
                            // the presentation and XAML namespaces.
                            if (ns == XmlnsNs)
                            {
                                if (value != PresentationNs && value != XamlNs)
                                    return false;
                                continue;
                            }
                            // Other attributes must be unprefixed or in the presentation, XAML or
                            // xml namespace, so x:Key and xml:space pass.
                            if (ns.Length != 0 && ns != PresentationNs && ns != XamlNs && ns != XmlNs)
                                return false;
                            // A value starting with { would be read as a markup extension, so only
                            // the {} escape and exactly {x:Null} get through. Example:
                            // ImageSource="{Binding}" rejects the markup, while
                            // ImageSource="{}{text" does not.
                            if (value.StartsWith("{") && !value.StartsWith("{}") && value != "{x:Null}")
                                return false;
                        }
                        // Moves the reader back to the element so the next Read continues past it
                        // instead of from its attributes.
                        reader.MoveToElement();
                    }
                }
                return true;
            }
            catch (XmlException)
            {
                return false;
            }
        }
    }
}
