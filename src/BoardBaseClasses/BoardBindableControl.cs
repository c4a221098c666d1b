/*
 * WPF control base that implements INotifyPropertyChanged with a hand-written event, whose add and
 * remove accessors update the backing delegate without locks; derived controls raise change
 * notifications through NotifyPropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;

namespace BoardBaseClasses {
    public class BoardBindableControl : Control,INotifyPropertyChanged {

        /// <summary>
        /// Notify property change
        /// </summary>
        [NonSerialized]
        private PropertyChangedEventHandler PropertyChangedEvent;
        public event PropertyChangedEventHandler PropertyChanged {
            // Retries until CompareExchange confirms no other thread changed the handler list
            // between reading it and storing the combined delegate.
            add {
                PropertyChangedEventHandler handler = PropertyChangedEvent;
                PropertyChangedEventHandler newHandler;
                do {
                    newHandler = handler;
                    PropertyChangedEventHandler copy = (PropertyChangedEventHandler)Delegate.Combine(newHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref PropertyChangedEvent, copy, newHandler);
                } while (handler != newHandler);
            }
            // Same compare-and-retry loop, built on Delegate.Remove.
            remove {
                PropertyChangedEventHandler handler = PropertyChangedEvent;
                PropertyChangedEventHandler newHandler;
                do {
                    newHandler = handler;
                    PropertyChangedEventHandler copy = (PropertyChangedEventHandler)Delegate.Remove(newHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref PropertyChangedEvent, copy, newHandler);
                } while (handler != newHandler);
            }
        }

        /// <summary>
        /// notify property change
        /// </summary>
        protected virtual void NotifyPropertyChanged(String info) {
            // With no subscribers nothing is raised; otherwise the control itself is the sender.
            if (PropertyChangedEvent != null)
            {
                PropertyChangedEvent(this, new PropertyChangedEventArgs(info));
            }
        }
    }
}
