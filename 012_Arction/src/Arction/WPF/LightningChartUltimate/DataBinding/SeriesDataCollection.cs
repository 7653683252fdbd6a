/*
 * Keeps each ISeriesData item's Parent pointing at this collection while the collection is
 * attached to a SeriesBindingAdapter. When attached, adds and replacements set the item's Parent
 * to this collection, removals clear it, and the usual CollectionChanged event is raised. When
 * detached, the event is not raised at all; it is stored in UnhandledCollectionChangedEvents
 * instead. Setting Parent also sets Parent on every item already present, which links items that
 * were added while the collection was detached.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Arction.WPF.LightningChartUltimate.DataBinding
{
    /// <summary>
    /// Binding representation class.
    /// ObservableCollection with internal connection to parent <see cref="SeriesBindingAdapter"/>(UIElement inheriting WPF control and NotifyPropertyChanged interface) object.
    /// </summary>
    public class SeriesDataCollection : ObservableCollection<ISeriesData>
    {
        public SeriesDataCollection()
            : base()
        {
            m_root = null;
            UnhandledCollectionChangedEvents = new List<NotifyCollectionChangedEventArgs>();
        }

        /// <summary>
        /// Reads the same field as Parent, without the side effect of relinking the items.
        /// </summary>
        internal SeriesBindingAdapter BindingAdapter
        {
            get
            {
                return this.m_root;
            }
        }

        private SeriesBindingAdapter m_root;
        internal SeriesBindingAdapter Parent
        {
            get
            {
                return this.m_root;
            }
            set
            {
                this.m_root = value;
                // This loop runs even when value is null, so detaching still leaves each item's
                // Parent pointing at this collection.
                foreach (ISeriesData item in this)
                {
                    item.Parent = this;
                }
            }
        }

        /// <summary>
        /// Only the detached branch of OnCollectionChanged adds to this list, and nothing in this
        /// class reads or clears it.
        /// </summary>
        internal List<NotifyCollectionChangedEventArgs> UnhandledCollectionChangedEvents;


        /// <summary>
        /// Raises the CollectionChanged event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (this.m_root != null)
            {
                // The items are cast with as, so every added or removed element must be an
                // ISeriesData for the assignment to work.
                if (e.Action == NotifyCollectionChangedAction.Add)
                    foreach (object item in e.NewItems)
                        (item as ISeriesData).Parent = this;
                else
                    if (e.Action == NotifyCollectionChangedAction.Remove)
                        foreach (object item in e.OldItems)
                            (item as ISeriesData).Parent = null;
                    else
                        if (e.Action == NotifyCollectionChangedAction.Replace)
                        {
                            foreach (object item in e.OldItems)
                            {
                                (item as ISeriesData).Parent = null;
                            }
                            foreach (object item in e.NewItems)
                            {
                                (item as ISeriesData).Parent = this;
                            }
                        }
                        else
                            if (e.Action == NotifyCollectionChangedAction.Reset)
                            {
                                // Reset clears BindingProvider rather than Parent, and the foreach
                                // requires every item to be a PointLineSeriesData.
                                foreach (DataBinding.PointLineSeriesData data in this)
                                    data.BindingProvider = null;
                            }
                base.OnCollectionChanged(e);
            }
            else
            {
                // Because base is skipped here, no subscriber hears this change until someone
                // handles the stored args.
                UnhandledCollectionChangedEvents.Add(e);
            }
        }

        /// <summary>
        /// Clears the Parent of each item before the items are removed.
        /// </summary>
        protected override void ClearItems()
        {
            // The base ClearItems empties the list before it raises Reset, so the Reset branch
            // then loops over nothing. This is where cleared items lose their Parent.
            if (this.m_root != null)
                foreach (ISeriesData item in this)
                    item.Parent = null;
            base.ClearItems();
        }
    }
}
