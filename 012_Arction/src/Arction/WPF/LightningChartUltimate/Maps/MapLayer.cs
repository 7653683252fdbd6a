/*
 * Defines a map layer node with a layer type, a name, a visibility flag, a priority and an array
 * of MapItem objects, each exposed as a dependency property. Every change callback copies the new
 * value into the matching internal field and, only when it differs, calls NotifyChanged(0).
 * NotifyChanged forwards the change through ChildPropertyChanged, then invalidates the owning
 * chart once no other notification on it is in progress. The owning Map is held in m_map: the
 * owner constructor sets it, ClonePrivates copies it, and SetSubNodeOwners recomputes it and
 * passes ownership down to each item. The virtual Construct hook runs from both constructors for
 * subclasses such as LineLayer.
 */
using System;
using System.Windows;
using System.ComponentModel;

using Arction.Wpf.Charting.TypeConverters;

namespace Arction.Wpf.Charting.Maps
{
	/// <summary>
	/// Layer.
	/// </summary>
	[Serializable]
	[DescriptionAttribute("Layer.")]
	[TypeConverterAttribute(typeof(GeneralTypeConverter))]
	public partial class MapLayer : ChartNode
	{
		/// <summary>
		/// Layer type.
		/// </summary>
		[DescriptionAttribute("Layer type.")]
		public enum LayerType
		{
			/// <summary>
			/// City.
			/// </summary>
			[DescriptionAttribute("City.")]
			City = 0,
			/// <summary>
			/// Land.
			/// </summary>
			[DescriptionAttribute("Land.")]
			Land = 1,
			/// <summary>
			/// Lake.
			/// </summary>
			[DescriptionAttribute("Lake.")]
			Lake = 2,
			/// <summary>
			/// Road.
			/// </summary>
			[DescriptionAttribute("Road.")]
			Road = 3,
			/// <summary>
			/// River.
			/// </summary>
			[DescriptionAttribute("River.")]
			River = 4,
			/// <summary>
			/// Other. May contain lines or regions.
			/// </summary>
			[DescriptionAttribute("Other. May contain lines or regions.")]
			Other = 5
		}

		#region Fields

		internal LayerType m_layerType;
		internal string m_strName;
		internal bool m_bVisible = true;
		internal int m_iPriority;
		internal MapItem[] m_aMapItems;

		/// <summary>
		/// Excluded from serialization. After deserialization it stays null until SetSubNodeOwners
		/// assigns it again.
		/// </summary>
		[NonSerialized]
		internal Map m_map;

		#endregion

		#region Constructors

		/// <summary>
        /// Empty constructor
        /// </summary>
		public MapLayer() : base()
		{
			// Calls the virtual Construct, so a subclass override runs before the subclass
			// constructor body. Subclass field initializers have already run by then.
			Construct();
		}

		/// <summary>
		/// Constructor with another ChartNode as the owner.
		/// </summary>
		/// <param name="owner">Owner</param>
		public MapLayer(Map owner) : base(owner)
		{
			// Stored before Construct so that an override can already see the owning map.
			m_map = owner;
			Construct();
		}

		#endregion

		#region TypeProperty

		/// <summary>
		/// The default is Land, not the enum's zero value, City.
		/// </summary>
		public static readonly DependencyProperty TypeProperty = DependencyProperty.Register
		(
			global::A.DK.B(1382),
			typeof(LayerType),
			typeof(MapLayer),
			new PropertyMetadata(LayerType.Land, TypeChanged, null)
		);

		internal static void TypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			MapLayer obj = (MapLayer)d;

			LayerType newValue = (LayerType)e.NewValue;

			// Skips the notification when the mirrored field already holds the value. Name,
			// Visible, Priority and Items follow the same pattern.
			if (obj.m_layerType == newValue)
			{
				return;
			}

			obj.m_layerType = newValue;

			obj.NotifyChanged(0);
		}

		/// <summary>
		/// Gets layer type. This is a dependency property.
		/// </summary>
		[DescriptionAttribute("Gets layer type. This is a dependency property.")]
		public LayerType Type
		{
			// Read-only wrapper. The type can still be changed through SetValue with TypeProperty,
			// which runs TypeChanged.
			get { return (LayerType)GetValue(TypeProperty); }
		}

		#endregion

		#region NameProperty

		public static readonly DependencyProperty NameProperty = DependencyProperty.Register
            (
                global::A.DK.B(1391),
                typeof(string),
                typeof(MapLayer),
                new PropertyMetadata(null, NameChanged, null)
            );

		internal static void NameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			MapLayer obj = (MapLayer)d;

			string newValue = (string)e.NewValue;

			if (obj.m_strName == newValue)
			{
				return;
			}

			obj.m_strName = newValue;

			obj.NotifyChanged(0);
		}

		/// <summary>
		/// Gets or sets name. This is a dependency property.
		/// </summary>
		[DescriptionAttribute("Gets or sets name. This is a dependency property.")]
		public string Name
		{
			get { return (string)GetValue(NameProperty); }
			set { SetValue(NameProperty, value); }
		}

		#endregion

		#region VisibleProperty

		public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register
            (
                global::A.DK.B(99),
                typeof(bool),
                typeof(MapLayer),
                new PropertyMetadata(true, VisibleChanged, null)
            );

		internal static void VisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			MapLayer obj = (MapLayer)d;

			bool newValue = (bool)e.NewValue;

			if (obj.m_bVisible == newValue)
			{
				return;
			}

			obj.m_bVisible = newValue;

			obj.NotifyChanged(0);
		}

		/// <summary>
		/// Gets or sets visibility. This is a dependency property.
		/// </summary>
		[DescriptionAttribute("Gets or sets visibility. This is a dependency property.")]
		public bool Visible
		{
			get { return (bool)GetValue(VisibleProperty); }
			set { SetValue(VisibleProperty, value); }
		}

		#endregion

		#region PriorityProperty

		public static readonly DependencyProperty PriorityProperty = DependencyProperty.Register
            (
                global::A.DK.B(1400),
                typeof(int),
                typeof(MapLayer),
                new PropertyMetadata(0, PriorityChanged, null)
            );

		internal static void PriorityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			MapLayer obj = (MapLayer)d;

			int newValue = (int)e.NewValue;

			if (obj.m_iPriority == newValue)
			{
				return;
			}

			obj.m_iPriority = newValue;

			obj.NotifyChanged(0);
		}

		/// <summary>
		/// Gets or sets priority. Layers with zero are drawn on top. This is a dependency property.
		/// </summary>
		[DescriptionAttribute("Gets or sets priority. Layers with zero are drawn on top. This is a dependency property.")]
		public int Priority
		{
			get { return (int)GetValue(PriorityProperty); }
			set { SetValue(PriorityProperty, value); }
		}

		#endregion

		#region ItemsProperty

		public static readonly DependencyProperty ItemsProperty = DependencyProperty.Register
            (
                global::A.DK.B(1417),
                typeof(MapItem[]),
                typeof(MapLayer),
                new PropertyMetadata(null, ItemsChanged, null)
            );

		internal static void ItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			MapLayer obj = (MapLayer)d;

			MapItem[] newValue = (MapItem[])e.NewValue;

			// Compares array references. Assigning a new array with the same contents still
			// notifies, while editing elements of the current array in place raises no callback,
			// because the property value itself is unchanged.
			if (obj.m_aMapItems == newValue)
			{
				return;
			}

			obj.m_aMapItems = newValue;

			obj.NotifyChanged(0);
		}

		/// <summary>
		/// Gets layer items. This is a dependency property.
		/// </summary>
		[DescriptionAttribute("Gets layer items. This is a dependency property.")]
		public MapItem[] Items
		{
			// There is no setter, so the array can be replaced only through SetValue on
			// ItemsProperty.
			get { return (MapItem[])GetValue(ItemsProperty); }
		}

		#endregion

		#region Public

		/// <summary>
		/// Does nothing, not even ChildPropertyChanged, when EQB returns null. Otherwise the
		/// chart's ACB counter, guarded by a lock on CBB, is raised around ChildPropertyChanged so
		/// that only the outermost notification invalidates. If that call triggers a nested
		/// NotifyChanged, the counter goes 0 to 1 to 2 and back to 1, so the inner call skips
		/// InvalidateVisual. The outer call then brings it to 0 and invalidates once.
		/// </summary>
		internal void NotifyChanged(UInt32 dirtyFlag)
        {
            LightningChart c = EQB(this);
            if (c != null)
            {
                // Monitor.Enter with a ref flag lets the finally block release the lock only when
                // it was actually acquired.
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(c.CBB, ref lockTaken);
                    c.ACB++;
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(c.CBB);
                    }
                }
                // Called outside the lock, so CBB is not held while the change propagates.
                this.ChildPropertyChanged(this, this, dirtyFlag, "");

                lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(c.CBB, ref lockTaken);
                    c.ACB--;
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(c.CBB);
                    }
                }

                // A redraw is requested only when the counter reads zero, meaning no other
                // notification on this chart sits between its increment and decrement.
                if (c.ACB == 0)
                {
                    c.InvalidateVisual();
                }
            }
        }

		protected override Freezable CreateInstanceCore()
		{
			return new MapLayer();
		}

		/// <summary>
		/// The base copies the node state, and the non-serialized owner reference is copied here,
		/// so a clone points at the same Map as its source. The source must be a MapLayer: for any
		/// other Freezable the as-cast yields null and reading src.m_map throws
		/// NullReferenceException.
		/// </summary>
		protected override void ClonePrivates(Freezable sourceFreezable)
		{
			base.ClonePrivates(sourceFreezable);

			MapLayer src = sourceFreezable as MapLayer;

			this.m_map = src.m_map;
		}

		/// <summary>
		/// Empty hook for subclasses, called from both constructors.
		/// </summary>
		protected virtual void Construct()
		{ }

		#endregion

		#region SetSubNodeOwners

		/// <summary>
		/// The results are combined with |=, so this returns true if the base call or any item's
		/// call returned true.
		/// </summary>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool Cv = base.SetSubNodeOwners(ownerNode);

            // m_map becomes null whenever A is not a Map.
            m_map = A as Map;

			// A null item array is skipped. Each item receives this layer, not the map, as its
			// owner.
			if (m_aMapItems != null)
			{
				for (int i = 0; i < m_aMapItems.Length; i++)
				{
					Cv |= m_aMapItems[i].SetSubNodeOwners(this);
				}
			}

            return Cv;
        }

        #endregion

        #region ToString

        /// <summary>
        /// Returns an empty string rather than the type name that object.ToString would give.
        /// </summary>
        public override string ToString()
        {
            return "";
        }

        #endregion
	}
}
