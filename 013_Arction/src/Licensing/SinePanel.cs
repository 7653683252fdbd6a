/*
 * Keeps a panel of editor rows in step with an observable collection of sine components. Assigning
 * Sines runs SinesChanged, which clears the rows and builds one SineItem per element; later
 * collection events add, remove or replace single rows. A row's delete event and the add button
 * change only the collection, and the events it raises update the rows, so the collection stays
 * the one source of truth.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace Licensing
{
  /// <summary>
  /// Interaction logic for SinePanel.xaml
  /// </summary>
  internal partial class SinePanel : UserControl
  {
    /// <summary>
    /// The change callback makes every assignment of Sines, from code or a binding, rebuild the
    /// rows.
    /// </summary>
    public static readonly DependencyProperty SinesProperty = DependencyProperty.Register("Sines", typeof(ObservableCollection<Arction.WPF.SignalTools.SineComponent>), typeof(SinePanel), new PropertyMetadata(new PropertyChangedCallback(SinesChanged)));
    public SinePanel()
    {
      InitializeComponent();
    }
    /// <summary>
    /// Moves the change listener from the old collection to the new one and rebuilds the rows from
    /// the new collection.
    /// </summary>
    private static void SinesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      SinePanel userCtrl = d as SinePanel;
      ObservableCollection<Arction.WPF.SignalTools.SineComponent> newVal = e.NewValue as ObservableCollection<Arction.WPF.SignalTools.SineComponent>;
      ObservableCollection<Arction.WPF.SignalTools.SineComponent> oldVal = e.OldValue as ObservableCollection<Arction.WPF.SignalTools.SineComponent>;
      if (oldVal != null)
        oldVal.CollectionChanged -= userCtrl.newValue_CollectionChanged;
      // The Reset clears all rows and detaches their delete handlers before the new items are
      // added, so no row from the old collection survives.
      userCtrl.newValue_CollectionChanged(userCtrl, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
      if (newVal != null)
      {
        newVal.CollectionChanged += userCtrl.newValue_CollectionChanged;
        // Elements already in the collection raise no event when the listener attaches, so they
        // are replayed as one Add; e.g. three components yield three rows.
        userCtrl.newValue_CollectionChanged(newVal, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, newVal));
      }
    }
    /// <summary>
    /// Maps each collection change onto ItemsPanel; every row holds the component it edits and is
    /// found again by that component's Id.
    /// </summary>
    private void newValue_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      if (e.Action == NotifyCollectionChangedAction.Add)
      {
        foreach (Object newItem in e.NewItems)
        {
          var signalCtrl = new SineItem();
          // The handler is detached again on Remove and Reset, so discarded rows keep no delegate
          // pointing back at this panel.
          signalCtrl.OnDeletePressed += SignalsCtrl_OnDeletePressed;
          Arction.WPF.SignalTools.SineComponent comp = newItem as Arction.WPF.SignalTools.SineComponent;
          if (comp != null)
            signalCtrl.SineComponent = comp;
          this.ItemsPanel.Children.Add(signalCtrl);
        }
      }
      else if (e.Action == NotifyCollectionChangedAction.Move)
      {
        // not used here.
      }
      else if (e.Action == NotifyCollectionChangedAction.Remove)
      {
        foreach (Object oldItem in e.OldItems)
        {
          Arction.WPF.SignalTools.SineComponent gen = oldItem as Arction.WPF.SignalTools.SineComponent;
          if (gen != null)
          {
            SineItem signalCtrl = null;
            foreach (SineItem child in ItemsPanel.Children)
            {
              // The search stops at the first row with a matching Id, so each removed item deletes
              // at most one row.
              if (child.SineComponent.Id == gen.Id)
              {
                signalCtrl = child;
                break;
              }
            }
            if (signalCtrl != null)
            {
              signalCtrl.OnDeletePressed -= SignalsCtrl_OnDeletePressed;
              this.ItemsPanel.Children.Remove(signalCtrl);
            }
          }
        }
      }
      else if (e.Action == NotifyCollectionChangedAction.Replace)
      {
        // The old item's row is removed and a row for the new item is added.
        newValue_CollectionChanged(sender, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, e.OldItems));
        newValue_CollectionChanged(sender, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, e.NewItems));
      }
      else if (e.Action == NotifyCollectionChangedAction.Reset)
      {
        SineItem signalCtrl = null;
        // The count is read first because each RemoveAt(0) shrinks Children; removing index 0 that
        // many times empties the panel, e.g. 3 rows take three passes.
        int nCount = this.ItemsPanel.Children.Count;
        for (int i = 0; i < nCount; i++)
        {
          signalCtrl = this.ItemsPanel.Children[0] as SineItem;
          if (signalCtrl != null)
            signalCtrl.OnDeletePressed -= SignalsCtrl_OnDeletePressed;
          this.ItemsPanel.Children.RemoveAt(0);
        }
      }
    }
    private void SignalsCtrl_OnDeletePressed(object sender)
    {
      SineItem signals = sender as SineItem;
      if (signals != null)
      {
        // Only the collection changes here; the Remove event it raises takes the row away.
        Sines.Remove(signals.SineComponent);
      }
    }

    private void buttonAdd_Click(object sender, RoutedEventArgs e)
    {
      // The row for the new component appears through the collection's Add event, not here.
      Sines.Add(new Arction.WPF.SignalTools.SineComponent());
    }

    public ObservableCollection<Arction.WPF.SignalTools.SineComponent> Sines
    {
      get
      {
        return this.GetValue(SinesProperty) as ObservableCollection<Arction.WPF.SignalTools.SineComponent>;
      }
      set
      {
        this.SetValue(SinesProperty, value);
      }
    }
  }
}
