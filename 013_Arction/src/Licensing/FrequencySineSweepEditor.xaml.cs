/*
 * Shows an observable collection of frequency sine sweep components as one FrequencySineSweepRow
 * per item in ItemsPanel. The property callback unhooks the previous collection, empties the panel
 * through a synthetic Reset, then hooks the new collection and feeds its items in as a synthetic
 * Add. After that, newValue_CollectionChanged turns every collection event into row changes.
 * Deleting a row or pressing add only changes the collection, and the panel is updated from the
 * event that follows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using Arction.WPF.SignalTools;

namespace Licensing
{
    /// <summary>
    /// Interaction logic for FrequencySineSweepEditor.xaml
    /// </summary>
    internal partial class FrequencySineSweepEditor : UserControl
    {
        #region Dependency properties

        /// <summary>
        /// The change callback runs when a different collection is assigned, whether by binding or
        /// by the setter, and rebuilds the rows for it.
        /// </summary>
        public static readonly DependencyProperty FrequencySineSweepsProperty =
            DependencyProperty.Register("FrequencySineSweeps", typeof(ObservableCollection<FrequencySineSweepComponent>), typeof(FrequencySineSweepEditor), new PropertyMetadata(FrequencySineSweepsChanged));

        public ObservableCollection<FrequencySineSweepComponent> FrequencySineSweeps
        {
            // Returns null until a collection is set; DeletePressed and buttonAdd_Click use this
            // value directly, so a collection must be assigned before they run.
            get { return GetValue(FrequencySineSweepsProperty) as ObservableCollection<FrequencySineSweepComponent>; }
            set { SetValue(FrequencySineSweepsProperty, value); }
        }

        /// <summary>
        /// Unhook, clear, hook, replay: clearing before replay keeps rows from the old collection
        /// out; e.g. going from 4 items to 1 leaves exactly 1 row.
        /// </summary>
        private static void FrequencySineSweepsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrequencySineSweepEditor ctrl = d as FrequencySineSweepEditor;

            ObservableCollection<FrequencySineSweepComponent> newValue = e.NewValue as ObservableCollection<FrequencySineSweepComponent>;
            ObservableCollection<FrequencySineSweepComponent> oldValue = e.OldValue as ObservableCollection<FrequencySineSweepComponent>;

            if (oldValue != null)
            {
                oldValue.CollectionChanged -= ctrl.newValue_CollectionChanged;
            }
            // The old collection, possibly null, is passed as sender; the handler only hands
            // sender on to itself.
            ctrl.newValue_CollectionChanged(oldValue, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            if (newValue != null)
            {
                newValue.CollectionChanged += ctrl.newValue_CollectionChanged;
                // A list copy of the current items is sent as one Add, so each existing component
                // gets a row.
                ctrl.newValue_CollectionChanged(newValue, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new List<FrequencySineSweepComponent>(newValue)));
            }
        }

        #endregion

        public FrequencySineSweepEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Keeps ItemsPanel in step with the list. Add, Remove, Replace and Reset change the rows.
        /// </summary>
        private void newValue_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            //Added new item
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // A new row is built per item, wired to DeletePressed and appended after the
                // existing rows.
                foreach (var newItem in e.NewItems)
                {
                    FrequencySineSweepRow ctrl = new FrequencySineSweepRow();
                    ctrl.OnDeletePressed += DeletePressed;
                    FrequencySineSweepComponent component = newItem as FrequencySineSweepComponent;
                    // Non-component items still produce a row, left without a component.
                    if (component != null)
                    {
                        ctrl.FrequencySineSweepComponent = component;
                    }

                    this.ItemsPanel.Children.Add(ctrl);
                }
            }
            //Item moved in collection
            else if (e.Action == NotifyCollectionChangedAction.Move)
            {

            }
            //Remove item
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var oldItem in e.OldItems)
                {
                    FrequencySineSweepComponent component = oldItem as FrequencySineSweepComponent;
                    if (component != null)
                    {
                        FrequencySineSweepRow ctrl = null;
                        // A row is found by equal component Id, and the search stops at the first
                        // match.
                        foreach(FrequencySineSweepRow fssp in ItemsPanel.Children)
                        {
                            if (fssp.FrequencySineSweepComponent.Id == component.Id)
                            {
                                ctrl = fssp;
                                break;
                            }
                        }
                        if(ctrl != null)
                        {
                            // The handler is detached before the row leaves the panel.
                            ctrl.OnDeletePressed -= DeletePressed;
                            ItemsPanel.Children.Remove(ctrl);
                        }
                    }
                }
            }
            //Replace existing with another item
            else if (e.Action == NotifyCollectionChangedAction.Replace)
            {
                // The old item's row is removed and a row for the new item is added.
                newValue_CollectionChanged(sender, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, e.OldItems));
                // Replace therefore places the new row last in the panel.
                newValue_CollectionChanged(sender, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, e.NewItems));
            }
            //Collection cleared
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                FrequencySineSweepRow ctrl = null;
                // The number of rows is fixed up front and the first child is removed on each
                // pass, since removals shift the rest down.
                int count = ItemsPanel.Children.Count;
                for (int i = 0; i < count; ++i)
                {
                    ctrl = ItemsPanel.Children[0] as FrequencySineSweepRow;
                    if (ctrl != null)
                    {
                        ctrl.OnDeletePressed -= DeletePressed;
                    }

                    ItemsPanel.Children.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// The row's component is removed from the collection, and the Remove event then drops the
        /// row.
        /// </summary>
        private void DeletePressed(object sender)
        {
            FrequencySineSweepRow ctrl = sender as FrequencySineSweepRow;
            if (ctrl != null)
            {
                FrequencySineSweeps.Remove(ctrl.FrequencySineSweepComponent);
            }
        }

        private void buttonAdd_Click(object sender, RoutedEventArgs e)
        {
            // The new component's row comes from the Add event.
            FrequencySineSweeps.Add(new FrequencySineSweepComponent());
        }
    }
}
