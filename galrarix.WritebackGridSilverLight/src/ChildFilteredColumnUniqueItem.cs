/*
 * Holds one distinct column value together with a shown/hidden flag, and exposes a display caption
 * and a change-notifying state for data binding. The caption is rebuilt on each read by passing
 * the stored value through the converter. Setting state raises PropertyChanged only when the flag
 * actually changes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.ComponentModel;

namespace galrarix.WritebackGridSilverLight
{
    public class ChildFilteredColumnUniqueItem : INotifyPropertyChanged
    {
        public bool _state;
        public Object value;
        public DataGridConverterGeneric converter;

        PropertyChangedEventHandler _Event;

        public ChildFilteredColumnUniqueItem(bool show, Object value, DataGridConverterGeneric converter)
        {
            this._state = show;
            this.value = value;
            this.converter = converter;
           }

        /// <summary>
        /// Subscribers are added and removed without a lock: each pass builds a new delegate list,
        /// and CompareExchange installs it only if _Event still holds the list that was read;
        /// otherwise the loop retries with the newer list.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler oldHandler;
                PropertyChangedEventHandler currentHandler = this._Event;
                do
                {
                    oldHandler = currentHandler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Combine(oldHandler, value);
                    currentHandler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this._Event, newHandler, oldHandler);
                } while (currentHandler != oldHandler);
            }

            remove
            {
                PropertyChangedEventHandler oldHandler;
                PropertyChangedEventHandler currentHandler = this._Event;
                do
                {
                    oldHandler = currentHandler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Remove(oldHandler, value);
                    currentHandler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this._Event, newHandler, oldHandler);
                } while (currentHandler != oldHandler);
            }
        }

        /// <summary>
        /// Raises PropertyChanged with this item as the sender, and does nothing when no handler is
        /// attached.
        /// </summary>
        void Notify(string propName)
        {
            if (this._Event != null)
            {
                _Event(this, new PropertyChangedEventArgs(propName));
            }
        }

        public string caption
        {
            // The converter gets only the value, with null for the other three arguments, and the
            // ToString of its result becomes the text.
            get { return converter.Convert(value, null, null, null).ToString(); }
            set { }
             
        }

        public bool state
        {
            get {return _state;}
            set { 
                // Equal assignments are skipped, so bound controls get no repeated state
                // notification.
                if(value!=_state)
                {
                    _state = value;
                    this.Notify("state");
                }
            } 

        }
    }
}
