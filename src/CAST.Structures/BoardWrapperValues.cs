using System;
using System.Linq;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows;

namespace BoardSharedStructures
{
    /// <summary>
    /// Base of grid cell values: styling brushes, borders and display text. Most setters raise
    /// PropertyChanged with the property name.
    /// </summary>
    public abstract class BoardAbstractValue : INotifyPropertyChanged
    {
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(String name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Set by derived classes and exposed read-only.
        /// </summary>
        protected object m_OriginalValue;

        /// <summary>
        /// The original string value that comes from the backend without any kind of formatting other then available in .net
        /// </summary>
        public object OriginalValue
        {
            get { return this.m_OriginalValue; }
        }

        /// <summary>
        /// Cell <Border> color - will cover up the entire border rectangle
        /// </summary>
        private Brush m_BackColor;
        public Brush BackColor { get { return m_BackColor; } set { m_BackColor = value; this.OnPropertyChanged("BackColor");}}

        protected Brush m_ForeColor;
        public Brush ForeColor { get { return m_ForeColor; } set { m_ForeColor = value; this.OnPropertyChanged("ForeColor"); } }

        /// <summary>
        /// The bottom border desired cell color for a border bottom line
        /// </summary>
        private Brush m_BottomBorderColor;
        public Brush BottomBorderColor { get { return m_BottomBorderColor; } set { m_BottomBorderColor = value; this.OnPropertyChanged("BottomBorderColor"); } }

        private Brush m_RightBorderColor;
        public Brush RightBorderColor { get { return m_RightBorderColor; } set { m_RightBorderColor = value; this.OnPropertyChanged("RightBorderColor"); } }
        private Thickness m_RightBorderThickness;
        public Thickness RightBorderThickness { get { return m_RightBorderThickness; } set { m_RightBorderThickness = value; this.OnPropertyChanged("RightBorderThickness"); } }
        private Thickness m_BottomBorderThickness;
        public Thickness BottomBorderThickness { get { return m_BottomBorderThickness; } set { m_BottomBorderThickness = value; this.OnPropertyChanged("BottomBorderThickness"); } }
        protected string m_formattedValue;
        protected TextAlignment m_textalignment;


        public virtual string FormattedValue { get { return m_formattedValue; } set { m_formattedValue = value; this.OnPropertyChanged("FormattedValue"); } }
        /// <summary>
        /// Returns the display text, so FormatNumericCell formats a cell passed to it as a value
        /// from that text.
        /// </summary>
        public override string ToString()
        {
            return (this.m_formattedValue);
        }

        /// <summary>
        /// the text alignment - if not set it would default to left align
        /// this is the value that is used if display format is general
        /// </summary>
        public TextAlignment TextAlignment { get { return this.m_textalignment; } set { this.m_textalignment = value; this.OnPropertyChanged("TextAlignment"); } }

        /// <summary>
        /// Starts as NoWrap and, unlike the other setters, raises no PropertyChanged.
        /// </summary>
        private TextWrapping _textWrapping = TextWrapping.NoWrap;
        public TextWrapping TextWrapping
        {
            get { return this._textWrapping; }
            set
            {
                _textWrapping = value;
            }
        }

        public SpreadRowAttribute RowAttribute { set; get; }
        public SpreadColAttribute ColumnAttribute { set; get; }
    }
}
