/*
 * Tracks whether an object graph has been modified since tracking began. StartTracking subscribes
 * the object to its own PropertyChanged event and walks its public properties by reflection. On
 * that walk it starts tracking on child BoardBindableClass values and subscribes to the change
 * events of any collections it finds; StopTracking reverses the same walk. The two event handlers
 * set a per-object changed flag and start tracking on newly added or assigned children. IsChanged
 * later combines this object's flag with a recursive query of its children and collection items,
 * and derived classes feed all of this by calling NotifyPropertyChanged from their setters.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BoardUtilities.Globalization;

namespace BoardBaseClasses {
    /// <summary>
    /// Marks a property that IsChanged ignores when it walks children and collections; ManageEvent
    /// does not check it, so such properties still get tracking started and their collections
    /// subscribed.
    /// </summary>
    [AttributeUsage(System.AttributeTargets.Property)]
    public sealed class SkipChangeTrackingAttribute : Attribute {
        public SkipChangeTrackingAttribute() {}
    }

    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    [Serializable]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class BoardBindableClass : INotifyPropertyChanged {


        /// <summary>
        /// Sticky changed flag, set by either event handler or by IsChanged when a child reports a
        /// change, and cleared only by ResetChanges; being NonSerialized, a binary-deserialized
        /// copy starts unchanged and untracked.
        /// </summary>
        [NonSerialized]
        private bool m_ischanged;
        [NonSerialized]
        private bool m_isTrackingStarted;
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsTrackingStarted {
            get { return m_isTrackingStarted; }
        }

        public static bool DisableTracking { get; set; }

        /// <summary>
        /// Clears only this object's flag; children keep theirs, so if a child is still changed the
        /// next IsChanged call sets this flag again.
        /// </summary>
        public void ResetChanges() {
            m_ischanged = false;
        }

        /// <summary>
        /// Tracking must be started first, or an exception is thrown. A set flag returns true at
        /// once; otherwise each public property not marked SkipChangeTracking is checked. A
        /// non-null child of a derived type is asked recursively, and that child throws in turn if
        /// it is not tracking, while any non-string enumerable is scanned for BoardBindableClass
        /// items that report a change. A hit is stored in the flag, so the answer stays true until
        /// ResetChanges.
        /// </summary>
        public bool IsChanged() {
            if(m_isTrackingStarted) {
                if(m_ischanged) {
                    return m_ischanged;
                }
            }
            else {
                throw new Exception(Localize.Me("(debug) You cannot check if the object is changed if you did not start the tracking"));
            }
            foreach(PropertyInfo finfo in GetType().GetProperties()) {
                if(!CheckSkipChangeTracking(finfo)) {
                    // IsSubclassOf is false for the base type itself, so a property declared
                    // exactly as BoardBindableClass falls to the else branch and is examined only
                    // if its value is enumerable.
                    if(finfo.PropertyType.IsSubclassOf(typeof(BoardBindableClass))) {
                        if(finfo.GetValue(this, null) == null)
                            continue;
                        if(((BoardBindableClass)finfo.GetValue(this, null)).IsChanged()) {
                            m_ischanged = true;
                            break;
                        }
                    }
                    else {
                        if(finfo.GetValue(this, null) != null) {
                            object obj = finfo.GetValue(this, null);
                            // Strings are skipped because they enumerate as characters; for a
                            // dictionary the items seen here are its entry pairs rather than its
                            // values.
                            if(!(obj is string) && obj is IEnumerable) {
                                foreach(object item in obj as IEnumerable) {
                                    if(item is BoardBindableClass && ((BoardBindableClass)item).IsChanged()) {
                                        m_ischanged = true;
                                        // This break leaves only the item loop; the property loop
                                        // carries on with the flag already true.
                                        break;
                                    }
                                }
                            }
                        }

                    }
                }
            }
            return m_ischanged;
        }

        private bool CheckSkipChangeTracking(PropertyInfo field) {
            object[] values = field.GetCustomAttributes(typeof(SkipChangeTrackingAttribute), true);
            return (values != null && values.Length > 0);
        }

        public BoardBindableClass() {
        }
        private void InitTestEnvironment(Type thisobjType) {

        }

        /// <summary>
        /// A second call does nothing. The flag is set before ManageEvent walks the graph, so a
        /// reference cycle leading back to this object finds it already tracking and stops there
        /// instead of recursing forever.
        /// </summary>
        public void StartTracking() {
            if(!m_isTrackingStarted) {
                m_isTrackingStarted = true;
                ManageEvent(EventAction.Attach);
            }
        }

        /// <summary>
        /// Mirrors StartTracking: the flag is cleared first, then the same walk unsubscribes
        /// handlers and stops children that are still tracking.
        /// </summary>
        public void StopTracking() {
            if(m_isTrackingStarted) {
                m_isTrackingStarted = false;
                ManageEvent(EventAction.Detach);
            }
        }

        protected enum EventAction { Attach, Detach };

        /// <summary>
        /// Subscribing to its own PropertyChanged is what lets NotifyPropertyChanged calls in
        /// derived setters set the changed flag. The walk then visits every public property:
        /// non-null children whose declared type derives from BoardBindableClass get tracking
        /// started or stopped, guarded by IsTrackingStarted, and every other non-null value goes to
        /// ManageCollection.
        /// </summary>
        protected void ManageEvent(EventAction action) {
            if(action == EventAction.Attach)
                PropertyChanged += new PropertyChangedEventHandler(BoardBindableClass_PropertyChanged);
            else
                PropertyChanged -= new PropertyChangedEventHandler(BoardBindableClass_PropertyChanged);


            foreach(PropertyInfo finfo in GetType().GetProperties()) {
                if(finfo.PropertyType.IsSubclassOf(typeof(BoardBindableClass))) {
                    if(finfo.GetValue(this, null) == null)
                        continue;
                    if(action == EventAction.Attach) {
                        if(!((BoardBindableClass)finfo.GetValue(this, null)).IsTrackingStarted) {
                            ((BoardBindableClass)finfo.GetValue(this, null)).StartTracking();
                        }
                    }
                    else {
                        if(((BoardBindableClass)finfo.GetValue(this, null)).IsTrackingStarted) {
                            ((BoardBindableClass)finfo.GetValue(this, null)).StopTracking();
                        }
                    }
                    continue;
                }
                if(finfo.GetValue(this, null) != null) {
                    object obj = finfo.GetValue(this, null);
                    ManageCollection(action, obj);
                }
            }
        }

        /// <summary>
        /// A dictionary is redirected to its Values collection. Any other non-string enumerable
        /// gets the collection handler if it raises CollectionChanged, or else the property handler
        /// if it raises PropertyChanged, and then each BoardBindableClass item in it has tracking
        /// started or stopped. Non-enumerable values pass through with no effect.
        /// </summary>
        private void ManageCollection(EventAction action, object o) {      
            if(o is IDictionary)
            {
                ManageCollection(action, ((IDictionary)o).Values);
                return;
            }
            if ((o is IEnumerable) && !(o is string))
            {
                IEnumerable e = (IEnumerable)o;
                // CollectionChanged takes priority, so a collection that implements both
                // interfaces gets only the collection handler.
                if (e is System.Collections.Specialized.INotifyCollectionChanged)
                {
                    System.Collections.Specialized.INotifyCollectionChanged t = (System.Collections.Specialized.INotifyCollectionChanged)e;
                    if(action == EventAction.Attach)
                        t.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(BoardBindableClass_CollectionChanged);
                    else
                        t.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(BoardBindableClass_CollectionChanged);
                }
                else if (e is INotifyPropertyChanged)
                {
                    INotifyPropertyChanged t = (INotifyPropertyChanged)e;
                    if(action == EventAction.Attach)
                        t.PropertyChanged += new PropertyChangedEventHandler(BoardBindableClass_PropertyChanged);
                    else
                        t.PropertyChanged -= new PropertyChangedEventHandler(BoardBindableClass_PropertyChanged);
                }

                foreach (object item in e)
                {
                    if (item is BoardBindableClass)
                    {
                        if (action == EventAction.Attach)
                        {
                            if (!((BoardBindableClass)item).IsTrackingStarted)
                            {
                                ((BoardBindableClass)item).StartTracking();
                            }
                        }
                        else
                        {
                            if (((BoardBindableClass)item).IsTrackingStarted)
                            {
                                ((BoardBindableClass)item).StopTracking();
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Any collection change marks this object changed. Removed items stop tracking and have
        /// their own collections unsubscribed whatever this object's state. Added items are tracked
        /// and subscribed only while this object is tracking.
        /// </summary>
        void BoardBindableClass_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            m_ischanged = true;
            if(e.OldItems != null) {
                foreach(object o in e.OldItems) {
                    if(o is BoardBindableClass) {
                        ((BoardBindableClass)o).StopTracking();
                    }
                    // Matters for items that are themselves collections; for a BoardBindableClass
                    // item that is not enumerable this call does nothing.
                    ManageCollection(EventAction.Detach, o);
                }
            }
            if(e.NewItems != null) {
                foreach(object o in e.NewItems) {
                    if(m_isTrackingStarted) {
                        if(o is BoardBindableClass) {
                            ((BoardBindableClass)o).StartTracking();
                        }
                        ManageCollection(EventAction.Attach, o);
                    }
                }
            }
        }

        /// <summary>
        /// Marks the object changed, then resolves the named property against this object's type,
        /// even when the sender is a subscribed collection, and reads its current value. For
        /// example, a setter that assigns a new child and calls NotifyPropertyChanged("Child")
        /// makes that child start tracking and its collections get subscribed. A null or empty
        /// name, or one this type lacks, yields null, so only the flag is set.
        /// </summary>
        void BoardBindableClass_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            m_ischanged = true;
            PropertyInfo pinfo = string.IsNullOrEmpty(e.PropertyName) ? null : GetType().GetProperty(e.PropertyName);
            object o = pinfo == null ? null : pinfo.GetValue(this, null);
            if(m_isTrackingStarted) {
                if(o is BoardBindableClass) {
                    BoardBindableClass bbc = (BoardBindableClass)o;
                    bbc.StartTracking();
                }
                ManageCollection(EventAction.Attach, o);
            }
        }

        /// <summary>
        /// Backing delegate for the explicit event; NonSerialized, so subscribers are not written
        /// out with the object by binary serialization.
        /// </summary>
        [NonSerialized]
        private PropertyChangedEventHandler PropertyChangedEvent;
        public event PropertyChangedEventHandler PropertyChanged {
            // Lock-free add: the current delegate is combined with the new handler and published
            // with CompareExchange. If another thread replaced the field in between, the returned
            // value differs from the one read and the loop retries from it. Combining with a null
            // field yields the handler alone.
            add {
                PropertyChangedEventHandler handler = PropertyChangedEvent;
                PropertyChangedEventHandler newHandler;
                do {
                    newHandler = handler;
                    PropertyChangedEventHandler copy = (PropertyChangedEventHandler)Delegate.Combine(newHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref PropertyChangedEvent, copy, newHandler);
                } while(handler != newHandler);
            }
            // Same retry loop built on Delegate.Remove; removing a handler that is not subscribed
            // leaves the list as it was.
            remove {
                PropertyChangedEventHandler handler = PropertyChangedEvent;
                PropertyChangedEventHandler newHandler;
                do {
                    newHandler = handler;
                    PropertyChangedEventHandler copy = (PropertyChangedEventHandler)Delegate.Remove(newHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref PropertyChangedEvent, copy, newHandler);
                } while(handler != newHandler);
            }
        }

        /// <summary>
        /// manage property change notification
        /// </summary>
        /// <param name="info">the property name that changed</param>
        protected virtual void NotifyPropertyChanged(String info) {
            // Raises the event with this object as sender; with no subscribers at all the call
            // does nothing.
            if(PropertyChangedEvent != null) {
                PropertyChangedEvent(this, new PropertyChangedEventArgs(info));
            }
        }
    }
}
