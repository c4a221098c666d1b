/*
 * Holds a control's appearance settings, and each one raises a change notice when set. Brush
 * values are kept in two forms: a live object field marked NonSerialized sits beside a serialized
 * string field. SetPropertyValue fills both fields and notifies. GetPropertyValue rebuilds the
 * object from the string, or from a default, when the object field is empty, and caches it there.
 * Width and Height ignore values above three times the primary screen size, empty string settings
 * are left out of serialization, and several obsolete members are kept as error-level
 * placeholders.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Markup;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BoardBaseClasses;
namespace BoardUtilities
{
	/// <summary>
	/// Contiene le proprietà per settare la configurazione di aspetto dei controlli (style)
    /// quindi tutte le proprietà all'interno di questa classe sono di  aspetto (non di funzionalità).
    /// NON TUTTE LE PROPRIETA' SONO OBBLIGATORIE.
	/// </summary>
	[Serializable]
	public class ControlConfigurationProperties : BoardBindableClass
	{
        private double m_rotation;

		/// <summary>
		/// Rotazione della chart in gradi.
		/// </summary>
		[System.ComponentModel.DefaultValue(0d)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [IsFormattingSetting()]
		public double Rotation
		{
			get
			{
				return m_rotation;
			}
			set
			{
				this.m_rotation = value;
				this.NotifyPropertyChanged("Rotation");
			}
		}

		/// <summary>
		/// Cached brush object. It is not serialized, so after deserialization it is null and is
		/// rebuilt from _backgroundName on the next read.
		/// </summary>
		[NonSerialized]
		private object _background;
		private string _backgroundName;

        /// <summary>
        /// Subclasses can override this fallback. The returned string goes through the Brush type
        /// converter, so it must be a form that converter accepts; here it is white's color string.
        /// </summary>
        protected virtual string GetDefaultBackground()
        {
            return Brushes.White.ToString();
        }


		//Valori di default del controllo senza il bisogno di inserire altri dati.
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [IsFormattingSetting()]
        public virtual Brush Background
		{
			get
			{
                // With nothing stored, the default string is converted once and cached in
                // _background. For example, a fresh instance yields a white SolidColorBrush that
                // later reads reuse.
                Brush background = (Brush)this.GetPropertyValue(ref _background, typeof(Brush), this._backgroundName, GetDefaultBackground());
                return GetValidBrush(background);
            }
			set
			{
				this.SetPropertyValue(ref this._background, ref this._backgroundName, value, "Background");
			}
		}

        /// <summary>
        /// Returns null for an ImageBrush with no image source. Outside the proxy service, it looks
        /// up a public IsImageValid property on the source's type by reflection. When that property
        /// reads false, it returns a brush built from the default background string instead. Any
        /// other brush, or an image source without that property, comes back unchanged.
        /// </summary>
        protected Brush GetValidBrush(Brush tmpBrush)
        {
            if (tmpBrush is System.Windows.Media.ImageBrush)
            {
                if (((System.Windows.Media.ImageBrush)tmpBrush).ImageSource == null) return null;

                System.Windows.Media.ImageSource source = ((System.Windows.Media.ImageBrush)tmpBrush).ImageSource;
                    
                if (!BoardContext.Current.IsProxyService)
                {
                    System.Reflection.PropertyInfo pinfo = source.GetType().GetProperty("IsImageValid");
                    if (pinfo != null)
                    {
                        bool exist = (bool)pinfo.GetValue(source, null);

                        if (!exist)
                        {
                            
                            TypeConverter convt = TypeDescriptor.GetConverter(typeof(Brush)); //Windows runtime environment helps to convert.

                            return (Brush)convt.ConvertFromString(GetDefaultBackground());
                        }
                    }
                }
               
            }
            return tmpBrush;
        }

        private bool _IsTransparent = false;
        [System.ComponentModel.DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [IsFormattingSetting()]   
        public bool IsTransparent
        {
            get
            {
                return _IsTransparent;
            }
            set
            {
                _IsTransparent = value;
                NotifyPropertyChanged("IsTransparent");
            }
        }

        /// <summary>
        /// The initializer and the DefaultValue attribute both hold 30, so a new instance counts as
        /// default for serializers and designers that honour DefaultValue.
        /// </summary>
        private double _TransparencyAlpha = 30;
        [IsFormattingSetting()]
        [System.ComponentModel.DefaultValue(30d)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public double TransparencyAlpha
        {
            get
            {
                return _TransparencyAlpha;
            }

            set
            {
                _TransparencyAlpha = value;
                this.NotifyPropertyChanged("TransparencyAlpha");
            }
        }

        private bool _isDropShadowVisible;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [IsFormattingSetting()]
        [System.ComponentModel.DefaultValue(false)]
        public bool IsDropShadowVisible
        {
            get
            {
                return _isDropShadowVisible;
            }

            set
            {
                _isDropShadowVisible = value;
                NotifyPropertyChanged("IsDropShadowVisible");
            }
        }
       
        private double _width = 300;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public double Width
        {
            get
            {
                return _width;
            }

            set
            {
                // Values above three times the primary screen width are ignored, but the change
                // notice is still raised, so bindings re-read the old width. NaN passes. For
                // example, on a 1920-pixel screen the limit is 5760, so 5000 is accepted and 6000
                // is dropped.
                if (
                    value <= System.Windows.SystemParameters.PrimaryScreenWidth * 3   ||
                    double.IsNaN(value)
                    )
                {
                    this._width = value;
                }
                this.NotifyPropertyChanged("Width");
            }
        }

        private double _height = 200;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public virtual double Height
        {
            get
            {
                return _height;
            }
            set
            {
                // Same rule as Width, measured against three times the primary screen height.
                if (
                    value <= System.Windows.SystemParameters.PrimaryScreenHeight * 3 ||
                    double.IsNaN(value)
                    )
                {
                    this._height = value;
                }
                NotifyPropertyChanged("Height");
            }
        }
      
        private bool _AnchorScreenSize = false;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [System.ComponentModel.DefaultValue(false)]
        public bool AnchorScreenSize
        {
            get
            {
                return this._AnchorScreenSize;
            }

            set
            {
                this._AnchorScreenSize = value;
                NotifyPropertyChanged("AnchorScreenSize");
            }
        }

        private string _annotation = string.Empty;

        /// <summary>
        /// Serializers that follow the ShouldSerialize pattern omit Annotation when it is null or
        /// empty. On load the field then keeps its initial empty string.
        /// </summary>
        public bool ShouldSerializeAnnotation()
        {
            return !string.IsNullOrEmpty(_annotation);
        }
        /// <summary>
        /// un'annotazione sul Dashboard
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string Annotation
        {
            get
            {
                return _annotation;
            }
            set
            {
                _annotation = value;
                NotifyPropertyChanged("Annotation");
            }
        }

        private string _toolTip = string.Empty;

       
        public bool ShouldSerializeToolTip()
        {
            return !string.IsNullOrEmpty(_toolTip);
        }
        /// <summary>
        /// eventuale toolTip sul dashBoard
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string ToolTip
        {
            get
            {
                // Empty text reads back as null, so consumers get null rather than an empty
                // string, while the field keeps what was set.
                if (string.IsNullOrEmpty(_toolTip))
                    return null;
                return _toolTip;
            }
            set
            {
                _toolTip = value;
                NotifyPropertyChanged("ToolTip");
            }
        }

        private string _comment = string.Empty;

        public bool ShouldSerializeComment()
        {
            return !string.IsNullOrEmpty(_comment);
        }
        /// <summary>
        /// eventuale commento sul dashBoard (da utilizzare, volendo)
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string Comment
        {
            get
            {
                return _comment;
            }
            set
            {
                _comment = value;
                NotifyPropertyChanged("Comment");
            }
        }

        [NonSerialized]
        private object _borderbrush;

        private string _borderbrushName;
        //Valori di default del controllo senza il bisogno di inserire altri dati.
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [IsFormattingSetting()]
        public virtual Brush BorderBrush
        {
            get
            {
                // Same lazy rebuild as Background, falling back to the transparent default but
                // without the image-validity check.
                return (Brush)this.GetPropertyValue(ref _borderbrush, typeof(Brush), this._borderbrushName, GetDefaultBorder());
            }
            set
            {
                this.SetPropertyValue(ref this._borderbrush, ref this._borderbrushName, value, "BorderBrush");
            }
        }

        protected virtual string GetDefaultBorder()
        {
            return Brushes.Transparent.ToString();
        }
        /// <summary>
        /// Marked obsolete as an error, so any compiled reference fails. The getter always gives a
        /// thickness of 1, and the setter only raises the notice.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Obsolete("E' usato da qualche parte?", true)]
        public Thickness BorderThickness
        {
            get { return new Thickness(1); }
            set { NotifyPropertyChanged("BorderThickness"); }
        }

		/// <summary>
		/// Overload whose default is a ready brush instance: with nothing stored, that instance
		/// itself is cached and returned. With only the string, a Brush type is loaded as XAML with
		/// DTDs refused and no external resolver. A parse failure leaves the cache null, so the
		/// next read tries again. Other types go through their converter with the invariant
		/// culture.
		/// </summary>
		public object GetPropertyValue(ref object propertyObject, Type propertyType, string propertyString, System.Windows.Media.LinearGradientBrush defaultValue)
		{
			TypeConverter converter = TypeDescriptor.GetConverter(propertyType);
			if (propertyObject == null && propertyString == null)
			{
				return propertyObject = defaultValue;
			}
			else if (propertyObject == null && propertyString != null)
			{
				if (propertyType==typeof(Brush))
				{
					try
					{
						object deserializedObj = System.Windows.Markup.XamlReader.Load(new XmlTextReader(new StringReader(propertyString)) { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });
						if (deserializedObj != null)
						{
							propertyObject = deserializedObj;
						}
					}
					catch
					{
						propertyObject = null;
					}
				}
				else
				{
					propertyObject = converter.ConvertFromInvariantString(propertyString);
				}
			}
			return propertyObject;
		}

		public object GetPropertyValue(ref object propertyObject, Type propertyType, string propertyString, string defaultValue)
		{
			return GetPropertyValue(ref propertyObject, propertyType, propertyString, defaultValue, false);
		}

		/// <summary>
		/// With nothing stored, a null default yields null. Otherwise the default is parsed as XAML
		/// when IsDefaultXaml is set, or by the type converter with the invariant culture, and the
		/// result is cached. Once the cache holds an object it is returned as is and the string is
		/// no longer read, so changing only the string has no effect; SetPropertyValue updates
		/// both.
		/// </summary>
		public object GetPropertyValue(ref object propertyObject, Type propertyType, string propertyString, string defaultValue, bool IsDefaultXaml)
		{
			TypeConverter converter = TypeDescriptor.GetConverter(propertyType);
			if (propertyObject == null && propertyString == null)
			{
				if (defaultValue == null)
				{
                    propertyObject = null;
				}
				else
				{

					if (IsDefaultXaml)
					{
						propertyObject = XamlReader.Parse(defaultValue);
					}
					else
					{
						propertyObject = converter.ConvertFromInvariantString(defaultValue);
					}
				}
			}
			else if (propertyObject == null && propertyString != null)
			{
				if (propertyType==typeof(Brush))
				{
					try
					{
						object deserializedObj = System.Windows.Markup.XamlReader.Load(new XmlTextReader(new StringReader(propertyString)) { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });
						if (deserializedObj != null)
						{
							propertyObject = deserializedObj;
						}
					}
					catch
					{
						propertyObject = null;
					}
				}
				else
				{
					propertyObject = converter.ConvertFromInvariantString(propertyString);
				}
			}
			return propertyObject;
		}

		/// <summary>
		/// Keeps the object and its string form in step. Null clears both, a Brush is saved as XAML
		/// so GetPropertyValue can load it back, and any other value is written by its type
		/// converter. The notice is raised in every case, including null.
		/// </summary>
		public void SetPropertyValue(ref object propertyObject, ref string propertyString, object value, string propertyToNotifyChangement)
		{
			if (value == null)
			{
				propertyObject = null;
				propertyString = null;
			}
			else
			{
				propertyObject = value;
				if (value is System.Windows.Media.Brush)
				{
					propertyString = System.Windows.Markup.XamlWriter.Save(value);
				}
				else
				{
					TypeConverter converter = TypeDescriptor.GetConverter(value.GetType());
					propertyString = converter.ConvertToString(propertyObject);
				}
			}
			NotifyPropertyChanged(propertyToNotifyChangement);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [IsFormattingSetting()]
        [System.ComponentModel.DefaultValue(false)]
        public bool DisableDrillDown
        {
            get
            {
                return _DisableDrillDown;
            }

            set
            {
                _DisableDrillDown = value;
                NotifyPropertyChanged("DisableDrillDown");
            }
        }

        private bool _DisableDrillDown = false;
        private bool _enableSlideShow = false;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [System.ComponentModel.DefaultValue(false)]
        public bool EnableSlideShow
        {
            get
            {
                return _enableSlideShow;
            }

            set
            {
                _enableSlideShow = value;
                NotifyPropertyChanged("EnableSlideShow");
            }
        }

        /// <summary>
        /// The initial 3 matches the DefaultValue attribute, and assigned values are stored as
        /// given, with no range check.
        /// </summary>
        private double _slideShowInterval=3;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [System.ComponentModel.DefaultValue((double)3)]
        public double SlideShowInterval
        {
            get
            {
                return _slideShowInterval;
            }

            set
            {
                _slideShowInterval = value;
                NotifyPropertyChanged("SlideShowInterval");
            }
        }

        private bool _loopSlideShow = true;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [System.ComponentModel.DefaultValue(true)]
        public bool LoopSlideShow
        {
            get
            {
                return _loopSlideShow;
            }

            set
            {
                _loopSlideShow = value;
                NotifyPropertyChanged("LoopSlideShow");
            }
        }
		#region Escluse dal serializzatore

		/// <summary>
		/// Error-level obsolete placeholders: they are excluded from XML, hidden from designers and
		/// marked with SkipChangeTracking. Their getters return a constant and their setters do
		/// nothing.
		/// </summary>
		[XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SkipChangeTrackingAttribute]
        [Obsolete("Non piu' usato",true)]
        public bool IsVisible
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

        [Obsolete("Non piu' usato",true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SkipChangeTrackingAttribute]
		[XmlIgnore]
        public bool IsEnabled
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

        [Obsolete("Non piu' usato",true)]
		[XmlIgnore]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SkipChangeTrackingAttribute]
        public double Opacity
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}
		#endregion
    }

}//namespace
