/*
 * Holds which tabs of the sliding panel are shown, and derives from them whether the panel area is
 * shown at all. IsAreaVisible has no field of its own, so every tab setter raises a change for it
 * as well as for its own property.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using BoardBaseClasses;

namespace BoardSharedStructures
{
    [Serializable]
    [XmlRootAttribute(Namespace = BoardConstants.SchemaNamespace)]
    public class SlidingPanelSettings : BoardBindableClass
    {
        /// <summary>
        /// All four flags start false, so IsAreaVisible is false until a tab is turned on.
        /// </summary>
        private bool _isLayoutTabVisibile;
        private bool _isMenuTabVisible;
        private bool _isCrawlerTabVisible;
        private bool _isCartTabVisible;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool IsLayoutTabVisible
        {
            get { return _isLayoutTabVisibile; }
            set
            {
                _isLayoutTabVisibile = value;
                NotifyPropertyChanged("IsLayoutTabVisible");
                NotifyPropertyChanged("IsAreaVisible");
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool IsMenuTabVisible
        {
            get { return _isMenuTabVisible; }
            set
            {
                _isMenuTabVisible = value;
                NotifyPropertyChanged("IsMenuTabVisible");
                NotifyPropertyChanged("IsAreaVisible");
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool IsCrawlerTabVisible
        {
            get { return _isCrawlerTabVisible; }
            set
            {
                _isCrawlerTabVisible = value;
                NotifyPropertyChanged("IsCrawlerTabVisible");
                NotifyPropertyChanged("IsAreaVisible");
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool IsCartTabVisible
        {
            get { return _isCartTabVisible; }
            set
            {
                _isCartTabVisible = value;
                NotifyPropertyChanged("IsCartTabVisible");
                NotifyPropertyChanged("IsAreaVisible");
            }
        }

        /// <summary>
        /// True when at least one tab is visible; being read-only, it is skipped by XmlSerializer
        /// and only ever computed.
        /// </summary>
        public bool IsAreaVisible
        {
            get { return IsLayoutTabVisible || IsMenuTabVisible || IsCrawlerTabVisible || IsCartTabVisible; }
        }
    }
}
