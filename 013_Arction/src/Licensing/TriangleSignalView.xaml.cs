/*
 * Keeps a panel of TriangleItem rows in step with a bound collection of TriangleComponent objects:
 * setting Triangles unhooks the previous collection, clears the panel, builds one row per
 * component and then follows the new collection's change events. Rows are appended on Add, matched
 * by component Id on Remove and cleared on Reset, while Move is ignored. Replace is handled as a
 * Remove followed by an Add. The Add button and each row's delete event change only the
 * collection, and the panel follows from its events.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using Arction.WPF.SignalTools;


namespace Licensing {
	/// <summary>
	/// Interaction logic for TriangleSignalView.xaml
	/// </summary>
	internal partial class TriangleListControl : System.Windows.Controls.UserControl {
		/// <summary>
		/// Registers the Triangles collection with TrianglesChanged as its change callback, which
		/// keeps the panel and the handler subscription in step with whichever collection is set.
		/// </summary>
		public static readonly DependencyProperty TrianglesProperty =
		DependencyProperty.Register(ResourceStrings.B(2746), typeof(ObservableCollection<TriangleComponent>), typeof(TriangleListControl), new PropertyMetadata(TrianglesChanged));

		private void newValue_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			if (e.Action == NotifyCollectionChangedAction.Add)
			{
				foreach (object item in e.NewItems)
				{
					TriangleItem ctrl = new TriangleItem();
					ctrl.OnDeletePressed += ctrl_OnDeletePressed;

					TriangleComponent random = item as TriangleComponent;
					if (random != null)
					{
						ctrl.TriangleComponent = random;
					}
					TrianglesPanel.Children.Add(ctrl);
				}
			}
			else if (e.Action == NotifyCollectionChangedAction.Move)
			{
				// Se ignora puesto que se derivan de las IDs
			}
			else if (e.Action == NotifyCollectionChangedAction.Remove)
			{
				foreach (object item in e.OldItems)
				{
					TriangleComponent random = item as TriangleComponent;
					if (random != null)
                    {
						TriangleItem remove = null;
						// The first row whose component Id matches is removed and has its delete
						// handler detached.
						foreach (TriangleItem oldItem in TrianglesPanel.Children)
                        {
							if (oldItem.TriangleComponent.Id == random.Id)
                            {
								remove = oldItem;
								break;
                            }
                        }

						if (remove != null)
                        {
							remove.OnDeletePressed -= ctrl_OnDeletePressed;
							TrianglesPanel.Children.Remove(remove);
                        }
                    }
                }
			}
			else if (e.Action == NotifyCollectionChangedAction.Replace)
            {
				// The old item's row is removed and a row for the new item is added.
				newValue_CollectionChanged(sender, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, e.OldItems));
				// The new row is appended, so a replaced component moves to the end of the panel
				// instead of keeping its old position.
				newValue_CollectionChanged(sender, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, e.NewItems));
            }
			else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
				TriangleItem remove = null;
				int ct = TrianglesPanel.Children.Count;
				// Index 0 is removed a fixed number of times, counted before the loop, because
				// each removal shifts the remaining rows down.
				for (int i = 0; i < ct; i++)
                {
					remove = TrianglesPanel.Children[0] as TriangleItem;
					if (remove != null)
                    {
						remove.OnDeletePressed -= ctrl_OnDeletePressed;
                    }
					TrianglesPanel.Children.RemoveAt(0);

                }
			}
        }

		/// <summary>
		/// The row leaves the panel only when the resulting Remove event is handled, not here.
		/// </summary>
		void ctrl_OnDeletePressed(object item)
		{
			TriangleItem ctrl = item as TriangleItem;
			if (ctrl != null)
			{
				Triangles.Remove(ctrl.TriangleComponent);
			}
		}

        #region Miembros

        public ObservableCollection<TriangleComponent> Triangles {
			get { return GetValue(TrianglesProperty) as ObservableCollection<TriangleComponent>; }
			set { SetValue(TrianglesProperty, value); }
		}

		/// <summary>
		/// Moves the change handler to the new collection so the previous one stops driving this
		/// panel, and rebuilds the rows from the new collection; a null side is skipped.
		/// </summary>
		private static void TrianglesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			TriangleListControl ctrl = d as TriangleListControl;

			var oldValue = e.OldValue as ObservableCollection<TriangleComponent>;
			var newValue = e.NewValue as ObservableCollection<TriangleComponent>;

			if (oldValue != null) {
				oldValue.CollectionChanged -= ctrl.newValue_CollectionChanged;
			}
			// Runs even when the new value is null, so the panel is emptied on every change.
			ctrl.newValue_CollectionChanged(ctrl, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

			if (newValue != null) {
				newValue.CollectionChanged += ctrl.newValue_CollectionChanged;
				// Passing the collection itself as the added items creates one row per component,
				// in order.
				ctrl.newValue_CollectionChanged(newValue, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, newValue));
			}
		}
		#endregion

		public TriangleListControl() {
			this.InitializeComponent();
		}
		private void Button_Click(object sender, System.Windows.RoutedEventArgs e) {
			// The new triangle's row appears through the collection's Add event.
			Triangles.Add(new TriangleComponent());
		}
    }
}
