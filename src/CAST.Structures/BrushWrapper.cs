/*
 * One brush node of a threshold chain that alternates BrushWrapper, ValueWrapper, BrushWrapper.
 * The brush travels as text in SerializedBrush, and the Brush getter parses that text once and
 * caches it. Equals compares the text and then the rest of the chain through ValueWrapper.Equals.
 */
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.ComponentModel;
using System;

namespace BoardSharedStructures
{
    [System.Serializable]
    [DataContract(Namespace = BoardServiceSchemaDefinitions.SCHEMA)]
    public class BrushWrapper
    {
        /// <summary>
        /// Not serialized; rebuilt from SerializedBrush on the first read of Brush.
        /// </summary>
        [NonSerialized]
        private Brush _brush;
        private string _serializedBrush;

        public override bool Equals(object obj)
        {
            BrushWrapper compare = obj as BrushWrapper; 
            
            if (compare != null)
            {
                // Brushes are compared by their stored text, so a hex string and saved XAML for
                // the same color count as different.
                if (this.SerializedBrush!= compare.SerializedBrush)
                    return false;

                if (this.ValueWrapper == null && compare.ValueWrapper == null)
                    return true;

                if (this.ValueWrapper != null)
                    return this.ValueWrapper.Equals(compare.ValueWrapper);
            }
            return false;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DataMember()]
        public string SerializedBrush
        {
            get { return _serializedBrush; }
            set { _serializedBrush = value; }
        }

        [XmlIgnore()]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Brush Brush//The HexString parser is available in designer and not part of Silverlight set
        {
            get
            {
                // The first result is cached, and a missing string gives Transparent; assigning
                // SerializedBrush afterwards does not refresh the cached brush.
                return _brush ?? (_brush =  (SerializedBrush != null ? this.ParseBrush(SerializedBrush) : Brushes.Transparent));
            }

            set 
            {
                // Saves the brush as XAML text so it can be serialized, then passes it to the
                // current factory's Process hook.
                SerializedBrush = XamlWriter.Save(value);
                _brush = value;
                BrushFactory.Current.Process(value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DataMember]
        public ValueWrapper ValueWrapper { set; get; }

        /// <summary>
        /// Blank text gives Transparent, text starting with # is read as a color into a new
        /// SolidColorBrush, and anything else goes to the current brush factory, whose default
        /// builder parses it as XAML.
        /// </summary>
        private Brush ParseBrush(string brushString)
        {
            if (string.IsNullOrWhiteSpace(brushString))
            {
                return Brushes.Transparent;
            }
            else if (brushString.StartsWith("#"))
            {
                return new SolidColorBrush((Color)ColorConverter.ConvertFromString(brushString));
            }
            else
            {
                return BrushFactory.Current.GetBrush(brushString);
            }
        }
    }
}
