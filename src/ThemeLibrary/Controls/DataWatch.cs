/*
 * Keeps one callback hooked to the change events of a set of data objects, and replaces that set
 * as a whole. Watch first detaches from every object it holds, then attaches to each non-null new
 * source. An object with both interfaces gets only its collection event, in both directions,
 * because the checks run in the same order. Any collection or property change then calls the
 * callback with no arguments.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace ThemeLibrary
{
    /// <summary>Calls back when a watched collection (INotifyCollectionChanged) or item (INotifyPropertyChanged) changes.</summary>
    public sealed class DataWatch
    {
        readonly Action changed;
        /// <summary>
        /// Every non-null source is kept, even one with neither interface, so the next Watch call
        /// can detach what was attached.
        /// </summary>
        readonly List<object> watched = new List<object>();

        public DataWatch(Action changed)
        {
            this.changed = changed;
        }

        /// <summary>Watches these sources from now on, instead of those watched before; nulls are skipped.</summary>
        public void Watch(IEnumerable<object> sources)
        {
            foreach (object o in watched)
            {
                if (o is INotifyCollectionChanged c) c.CollectionChanged -= OnCollectionChanged;
                else if (o is INotifyPropertyChanged p) p.PropertyChanged -= OnPropertyChanged;
            }
            watched.Clear();
            foreach (object o in sources)
            {
                if (o == null) continue;
                if (o is INotifyCollectionChanged c) c.CollectionChanged += OnCollectionChanged;
                else if (o is INotifyPropertyChanged p) p.PropertyChanged += OnPropertyChanged;
                watched.Add(o);
            }
        }

        /// <summary>
        /// The event details are dropped: an add, a remove or a reset each lead to the same single
        /// call.
        /// </summary>
        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) { changed(); }

        void OnPropertyChanged(object sender, PropertyChangedEventArgs e) { changed(); }
    }
}
