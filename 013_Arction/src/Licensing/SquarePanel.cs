/*
 * Mirrors a collection of square wave components as editor rows in a panel. Setting Squares
 * triggers SquaresChanged, which empties the panel and creates a SquareItem for each element;
 * afterwards the collection's own change events add, remove or swap individual rows. Deleting a
 * row or pressing the add button edits only the collection, and the row changes follow from its
 * events.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace Licensing
{
  /// <summary>
  /// Interaction logic for SquarePanel.xaml
  /// </summary>
  internal partial class SquarePanel : UserControl
  {
    /// <summary>
    /// Registering the change callback means assignments through code or data binding both rebuild
    /// the row list.
    /// </summary>
    public static readonly DependencyProperty SquaresProperty = DependencyProperty.Register("Squares", typeof(ObservableCollection<Arction.WPF.SignalTools.SquareComponent>), typeof(SquarePanel), new PropertyMetadata(new PropertyChangedCallback(SquaresChanged)));
    public SquarePanel()
    {
      InitializeComponent();
    }
    /// <summary>
    /// Moves the change listener from the old collection to the new one, so rows follow only the
    /// assigned collection. The rows are rebuilt from the new collection.
    /// </summary>
    private static void SquaresChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      SquarePanel userCtrl = d as SquarePanel;
      ObservableCollection<Arction.WPF.SignalTools.SquareComponent> newVal = e.NewValue as ObservableCollection<Arction.WPF.SignalTools.SquareComponent>;
      ObservableCollection<Arction.WPF.SignalTools.SquareComponent> oldVal = e.OldValue as ObservableCollection<Arction.WPF.SignalTools.SquareComponent>;
      if (oldVal != null)
        oldVal.CollectionChanged -= userCtrl.newValue_CollectionChanged;
      // Clearing first removes the rows of the previous collection and unhooks their delete
      // handlers, whether or not a new collection is given.
      userCtrl.newValue_CollectionChanged(userCtrl, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
      if (newVal != null)
      {
        newVal.CollectionChanged += userCtrl.newValue_CollectionChanged;
        // Attaching the listener does not report items already present, so they are fed in as a
        // single Add; e.g. two components produce two rows.
        userCtrl.newValue_CollectionChanged(newVal, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, newVal));
      }
    }
    public ObservableCollection<Arction.WPF.SignalTools.SquareComponent> Squares
    {
      get
      {
        return this.GetValue(SquaresProperty) as ObservableCollection<Arction.WPF.SignalTools.SquareComponent>;
      }
      set
      {
        this.SetValue(SquaresProperty, value);
      }
    }
    /// <summary>
    /// Translates one collection change into row changes; rows are tied to their component and
    /// located again through its Id.
    /// </summary>
    private void newValue_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      if (e.Action == NotifyCollectionChangedAction.Add)
      {
        foreach (Object newItem in e.NewItems)
        {
          var signalCtrl = new SquareItem();
          // Each row's delete handler is removed again when the row leaves the panel through
          // Remove or Reset.
          signalCtrl.OnDeletePressed += SignalsCtrl_OnDeletePressed;
          Arction.WPF.SignalTools.SquareComponent comp = newItem as Arction.WPF.SignalTools.SquareComponent;
          // An item that is not a SquareComponent still gets a row, only without a component set.
          if (comp != null)
            signalCtrl.SquareComponent = comp;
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
          Arction.WPF.SignalTools.SquareComponent gen = oldItem as Arction.WPF.SignalTools.SquareComponent;
          if (gen != null)
          {
            SquareItem signalCtrl = null;
            foreach (SquareItem child in ItemsPanel.Children)
            {
              // Only the first row whose component Id matches is taken, so one removed item
              // removes one row.
              if (child.SquareComponent.Id == gen.Id)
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
        SquareItem signalCtrl = null;
        // Children shrinks with every RemoveAt(0), so the starting count fixes how many passes
        // run; e.g. 4 rows need four removals of index 0.
        int nCount = this.ItemsPanel.Children.Count;
        for (int i = 0; i < nCount; i++)
        {
          signalCtrl = this.ItemsPanel.Children[0] as SquareItem;
          if (signalCtrl != null)
            signalCtrl.OnDeletePressed -= SignalsCtrl_OnDeletePressed;
          this.ItemsPanel.Children.RemoveAt(0);
        }
      }
    }
    private void buttonAdd_Click(object sender, RoutedEventArgs e)
    {
      // Adding to the collection is enough, since its Add event builds the matching row.
      Squares.Add(new Arction.WPF.SignalTools.SquareComponent());
    }

    private void SignalsCtrl_OnDeletePressed(object sender)
    {
      SquareItem signals = sender as SquareItem;
      if (signals != null)
      {
        // The row is not touched directly; the collection's Remove event deletes it.
        Squares.Remove(signals.SquareComponent);
      }
    }
  }
}
