/*
 * Extends Capsule with two data-contract members: a collection of cart items, and serialized
 * layout and filter strings keyed by Guid. Both setters raise change notification through the
 * inherited NotifyPropertyChanged.
 */
using System;
using System.CodeDom;
using System.Windows;
using System.Windows.Threading;
using BoardBaseClasses;
using System.Xml.Serialization;
using BoardUtilities;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using Procedures;
using System.ServiceModel.Dispatcher;

namespace BoardSharedStructures
{
	/// <summary>
    /// Capsule that substitute captive & Magnetic virtual caps (used for all features related to the BlackBoard (Report&Social&Create + Presentation)
	/// </summary>
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
	public class BlackBoardCapsule : Capsule
	{
	    private GenericSerializableHashtable<Guid, SerializableLayoutAndFilters> mLayoutsDictionary;
	    private Collection<CartItemModel> mCartItems;

        [DataMember]
        public Collection<CartItemModel> CartItems
        {
            // Unlike LayoutsDictionary, this returns null until a collection is assigned.
            get { return mCartItems; }

            set
            {
                mCartItems = value;
                this.NotifyPropertyChanged("CartItems");
            }
        }

	    [DataMember]
	    public GenericSerializableHashtable<Guid, SerializableLayoutAndFilters> LayoutsDictionary
        {
            // The getter never returns null, because a missing or null-assigned dictionary is
            // replaced by an empty one on read. That replacement raises no change notification.
            get { return mLayoutsDictionary ?? (mLayoutsDictionary = new GenericSerializableHashtable<Guid, SerializableLayoutAndFilters>()); }

            set
            {
                mLayoutsDictionary = value;
                this.NotifyPropertyChanged("LayoutsDictionary");
            }
        }
	}

    /// <summary>
    /// Pairs two strings, one for a control and one for its filters, and is stored per Guid in
    /// LayoutsDictionary.
    /// </summary>
    public class SerializableLayoutAndFilters
    {
        public string ControlForSerialization { get; set; }
        public string FiltersForSerialization { get; set; }
    }
}
