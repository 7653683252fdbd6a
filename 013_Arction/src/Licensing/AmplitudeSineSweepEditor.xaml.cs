/*
 * Shows an observable collection of amplitude sine sweep components as one AmplitudeSineSweepRow
 * per item in ItemsPanel. When a collection is assigned, the property callback detaches from the
 * old one, clears the panel with a synthetic Reset, then attaches to the new one and replays its
 * items as a synthetic Add. From then on, each change event goes through
 * newValue_CollectionChanged, which builds or removes rows. The row delete buttons and the add
 * button only edit the collection, and the resulting event updates the panel, so the collection
 * leads and the rows follow.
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
    /// Interaction logic for AmplitudeSineSweepEditor.xaml
    /// </summary>
    internal partial class AmplitudeSineSweepEditor : UserControl
    {
        #region Dependency properties

        /// <summary>
        /// Registered with a change callback, so assigning a different collection through a binding
        /// or the setter rewires the event subscription and rebuilds the rows.
        /// </summary>
        public static readonly DependencyProperty AmplitudeSineSweepsProperty =
            DependencyProperty.Register("AmplitudeSineSweeps", typeof(ObservableCollection<AmplitudeSineSweepComponent>), typeof(AmplitudeSineSweepEditor), new PropertyMetadata(AmplitudeSineSweepsChanged));

        public ObservableCollection<AmplitudeSineSweepComponent> AmplitudeSineSweeps
        {
            // The as cast yields null while no collection is set; DeletePressed and
            // buttonAdd_Click call into this value, so they need a collection to have been
            // assigned first.
            get { return GetValue(AmplitudeSineSweepsProperty) as ObservableCollection<AmplitudeSineSweepComponent>; }
            set { SetValue(AmplitudeSineSweepsProperty, value); }
        }

        /// <summary>
        /// The order matters: unsubscribing first stops the old collection from reaching the
        /// handler, and Reset runs before Add so old rows are not left beside new ones; e.g. old
        /// has 3 items and new has 2, so Reset drops 3 rows and Add builds 2.
        /// </summary>
        private static void AmplitudeSineSweepsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AmplitudeSineSweepEditor ctrl = d as AmplitudeSineSweepEditor;

            ObservableCollection<AmplitudeSineSweepComponent> newValue = e.NewValue as ObservableCollection<AmplitudeSineSweepComponent>;
            ObservableCollection<AmplitudeSineSweepComponent> oldValue = e.OldValue as ObservableCollection<AmplitudeSineSweepComponent>;

            if (oldValue != null)
            {
                // Without this, later edits to the discarded collection would still add or remove
                // rows here.
                oldValue.CollectionChanged -= ctrl.newValue_CollectionChanged;
            }
            ctrl.newValue_CollectionChanged(ctrl, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            if (newValue != null)
            {
                newValue.CollectionChanged += ctrl.newValue_CollectionChanged;
                // The current items are copied into a list and sent as one Add, so each existing
                // item gets a row exactly as a live Add would give it.
                ctrl.newValue_CollectionChanged(newValue, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new List<AmplitudeSineSweepComponent>(newValue)));
            }
        }

        #endregion

        public AmplitudeSineSweepEditor()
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
                // Each item gets a fresh row hooked to DeletePressed, and the row is appended at
                // the end of ItemsPanel.
                foreach (var newItem in e.NewItems)
                {
                    AmplitudeSineSweepRow ctrl = new AmplitudeSineSweepRow();
                    ctrl.OnDeletePressed += DeletePressed;
                    AmplitudeSineSweepComponent component = newItem as AmplitudeSineSweepComponent;
                    // An item that is not a component still gets a row, but with no component
                    // assigned.
                    if (component != null)
                    {
                        ctrl.AmplitudeSineSweepComponent = component;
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
                    AmplitudeSineSweepComponent component = oldItem as AmplitudeSineSweepComponent;
                    if (component != null)
                    {
                        AmplitudeSineSweepRow ctrl = null;
                        // Rows are matched by component Id rather than by reference, and the first
                        // match is taken.
                        foreach (AmplitudeSineSweepRow fssp in ItemsPanel.Children)
                        {
                            if (fssp.AmplitudeSineSweepComponent.Id == component.Id)
                            {
                                ctrl = fssp;
                                break;
                            }
                        }
                        if (ctrl != null)
                        {
                            // Unhooking before removal keeps the detached row from reaching the
                            // collection again.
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
                // The new item's row is appended at the end of the panel, not at the old row's
                // place.
                newValue_CollectionChanged(sender, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, e.NewItems));
            }
            //Collection cleared
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                AmplitudeSineSweepRow ctrl = null;
                // The count is read once and index 0 is removed on each pass, because the children
                // shift down; e.g. with 3 rows, three passes each remove the current first row.
                int count = ItemsPanel.Children.Count;
                for (int i = 0; i < count; ++i)
                {
                    ctrl = ItemsPanel.Children[0] as AmplitudeSineSweepRow;
                    if (ctrl != null)
                    {
                        ctrl.OnDeletePressed -= DeletePressed;
                    }

                    ItemsPanel.Children.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Only the collection is edited here; its Remove event then finds the row by Id and takes
        /// it out of the panel.
        /// </summary>
        private void DeletePressed(object sender)
        {
            AmplitudeSineSweepRow ctrl = sender as AmplitudeSineSweepRow;
            if (ctrl != null)
            {
                AmplitudeSineSweeps.Remove(ctrl.AmplitudeSineSweepComponent);
            }
        }

        private void buttonAdd_Click(object sender, RoutedEventArgs e)
        {
            // A default component is added, and the resulting Add event builds its row.
            AmplitudeSineSweeps.Add(new AmplitudeSineSweepComponent());
        }
    }
}
