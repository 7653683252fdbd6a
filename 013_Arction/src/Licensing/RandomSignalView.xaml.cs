/*
 * Keeps a panel of NoiseItem rows in step with a bound ObservableCollection of
 * RandomNoiseComponent objects. When Noises is set, the static callback unhooks the previous
 * collection, clears the panel, builds one row per item of the new collection and then listens to
 * its change events. newValue_CollectionChanged is the one place where rows are created and
 * dropped: additions append rows, removals and replacements find rows by component Id, and Move is
 * ignored. The Add button and each row's delete event only edit the collection, and the resulting
 * change event updates the panel.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using Arction.WPF.SignalTools;


namespace Licensing
{
    /// <summary>
    /// Interaction logic for RandomSignalView.xaml
    /// </summary>
    internal partial class NoiseListControl : UserControl
    {
        #region Dependency property
        /// <summary>
        /// The callback moves the change handler and rebuilds the rows from the new collection.
        /// </summary>
        public static readonly DependencyProperty NoisesProperty =
            DependencyProperty.Register("Noises", typeof(ObservableCollection<RandomNoiseComponent>), typeof(NoiseListControl), new PropertyMetadata(NoisesChanged));

        public ObservableCollection<RandomNoiseComponent> Noises {
            get { return GetValue(NoisesProperty) as ObservableCollection<RandomNoiseComponent>; }
            set { SetValue(NoisesProperty, value); }
        }
        #endregion

        public NoiseListControl()
        {
            this.InitializeComponent();
        }

        private static void NoisesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
           NoiseListControl ctrl = d as NoiseListControl;
            
            var oldValue = e.OldValue as ObservableCollection<RandomNoiseComponent>;
            var newValue = e.NewValue as ObservableCollection<RandomNoiseComponent>;

            if (oldValue != null)
            {
                // Unhooking first stops later edits to the previous collection from adding or
                // removing rows here once it has been swapped out.
                oldValue.CollectionChanged -= ctrl.newValue_CollectionChanged;
            }
            // The panel is cleared on every property change, even when the new value is null, so
            // no row from an earlier collection survives.
            ctrl.newValue_CollectionChanged(ctrl, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

            if (newValue != null)
            {
                newValue.CollectionChanged += ctrl.newValue_CollectionChanged;
                // The whole collection is passed as the added items, so one row is created per
                // existing component in collection order; three components give three rows.
                ctrl.newValue_CollectionChanged(newValue, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, newValue));
            }
        }

        /// <summary>
        /// Turns one collection change into panel edits, subscribing each new row's delete event
        /// and unsubscribing it from each row that is dropped.
        /// </summary>
        void newValue_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (object item in e.NewItems)
                {
                    NoiseItem ctrl = new NoiseItem();
                    ctrl.OnDeletePressed += ctrl_OnDeletePressed;

                    // An item that is not a RandomNoiseComponent still gets a row, just without a
                    // component assigned.
                    RandomNoiseComponent random = item as RandomNoiseComponent;
                    if (random != null)
                    {
                        ctrl.RandomNoiseComponent = random;
                    }
                    NoisesPanel.Children.Add(ctrl);
                }
            }
            else if(e.Action == NotifyCollectionChangedAction.Move)
            {
                //Ignore as these will be derived from ids
            }
            else if(e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach(object item in e.OldItems)
                {
                    RandomNoiseComponent random = item as RandomNoiseComponent;
                    if(random != null)
                    {
                        NoiseItem remove = null;
                        // Rows are matched by component Id rather than by reference, and only the
                        // first row with that Id is removed.
                        foreach(NoiseItem oldItem in NoisesPanel.Children)
                        {
                            if(oldItem.RandomNoiseComponent.Id == random.Id)
                            {
                                remove = oldItem;
                                break;
                            }
                        }

                        if(remove != null)
                        {
                            remove.OnDeletePressed -= ctrl_OnDeletePressed;
                            NoisesPanel.Children.Remove(remove);
                        }
                    }
                }
            }
            else if(e.Action == NotifyCollectionChangedAction.Replace)
            {
                // The row of each replaced item is swapped, at the same position, for a row of its new item.
                for (int i = 0; i < e.OldItems.Count && i < e.NewItems.Count; i++)
                {
                    RandomNoiseComponent oldRandom = e.OldItems[i] as RandomNoiseComponent;
                    if (oldRandom == null)
                    {
                        continue;
                    }

                    // Stays -1 when no row carries the old Id, and then no row is created for the
                    // new item either.
                    int index = -1;
                    for (int j = 0; j < NoisesPanel.Children.Count; j++)
                    {
                        NoiseItem oldItem = NoisesPanel.Children[j] as NoiseItem;
                        if (oldItem != null && oldItem.RandomNoiseComponent != null && oldItem.RandomNoiseComponent.Id == oldRandom.Id)
                        {
                            oldItem.OnDeletePressed -= ctrl_OnDeletePressed;
                            index = j;
                            break;
                        }
                    }

                    if (index >= 0)
                    {
                        NoiseItem ctrl = new NoiseItem();
                        ctrl.OnDeletePressed += ctrl_OnDeletePressed;

                        RandomNoiseComponent random = e.NewItems[i] as RandomNoiseComponent;
                        if (random != null)
                        {
                            ctrl.RandomNoiseComponent = random;
                        }
                        // Removing and inserting at the same index keeps the row's place;
                        // replacing the item at position 1 of a three-item collection swaps only
                        // the second row.
                        NoisesPanel.Children.RemoveAt(index);
                        NoisesPanel.Children.Insert(index, ctrl);
                    }
                }
            }
            else if(e.Action == NotifyCollectionChangedAction.Reset)
            {
                NoiseItem remove = null;
                var ct = NoisesPanel.Children.Count;
                // The count is read once and index 0 is removed that many times, because each
                // removal shifts the remaining rows down; with three rows, three removals at 0
                // empty the panel.
                for (int i = 0; i < ct; i++)
                {
                    remove = NoisesPanel.Children[0] as NoiseItem;
                    if(remove != null)
                    {
                        remove.OnDeletePressed -= ctrl_OnDeletePressed;
                    }
                    NoisesPanel.Children.RemoveAt(0);
                }
            }

        }

        /// <summary>
        /// Deleting a row only removes its component from Noises; the row itself goes when the
        /// collection's Remove event reaches newValue_CollectionChanged.
        /// </summary>
        void ctrl_OnDeletePressed(object item)
        {
            NoiseItem ctrl = item as NoiseItem;
            if (ctrl != null)
            {
                Noises.Remove(ctrl.RandomNoiseComponent);
            }
        }

        private void buttonAdd_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The new component reaches the panel through the collection's Add event, which
            // appends its row.
            Noises.Add(new RandomNoiseComponent());
        }
    }
}
