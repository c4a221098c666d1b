/*
 * MVVM Light view model for a template page's background, holding a colour string and a background
 * image id. Each setter raises PropertyChanged through RaisePropertyChanged. The constructor calls
 * ResetCellToDefaultFormattings, which sets a white background string and an empty image id. The
 * same method can later reset an existing page.
 */
using System;
using GalaSoft.MvvmLight;
using BoardUtilities;
using System.Windows.Media;

namespace BoardSharedStructures
{
    public class TemplatePageContent : ViewModelBase
    {
        public string PageBackgroundString
        {
            get { return _pageBackgroundString; }
            set 
            {
                _pageBackgroundString = value;
                RaisePropertyChanged(() => PageBackgroundString);
            }
        }

        public string ImageBackgroundGuid
        {
            get { return _imageBackgroundGuid; }
            set 
            {
                _imageBackgroundGuid = value;
                RaisePropertyChanged(() => ImageBackgroundGuid);
            }
        }

        private string _pageBackgroundString;

        private string _imageBackgroundGuid;

        public TemplatePageContent()
        {
            ResetCellToDefaultFormattings();
        }

        public void ResetCellToDefaultFormattings()
        {
            // Both assignments go through their setters, so each reset raises two PropertyChanged
            // notifications.
            PageBackgroundString = Utils.ConvertBrushToString(Brushes.White);
            ImageBackgroundGuid = String.Empty;
        }

    }
}
