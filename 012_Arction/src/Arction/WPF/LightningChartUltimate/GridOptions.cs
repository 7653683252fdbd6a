using System;
using System.Windows;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.TypeConverters;
using Arction.WPF.LightningChartUltimate.SeriesXY;
using aw = System.Windows.Media;

#pragma warning disable 618, 629, 1591
namespace Arction.WPF.LightningChartUltimate
{
	/// <summary>
	/// Definitions for grid.
	/// </summary>
	[
	Serializable(),
	Description("Grid options."),
	TypeConverter(typeof(GeneralTypeConverter))
	]
	public class GridOptions : ChartNode, IGridOptions
	{
		/// <summary>
		/// The m_ fields mirror the dependency property values so the change callbacks can skip a
		/// redraw when the value is unchanged.
		/// </summary>
		internal bool m_bVisible = true;
		internal Color	m_color = System.Drawing.Color.Black;
		internal LinePattern	m_enumPattern = LinePattern.Solid;
		internal int m_iPatternScale = 1;

		public GridOptions() : base()
		{
		}
		public GridOptions(IChartNode owner) : base(owner)
		{
			// The owner constructor defaults to red, not black, and pushes it into ColorProperty
			// with SetCurrentValue so the property and m_color agree.
			m_color = System.Drawing.Color.Red;
			this.SetCurrentValue(GridOptions.ColorProperty, this.m_color.ToMedia());
		}
		#region DependencyProperties
		public static readonly DependencyProperty VisibleProperty =
			DependencyProperty.Register("Visible",
			typeof(bool),
			typeof(GridOptions),
			new PropertyMetadata(true, new PropertyChangedCallback(VisibleChanged)));
		[Description("Gets or sets if grid if visible or not. This is a dependency property.")]
		[DefaultValue(true)]
		public bool Visible
		{
			get
			{
				return (bool)GetValue(VisibleProperty);
			}
			set
			{
				SetValue(VisibleProperty, value);
			}
		}
		internal static void VisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			GridOptions _this = (GridOptions)d;
			bool _newValue = (bool)e.NewValue;

			// Setting the same value again returns early, so no redraw is requested.
			if (_this.m_bVisible == _newValue)
			{
				return;
			}
			_this.m_bVisible = _newValue;
			_this.RaiseChildPropertyChanged(0);
		}

		public static readonly DependencyProperty ColorProperty =
			DependencyProperty.Register("Color",
			typeof(aw.Color),
			typeof(GridOptions),
			new PropertyMetadata( aw.Colors.Black, new PropertyChangedCallback(GridOptions.ColorChanged)));
		[Description("Gets or sets line color. This is a dependency property.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(System.Windows.Media.Color), "Black")]
		public System.Windows.Media.Color Color
		{
			get
			{
				return (System.Windows.Media.Color)GetValue(GridOptions.ColorProperty);
			}
			set
			{
				SetValue(GridOptions.ColorProperty, value);
			}
		}
		internal static void ColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			GridOptions _this = (GridOptions)d;
			// The WPF color is converted to a System.Drawing color before comparing, because
			// m_color holds the drawing-side value used for rendering.
			Color _newValue = ((System.Windows.Media.Color)e.NewValue).ToSystemDrawing();

			if (_this.m_color == _newValue)
			{
				return;
			}
			_this.m_color = _newValue;
			_this.RaiseChildPropertyChanged(0);
		}

		public static readonly DependencyProperty PatternProperty =
			DependencyProperty.Register("Pattern",
			typeof(LinePattern),
			typeof(GridOptions),
			new PropertyMetadata(LinePattern.Solid, new PropertyChangedCallback(PatternChanged)));
		[Description("Gets or sets line pattern. This is a dependency property.")]
		[DefaultValue(LinePattern.Solid)]
		public LinePattern Pattern
		{
			get
			{
				return (LinePattern)GetValue(PatternProperty);
			}
			set
			{
				SetValue(PatternProperty, value);
			}
		}
		internal static void PatternChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			GridOptions _this = (GridOptions)d;
			LinePattern _newValue = (LinePattern)e.NewValue;

			if (_this.m_enumPattern == _newValue)
			{
				return;
			}
			_this.m_enumPattern = _newValue;
			_this.RaiseChildPropertyChanged(0);
		}

		public static readonly DependencyProperty PatternScaleProperty =
			DependencyProperty.Register("PatternScale",
			typeof(int),
			typeof(GridOptions),
			new PropertyMetadata(1, new PropertyChangedCallback(PatternScaleChanged)));
		[Description("Gets or sets pattern scale. This is a dependency property.")]
		[DefaultValue(1)]
		public int PatternScale
		{
			get
			{
				return (int)GetValue(PatternScaleProperty);
			}
			set
			{
				SetValue(PatternScaleProperty, value);
			}
		}
		internal static void PatternScaleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			GridOptions _this = (GridOptions)d;
			int _newValue = (int)e.NewValue;

			if (_this.m_iPatternScale == _newValue)
			{
				return;
			}
			_this.m_iPatternScale = _newValue;
			_this.RaiseChildPropertyChanged(0);
		}
		#endregion
		/// <summary>
		/// Counts this change in the chart's lock counter while it propagates up the owner chain,
		/// and invalidates only when no other change is in progress.
		/// </summary>
		internal void RaiseChildPropertyChanged(uint flags)
		{
			LightningChartUltimate lc = this.ParentLightningChart;
			// Without a parent chart the change is stored but nothing is propagated or redrawn.
			if (lc != null)
			{
				// The counter is changed under m_oLockAccess, but the zero check below reads it
				// outside the lock.
				lock(lc.m_oLockAccess)
				{
					lc.m_iLockCount++;
				}
				ChildPropertyChanged(this, this, flags, "");
				lock(lc.m_oLockAccess)
				{
					lc.m_iLockCount--;
				}
				// Nested changes raised during ChildPropertyChanged keep the count above zero, so
				// only the outermost change triggers InvalidateVisual.
				if (lc.m_iLockCount == 0)
				{
					lc.InvalidateVisual();
				}
			}

		}

		/// <summary>
		/// Freezable cloning needs a parameterless instance, so the copy starts with black color
		/// and no owner.
		/// </summary>
		protected override System.Windows.Freezable CreateInstanceCore() 
		{ 
			return new GridOptions(); 
		} 
		/// <summary>
		/// Owners are not restored by serialization and are relinked here after deserialization.
		/// </summary>
		[OnDeserialized()]
		protected void OnDeserialized(StreamingContext context)
		{
			this.SetSubNodeOwners(this);
		}

		public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
		{
			if (m_ownerNode != null)
			{
				// Polar axes also get a flag marking that their grid changed before the change is
				// relayed.
				if (m_ownerNode is AxisPolarBase)
					((AxisPolarBase)m_ownerNode).m_bGridChanged = true;
				m_ownerNode.ChildPropertyChanged(this, source, flags, param);
			}
		}

		public override string ToString()
		{
			return "";
		}
	}


	/// <summary>
	/// Class derived from GridOptions but which is always static regardless of AxisX.Type property.
	/// </summary>
	[
	Serializable(),
	Description("Static X Grid."),
	TypeConverter(typeof(GeneralTypeConverter))
	]
	public class StaticXGrid : GridOptions
	{
		/// <summary>
		/// The default of 10 matches the DivCountProperty metadata default.
		/// </summary>
		internal uint m_uiDivCount = 10;
		internal bool m_bBehind = false;

		public StaticXGrid() : base()
		{
		}
		/// <summary>
		/// Grid lines are placed by DivCount here rather than by the axis type.
		/// </summary>
		public StaticXGrid(IChartNode owner) : base(owner)
		{
		}
		#region DependencyProperties
		public static readonly DependencyProperty DivCountProperty =
			DependencyProperty.Register("DivCount",
			typeof(uint),
			typeof(StaticXGrid),
			new PropertyMetadata((uint)10, new PropertyChangedCallback(DivCountChanged)));
		/// <summary>
		/// DivCount 10 gives 11 grid lines, counting both edges.
		/// </summary>
		[Description("Gets or sets division count (grid line count - 1). This is a dependency property.")]
		[DefaultValue(typeof(uint), "10")]
		public uint DivCount
		{
			get
			{
				return (uint)GetValue(DivCountProperty);
			}
			set
			{
				SetValue(DivCountProperty, value);
			}
		}
		internal static void DivCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			StaticXGrid _this = (StaticXGrid)d;
			uint _newValue = (uint)e.NewValue;

			if (_this.m_uiDivCount == _newValue)
			{
				return;
			}
			// A DivCount of 0 is stored as it is, with no validation here.
			_this.m_uiDivCount = _newValue;
			_this.RaiseChildPropertyChanged(0);
		}

		public static readonly DependencyProperty BehindProperty =
			DependencyProperty.Register("Behind",
			typeof(bool),
			typeof(StaticXGrid),
			new PropertyMetadata(false, new PropertyChangedCallback(BehindChanged)));
		[Description("Gets or sets if the grid is behind or in front. This is a dependency property.")]
		[DefaultValue(false)]
		public bool Behind
		{
			get
			{
				return (bool)GetValue(BehindProperty);
			}
			set
			{
				SetValue(BehindProperty, value);
			}
		}
		internal static void BehindChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			StaticXGrid _this = (StaticXGrid)d;
			bool _newValue = (bool)e.NewValue;

			if (_this.m_bBehind == _newValue)
			{
				return;
			}
			_this.m_bBehind = _newValue;
			_this.RaiseChildPropertyChanged(0);
		}
		#endregion
		protected override System.Windows.Freezable CreateInstanceCore() 
		{ 
			return new StaticXGrid(); 
		} 
		public override string ToString()
		{
			return "";
		}
	}

}
