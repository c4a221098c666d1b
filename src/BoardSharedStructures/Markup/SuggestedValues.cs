/*
 * Holds where a field's suggested values come from: a block id, an entity index, a cube name or a
 * literal string list. It also classifies that source for data binding. GetSuggestedValuesType
 * picks one source by fixed priority, and SuggestedValuesConverter compares the name of that
 * result with a binding parameter to yield a bool. The list is also exposed as a string array
 * whose items carry a "##" suffix for serialization.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Data;
using System.Xml.Serialization;

namespace BoardSharedStructures
{
    [Serializable()]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    public class SuggestedValues
    {
        /// <summary>
        /// Backing list; it is created on the first read of List, so List never returns null.
        /// </summary>
        private List<string> _list;

        /// <summary>
        /// True only when no source is set: an empty Guid, an index of zero or below, no cube name
        /// and no list items.
        /// </summary>
        public bool IsDefault()
        {
            return BlockID == Guid.Empty && EntityIdx <= 0 && string.IsNullOrEmpty(BasedOnCubeName) && List.Count == 0;
        }

        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Guid BlockID { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DataMember]
        public int EntityIdx { get; set; }

        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string BasedOnCubeName { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DataMember]
        public BoardUtilities.DisplayEnum EntityDisplayEnum { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DataMember]
        public List<string> List
        {
            get { return _list ?? (_list = new List<string>()); }
            set { _list = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string[] ListForSerialization
        {
            get
            {
                // Appends "##" to each item, so "A" becomes "A##". The setter strips one trailing
                // "##" again, so items round-trip unchanged.
                return List.Select( x => x + "##").ToArray();
            }
            set
            {
                _list = new List<string>( value.Select( x => x.EndsWith("##") ? x.Substring( 0, x.Length - 2 ) : x ) );
            }
        }

        public SuggestedValuesType GetSuggestedValuesType()
        {
            // Checks run in priority order: a block id wins over an entity index, which wins over
            // list items. An object with both BlockID and List set therefore reports Block.
            if( BlockID != Guid.Empty )
            {
                return SuggestedValuesType.Block;
            }

            if (EntityIdx != 0)
            {
                return SuggestedValuesType.Entity;
            }

            if (List.Count > 0)
            {
                return SuggestedValuesType.List;
            }

            return SuggestedValuesType.None;
        }
    }

    public class SuggestedValuesConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var data = value as SuggestedValues;
            // Compares enum names as strings, so a parameter of "List" yields true only when
            // GetSuggestedValuesType returns List.
            if( data != null && data.GetSuggestedValuesType().ToString() == parameter.ToString())
            {
                return true;
            }
            return false;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Binding through this converter is one-way; converting back is not supported.
            throw new NotSupportedException();
        }
    }
}
