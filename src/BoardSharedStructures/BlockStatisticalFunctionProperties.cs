/*
 * Holds the settings of one block statistical function as a bindable, serializable object. Every
 * setter stores its value in a private field and then calls NotifyPropertyChanged with the
 * property's name, so bound views see each change. One list of related blocks is reached two ways:
 * RelatedCoreBlockIDs hands out the list itself, while RelatedCoreBlockIDsSerialize, the member
 * marked for data-contract serialization, copies it to and from an array. Four write-only
 * properties accept values and drop them.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BoardBaseClasses;

#endregion

namespace BoardSharedStructures
{
    [Serializable]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    [KnownType(typeof(BeamBlock))]
    [XmlInclude(typeof(BeamBlock))]
    public class BlockStatisticalFunctionProperties : BoardBindableClass
    {
        private short _BlockStatisticalFunctionID;

        /// <summary>
        /// Shared by RelatedCoreBlockIDs and RelatedCoreBlockIDsSerialize. It stays null until one
        /// of their setters gives it a value, and both getters pass that null through.
        /// </summary>
        private List<BeamBlock> _RelatedCoreBlockIDs;

        private int _TimeEntityIdx;

        /// <summary>
        /// The first and last period indexes are stored as given. No setter checks their range or
        /// that the first comes before the last.
        /// </summary>
        private int _FirstPeriodIdx;

        private int _LastPeriodIdx;

        private bool _IgnoreLastPeriod;

        private short _ConfidencePct;

        private bool _PositiveValues;

        [DataMember, DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public short BlockStatisticalFunctionID
        {
            get { return _BlockStatisticalFunctionID; }
            set {
                _BlockStatisticalFunctionID = value;
                NotifyPropertyChanged("BlockStatisticalFunctionID");
            }
        }

        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BeamBlock[] RelatedCoreBlockIDsSerialize
        {
            // Builds a fresh array on each call, so replacing entries in the returned array leaves
            // the list unchanged. A list of 3 blocks gives an array of length 3 in the same order,
            // an empty list gives an empty array, and no list gives null.
            get
            {
                if (_RelatedCoreBlockIDs == null)
                    return null;
                BeamBlock[] r = new BeamBlock[_RelatedCoreBlockIDs.Count];
                for (int i = 0; i < r.Length; i++) r[i] = _RelatedCoreBlockIDs[i];
                return r;
            }
            set
            {
                // A null array leaves the current list in place. A non-null array replaces the
                // list with a new one, sized to the array and filled in order.
                if (value != null) {
                    _RelatedCoreBlockIDs = new List<BeamBlock>(value.GetLength(0));
                    foreach (var item in value) {
                      _RelatedCoreBlockIDs.Add(item);
                        
                    }
                }
                // Both names are raised, even when value was null, because the two properties are
                // views of one list.
                NotifyPropertyChanged("RelatedCoreBlockIDsSerialize");
                NotifyPropertyChanged("RelatedCoreBlockIDs");
            }
        }

        /// <summary>
        /// XmlIgnore keeps the list out of XML, so the blocks are emitted only through
        /// RelatedCoreBlockIDsSerialize. Setting this property raises only its own name, so
        /// bindings to the array property are not told of the change.
        /// </summary>
        [XmlIgnore, DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<BeamBlock> RelatedCoreBlockIDs
        {
            get { return _RelatedCoreBlockIDs; }
            set
            {
                _RelatedCoreBlockIDs = value;
                NotifyPropertyChanged("RelatedCoreBlockIDs");
            }
        }

        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int TimeEntityIdx
        {
            get { return _TimeEntityIdx; }
            set
            {
                _TimeEntityIdx = value;
                NotifyPropertyChanged("TimeEntityIdx");
            }
        }

        [DataMember, DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int FirstPeriodIdx
        {
            get { return _FirstPeriodIdx; }
            set
            {
                _FirstPeriodIdx = value;
                NotifyPropertyChanged("FirstPeriodIdx");
            }
        }

        [DataMember, DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int LastPeriodIdx
        {
            get { return _LastPeriodIdx; }
            set
            {
                _LastPeriodIdx = value;
                NotifyPropertyChanged("LastPeriodIdx");
            }
        }

        [DataMember, DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool IgnoreLastPeriod
        {
            get { return _IgnoreLastPeriod; }
            set
            {
                _IgnoreLastPeriod = value;
                NotifyPropertyChanged("IgnoreLastPeriod");
            }
        }

        /// <summary>
        /// This and the next three properties have empty setters and no getters: any value given is
        /// dropped and nothing can be read back. Obsolete without the error flag makes any use a
        /// compile warning.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [SkipChangeTracking, Obsolete]
        public bool IgnoreLastLoadedPeriod
        {
            set { }

        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Obsolete]
        [SkipChangeTracking]
        public bool IgnoreCurrentPeriod
        {
            set { }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Obsolete]
        [SkipChangeTracking]
        public short Cycle
        {
            set { }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [SkipChangeTracking, Obsolete]
        public BeamGlobalMethod IdsiARXmethod
        {
            set { }
        }

        [DataMember, DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public short ConfidencePct
        {
            get { return _ConfidencePct; }
            set
            {
                _ConfidencePct = value;
                NotifyPropertyChanged("ConfidencePct");
            }
        }

        [DataMember, DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public bool PositiveValues
        {
            get { return _PositiveValues; }
            set
            {
                _PositiveValues = value;
                NotifyPropertyChanged("PositiveValues");
            }
        }
    }
}
