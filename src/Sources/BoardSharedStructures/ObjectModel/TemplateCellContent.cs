/*
 * MVVM Light view model holding one template cell's text and appearance: alignments, font, colour
 * strings for background, foreground and border, border thickness, a background image id and a
 * position. Every setter stores its value and raises PropertyChanged through RaisePropertyChanged.
 * The text setter then also fires ContentChanged. Colours are held as strings produced by
 * Utils.ConvertBrushToString. The constructor calls ResetCellToDefaultFormattings, which leaves
 * the text, thickness and position untouched.
 */
using System;
using BoardUtilities;
using System.Windows;
using System.Windows.Media;
using GalaSoft.MvvmLight;

namespace BoardSharedStructures
{
    public class TemplateCellContent : ViewModelBase
    {
        /// <summary>
        /// Raised only from the CellTextContent setter, after PropertyChanged. Formatting changes
        /// never raise it, so listeners that must react to font or alignment edits have to watch
        /// PropertyChanged.
        /// </summary>
        public event RoutedEventHandler ContentChanged;

        public string CellTextContent
        {
            get
            {
                return _cellTextContent;
            }
            set
            {
                _cellTextContent = value;
                // With a lambda, RaisePropertyChanged takes the property name from the expression,
                // so renaming the property keeps the notification in step.
                RaisePropertyChanged(() => CellTextContent);
                // There is no old-versus-new comparison, so assigning identical text still raises
                // both notifications.
                if (ContentChanged != null)
                {
                    ContentChanged(this, new RoutedEventArgs());
                }
            }
        }

        public VerticalAlignment CellVerticalAlign
        {
            get
            {
                return _cellVerticalAlign;
            }
            set
            {
                _cellVerticalAlign = value;
                RaisePropertyChanged(() => CellVerticalAlign);
            }
        }

        public HorizontalAlignment CellHorizontalAlign
        {
            get
            {
                return _cellHorizontalAlign;
            }
            set
            {
                _cellHorizontalAlign = value;
                RaisePropertyChanged(() => CellHorizontalAlign);
            }
        }

        /// <summary>
        /// The field initializer runs before the constructor; the reset then assigns 12 again
        /// through the setter, which notifies.
        /// </summary>
        private double _cellFontSize = 12;
        public double CellFontSize
        {
            get
            {
                return _cellFontSize;
            }
            set
            {
                _cellFontSize = value;
                RaisePropertyChanged(() => CellFontSize);
            }
        }

        public string CellFontFamilyName
        {
            get
            {
                return _cellFontFamilyName;
            }
            set
            {
                _cellFontFamilyName = value;
                RaisePropertyChanged(() => CellFontFamilyName);
            }
        }

        public FontWeight CellFontWeight
        {
            get
            {
                return _cellFontWeight;
            }
            set
            {
                _cellFontWeight = value;
                RaisePropertyChanged(() => CellFontWeight);
            }
        }

        public FontStyle CellFontStyle
        {
            get
            {
                return _cellFontStyle;
            }
            set
            {
                _cellFontStyle = value;
                RaisePropertyChanged(() => CellFontStyle);
            }
        }

        public string CellBackgroundString
        {
            get
            {
                return _cellBackgroundString;
            }
            set
            {
                _cellBackgroundString = value;
                RaisePropertyChanged(() => CellBackgroundString);
            }
        }

        public string CellForegroundString
        {
            get
            {
                return _cellForegroundString;
            }
            set
            {
                _cellForegroundString = value;
                RaisePropertyChanged(() => CellForegroundString);
            }
        }

        public string CellBorderBrushString
        {
            get
            {
                return _cellBorderBrushString;
            }
            set
            {
                _cellBorderBrushString = value;
                RaisePropertyChanged(() => CellBorderBrushString);
            }
        }

        /// <summary>
        /// ResetCellToDefaultFormattings does not touch this value, so a new cell keeps the default
        /// Thickness, which is zero on all sides.
        /// </summary>
        public Thickness CellThickness
        {
            get
            {
                return _cellThickness;
            }
            set
            {
                _cellThickness = value;
                RaisePropertyChanged(() => CellThickness);
            }
        }

        public string ImageBackgroundGuid
        {
            get
            {
                return _imageBackgroundGuid;
            }
            set
            {
                _imageBackgroundGuid = value;
                RaisePropertyChanged(() => ImageBackgroundGuid);
            }
        }

        /// <summary>
        /// Also outside the reset, so a new cell reports the enum's zero value until it is
        /// assigned.
        /// </summary>
        public TemplateCellPositionEnum TemplateCellPosition
        {
            get
            {
                return _templateCellPosition;
            }
            set
            {
                _templateCellPosition = value;
                RaisePropertyChanged(() => TemplateCellPosition);
            }
        }

        /// <summary>
        /// The constructor never sets this field, so a new cell's text is null until assigned.
        /// </summary>
        private string _cellTextContent;

        private VerticalAlignment _cellVerticalAlign;

        private HorizontalAlignment _cellHorizontalAlign;

        private string _cellFontFamilyName;

        private FontWeight _cellFontWeight;

        private FontStyle _cellFontStyle;

        private string _cellBackgroundString;

        private string _cellForegroundString;

        private string _cellBorderBrushString;

        private Thickness _cellThickness;

        private string _imageBackgroundGuid;

        private TemplateCellPositionEnum _templateCellPosition;

        /// <summary>
        /// The reset goes through the setters, so construction raises one PropertyChanged per
        /// property before any outside handler can attach.
        /// </summary>
        public TemplateCellContent()
        {
            ResetCellToDefaultFormattings();
        }

        /// <summary>
        /// Callers can use this to return an existing cell to defaults. It makes ten assignments,
        /// and each one notifies. None of them raises ContentChanged, and the text is kept as it
        /// is.
        /// </summary>
        public void ResetCellToDefaultFormattings()
        {
            // The brushes are converted once here, so the three colour properties hold the
            // converted strings, not Brush objects.
            CellBackgroundString = Utils.ConvertBrushToString(Brushes.Transparent);
            CellForegroundString = Utils.ConvertBrushToString(Brushes.Black);
            CellBorderBrushString = Utils.ConvertBrushToString(Brushes.Transparent);

            // The family is stored only by name; nothing checks that a font with this name is
            // installed.
            CellFontFamilyName = "Arial";
            CellFontSize = 12;
            CellFontWeight = FontWeights.Normal;
            CellFontStyle = FontStyles.Normal;
            CellHorizontalAlign = HorizontalAlignment.Left;
            CellVerticalAlign = VerticalAlignment.Top;

            // Set to String.Empty rather than left null, so a reset cell reports an empty id.
            ImageBackgroundGuid = String.Empty;
        }

    }
}
