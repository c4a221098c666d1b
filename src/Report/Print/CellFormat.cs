/*
 * Describes the print formatting of one report cell: number format, prefix and suffix symbols,
 * font, alignment, colours and border. Each WPF object (brushes, font family, border thickness) is
 * stored twice. One copy is a XAML string that serializers write, and the other is a cached object
 * rebuilt lazily from that string on first read. The object setters keep both copies in step,
 * while the *Serialize properties touch only the string. RowFormat calls CleanDefaultValues and
 * then IsEmpty to decide whether a format carries anything worth keeping, and it queries
 * ShouldMeasureHeight and HasCustomFont against a base font.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using BoardSharedStructures;
using BoardUtilities.Globalization;

namespace BoardSharedStructures
{
    [System.Serializable(), DataContract( Namespace = "http://jalmenia.com/Schemas/" ), XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    public class CellFormat
    {
        /// <summary>
        /// Each m_Serialized* string is the persisted form; the NonSerialized field next to it is a
        /// cache that the matching property getter rebuilds from the string.
        /// </summary>
        private string m_SerializedBackground;
        [System.NonSerialized]
        private System.Windows.Media.Brush m_Background;
        private string m_SerializedForeground;
        [System.NonSerialized]
        private System.Windows.Media.Brush m_Foreground;
        private string m_SerializedFontFamily;
        [System.NonSerialized]
        private System.Windows.Media.FontFamily m_FontFamily;
        private string m_SerializedBorder;
        [System.NonSerialized]
        private System.Windows.Media.Brush m_Border;
        private string m_SerializedBorderThickness;
        [System.NonSerialized]
        private System.Nullable<System.Windows.Thickness> m_BorderThickness;

        /// <summary>
        /// Name of a summary function; when set, PreSymbol localizes it and puts it in front of the
        /// user's own symbol.
        /// </summary>
        private string m_SummaryFunction;

        private string m_UserTypedPreSymbol;

        /// <summary>
        /// Drops values equal to the defaults so that IsEmpty treats them as unset. Only brushes
        /// already cached in the fields are tested, so a brush held only as a string is kept. For
        /// the thickness only the string is cleared; the cached value stays, so BorderThickness
        /// still returns it while IsEmpty sees it as unset.
        /// </summary>
        public void CleanDefaultValues(TextAlignment defaultHorizontalAlignment)
        {
            if (m_Background != null && m_Background.IsTransparent()) m_SerializedBackground = null;
            if (m_Foreground != null && m_Foreground.IsTransparent()) m_SerializedForeground = null;
            if (m_Border != null && m_Border.IsTransparent()) m_SerializedBorder = null;
            if (m_BorderThickness.HasValue)
            {
                var borderThickness = m_BorderThickness.GetValueOrDefault();
                // (0,0,1,1) is the thickness RowFormat also assumes when none is set, so it counts
                // as the default here.
                if (
                    borderThickness.Left == 0 &&
                    borderThickness.Top == 0 &&
                    borderThickness.Right == 1 &&
                    borderThickness.Bottom == 1
                    )
                {
                    m_SerializedBorderThickness = null;
                }
            }

            if (TextAlignment.HasValue && TextAlignment.Value == defaultHorizontalAlignment)
            {
                TextAlignment = null;
            }
        }

        /// <summary>
        /// A format is empty only when every member holds its default. That means DecDigits -1,
        /// FontSize NaN, no serialized colours, font or thickness, no alignment, no bold or italic,
        /// no parentheses, and no prefix or suffix. A SummaryFunction alone makes the format
        /// non-empty, because it feeds PreSymbol.
        /// </summary>
        public bool IsEmpty()
        {
            if (HasPreOrPost() ||
                DecDigits != -1 ||
                IsBold ||
                IsItalic ||
                m_SerializedForeground != null ||
                m_SerializedBackground != null ||
                m_SerializedBorder != null ||
                m_SerializedBorderThickness != null ||
                !double.IsNaN(m_FontSize) ||
                m_SerializedFontFamily != null ||
                TextAlignment.HasValue ||
                FormatNegativeNumbersWithParentheses == true )
            {
                return false;
            }
            return true;
        }

        [DataMember]
        [DefaultValue(-1)]
        public int DecDigits
        {
            get { return m_DecDigits; }
            set { m_DecDigits = value; }
        }

        [XmlIgnore]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public string PreSymbol
        {
            get
            {
                // Example: with SummaryFunction "Sum" and UserTypedPreSymbol "$", the result is
                // the localized text for "Sum", a space, then "$". With no function it is just the
                // user's symbol. The setter writes only the user part.
                return ( !string.IsNullOrEmpty( m_SummaryFunction ) ? Localize.Me( m_SummaryFunction ) + " " : string.Empty ) + m_UserTypedPreSymbol;
            }

            set { m_UserTypedPreSymbol = value; }
        }

        [DataMember]
        [DefaultValue(null)]
        public string SummaryFunction
        {
            get { return m_SummaryFunction; }
            set { m_SummaryFunction = value; }
        }
        [DataMember]
        [DefaultValue( null )]
        public string UserTypedPreSymbol
        {
            get { return m_UserTypedPreSymbol; }
            set { m_UserTypedPreSymbol = value; }
        }

        [DefaultValue( null )]
        [DataMember]
        public string PostSymbol { get; set; }

        [DataMember]
        [DefaultValue( null )]
        public TextAlignment? TextAlignment { get; set; }

        [DataMember]
        [DefaultValue( false )]
        public bool FormatNegativeNumbersWithParentheses { get; set; }

        /// <summary>
        /// Marked obsolete as an error, so any code that references this property fails to compile.
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [System.Obsolete("Non usata", true)]
        public int DecSeparator { get; set; }

        [DataMember]
        [DefaultValue( false )]
        public bool IsBold { get; set; }

        [DataMember]
        [DefaultValue( false )]
        public bool IsItalic { get; set; }

        [DataMember]
        [DefaultValue(System.Double.NaN)]
        public double FontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        [XmlIgnore]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public FontFamily FontFamily
        {
            get
            {
                // On first read the font family is parsed from the text of the FontFamily element
                // in the saved XAML, then cached. It stays null when nothing was saved.
                if( m_FontFamily == null && m_SerializedFontFamily != null )
                {
                    m_FontFamily = new System.Windows.Media.FontFamily(ReadXamlElementText(m_SerializedFontFamily, "FontFamily"));
                }
                return m_FontFamily;
            }
            set
            {
                m_SerializedFontFamily = value != null ? System.Windows.Markup.XamlWriter.Save( value ) : null;
                m_FontFamily = value;
            }
        }

        /// <summary>
        /// XmlSerializer ignores this property and uses BorderThicknessSerialize instead, but it is
        /// still a data member for the data contract serializer.
        /// </summary>
        [XmlIgnore]
        [DataMember]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public System.Nullable<System.Windows.Thickness> BorderThickness
        {
            get
            {
                if( m_BorderThickness.HasValue )
                {
                    return m_BorderThickness;
                }
                if( m_SerializedBorderThickness != null )
                {
                    // ThicknessConverter parses the element text with the invariant culture; for
                    // example "0,0,1,1" gives Left 0, Top 0, Right 1, Bottom 1.
                    m_BorderThickness = (System.Windows.Thickness)new System.Windows.ThicknessConverter().ConvertFromInvariantString( ReadXamlElementText( m_SerializedBorderThickness, "Thickness" ) );
                    return m_BorderThickness;
                }
                return null;
            }
            set
            {
                m_SerializedBorderThickness = value.HasValue ? System.Windows.Markup.XamlWriter.Save( value ) : null;
                m_BorderThickness = value;
            }
        }

        [XmlIgnore]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public System.Windows.Media.Brush Border
        {
            // Returns the cached brush if there is one. Otherwise it builds a brush from the saved
            // string through BrushFactory and caches it, or falls back to Brushes.Transparent
            // without caching. The getter never returns null, and Background and Foreground work
            // the same way.
            get
            {
                if( m_Border != null )
                {
                    return m_Border;
                }
                if( m_SerializedBorder != null )
                {
                    m_Border = BrushFactory.Current.GetBrush( m_SerializedBorder );
                    return m_Border;
                }
                return Brushes.Transparent;
            }
            set
            {
                // Saves the brush as XAML (null clears it), caches it and passes it to
                // BrushFactory.Current.Process, null included.
                m_SerializedBorder = ( value == null ) ? null : System.Windows.Markup.XamlWriter.Save( value );
                m_Border = value;
                BrushFactory.Current.Process( value );
            }
        }

        [XmlIgnore]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public System.Windows.Media.Brush Background
        {
            get
            {
                if( m_Background != null )
                {
                    return m_Background;
                }
                if( m_SerializedBackground != null )
                {
                    m_Background = BrushFactory.Current.GetBrush( m_SerializedBackground );
                    return m_Background;
                }
                return Brushes.Transparent;
            }
            set
            {
                m_SerializedBackground = ( value == null ) ? null : System.Windows.Markup.XamlWriter.Save( value );
                m_Background = value;
                BrushFactory.Current.Process( value );
            }
        }

        [XmlIgnore]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public System.Windows.Media.Brush Foreground
        {
            get
            {
                if( m_Foreground != null )
                {
                    return m_Foreground;
                }
                if( m_SerializedForeground != null )
                {
                    m_Foreground = BrushFactory.Current.GetBrush( m_SerializedForeground );
                    return m_Foreground;
                }
                return Brushes.Transparent;
            }
            set
            {
                m_SerializedForeground = ( value == null ) ? null : System.Windows.Markup.XamlWriter.Save( value );
                m_Foreground = value;
                BrushFactory.Current.Process( value );
            }
        }


        /// <summary>
        /// Raw string accessors used by serialization. Setting one replaces only the string; if an
        /// object was already cached from an earlier value, the matching getter still returns that
        /// object.
        /// </summary>
        [DataMember]
        [DefaultValue( null )]
        public string FontFamilySerialize
        {
            get { return m_SerializedFontFamily; }
            set { m_SerializedFontFamily = value; }
        }

        [DataMember]
        [DefaultValue( null )]
        public string BorderThicknessSerialize
        {
            get { return m_SerializedBorderThickness; }
            set { m_SerializedBorderThickness = value; }
        }

        [DataMember]
        [DefaultValue( null )]
        public string BorderSerialize
        {
            get { return m_SerializedBorder; }
            set { m_SerializedBorder = value; }
        }

        [DataMember]
        [DefaultValue( null )]
        public string BackgroundSerialize
        {
            get { return m_SerializedBackground; }
            set { m_SerializedBackground =  value; }
        }

        [DataMember]
        [DefaultValue( null )]
        public string ForegroundSerialize
        {
            get { return m_SerializedForeground; }
            set { m_SerializedForeground = value; }
        }

        /// <summary>
        /// True when an explicit size differs from the base size by more than 3, or when the font
        /// family differs. Example: a base of 10 with a size of 13 gives false here, while
        /// HasCustomFont, with its tolerance of 2, gives true.
        /// </summary>
        public bool ShouldMeasureHeight(FontFamily fontFamily, double fontSize)
        {
            if (!double.IsNaN(m_FontSize))
            {
                if (m_FontSize > fontSize + 3 || m_FontSize < fontSize - 3)
                    return true;
            }
            if (FontFamily != null && !FontFamily.Equals(fontFamily))
                return true;
            return false;
        }

        public bool HasCustomFont(FontFamily fontFamily, double fontSize)
        {
            if (!double.IsNaN(FontSize))
            {
                if (FontSize > fontSize + 2 || FontSize < fontSize - 2)
                    return true;
            }
            if (FontFamily != null && !FontFamily.Equals(fontFamily))
                return true;
            return false;
        }

        public bool HasPreOrPost()
        {
            return !string.IsNullOrEmpty(PreSymbol) || !string.IsNullOrEmpty(PostSymbol);
        }

        /// <summary>
        /// Reads the root element of a saved XAML fragment and returns its text content. The root's
        /// local name must equal elementName, otherwise an XmlException is thrown. DTDs are ignored
        /// and no resolver is set, so external references are not resolved.
        /// </summary>
        private static string ReadXamlElementText(string xaml, string elementName)
        {
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
            using (var reader = XmlReader.Create(new StringReader(xaml), settings))
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element || reader.LocalName != elementName)
                    throw new XmlException("Unexpected element in serialized " + elementName + ".");
                return reader.ReadElementContentAsString();
            }
        }

        /// <summary>
        /// NaN and -1 mean "not set"; they match the DefaultValue attributes and the checks in
        /// IsEmpty.
        /// </summary>
        private double m_FontSize = double.NaN;
        private int m_DecDigits = -1;
    }
}
