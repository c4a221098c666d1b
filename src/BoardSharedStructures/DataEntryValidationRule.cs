/*
 * Holds two strings, a rule and an error message, as a bindable, serializable object. Each setter
 * stores its value and then raises NotifyPropertyChanged with that property's name.
 */
#region

using System.Runtime.Serialization;
using System.Xml.Serialization;
using BoardBaseClasses;

#endregion

namespace BoardSharedStructures
{
    [System.Serializable]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    public class DataEntryValidationRule : BoardBindableClass
    {
        private string _ErrorMessage;


        private string _Rule;

        [DataMember]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        public string ErrorMessage
        {
            set
            {
                _ErrorMessage = value;
                NotifyPropertyChanged("ErrorMessage");
            }
            get
            {
                return _ErrorMessage;
            }
        }

        [DataMember]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        public string Rule
        {
            // Neither setter checks or parses the text. Null and empty strings are stored as
            // given, and nothing in this class evaluates the rule.
            set
            {
                _Rule = value;
                NotifyPropertyChanged("Rule");
            }
            get
            {
                return _Rule;
            }
        }
    }
}
