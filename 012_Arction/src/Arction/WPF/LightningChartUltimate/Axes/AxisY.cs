using System;
using System.Collections.Generic;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.TypeConverters;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.Titles;
using DrawingFont = System.Drawing.Font;
using DrawingRectangle = System.Drawing.Rectangle;
using Arction.Wpf.Charting.Axes;
using System.Collections.Specialized;
using SharpDX;
using System.Collections;
using Drawing = System.Drawing;
using System.ComponentModel;
using System.Windows;
namespace Arction.Wpf.Charting.Axes
{
	/// <summary>
	/// Y axis class.
	/// </summary>
	/// <remarks>
	///  You can get the instance of the axis by calling <see cref='Arction.Wpf.Charting.Views.ViewXY.ViewXY.YAxes'/>.
	/// </remarks>
	/// 
	[System.Serializable]
	[System.ComponentModel.TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Y axis class.")]
	public partial class AxisY : AxisXYBase
	{
		#region fields

		/// <summary>
		/// Stores value that specifies if axis is allowed to fit itself according to referenced series.
		/// </summary>
		internal bool m_bAllowAutoYFit = true;

		/// <summary>
		/// Stores value that specifies if palette of the referenced series is used for axis coloring.
		/// </summary>
		internal bool m_bUsePalette = true;

		/// <summary>
		/// Specifies the position of the Axis in precents relative to the chart X-Axis.
		/// </summary>
		internal double m_dPositionInPercents;

		/// <summary>
		/// Specifies the position offset of the Axis compared to Position property
		/// in pixels relative to the chart X-Axis.
		/// </summary>
		internal int m_iPositionOffset;

		
		/// <summary>
		/// Specifies the axis horizontal alignment.
		/// </summary>
		internal AlignmentHorizontal m_enumAlignment;

		
		/// <summary>
		/// Auxiliary MiniScale for this axis.
		/// </summary>
		internal MiniScale m_miniScale;

		
		/// <summary>
		/// References <see cref="Arction.Wpf.Charting.SeriesXY.PointLineSeriesBase"/> object to extract wanted palette from.
		/// </summary>
		[NonSerialized()]
		internal PointLineSeriesBase mPalSeries; 

		
		/// <summary>
		/// Specifies title prepared for the axis.
		/// </summary>
		internal AxisYTitle m_title;

		/// <summary>
		/// Specifies units title prepared for the axis.
		/// </summary>
		internal AxisYTitle m_units;

		/// <summary>
		/// Specifies Y axis segment (with the same number as index of this axis) 
		/// in which the axis is displayed in graph area.
		/// </summary>
		internal int m_iSegmentIndex;


		/// <summary>
		/// Specifies reference to the view the axis is attached to.
		/// </summary>
		[NonSerialized()]
		internal Arction.Wpf.Charting.Views.ViewXY.ViewXY m_ownerView;

		/// <summary>
		/// Specifies Y axis segment in which the axis is displayed in graph area.
		/// </summary>
		[NonSerialized()]
		internal YAxisSegment m_segment;
		
		/// <summary>
		/// Rendering data, cleared when the axis is invalidated.
		/// </summary>
		[NonSerialized()]
		internal global::A.XI m_renderDataA;

		/// <summary>
		/// Rendering data, cleared when the axis is invalidated.
		/// </summary>
		[NonSerialized()]
		internal global::A.XI m_renderDataB;

		/// <summary>
		/// Rendering data, cleared when the axis is invalidated.
		/// </summary>
		[NonSerialized()]
		internal global::A.XI m_renderDataD;

		/// <summary>
		/// Rendering data, cleared when the axis is invalidated.
		/// </summary>
		[NonSerialized()]
		internal global::A.XI m_renderDataE;

		// The first and last bar group and all groups of the axis, as the vertical bar layout keeps them (PK, QK, NL).
		internal BarRenderData m_barGroupA { get { return (BarRenderData)PK; } }

		internal BarRenderData m_barGroupB { get { return (BarRenderData)QK; } }

		/// <summary>
		/// Bar groups by location, used for stacked bar range calculation.
		/// </summary>
		internal List<global::A.EH> m_listBarGroups { get { return NL; } }

		//Cache keys of maximum label height
		[NonSerialized()]
		private System.Windows.Media.FontFamily m_lastLabelFontFamily;

		[NonSerialized()]
		private Drawing.FontStyle m_lastLabelFontStyle;

		/// <summary>
		/// Measured width of the title.
		/// </summary>
		[NonSerialized()]
		internal float m_fTitleWidth;

		/// <summary>
		/// Measured width of the units.
		/// </summary>
		[NonSerialized()]
		internal float m_fUnitsWidth;

		[NonSerialized()]
		internal float m_fLayoutSize;

		//Cached graph segment
		[NonSerialized()]
		private bool m_bSegmentCached;

		[NonSerialized()]
		private float m_fCachedSegmentHeight;

		[NonSerialized()]
		private float m_fCachedSegmentTop;

		//Cached tick values and label formats
		[NonSerialized()]
		internal double[] m_cachedTickValues;

		[NonSerialized()]
		internal string m_strCachedReturnFormat;

		[NonSerialized()]
		internal string m_strCachedNumberFormat;

		[NonSerialized()]
		internal string m_strCachedTimeFormat;

		//Drag zooming state
		[NonSerialized()]
		private bool m_bZoomNearSecondPoint;

		[NonSerialized()]
		private double m_dFirstZoomValue;

		[NonSerialized()]
		private double m_dSecondZoomValue;

		[NonSerialized()]
		private int m_iMaximumLabelHeight = -1;

		private double m_fLastMaxLabelHeightSize = -1d;

		[NonSerialized()]
		private int m_iLastLabelFontHeight = -1;

		[NonSerialized()]
		private AxisValueType m_lastValueType = AxisValueType.DateTime;

		[NonSerialized()]
		private double m_dLastLabelsAngle = double.MaxValue;
		#endregion


		#region constructor, destructors

		#region if frozen, for binary serialization
		/// <summary>
		/// Constructor
		/// </summary>
		internal AxisY(Arction.Wpf.Charting.Views.ViewXY.ViewXY owner, bool iZIndex, bool bFrozen) : base(owner, iZIndex)
		{
			// The owner is stored before Construct so child setup can reach the view.
			m_ownerView = owner;
			
			Construct();
		}
		#endregion

		/// <summary>
		/// Constructor for XAML serialization/deserialization.
		/// </summary>
		public AxisY()
		{
			Construct();
		}
		/// <summary>
		/// Constructor with parent view reference as construction parameter
		/// </summary>
		/// <param name="owner"></param>
		public AxisY(Arction.Wpf.Charting.Views.ViewXY.ViewXY owner)
			: base(owner)
		{
			// XM is set to false on every axis already in the view before this one is built.
			if (owner != null) 
			{
				foreach (AxisY axis in owner.m_listYAxes) 
				{
					axis.XM = false;
				}
			}

			m_ownerView = owner;

			Construct();
		}

		/// <summary>
		/// Constructor with parent view reference and list attachment cofigurations as construction parameters
		/// </summary>
		/// <param name="owner"></param>
		/// <param name="attachToView"></param>
		public AxisY(Arction.Wpf.Charting.Views.ViewXY.ViewXY owner, bool attachToView)
			: base(owner)
		{
			m_ownerView = owner;

			if (owner != null) 
			{
				foreach (AxisY axis in owner.m_listYAxes) 
				{
					axis.XM = false;
				}
			}

			Construct();

			//Attach to view series list
			if (attachToView) 
			{
				m_ownerView.m_listYAxes.Add(this);

			}

		}
		#endregion

		#region dependency property accessors

		#region AllowAutoYFitProperty

		/// <summary>Dependency property definition for <see cref="AllowAutoYFit"/>.</summary>
		public static readonly DependencyProperty AllowAutoYFitProperty = DependencyProperty.Register(
			"AllowAutoYFit",
			typeof(bool),
			typeof(AxisY),
			new PropertyMetadata(true, AllowAutoYFitChanged));

		/// <summary>Gets or sets if automatic Y fitting is allowed. This is a dependency property.</summary>
		[Description("Gets or sets if automatic Y fitting is allowed. This is a dependency property.")]
		[DefaultValue(true)]
		public bool AllowAutoYFit
		{
			get { return (bool)GetValue(AllowAutoYFitProperty); }
			set { SetValue(AllowAutoYFitProperty, value); }
		}

		internal static void AllowAutoYFitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AxisY instance = (AxisY)d;
			instance.m_bAllowAutoYFit = (bool)e.NewValue;
		}

		#endregion

		#region PositionProperty
		/// <summary>Dependency property definition.</summary>
		public static readonly DependencyProperty PositionProperty = DependencyProperty.Register(
			"Position",
			typeof(double),
			typeof(AxisY),
			new PropertyMetadata(0.0, PositionChanged));

		/// <summary>Gets or sets axis placement as percents of the graph width. This is a dependency property.</summary>
		[Description("Gets or sets axis placement as percents of the graph width. This is a dependency property.")]
		[DefaultValue(typeof(double), "100")]
		public double Position
		{
			get { return (double)GetValue(PositionProperty); }
			set { SetValue(PositionProperty, value); }
		}

		internal static void PositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AxisY instance = (AxisY)d;

			double val = (double)(e.NewValue);

			// Setting the same value returns early, which skips the FQB invalidation.
			if (instance.m_dPositionInPercents == val)
				return;

			instance.m_dPositionInPercents = val;

			instance.FQB(0);
		}
		#endregion

		#region PositionOffsetProperty
		/// <summary>Dependency property definition.</summary>
		public static readonly DependencyProperty PositionOffsetProperty = DependencyProperty.Register(
			"PositionOffset",
			typeof(int),
			typeof(AxisY),
			new PropertyMetadata(0, PositionOffsetChanged));

		/// <summary>Gets or sets position offset, which shifts the axis by pixel count set. This is a dependency property.</summary>
		[Description("Gets or sets position offset, which shifts the axis by pixel count set. This is a dependency property.")]
		[DefaultValue(0)]
		public int PositionOffset
		{
			get { return (int)GetValue(PositionOffsetProperty); }
			set { SetValue(PositionOffsetProperty, value); }
		}

		internal static void PositionOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AxisY instance = (AxisY)d;

			int val = (int)(e.NewValue);

			if (instance.m_iPositionOffset == val)
				return;

			instance.m_iPositionOffset = val;

			instance.FQB(0);
		}
		#endregion

		#region AlignmentProperty
		/// <summary>Dependency property definition.</summary>
		public static readonly DependencyProperty AlignmentProperty = DependencyProperty.Register(
			"Alignment",
			typeof(AlignmentHorizontal),
			typeof(AxisY),
			new PropertyMetadata(AlignmentHorizontal.Left, AlignmentChanged));

		/// <summary>Gets or sets axis alignment from its calculated position. This is a dependency property.</summary>
		[Description("Gets or sets axis alignment from its calculated position. This is a dependency property.")]
		[DefaultValue(AlignmentHorizontal.Left)]
		public AlignmentHorizontal Alignment
		{
			get { return (AlignmentHorizontal)GetValue(AlignmentProperty); }
			set { SetValue(AlignmentProperty, value); }
		}

		internal static void AlignmentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AxisY instance = (AxisY)d;

			AlignmentHorizontal val = (AlignmentHorizontal)(e.NewValue);

			if (instance.m_enumAlignment == val)
				return;

			instance.m_enumAlignment = val;

			instance.FQB(0);
		}
		#endregion

		#region MiniScaleProperty
		/// <summary>Dependency property definition.</summary>
		public static readonly DependencyProperty MiniScaleProperty = DependencyProperty.Register(
			"MiniScale",
			typeof(MiniScale),
			typeof(AxisY),
			new PropertyMetadata(null, MiniScaleChanged));

		/// <summary>Gets or sets miniatyre scale symbol. This is a dependency property.</summary>
		[Description("Gets or sets miniatyre scale symbol. This is a dependency property.")]
		public MiniScale MiniScale
		{
			get { return (MiniScale)GetValue(MiniScaleProperty); }
			set { SetValue(MiniScaleProperty, value); }
		}

		internal static void MiniScaleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AxisY instance = (AxisY)d;
			MiniScale val = (MiniScale)(e.NewValue);
			// Reference compare: assigning the same instance again does not invalidate.
			if (instance.m_miniScale == val)
				return;
			instance.SetMiniScale(val);
			instance.FQB(0);
		}
		#endregion

		#region PaletteSeriesProperty
		/// <summary>Dependency property definition.</summary>
		public static readonly DependencyProperty PaletteSeriesProperty = DependencyProperty.Register(
			"PaletteSeries",
			typeof(PointLineSeriesBase),
			typeof(AxisY),
			new PropertyMetadata(null, PaletteSeriesChanged));

		/// <summary>Gets or sets series from which palette is retrieved for Y value range. This is a dependency property.</summary>
		[Description("Gets or sets series from which palette is retrieved for Y value range. This is a dependency property.")]
		public PointLineSeriesBase PaletteSeries
		{
			get { return (PointLineSeriesBase)GetValue(PaletteSeriesProperty); }
			set { SetValue(PaletteSeriesProperty, value); }
		}

		internal static void PaletteSeriesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AxisY instance = (AxisY)d;

			PointLineSeriesBase val = (PointLineSeriesBase)(e.NewValue);

			if (instance.mPalSeries == val)
				return;

			instance.mPalSeries = val;

			instance.FQB(0);
		}
		#endregion

		#region UsePaletteProperty
		/// <summary>Dependency property definition.</summary>
		public static readonly DependencyProperty UsePaletteProperty = DependencyProperty.Register(
			"UsePalette",
			typeof(bool),
			typeof(AxisY),
			new PropertyMetadata(true, UsePaletteChanged));

		/// <summary>Gets or sets if uses palette from referenced series for y-axis coloring. This is a dependency property.</summary>
		[Description("Gets or sets if uses palette from referenced series for y-axis coloring. This is a dependency property.")]
		public bool UsePalette
		{
			get { return (bool)GetValue(UsePaletteProperty); }
			set { SetValue(UsePaletteProperty, value); }
		}

		internal static void UsePaletteChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AxisY instance = (AxisY)d;

			bool val = (bool)(e.NewValue);

			if (instance.m_bUsePalette == val)
				return;

			instance.m_bUsePalette = val;

			instance.FQB(0);
		}
		#endregion

		#region TitleProperty
		/// <summary>Dependency property definition.</summary>
		public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
			"Title",
			typeof(AxisYTitle),
			typeof(AxisY),
			new PropertyMetadata(null, TitleChanged));

		/// <summary>Gets or sets axis title. This is a dependency property.</summary>
		[Description("Gets or sets axis title. This is a dependency property.")]
		public AxisYTitle Title
		{
			get { return (AxisYTitle)GetValue(TitleProperty); }
			set { SetValue(TitleProperty, value); }
		}

		internal static void TitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AxisY instance = (AxisY)d;
			AxisYTitle val = (AxisYTitle)(e.NewValue);

			//If already assigned the same object, then only re-set node owner.
			if (instance.m_title == val && val != null)
			{
				instance.m_title.SetSubNodeOwners(instance.m_title);

				//No changes invalidated.
				return;
			}

			instance.SetTitle(val);
			instance.FQB(0);
		}
		#endregion

		#region UnitsProperty
		/// <summary>Dependency property definition.</summary>
		public static readonly DependencyProperty UnitsProperty = DependencyProperty.Register(
			"Units",
			typeof(AxisYTitle),
			typeof(AxisY),
			new PropertyMetadata(null, UnitsChanged));

		/// <summary>Gets or sets axis units. This is a dependency property.</summary>
		[Description("Gets or sets axis units. This is a dependency property.")]
		public AxisYTitle Units
		{
			get { return (AxisYTitle)GetValue(UnitsProperty); }
			set { SetValue(UnitsProperty, value); }
		}

		internal static void UnitsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AxisY instance = (AxisY)d;
			AxisYTitle val = (AxisYTitle)(e.NewValue);

			//If already assigned the same object, then only re-set node owner.
			if (instance.m_units == val && val != null)
			{
				instance.m_units.SetSubNodeOwners(instance.m_units);

				//No changes invalidated.
				return;
			}

			instance.SetUnits(val);
			instance.FQB(0);
		}
		#endregion

		#region SegmentIndexProperty
		/// <summary>Dependency property definition.</summary>
		public static readonly DependencyProperty SegmentIndexProperty = DependencyProperty.Register(
			"SegmentIndex",
			typeof(int),
			typeof(AxisY),
			new PropertyMetadata(0, SegmentIndexChanged));

		/// <summary>Gets or sets axis segment index. This is a dependency property.</summary>
		[Description("Gets or sets axis segment index. This is a dependency property.")]
		[DefaultValue(0)]
		public int SegmentIndex
		{
			get { return (int)GetValue(SegmentIndexProperty); }
			set { SetValue(SegmentIndexProperty, value); }
		}

		internal static void SegmentIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AxisY instance = (AxisY)d;

			int val = (int)(e.NewValue);

			if (instance.m_iSegmentIndex == val)
				return;

			// Setting the index also updates m_segment, looked up from the owner view's layout.
			instance.SetSegmentIndex(val);
			instance.FQB(1);
		}
		#endregion

		#endregion

		#region Dispose

		/// <summary>
		/// <para>Deletes axis instance.</para>
		/// <para>As the method also modifies axis attachnments,
		/// all properties of an axis do not become null.</para>
		/// <para>Member of <see cref='Arction.Wpf.Charting.Axes.AxisY'/>.</para>
		/// </summary>		
		public override void Dispose()
		{
			base.Dispose();

			UOB();

			// MiniScale is a dependency property, which may only be changed on the dispatcher
			// thread, so other threads queue the clear there.
			if (System.Threading.Thread.CurrentThread != this.Dispatcher.Thread)
			{
				this.Dispatcher.BeginInvoke(
					new System.Windows.Forms.MethodInvoker(ClearMiniScale)
					);
			}
			else
			{
				ClearMiniScale();
			}
		}

		/// <summary>
		/// Clears the mini scale.
		/// </summary>
		private void ClearMiniScale()
		{
			this.MiniScale = null;
			this.ClearValue(AxisY.MiniScaleProperty);
		}
		#endregion

		#region private methods

		/// <summary>
		/// Default layout construction.
		/// </summary>
		protected override void Construct()
		{
			// Base defaults are set first and then overridden below. The values are then mirrored
			// into the dependency properties with SetCurrentValue, so the two stay in step.
			base.Construct();
			
			//Overrid AxisBase defaults.
			m_axisColor = DefaultColors.L;
			m_valueType = AxisValueType.Number;


			//Create mini scale
			CreateMiniScale();

			//Create Title
			CreateTitle();

			//Create Units
			CreateUnits();

			this.SetCurrentValue(AxisY.AxisColorProperty, ConversionRoutines.A(m_axisColor));

			this.SetCurrentValue(AxisY.ValueTypeProperty, m_valueType);
		}

		#region Create Units, Title, Scale Arrow Div

		/// <summary>
		/// Create Y Axis title
		/// </summary>
		protected virtual void CreateTitle()
		{
			m_title = new AxisYTitle(this);

			m_title.m_strTitleText = "Title";
			m_title.m_dAngle = 90;

			//All Drop shadow the default shadow style for all.
			m_title.m_font = new WpfFont(Drawing.FontFamily.GenericSansSerif,
				12, Drawing.FontStyle.Regular);

			m_title.m_color = DefaultColors.Q;
			m_title.m_shadow.m_color = ChartTools.CalcGradient(m_title.m_color, Drawing.Color.FromArgb(200, 0, 0, 0), 90);

			m_title.m_shadow.m_style = TextShadowStyle.DropShadow;
			m_title.m_shadow.m_offset.m_iX = 1;
			m_title.m_shadow.m_offset.m_iY = 1;
			m_title.m_iDistanceFromAxis = 40;

			m_title.m_enumHorizAlign = YAxisTitleAlignmentHorizontal.Left;
			m_title.m_enumVertAlign = YAxisTitleAlignmentVertical.Center;


			// Fields are set first and then pushed with SetCurrentValue, which keeps the field and
			// the dependency property in step without replacing bindings.
			m_title.m_font.SetSubNodeOwners(m_title);
			m_title.SetCurrentValue(TitleBase.TextProperty, m_title.m_strTitleText);
			m_title.SetCurrentValue(TitleBase.AngleProperty, m_title.m_dAngle);
			m_title.SetCurrentValue(TitleBase.FontProperty, m_title.m_font);
			m_title.SetCurrentValue(TitleBase.ColorProperty, ConversionRoutines.A(m_title.m_color));
			m_title.m_shadow.m_offset.WRB();

			SetCurrentValue(AxisY.TitleProperty, m_title);
		}


		/// <summary>
		/// Create Y Axis Units
		/// </summary>
		protected virtual void CreateUnits()
		{
			m_units = new AxisYTitle(this);
			m_units.m_bVisible = false;
			m_units.m_dAngle = 0;

			//All Drop shadow the default shadow style for all.
			m_units.m_font = new WpfFont(Drawing.FontFamily.GenericSansSerif,
				10, Drawing.FontStyle.Regular);

			m_units.m_color = DefaultColors.P;

			m_units.m_shadow.m_style = TextShadowStyle.Off;

			m_units.m_enumHorizAlign = YAxisTitleAlignmentHorizontal.Left;
			m_units.m_enumVertAlign = YAxisTitleAlignmentVertical.Top;

			m_units.m_strTitleText = "Units";
			m_units.m_font.SetSubNodeOwners(m_units);

			m_units.SetCurrentValue(TitleBase.VisibleProperty, m_units.m_bVisible);
			m_units.SetCurrentValue(TitleBase.AngleProperty, m_units.m_dAngle);
			m_units.SetCurrentValue(TitleBase.FontProperty, m_units.m_font);
			m_units.SetCurrentValue(TitleBase.ColorProperty, ConversionRoutines.A(m_units.m_color));
			m_units.SetCurrentValue(TitleBase.TextProperty, m_units.m_strTitleText);

			SetCurrentValue(AxisY.UnitsProperty, m_units);
		}


		/// <summary>
		/// Create ScaleNib
		/// </summary>
		protected override void CreateScaleNib()
		{
			base.CreateScaleNib();

			m_scaleNib.m_size.m_fHeight = 8;
			m_scaleNib.m_size.m_fWidth = 3;
			m_scaleNib.m_size.WRB();

		}

		#endregion

		#region Create Miniscale

		void CreateMiniScale()
		{
			m_miniScale = new MiniScale(this);
			m_miniScale.m_bVisible = false;


			SetCurrentValue(AxisY.MiniScaleProperty, m_miniScale);
		}


		#endregion

		/// <summary>
		/// Called after newly deserialized object is .Added to DOM Tree.
		/// 
		/// Use for property verification only.
		/// </summary>
		/// <param name="context"></param>
		[System.Runtime.Serialization.OnDeserialized]
		protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			base.OnDeserialized(context);
		}

		/// <summary>
		/// Sets node owners to subordinate nodes of this node.
		/// </summary>
		/// <returns></returns>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool bModified = base.SetSubNodeOwners(ownerNode);

			// The owner view is taken from the node only when none is set yet.
			if (m_ownerView == null)
				m_ownerView = ownerNode as Views.ViewXY.ViewXY;

			if (m_title != null)
				bModified |= m_title.SetSubNodeOwners(this);
			if (m_units != null)
				bModified |= m_units.SetSubNodeOwners(this);
			if (m_miniScale != null)
				bModified |= m_miniScale.SetSubNodeOwners(this);

			return bModified;
		}

		public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
		{
			// Any child change can alter label text or font, so tick values and formats are
			// recomputed.
			InvalidateTickCache();

			//Invalidate View
			base.ChildPropertyChanged(relayer, source, flags, param);
		}

		void SetMiniScale(MiniScale miniScale)
		{
			m_miniScale = miniScale;
			if (m_miniScale != null)
				m_miniScale.SetSubNodeOwners(this);
		}


		void SetTitle(AxisYTitle title)
		{
			m_title = title;
			if (m_title != null)
				m_title.SetSubNodeOwners(this);
		}

		void SetUnits(AxisYTitle units)
		{
			m_units = units;
			if (m_units != null)
				m_units.SetSubNodeOwners(this);
		}

		void SetSegmentIndex(int iSegmentIndex)
		{
			m_iSegmentIndex = iSegmentIndex;

			if (m_ownerView != null && m_ownerView.m_axisLayout != null && m_ownerView.m_axisLayout.m_listYAxisSegments != null)
			{
				// An out-of-range index leaves m_segment null. GetGraphSegmentTopAndHeight falls
				// back to the last segment instead.
				if (0 <= m_iSegmentIndex && m_iSegmentIndex < m_ownerView.m_axisLayout.m_listYAxisSegments.Count)
				{
					m_segment = m_ownerView.m_axisLayout.m_listYAxisSegments[m_iSegmentIndex];
				}
				else
				{
					m_segment = null;
				}
			}

		}
		#endregion

		#region unsorted methods

		/// <summary>
		/// Ticks come from the division interval for the given pixel size, spread across the
		/// current range from m_dMinimum to m_dMaximum; the margin count is computed but not used
		/// here.
		/// </summary>
		internal double[] GetAutoTickValues(float fAreaSize, out string strRepresentingNumber)
		{
			int iMaxMargins;
			double dInterval = CalculateDivisionInterval(fAreaSize, out iMaxMargins);

			return FTB(dInterval, m_dMinimum, m_dMaximum, out strRepresentingNumber);
		}

		/// <summary>
		/// Calculates and returns maximum axis label height using maximum and minimum values.
		/// </summary>
		/// <param name="bUseRenderDevice">Measure with the render device instead of the alternate measurer.</param>
		internal int GetMaximumLabelHeight(bool bUseRenderDevice)
		{
			//Cached version?
			if (object.ReferenceEquals(m_lastLabelFontFamily, m_labelsFont.Family) &&
				m_iLastLabelFontHeight == m_labelsFont.Height &&
				m_fLastMaxLabelHeightSize == m_labelsFont.Size &&
				m_lastLabelFontStyle == m_labelsFont.m_fontStyleWF && 
				m_lastValueType == m_valueType && 
				m_dLastLabelsAngle == m_dLabelsAngle && 0f < CD)
			{
				return m_iMaximumLabelHeight;
			}

			//Not cached, calculate.

			string strLabelMax;
			string strLabelMin;

			//Calculate segment top and height
			float fSegmentTop;
			float fSegmentHeight;
			GetGraphSegmentTopAndHeight(out fSegmentTop, out fSegmentHeight);

			//Begin with formatting string
			string strNumberFormatSource = "0";
			string strTimeFormat = m_strLabelsTimeFormat;
			string strNumberFormat = m_strLabelsNumberFormat;

			//Get Maximum size of axis label
			if (CD < 0f)
			{
				CalculateMaximumLabelSize(fSegmentHeight, new LightningChart.YC(B.m_rd.FJ));
			}

			//Get automatically calculated label formats
			GetTickValuesAndFormats(fSegmentHeight, ref strNumberFormatSource, ref strTimeFormat, ref strNumberFormat);

			if (m_valueType == AxisValueType.Number)
			{
				if (m_bAutoFormatLabels)
				{
					strLabelMax = FormatAxisValue(m_dMaximum, strTimeFormat, strNumberFormat);
					strLabelMin = FormatAxisValue(m_dMinimum, strTimeFormat, strNumberFormat);
				}
				else
				{
					strLabelMax = FormatAxisValue(m_dMaximum, strTimeFormat, strNumberFormatSource);
					strLabelMin = FormatAxisValue(m_dMinimum, strTimeFormat, strNumberFormatSource);
				}
			}
			else if (m_valueType == AxisValueType.Time || m_valueType == AxisValueType.DateTime)
			{
				//Format by using seconds since midnight.
				if (0 <= m_dMaximum)
				{
					DateTime dtPositive = DateTime.MaxValue;
					try
					{
						TimeSpan ts = TimeSpan.FromSeconds(m_dMaximum);
						dtPositive = new DateTime(ts.Ticks);
					}
					catch { }
					strLabelMax = dtPositive.ToString(strTimeFormat);
				}
				else
				{
					//Use negative time and add - sign at the beginning of the string.
					DateTime dtNegative = DateTime.MaxValue;
					try
					{
						TimeSpan ts = TimeSpan.FromSeconds(-m_dMaximum);
						dtNegative = new DateTime(ts.Ticks);
					}
					catch { }

					strLabelMax = "-" + dtNegative.ToString(strTimeFormat);
				}

				if (0 <= m_dMinimum)
				{
					//Format by using seconds since midnight.
					DateTime dtPositive = DateTime.MaxValue;
					try
					{
						TimeSpan ts = TimeSpan.FromSeconds(m_dMinimum);
						dtPositive = new DateTime(ts.Ticks);
					}
					catch { }
					strLabelMin = dtPositive.ToString(strTimeFormat);
				}
				else
				{
					//Use negative time and insert "-" as first char.
					DateTime dtNegative = DateTime.MaxValue;
					try
					{
						TimeSpan ts = TimeSpan.FromSeconds(-m_dMinimum);
						dtNegative = new DateTime(ts.Ticks);
					}
					catch { }
					strLabelMin = "-" + dtNegative.ToString(strTimeFormat);
				}
			}
			else if (m_bAutoFormatLabels)
			{
				strLabelMax = FormatAxisValue(m_dMaximum, strTimeFormat, strNumberFormat);
				strLabelMin = FormatAxisValue(m_dMinimum, strTimeFormat, strNumberFormat);
			}
			else
			{
				strLabelMax = FormatAxisValue(m_dMaximum, strTimeFormat, strNumberFormatSource);
				strLabelMin = FormatAxisValue(m_dMinimum, strTimeFormat, strNumberFormatSource);
			}

			// Without a chart or render device there is nothing to measure with, so a fixed 20
			// pixels is returned. The cache keys are left as they were, so the next call tries to
			// measure again.
			if (B == null || B.m_rd == null)
			{
				return 20;
			}

			//Measure the longer of the two labels
			string strLongest = strLabelMax;
			if (strLabelMin.Length > strLongest.Length)
			{
				strLongest = strLabelMin;
			}

			if (m_labelsFont.m_fontWinforms == null)
			{
				m_labelsFont.VLD();
			}

			DrawingRectangle rectLabel;
			if (bUseRenderDevice)
			{
				rectLabel = B.m_rd.FJ(strLongest, m_labelsFont.m_fontWinforms);
			}
			else
			{
				rectLabel = B.TextMeasurer.GetTextBounds(strLongest, m_labelsFont.m_fontWinforms);
			}

			//Update cache values
			m_lastLabelFontFamily = m_labelsFont.Family;
			m_lastLabelFontStyle = m_labelsFont.m_fontStyleWF;
			m_fLastMaxLabelHeightSize = m_labelsFont.Size;
			m_iLastLabelFontHeight = m_labelsFont.Height;
			m_lastValueType = m_valueType;
			m_dLastLabelsAngle = m_dLabelsAngle;

			//Calculate label height according to angle.
			float fHeight = global::A.XF.F(rectLabel, m_dLabelsAngle, new SharpDX.Vector2(0f, 1f));
			m_iMaximumLabelHeight = (int)Math.Ceiling(fHeight);

			return m_iMaximumLabelHeight;
		}


		/// <summary>
		/// Calculates axis interval in axis space and number of divisions in axis range.
		/// </summary>
		/// <param name="fAreaSize">Area available for the axis divisions in pixels.</param>
		/// <param name="iMaxMargins">Stores maximum number of divisions shown in axis range.</param>
		/// <returns>Calculated interval value.</returns>
		internal double CalculateDivisionInterval(float fAreaSize, out int iMaxMargins)
		{
			//Calculate font height used for labels to get non proportional spacing correct

			if (QC <= 0)
			{
				//Take height from labels:

				//If size of 2 labels varies, use the longer one
				string strMinimum = "";
				double dLabelsStep = 0;

				GTB((m_dMaximum - m_dMinimum) / m_iMajorDivCount, ref strMinimum, ref dLabelsStep);

				//Get maximum labels text measures
				DrawingRectangle rectMaximum = B.m_rd.FJ(m_dMaximum.ToString(m_strLabelsNumberFormat), m_labelsFont.m_fontWinforms);

				DrawingRectangle rectMinimum = B.m_rd.FJ(m_dMinimum.ToString(m_strLabelsNumberFormat), m_labelsFont.m_fontWinforms);

				float fMaxLabelHeight = 0.0f;


				//Select maximum of minimum and maximum labels
				if (rectMinimum.Height < rectMaximum.Height)
				{
					//Calculate  maximum label height according to angle.
					fMaxLabelHeight = global::A.XF.F(rectMaximum, m_dLabelsAngle, new SharpDX.Vector2(0, 1));
					
					QC = (int)Math.Ceiling(fMaxLabelHeight);
				}
				else
				{
					fMaxLabelHeight = global::A.XF.F(rectMinimum, m_dLabelsAngle, new SharpDX.Vector2(0, 1));
				}

				QC = (int)Math.Ceiling(fMaxLabelHeight);
			}

			//Get maximum amount of margins
			//The '100' requires 'm_dAutoDivSpacePercent' to be in % units
			iMaxMargins = (int)(fAreaSize / (QC * (100 + m_dAutoDivSpacePercent) / 100));

			//Calculate divisions for maximum margins
			double newInterval = 0;

			// With room for one division or less, the whole range becomes a single interval.
			if (iMaxMargins <= 1)
			{
				newInterval = m_dMaximum - m_dMinimum;
			}
			else
			{
				newInterval = (m_dMaximum - m_dMinimum) / iMaxMargins;
			}

			// The interval is kept at least m_cdDIT, so a zero or reversed range never yields a
			// zero or negative step.
			newInterval = Math.Max(Math.Abs(newInterval), m_cdDIT);

			//Increment by one if last division is really on the value range maximum
			if (m_dMaximum % newInterval <= m_cdDIT)
			{
				iMaxMargins = iMaxMargins + 1;
			}

			return newInterval;
		}

		/// <summary>
		/// Converts a Y pixel coordinate in the graph to a value of the axis.
		/// </summary>
		/// <param name="coordY">The Y pixel coordinate.</param>
		/// <param name="value">The converted value.</param>
		/// <returns>True if the conversion succeeded.</returns>
		public bool CoordToValue(float coordY, out double value)
		{
			// Without an owner view there is no segment geometry, so 0 is returned with false.
			if (m_ownerView != null)
			{
				float fSegmentTop;
				float fSegmentHeight;
				GetGraphSegmentTopAndHeight(out fSegmentTop, out fSegmentHeight);
				value = CoordToValueInSegment(coordY, fSegmentTop, fSegmentHeight);
				return true;
			}

			value = 0;
			return false;
		}

		/// <summary>
		/// Converts Y pixel coordinates in the graph to values of the axis.
		/// </summary>
		/// <param name="coordsY">The Y pixel coordinates.</param>
		/// <param name="values">The converted values.</param>
		/// <returns>True.</returns>
		public bool CoordsToValues(float[] coordsY, out double[] values)
		{
			float fSegmentTop;
			float fSegmentHeight;
			GetGraphSegmentTopAndHeight(out fSegmentTop, out fSegmentHeight);
			values = CoordsToValuesInSegment(coordsY, fSegmentTop, fSegmentHeight);
			return true;
		}

		/// <summary>
		/// Converts a value to a Y pixel coordinate in the given segment.
		/// </summary>
		internal float ValueToCoordInSegment(double value, float fSegmentTop, float fSegmentHeight)
		{
			// Maps a value to a pixel. Larger values sit nearer the top unless the axis is
			// reversed.
			double dRatio = 0;

			if (m_scaleType == ScaleType.Linear)
			{
				// With a zero range the ratio stays 0, so every value maps to the bottom pixel, or
				// to the top pixel when reversed.
				if (m_dMaximum - m_dMinimum != 0)
				{
					// Height minus one spans the first to the last pixel row. Example: top 10,
					// height 101, range 0..50 gives ratio 2, and value 25 maps to 10 + 100 - 50 =
					// 60.
					dRatio = (fSegmentHeight - 1f) / (m_dMaximum - m_dMinimum);
				}

				if (m_bReversed)
				{
					// Reversed: the minimum sits at the segment top and values grow downward.
					return fSegmentTop - (float)((value - m_dMinimum) * -dRatio);
				}

				return fSegmentTop + fSegmentHeight - 1f - (float)((value - m_dMinimum) * dRatio);
			}

			if (m_bReversed)
			{
				// Logarithmic scales map ETB(value) linearly between UC and TC over the same
				// height-minus-one span.
				return fSegmentTop + (float)((ETB(value) - UC) * (fSegmentHeight - 1f) / (TC - UC));
			}

			return fSegmentTop + fSegmentHeight - 1f - (float)((ETB(value) - UC) * (fSegmentHeight - 1f) / (TC - UC));
		}

		/// <summary>
		/// Converts values to Y pixel coordinates in the given segment.
		/// </summary>
		internal float[] ValuesToCoordsInSegment(double[] values, float fSegmentTop, float fSegmentHeight)
		{
			// A null input array gives null, not an empty array.
			if (values == null)
				return null;

			int iCount = values.Length;
			float[] coords = new float[iCount];
			double dRatio = 0;

			// Same mapping as ValueToCoordInSegment, with the scale and direction chosen once
			// outside the loops.
			if (m_scaleType == ScaleType.Linear)
			{
				if (m_dMaximum - m_dMinimum != 0)
				{
					dRatio = (fSegmentHeight - 1f) / (m_dMaximum - m_dMinimum);
				}

				if (m_bReversed)
				{
					for (int i = 0; i < iCount; i++)
					{
						coords[i] = fSegmentTop - (float)((values[i] - m_dMinimum) * -dRatio);
					}
				}
				else
				{
					for (int i = 0; i < iCount; i++)
					{
						coords[i] = fSegmentTop + fSegmentHeight - 1f - (float)((values[i] - m_dMinimum) * dRatio);
					}
				}
			}
			else if (m_bReversed)
			{
				for (int i = 0; i < iCount; i++)
				{
					coords[i] = fSegmentTop + (float)((ETB(values[i]) - UC) * (fSegmentHeight - 1f) / (TC - UC));
				}
			}
			else
			{
				for (int i = 0; i < iCount; i++)
				{
					coords[i] = fSegmentTop + fSegmentHeight - 1f - (float)((ETB(values[i]) - UC) * (fSegmentHeight - 1f) / (TC - UC));
				}
			}

			return coords;
		}

		/// <summary>
		/// Gets the top and height of the graph segment in which the axis is shown.
		/// </summary>
		/// <param name="segmentTop">Segment top in pixels.</param>
		/// <param name="segmentHeight">Segment height in pixels.</param>
		/// <returns>True if the segment was resolved.</returns>
		public bool GetGraphSegmentTopAndHeight(out float segmentTop, out float segmentHeight)
		{
			//Cached version?
			if (m_bSegmentCached)
			{
				segmentTop = m_fCachedSegmentTop;
				segmentHeight = m_fCachedSegmentHeight;
				return true;
			}

			segmentTop = 0f;
			segmentHeight = 0f;

			if (m_ownerView == null)
				return false;

			Views.ViewXY.AxisLayout layout = m_ownerView.m_axisLayout;
			int iSegmentCount = layout != null ? layout.m_listYAxisSegments.Count : 0;

			// In a segmented layout the axis takes the geometry of its own Y segment.
			if (layout != null && layout.m_YAxesLayout == YAxesLayout.Segmented && 0 < iSegmentCount)
			{
				//Out of range index uses the last segment
				int iIndex = m_iSegmentIndex;
				if (iIndex < 0 || iSegmentCount <= iIndex)
				{
					iIndex = iSegmentCount - 1;
				}

				segmentTop = m_fCachedSegmentTop = layout.m_listYAxisSegments[iIndex].C;
				segmentHeight = m_fCachedSegmentHeight = layout.m_listYAxisSegments[iIndex].F;
				// A fallback to the last segment is not cached, so the lookup runs again and picks
				// up the right segment once enough segments exist.
				m_bSegmentCached = iIndex == m_iSegmentIndex;
				return true;
			}

			// Without graph segment information there is no geometry, and the outputs stay zero.
			GraphSegmentInfo info = m_ownerView.BFB;
			if (info == null)
				return false;

			int iStackIndex = 0;
			if (layout != null && layout.m_YAxesLayout == YAxesLayout.Stacked)
			{
				// In a stacked layout, the position of this axis in the view's Y axis list selects
				// its stack slot. An axis missing from the list gets -1 and is rejected below.
				iStackIndex = m_ownerView.m_listYAxes.IndexOf(this);
			}

			if (iStackIndex < 0)
				return false;

			segmentTop = info.FirstSegmentTop;
			segmentHeight = info.GraphHeight;

			// With one segment, or a slot past the last segment, the axis uses the full graph
			// height from the first segment top.
			if (info.SegmentCount > 1 && iStackIndex < info.SegmentCount)
			{
				segmentTop = info.SegmentTops[iStackIndex];
				segmentHeight = info.SegmentBottoms[iStackIndex] - segmentTop;
			}

			m_fCachedSegmentTop = segmentTop;
			m_fCachedSegmentHeight = segmentHeight;
			m_bSegmentCached = true;
			return true;
		}

		/// <summary>
		/// Fits the axis range to the data of the series attached to this axis.
		/// </summary>
		public void Fit(double marginPercents, out bool scaleChanged, bool thorough, bool ignoreLogZeros)
		{
			// B.BeginUpdate and B.EndUpdate bracket the fit so the range change is applied as one
			// update. With no chart this overload still fits the range.
			scaleChanged = false;

			if (B != null)
				B.BeginUpdate();

			FitInternal(false, marginPercents, 0, out scaleChanged, thorough, ignoreLogZeros, false, 0, 0);

			if (B != null)
				B.EndUpdate();
		}

		/// <summary>
		/// Fits the axis range to the data of the series attached to this axis, within given limits.
		/// </summary>
		public void Fit(double marginPercents, out bool scaleChanged, bool thorough, bool ignoreLogZeros, double limitMinimum, double limitMaximum)
		{
			scaleChanged = false;

			if (B != null)
				B.BeginUpdate();

			FitInternal(false, marginPercents, 0, out scaleChanged, thorough, ignoreLogZeros, true, limitMinimum, limitMaximum);

			if (B != null)
				B.EndUpdate();
		}

		/// <summary>
		/// Fits the axis range to the data of the series attached to this axis, leaving pixel margins.
		/// </summary>
		public void Fit(int marginPixels, out bool scaleChanged, bool thorough, bool ignoreLogZeros)
		{
			scaleChanged = false;

			// Pixel margins need chart geometry, so these overloads do nothing without a chart.
			if (B == null)
				return;

			B.BeginUpdate();
			FitInternal(true, 0, marginPixels, out scaleChanged, thorough, ignoreLogZeros, false, 0, 0);
			B.EndUpdate();
		}

		/// <summary>
		/// Fits the axis range to the data of the series attached to this axis, leaving pixel margins, within given limits.
		/// </summary>
		public void Fit(int marginPixels, out bool scaleChanged, bool thorough, bool ignoreLogZeros, double limitMinimum, double limitMaximum)
		{
			scaleChanged = false;

			if (B == null)
				return;

			B.BeginUpdate();
			FitInternal(true, 0, marginPixels, out scaleChanged, thorough, ignoreLogZeros, true, limitMinimum, limitMaximum);
			B.EndUpdate();
		}

		/// <summary>
		/// Fits the axis range to the series data.
		/// </summary>
		internal void FitInternal(bool bPixelMargin, double dMarginPercents, int iMarginPixels, out bool bScaleChanged,
			bool bThorough, bool bIgnoreLogZeros, bool bApplyLimits, double dLimitMinimum, double dLimitMaximum)
		{
			bScaleChanged = false;
			bool bIgnoreZeros = false;

			// Excluding zeros on a log scale needs the raw data, because cached statistics may
			// include zeros, so a thorough scan is forced.
			if (m_scaleType == ScaleType.Logarithmic && bIgnoreLogZeros)
			{
				bIgnoreZeros = true;
				bThorough = true;
			}

			// A detached axis has no series to fit, and scaleChanged stays false.
			if (m_ownerView == null)
				return;

			double dOldMaximum = m_dMaximum;
			double dOldMinimum = m_dMinimum;

			IList<SeriesBaseXY> listSeries = m_ownerView.GetSeriesOfAxisY(this);

			// Each kind of series keeps its own min/max pair, starting inverted. A pair that never
			// receives a value stays at MaxValue/MinValue and so drops out of the
			// Math.Min/Math.Max merge below.
			double dLineMin = double.MaxValue;
			double dLineMax = double.MinValue;
			double dStockMin = double.MaxValue;
			double dStockMax = double.MinValue;
			double dHighLowMin = double.MaxValue;
			double dHighLowMax = double.MinValue;
			double dIntensityMin = double.MaxValue;
			double dIntensityMax = double.MinValue;
			double dPolygonMin = double.MaxValue;
			double dPolygonMax = double.MinValue;
			double dLineCollectionMin = double.MaxValue;
			double dLineCollectionMax = double.MinValue;
			double dConstantMin = double.MaxValue;
			double dConstantMax = double.MinValue;

			bool bHasConstantLines = false;
			bool bHasLineSeries = false;
			bool bHasBars = false;
			bool bHasStock = false;
			bool bHasHighLow = false;
			bool bHasIntensity = false;
			bool bHasPolygons = false;
			bool bHasLineCollections = false;

			foreach (SeriesBaseXY series in listSeries)
			{
				// Hidden series, series excluded from auto fit, and series without both axes
				// assigned are skipped.
				if (!series.m_bVisible || !series.m_bIncludeInAutoFit || series.IB == null || series.JB == null)
					continue;

				if (series is HighLowSeriesBase)
				{
					HighLowSeriesBase highLow = series as HighLowSeriesBase;
					// Valid cached statistics are used unless a thorough scan is asked for.
					if (bThorough || !highLow.m_stat.StatDataValid)
					{
						double dMin, dMax;
						double dXMax = highLow.IB.m_dMaximum;
						if (highLow.GetMinMaxFromXRange(out dMin, out dMax, highLow.IB.m_dMinimum, dXMax, bIgnoreZeros))
						{
							if (dHighLowMax < dMax)
								dHighLowMax = dMax;
							if (dMin < dHighLowMin)
								dHighLowMin = dMin;
							bHasHighLow = true;
						}
					}
					else
					{
						if (highLow.m_stat.VisibleYMax > dHighLowMax)
							dHighLowMax = highLow.m_stat.VisibleYMax;
						if (highLow.m_stat.VisibleYMin < dHighLowMin)
							dHighLowMin = highLow.m_stat.VisibleYMin;
						bHasHighLow = true;
					}
				}
				else if (series is PointLineSeriesBase)
				{
					PointLineSeriesBase line = series as PointLineSeriesBase;
					if (bThorough || !line.m_stat.StatDataValid)
					{
						double dMin, dMax;
						double dXMax = line.IB.m_dMaximum;

						//Sweeping shows also the previous sweep
						if (line.IB.m_enumScrollMode == XAxisScrollMode.Sweeping)
						{
							dXMax += line.IB.m_dMaximum - line.IB.m_dMinimum;
						}

						if (line.GetMinMaxFromXRange(out dMin, out dMax, line.IB.m_dMinimum, dXMax, bIgnoreZeros))
						{
							if (dMax > dLineMax)
								dLineMax = dMax;
							if (dMin < dLineMin)
								dLineMin = dMin;
							bHasLineSeries = true;
						}
					}
					else
					{
						if (line.m_stat.VisibleYMax > dLineMax)
							dLineMax = line.m_stat.VisibleYMax;
						if (line.m_stat.VisibleYMin < dLineMin)
							dLineMin = line.m_stat.VisibleYMin;
						bHasLineSeries = true;
					}
				}
				else if (series is IntensityGridSeries)
				{
					IntensityGridSeries grid = (IntensityGridSeries)series;
					// A zero edge is left out only when zeros are ignored. The series still counts
					// as present even if both edges were left out.
					if (!bIgnoreZeros || grid.m_dYMax != 0)
					{
						if (grid.m_dYMax > dIntensityMax)
							dIntensityMax = grid.m_dYMax;
					}
					if (!bIgnoreZeros || grid.m_dYMin != 0)
					{
						if (grid.m_dYMin < dIntensityMin)
							dIntensityMin = grid.m_dYMin;
					}
					bHasIntensity = true;
				}
				else if (series is IntensityMeshSeries)
				{
					IntensityMeshSeries mesh = (IntensityMeshSeries)series;
					double dXMin, dXMax, dYMin, dYMax, dValueMin, dValueMax;
					if (mesh.GetMinimumsAndMaximums(out dXMin, out dXMax, out dYMin, out dYMax, out dValueMin, out dValueMax))
					{
						if (!bIgnoreZeros || dYMin != 0)
						{
							if (dYMin < dIntensityMin)
								dIntensityMin = dYMin;
						}
						if (!bIgnoreZeros || dYMax != 0)
						{
							if (dYMax > dIntensityMax)
								dIntensityMax = dYMax;
						}
						bHasIntensity = true;
					}
				}
				else if (series is StockSeries)
				{
					StockSeries stock = series as StockSeries;
					if (bThorough || !stock.m_stat.StatDataValid)
					{
						double dMin, dMax;
						double dXMax = stock.IB.m_dMaximum;
						if (stock.GetMinMaxFromXRange(out dMin, out dMax, stock.IB.m_dMinimum, dXMax, bIgnoreZeros))
						{
							if (dStockMax < dMax)
								dStockMax = dMax;
							if (dMin < dStockMin)
								dStockMin = dMin;
							bHasStock = true;
						}
					}
					else
					{
						if (stock.m_stat.VisibleYMax > dStockMax)
							dStockMax = stock.m_stat.VisibleYMax;
						if (stock.m_stat.VisibleYMin < dStockMin)
							dStockMin = stock.m_stat.VisibleYMin;
						bHasStock = true;
					}
				}
				else if (series is PolygonSeries)
				{
					PolygonSeries polygon = series as PolygonSeries;
					if (bThorough || !polygon.NS.StatDataValid)
					{
						double dMin, dMax;
						if (polygon.OGC(out dMin, out dMax, series.IB.m_dMinimum, series.IB.m_dMaximum, bIgnoreZeros))
						{
							if (dPolygonMax < dMax)
								dPolygonMax = dMax;
							if (dMin < dPolygonMin)
								dPolygonMin = dMin;
							bHasPolygons = true;
						}
					}
					else
					{
						if (dPolygonMax < polygon.NS.VisibleYMax)
							dPolygonMax = polygon.NS.VisibleYMax;
						if (polygon.NS.VisibleYMin < dPolygonMin)
							dPolygonMin = polygon.NS.VisibleYMin;
						bHasPolygons = true;
					}
				}
				else if (series is LineCollection)
				{
					LineCollection lineCollection = series as LineCollection;
					// Line collections always read their statistics, refreshing them first when
					// invalid, so a thorough scan has no effect on them.
					if (!lineCollection.m_stat.StatDataValid)
					{
						lineCollection.HGD();
					}
					if (dLineCollectionMax < lineCollection.m_stat.VisibleYMax)
						dLineCollectionMax = lineCollection.m_stat.VisibleYMax;
					if (lineCollection.m_stat.VisibleYMin < dLineCollectionMin)
						dLineCollectionMin = lineCollection.m_stat.VisibleYMin;
					bHasLineCollections = true;
				}
				else if (series is ConstantLine)
				{
					double dValue = (series as ConstantLine).m_dValue;
					// With zeros ignored, a constant line at zero takes no part in the fit and
					// does not mark the axis as having data.
					if (!bIgnoreZeros || dValue != 0)
					{
						if (dValue < dConstantMin)
							dConstantMin = dValue;
						if (dConstantMax < dValue)
							dConstantMax = dValue;
						bHasConstantLines = true;
					}
				}
			}

			//Bars
			double dBarsMax = double.MinValue;
			double dBarsMin = double.MaxValue;

			if (m_ownerView.m_listBarSeries.Count > 0)
			{
				if (m_ownerView.m_barViewOptions.m_orientation == BarsOrientation.Vertical)
				{
					// Vertical bars use their values on this axis. Clamping to zero keeps the bar
					// base inside the range, so all-positive bars 5..9 fit as 0..9.
					if (GetBarsMinMaxOfThisYAxis(out dBarsMin, out dBarsMax, bIgnoreZeros))
					{
						bHasBars = true;

						//Bars grow from zero
						if (dBarsMax < 0)
							dBarsMax = 0;
						if (dBarsMin > 0)
							dBarsMin = 0;
					}
				}
				else
				{
					// With horizontal bars, this axis holds bar locations. Every visible bar
					// series in the view is scanned, not only the series on this axis.
					bHasBars = true;

					//Horizontal bars: locations are on this axis
					foreach (BarSeries bars in B.m_viewXY.m_listBarSeries)
					{
						if (!bars.m_bVisible)
							continue;

						foreach (BarSeriesValue barValue in bars.Values)
						{
							if (barValue.Location < dBarsMin)
								dBarsMin = barValue.Location;
							if (dBarsMax < barValue.Location)
								dBarsMax = barValue.Location;
						}
					}

					int iMaxWidthLow = 0;
					int iMaxWidthHigh = 0;
					BarViewOptions barOptions = B.m_viewXY.m_barViewOptions;

					foreach (AxisX axisX in B.m_viewXY.m_listXAxes)
					{
						bool bAxisHasBars = false;
						IList<SeriesBaseXY> seriesOfAxisX = B.m_viewXY.GetSeriesOfAxisX(axisX);
						foreach (SeriesBaseXY seriesX in seriesOfAxisX)
						{
							if (seriesX is BarSeries && seriesX.m_bVisible)
							{
								bAxisHasBars = true;
								break;
							}
						}

						if (!bAxisHasBars)
							continue;

						if (axisX.AS != null)
						{
							int iWidth;
							// Without stacking, the width spans every bar in the group plus the
							// spacing between them. With stacking the bars overlap, so only the
							// group width counts.
							if (barOptions.m_enumStacking == BarsStacking.None)
								iWidth = axisX.AS.G + (axisX.AS.B.Count - 1) * barOptions.m_iBarSpacing;
							else
								iWidth = axisX.AS.G;

							if (iWidth > iMaxWidthLow)
								iMaxWidthLow = iWidth;
						}

						if (axisX.BS != null)
						{
							int iWidth;
							if (barOptions.m_enumStacking == BarsStacking.None)
								iWidth = axisX.BS.G + (axisX.BS.B.Count - 1) * barOptions.m_iBarSpacing;
							else
								iWidth = axisX.BS.G;

							if (iWidth > iMaxWidthHigh)
								iMaxWidthHigh = iWidth;
						}

						//Extend the range by the bar widths, measured with a temporary axis
						AxisY tempAxis = new AxisY(null);
						tempAxis.SetSubNodeOwners(m_ownerView);
						tempAxis.m_dMinimum = dBarsMin;
						tempAxis.m_dMaximum = dBarsMax;
						dBarsMin -= B.m_viewXY.DED(tempAxis, 0, iMaxWidthLow);
						dBarsMax += B.m_viewXY.DED(tempAxis, 0, iMaxWidthHigh);
						tempAxis.Dispose();
					}
				}
			}

			// With no series contributing, the range is left unchanged and scaleChanged stays
			// false.
			if (!(bHasLineSeries || bHasBars || bHasStock || bHasHighLow || bHasIntensity || bHasPolygons || bHasConstantLines || bHasLineCollections))
				return;

			double dMinimum = Math.Min(dBarsMin, dLineMin);
			double dMaximum = Math.Max(dBarsMax, dLineMax);
			dMinimum = Math.Min(dMinimum, dStockMin);
			dMaximum = Math.Max(dMaximum, dStockMax);
			dMinimum = Math.Min(dMinimum, dHighLowMin);
			dMaximum = Math.Max(dMaximum, dHighLowMax);
			dMinimum = Math.Min(dMinimum, dIntensityMin);
			dMaximum = Math.Max(dMaximum, dIntensityMax);
			dMinimum = Math.Min(dMinimum, dPolygonMin);
			dMaximum = Math.Max(dMaximum, dPolygonMax);
			dMinimum = Math.Min(dMinimum, dLineCollectionMin);
			dMaximum = Math.Max(dMaximum, dLineCollectionMax);
			dMinimum = Math.Min(dMinimum, dConstantMin);
			dMaximum = Math.Max(dMaximum, dConstantMax);

			//Make an empty range visible
			if (dMinimum == dMaximum)
			{
				if (m_scaleType == ScaleType.Linear)
				{
					dMinimum--;
					dMaximum++;
				}
				else if (dMinimum < m_cdDIT)
				{
					dMinimum = m_cdDIT / m_dLogBase;
					dMaximum = m_cdDIT * m_dLogBase;
				}
				else
				{
					dMinimum /= m_dLogBase;
					dMaximum *= m_dLogBase;
				}
			}

			if (bPixelMargin)
			{
				double dNewMaximum = dMaximum;
				double dNewMinimum = dMinimum;

				// Limits only narrow the fitted range; they never widen it.
				if (bApplyLimits)
				{
					if (dNewMaximum > dLimitMaximum)
						dNewMaximum = dLimitMaximum;
					if (dNewMinimum < dLimitMinimum)
						dNewMinimum = dLimitMinimum;
				}

				// The range is set first. The zoom below then widens it in place, so the data
				// fills the segment minus the margins.
				SetRange(dNewMinimum, dNewMaximum);

				float fSegmentTop;
				float fSegmentHeight;
				GetGraphSegmentTopAndHeight(out fSegmentTop, out fSegmentHeight);

				//Zoom out around the segment center to leave the pixel margins
				if (iMarginPixels != 0 && 2f * iMarginPixels < fSegmentHeight)
				{
					Arction.RenderingDefinitions.PointInt center = new Arction.RenderingDefinitions.PointInt(
						(m_ownerView.CFB.Left + m_ownerView.CFB.Left + m_ownerView.CFB.Width) / 2,
						MathRoutines.RoundToInt(fSegmentTop + fSegmentHeight / 2f));
					double dZoomFactor = (fSegmentHeight - 2f * iMarginPixels) / fSegmentHeight;
					m_ownerView.CED(center, dZoomFactor, false, true, true, false);
				}
			}
			else
			{
				double dNewMaximum = dMaximum;
				double dNewMinimum = dMinimum;

				if (bApplyLimits)
				{
					if (dNewMaximum > dLimitMaximum)
						dNewMaximum = dLimitMaximum;
					if (dNewMinimum < dLimitMinimum)
						dNewMinimum = dLimitMinimum;
				}

				// A minimum still at MaxValue means no series supplied one, so the current minimum
				// is kept. The same holds for the maximum.
				if (double.MaxValue == dNewMinimum)
					dNewMinimum = m_dMinimum;
				if (double.MaxValue == dNewMaximum)
					dNewMaximum = m_dMaximum;

				SetRange(dNewMinimum, dNewMaximum);
			}

			// A change smaller than m_cdDIT on both ends does not count as a scale change.
			if (!(dOldMaximum - m_cdDIT < m_dMaximum) || !(m_dMaximum < dOldMaximum + m_cdDIT) ||
				!(dOldMinimum - m_cdDIT < m_dMinimum) || !(m_dMinimum < dOldMinimum + m_cdDIT))
			{
				bScaleChanged = true;
			}
		}

		/// <summary>
		/// Gets minimum and maximum of the bar series attached to this axis.
		/// </summary>
		/// <param name="totalMin">Minimum value.</param>
		/// <param name="totalMax">Maximum value.</param>
		/// <param name="ignoreZeros">Ignore zero values.</param>
		/// <returns>True if visible bar series were found.</returns>
		public bool GetBarsMinMaxOfThisYAxis(out double totalMin, out double totalMax, bool ignoreZeros)
		{
			// Outputs start inverted, so callers can spot that no value was found.
			totalMax = double.MinValue;
			totalMin = double.MaxValue;

			if (m_ownerView == null)
				return false;

			IList<SeriesBaseXY> listSeries = m_ownerView.GetSeriesOfAxisY(this);

			bool bHasBars = false;
			int iValueCount = 0;

			// The longest visible bar series sets the value count, used as the sum length when not
			// grouping by location.
			foreach (SeriesBaseXY series in listSeries)
			{
				if (series is BarSeries && series.m_bVisible)
				{
					bHasBars = true;
					int iLength = ((BarSeries)series).m_aValues.Length;
					if (iLength > iValueCount)
						iValueCount = iLength;
				}
			}

			if (!bHasBars)
				return false;

			BarViewOptions barOptions = m_ownerView.m_barViewOptions;

			// Stretch-to-sum stacking always spans 0 to the stack sum, whatever the data.
			if (barOptions.m_enumStacking == BarsStacking.StackStretchToSum)
			{
				totalMin = 0;
				totalMax = barOptions.m_dStackSum;
			}
			else if (barOptions.m_enumStacking == BarsStacking.None)
			{
				foreach (SeriesBaseXY series in listSeries)
				{
					if (!(series is BarSeries) || !series.m_bVisible)
						continue;

					BarSeries bars = series as BarSeries;
					int iCount = bars.m_aValues.Length;
					for (int i = 0; i < iCount; i++)
					{
						double dValue = bars.m_aValues[i].Value;
						// ignoreZeros is honored only in unstacked mode.
						if (ignoreZeros && dValue == 0)
							continue;

						if (dValue > totalMax)
							totalMax = dValue;
						if (dValue < totalMin)
							totalMin = dValue;
					}
				}
			}
			else if (barOptions.m_enumStacking == BarsStacking.Stack)
			{
				double[] positiveSums = null;
				double[] negativeSums = null;

				// Grouping by location sums the bars within each prepared group. Otherwise bars
				// are summed by index across series.
				if (m_listBarGroups != null && barOptions.m_enumGrouping == BarsGrouping.ByLocation)
				{
					iValueCount = m_listBarGroups.Count;
					positiveSums = new double[iValueCount];
					negativeSums = new double[iValueCount];

					for (int iGroup = 0; iGroup < iValueCount; iGroup++)
					{
						BarRenderData group = (BarRenderData)m_listBarGroups[iGroup];
						int iBarCount = group.B.Count;
						double dPositive = 0;
						double dNegative = 0;
						for (int iBar = 0; iBar < iBarCount; iBar++)
						{
							double dValue = group.B[iBar].Value;
							// Positive and negative parts are summed apart, because stacks grow
							// both ways from zero. The range runs from the lowest negative stack
							// to the highest positive one.
							if (0 <= dValue)
								dPositive += dValue;
							else
								dNegative += dValue;
						}
						positiveSums[iGroup] = dPositive;
						negativeSums[iGroup] = dNegative;
					}
				}
				else
				{
					List<double> listPositive = new List<double>();
					List<double> listNegative = new List<double>();

					foreach (SeriesBaseXY series in listSeries)
					{
						if (!(series is BarSeries) || !series.m_bVisible)
							continue;

						BarSeries bars = series as BarSeries;
						int iCount = bars.m_aValues.Length;
						// Padding the sum lists lets series of different lengths add up by index.
						while (listPositive.Count < iCount)
						{
							listPositive.Add(0);
							listNegative.Add(0);
						}

						for (int i = 0; i < iCount; i++)
						{
							double dValue = bars.m_aValues[i].Value;
							if (0 < dValue)
								listPositive[i] += dValue;
							else
								listNegative[i] += dValue;
						}
					}

					iValueCount = listPositive.Count;
					positiveSums = listPositive.ToArray();
					negativeSums = listNegative.ToArray();
				}

				for (int i = 0; i < iValueCount; i++)
				{
					if (positiveSums[i] > totalMax)
						totalMax = positiveSums[i];
					if (negativeSums[i] < totalMin)
						totalMin = negativeSums[i];
				}
			}

			return bHasBars;
		}

		/// <summary>
		/// Invalidates cached layout and rendering data.
		/// </summary>
		internal override void UOB()
		{
			// Tick, segment and label size caches are cleared before the base invalidation, so
			// anything rebuilt during it sees fresh values.
			InvalidateLayoutCaches();

			base.UOB();

			m_renderDataE = null;
			m_renderDataB = null;
			m_renderDataD = null;
			m_renderDataA = null;
			JM = Drawing.RectangleF.Empty;
			GM = Drawing.RectangleF.Empty;
			HM = IM = Drawing.RectangleF.Empty;
		}

		/// <summary>
		/// Clears the tick, segment and label size caches, but not the drawn line and label rectangles
		/// (GM, JM) that the mouse tests.
		/// </summary>
		internal void InvalidateLayoutCaches()
		{
			InvalidateTickCache();
			m_bSegmentCached = false;
			CD = -1f;
		}

		
		/// <summary>
		/// Converts a value of the axis to a Y pixel coordinate in the graph.
		/// </summary>
		/// <param name="value">The value to convert.</param>
		/// <returns>The Y pixel coordinate in the graph.</returns>
		/// <remarks>The top left of the graph has coordinates (0,0).</remarks>
		/// 
		public float ValueToCoord(double value)
		{
			// Without a view or segment information, 0 is returned, which looks like a real top
			// coordinate.
			if (m_ownerView == null || m_ownerView.BFB == null)
				return 0;

			float fSegmentTop;
			float fSegmentHeight;
			GetGraphSegmentTopAndHeight(out fSegmentTop, out fSegmentHeight);

			//Get Y-Coordinate
			return ValueToCoordInSegment(value, fSegmentTop, fSegmentHeight);
		}

		/// <summary>
		/// Converts this axis values to a Y pixel coordinates in the graph.
		/// </summary>
		/// <param name="values">The values to convert.</param>
		/// <returns>The Y pixel coordinates in the graph.</returns>
		/// <remarks>The top left of the graph has coordinates (0,0).</remarks>
		/// 
		public float[] ValuesToCoords(double[] values)
		{
			if (m_ownerView == null)
				return null;

			float fSegmentTop;
			float fSegmentHeight;
			GetGraphSegmentTopAndHeight(out fSegmentTop, out fSegmentHeight);

			return ValuesToCoordsInSegment(values, fSegmentTop, fSegmentHeight);
		}


		/// <summary>
		/// Converts a pixel coordinate to axis value.
		/// </summary>
		/// <param name="pixel"></param>
		/// <param name="fGraphTop"></param>
		/// <param name="fGraphHeight"></param>
		/// <returns></returns>
		internal double CoordToValueInSegment(float pixel, float fGraphTop, float fGraphHeight)
		{
			double dValue;

			if (m_scaleType == ScaleType.Linear)
			{
				dValue = 0;

				// With a one-pixel height the step stays 0, and every pixel maps to the minimum,
				// or to the maximum when reversed.
				if (fGraphHeight - 1 != 0)
				{
					dValue = (m_dMaximum - m_dMinimum) / (fGraphHeight - 1);
				}

				if (m_bReversed == false)
				{
					// Distance from the segment bottom, in pixels, times value per pixel, added to
					// the minimum.
					return m_dMinimum + ((fGraphTop + fGraphHeight - pixel) * dValue);
				}
				else
				{
					return m_dMaximum + ((fGraphTop + fGraphHeight - pixel) * -dValue);
				}
			}
			else
			{
				double logMinimum = UC;
				double logMaximum = TC;

				double logResult = 1;

				if (m_bReversed == false)
				{
					// Log scales interpolate the exponent between UC and TC, then raise the log
					// base to it.
					logResult = logMinimum + ((logMaximum - logMinimum) *
						(fGraphTop + fGraphHeight - 1 - pixel) / (fGraphHeight - 1));
				}
				else
				{
					logResult = (pixel - fGraphTop) * (logMaximum - logMinimum) / (fGraphHeight - 1d) + logMinimum;
				}

				dValue = (double)Math.Pow(m_dLogBase, logResult);
			}

			return dValue;
		}

		/// <summary>
		/// Array form of CoordToValueInSegment. Null input gives null.
		/// </summary>
		internal double[] CoordsToValuesInSegment(float[] pixel, float fGraphTop, float fGraphHeight)
		{
			if (pixel == null)
				return null;

			int count = pixel.Length;
			double[] values = new double[count];
			int i;

			if (m_scaleType == ScaleType.Linear)
			{
				double ratio = 0;

				if (fGraphHeight - 1 != 0)
				{
					ratio = (m_dMaximum - m_dMinimum) / (fGraphHeight - 1);
				}

				if (m_bReversed == false)
				{
					for (i = 0; i < count; i++)
					{
						values[i] = m_dMinimum + ((fGraphTop + fGraphHeight - pixel[i]) * ratio);
					}

				}
				else
				{
					for (i = 0; i < count; i++)
					{
						values[i] = m_dMaximum + ((fGraphTop + fGraphHeight - pixel[i]) * -ratio);
					}

				}

			}
			else
			{
				double logMinimum = UC;
				double logMaximum = TC;

				double logResult = 1;

				if (m_bReversed == false)
				{
					for (i = 0; i < count; i++)
					{
						logResult = logMinimum + ((logMaximum - logMinimum) *
							(fGraphTop + fGraphHeight - 1 - pixel[i]) / (fGraphHeight - 1));
						values[i] = Math.Pow(m_dLogBase, logResult);
					}
				}
				else
				{
					for (i = 0; i < count; i++)
					{
						logResult = (pixel[i] - fGraphTop) * (logMaximum - logMinimum) / (fGraphHeight - 1d) + logMinimum;
						values[i] = Math.Pow(m_dLogBase, logResult);
					}
				}

			}

			return values;
		}
		
		/// <summary>
		/// Get string graphics height (taking angle into account).
		/// </summary>
		/// <param name="str"></param>
		/// <param name="font"></param>
		/// <param name="dAngle"></param>
		/// <param name="fr"></param>
		/// <returns></returns>
		internal static float MeasureRotatedStringHeight(string str, DrawingFont font, double dAngle, LightningChart.YC fr)
		{
			DrawingRectangle szStrBounds = DrawingRectangle.Empty;
			if (fr != null)
			{
				// Without a measurer the bounds are empty and the height is 0.
				szStrBounds = fr.Invoke(str, font);
			}
			float fH = szStrBounds.Height;
			float fW = szStrBounds.Width;

			double dA;

			// The angle is normalized to 0..360, then folded into 0..90, with width and height
			// swapped in the 90..180 and 270..360 quadrants.
			dA = dAngle % 360;
			if (dA < 0) dA += 360;


			if (dA <= 90)
			{
			}
			else if (dA <= 180)
			{
				float dt = fH;
				fH = fW;
				fW = dt;

				dA = dA - 90;
			}
			else if (dA <= 270)
			{
				dA = dA - 180;
			}
			else
			{
				float dt = fH;
				fH = fW;
				fW = dt;
				dA = dA - 270;
			}

			dA = MathRoutines.DegreesAsRadians(dA);

			double dSin = Math.Sin(dA);
			double dCos = Math.Cos(dA);

			// Example: width 40, height 10 at 30 degrees gives 40 × 0.866 + 10 × 0.5 = 39.6,
			// rounded up to 40. At 0 degrees the result is 40, and at 90 degrees it is 10.
			return (float)Math.Ceiling(fW * dCos + fH * dSin);

		}


		/// <summary>
		/// Calculates the width required by the axis.
		/// </summary>
		/// <param name="widthClient"></param>
		/// <returns></returns>
		internal float CalculateAxisWidth(float widthClient, Views.ViewXY.AxisLayout layout, bool bIsMainAxis, int iAxisOrderIndex, LightningChart.YC fr)
		{
			//Referesh Total tick array.
			int iMaxMargins = 0;
			// Called for its side effect of refreshing QC. The interval it returns is not used
			// here.
			CalculateDivisionInterval(widthClient, out iMaxMargins);

			//Label width
			float fLabelMaxWidth = 0f;

			if (m_bLabelsVisible)
			{
				// The label extent is measured only while CD is not positive, so it is reused
				// until invalidated.
				if (this.CD <= 0)
				{
					//Labels: Maximum graphics width
					CalculateMaximumLabelSize(widthClient, fr);
				}

				fLabelMaxWidth = this.CD;
			}

			//Title
			if (m_title != null && m_title.m_bVisible)
			{
				// Title extent is cached in EC. A negative EC means it still has to be measured.
				if (m_title.EC < 0)
				{
					if (m_title.m_font.m_fontWinforms == null)
						m_title.m_font.VLD();
					m_title.EC = MeasureRotatedStringHeight(m_title.m_strTitleText, m_title.m_font.m_fontWinforms, m_title.m_dAngle, fr);
				}

				m_fTitleWidth = m_title.EC;
			}
			else
			{
				m_fTitleWidth = 0;
			}

			//Units
			if (m_units != null && m_units.m_bVisible)
			{
				if (m_units.EC < 0)
				{
					if (m_units.m_font.m_fontWinforms == null)
						m_units.m_font.VLD();
					m_units.EC = MeasureRotatedStringHeight(m_units.m_strTitleText, m_units.m_font.m_fontWinforms, m_units.m_dAngle, fr);
				}

				m_fUnitsWidth = m_units.EC;
			}
			else
			{
				m_fUnitsWidth = 0;
			}

			int o = 0;

			if (m_majorTickStyle != null)
			{
				o = m_majorTickStyle.m_iLineLength;
			}

			//Scale line
			float fMaxWidth = o;

			// Only the main axis adds its line thickness to the width.
			if (bIsMainAxis)
			{
				fMaxWidth += (float)m_dAxisThickness;
			}

			//Labels width
			if (0 < fLabelMaxWidth)
			{
				fMaxWidth += m_iLabelTickGap + fLabelMaxWidth;
			}


			// When title autoplacement is off, the extra title space depends on the Y axis auto
			// placement and on whether this axis is the main one on its side.
			if (layout != null && !layout.m_bYAxisTitleAutoplacement)
			{
				//Decide which extra space to leave for axis titles.
				YAxisAutoPlacement ap = layout.m_YAxisAutoPlacement;
				switch (ap)
				{
					case YAxisAutoPlacement.Off:
						//Use maximum width of the two titles
						fMaxWidth += Math.Max(m_fTitleWidth, m_fUnitsWidth);
						break;

					default:

						bool bIsYAxisLeftInThisProg =
							(ap == YAxisAutoPlacement.AllLeft || bIsMainAxis == false);
						if (bIsYAxisLeftInThisProg)
						{
							//Left aligned axis.

							//Is this axis LeftMain or LeftSecond
							bool bIsYAxisMainInThisProg =
								((ap == YAxisAutoPlacement.AllLeft || ap == YAxisAutoPlacement.AllRight) && iAxisOrderIndex == 0) ||
								(ap == YAxisAutoPlacement.LeftThenRight && iAxisOrderIndex == 0) ||
								(ap == YAxisAutoPlacement.RightThenLeft && iAxisOrderIndex == 1);

							if (m_title.m_enumHorizAlign == YAxisTitleAlignmentHorizontal.Left)
							{
								fMaxWidth = Math.Max(fMaxWidth, m_title.m_iDistanceFromAxis + m_title.EC);
							}
							else if (m_title.m_enumHorizAlign == YAxisTitleAlignmentHorizontal.Center)
							{
								// A centered title on the main axis of a side needs only half its
								// extent. A secondary axis reserves the full extent.
								fMaxWidth =
									bIsYAxisMainInThisProg ?
									Math.Max(fMaxWidth, o + m_iLabelTickGap + m_title.EC / 2)
									:
									Math.Max(fMaxWidth, o + m_iLabelTickGap + m_title.EC);

							}
							else //Title alignment is right
							{
								//Only for the secondary axis title alignment and width anchor to fMaxWidth.
								if (!bIsYAxisMainInThisProg)
								{
									fMaxWidth = Math.Max(fMaxWidth, m_title.m_iDistanceFromAxis + m_title.EC);
								}
							}

						}
						else
						{
							//Right aligned axis.
							//Is this axis RightMain or RightSecond
							bool bIsYAxisRightMainInThisProg =
								((ap == YAxisAutoPlacement.AllLeft || ap == YAxisAutoPlacement.AllRight) && iAxisOrderIndex == 0) ||
								(ap == YAxisAutoPlacement.RightThenLeft && iAxisOrderIndex == 0) ||
								(ap == YAxisAutoPlacement.LeftThenRight && iAxisOrderIndex == 1);

							if (m_title.m_enumHorizAlign == YAxisTitleAlignmentHorizontal.Left)
							{
								//Only for the secondary axis title alignment and width anchor to fMaxWidth.
								if (!bIsYAxisRightMainInThisProg)
								{
									fMaxWidth = Math.Max(fMaxWidth, m_title.m_iDistanceFromAxis + m_title.EC);
								}
							}
							else if (m_title.m_enumHorizAlign == YAxisTitleAlignmentHorizontal.Center)
							{
								fMaxWidth =
									bIsYAxisRightMainInThisProg ?
									Math.Max(fMaxWidth, o + m_iLabelTickGap + m_title.EC / 2)
									:
									Math.Max(fMaxWidth, o + m_iLabelTickGap + m_title.EC);
							}
							else //Title alignment is right
							{
								fMaxWidth = Math.Max(fMaxWidth, m_title.m_iDistanceFromAxis + m_title.EC);
							}
						}

						break;
				}
			}
			else
			{
				fMaxWidth += Math.Max(m_fTitleWidth, m_fUnitsWidth);
			}


			// The result is the largest of axis thickness, minor tick length, scale nib width and
			// the computed layout width.
			float w = (float)m_dAxisThickness;


			if (m_minorTickStyle != null)
			{
				w = Math.Max(w, m_minorTickStyle.m_iLineLength);
			}

			//Take scale nib width into account
			w = Math.Max(w, m_scaleNib.m_size.m_fWidth);

			//Return Maximum value of three
			w = Math.Max(w, fMaxWidth);

			return w;
		}

		
		/// <summary>
		/// Calculates maximum label size using given axis.
		/// </summary>
		/// <param name="fRange"></param>
		/// <param name="fr"></param>
		void CalculateMaximumLabelSize(float fRange, LightningChart.YC fr)
		{
			if (m_labelsFont.m_fontWinforms == null)
				m_labelsFont.VLD();

			DrawingFont drawFont = m_labelsFont.m_fontWinforms;

			// The label font is owned by this axis before any measuring takes place.
			if (m_labelsFont.A == null)
				m_labelsFont.SetSubNodeOwners(this);

			//Get format string from axis.
			string strNumberFormat = m_strLabelsNumberFormat;
			string strTimeFormat = m_strLabelsTimeFormat;
			string strReturnFormat = "0";

			//Get automatically calculated label formats
			double[] adblValues = GetTickValuesAndFormats(fRange, ref strNumberFormat, ref strTimeFormat, ref strReturnFormat);

			if (adblValues != null)
			{
				//All values known, get maximums directly

				//Get Maximum label width.
				string s;

				int iCount = adblValues.Length;
				for (int i = 0; i < iCount; i++)
				{
					double dblI = adblValues[i];
					// MTB text, when given, takes priority over the formatted value.
					s = MTB(dblI);


					if (s == null || s.Length == 0)
					{
						s = FormatAxisValue(
							dblI,
							strTimeFormat,
							strNumberFormat);
					}

					//Update maximums
					CD = Math.Max(CD,
						MeasureRotatedStringHeight(s, drawFont, m_dLabelsAngle, fr));

				}
			}
			else
			{
				//Value range known only.
				string strMax = MTB(m_dMaximum);

				if (strMax == null || strMax.Length == 0)
				{
					if (m_bAutoFormatLabels)
					{
						//Automatic formatting
						strMax = FormatAxisValue(
							m_dMaximum,
							strTimeFormat,
							strNumberFormat);
					}
					else
					{
						//No automatic formatting
						strMax = FormatAxisValue(
							m_dMaximum,
							m_strLabelsTimeFormat,
							m_strLabelsNumberFormat);
					}
				}


				string strMin = MTB(m_dMinimum);

				if (strMin == null || strMin.Length == 0)
				{
					if (m_bAutoFormatLabels)
					{
						//Automatic formatting
						strMin = FormatAxisValue(
							m_dMinimum,
							strTimeFormat,
							strNumberFormat);
					}
					else
					{
						//No automatic formatting
						strMin = FormatAxisValue(
							m_dMinimum,
							m_strLabelsTimeFormat,
							m_strLabelsNumberFormat);
					}
				}


				//Update maximums
				CD = Math.Max(
					MeasureRotatedStringHeight(strMax, drawFont, m_dLabelsAngle, fr),
					MeasureRotatedStringHeight(strMin, drawFont, m_dLabelsAngle, fr));

			}


		}

		/// <summary>
		/// Returns automatic tick label values and required label formats.
		/// </summary>
		/// <param name="fRange"></param>
		/// <param name="strFormatNumber"></param>
		/// <param name="strFormatTime"></param>
		/// <param name="strReturnFormat"></param>
		internal double[] GetTickValuesAndFormats(float fRange,
			ref string strFormatNumber, ref string strFormatTime, ref string strReturnFormat)
		{
			//Values and formats cached?
			if (m_cachedTickValues != null && m_strCachedReturnFormat != null)
			{
				strFormatNumber = m_strCachedNumberFormat;
				strFormatTime = m_strCachedTimeFormat;
				strReturnFormat = m_strCachedReturnFormat;
				return m_cachedTickValues;
			}

			double[] values = null;
			bool bLogScale = (m_scaleType == ScaleType.Logarithmic);

			// Auto spacing applies only on linear scales without custom ticks.
			if (m_bAutoDivSpacing && !bLogScale && !m_bCustomTicksEnabled)
			{
				//Auto divisions, automatic label format, linear scale.

				//Return values
				values = GetAutoTickValues(fRange, out strReturnFormat);

				//Return Formats
				if (m_bAutoFormatLabels)
				{
					if (m_valueType == AxisValueType.Time || m_valueType == AxisValueType.DateTime)
					{
						strFormatTime = strReturnFormat;
					}
					else
					{
						strFormatNumber = strReturnFormat;
					}
				}

			}
			else if (m_bCustomTicksEnabled)
			{
				//Custom tick labeling
				//Return values.
				int iCount = ZC.Count;

				//Prepare output array
				double[] adbl = new double[iCount];
				double d;

				int iGood = 0;
				for (int i = 0; i < iCount; i++)
				{
					d = ZC[i].m_dValue;

					//Check that value is within current value range.
					if (m_dMinimum <= d && d <= m_dMaximum)
					{
						adbl[iGood++] = d;
					}

				}

				//Check if any bad values have to be removed
				if (iGood != iCount)
				{
					System.Array.Resize(ref adbl, iGood);
				}

				values = adbl;


				//Formats are updated in the end of function

			}
			else if (m_majorGrid != null && m_majorTickStyle != null) //Manual divisions
			{
				//Get number of tick + interval
				if (bLogScale)
				{
					//Logscale visualization
					values = CTB();

				}
				else
				{
					//Regular linear visualization

					//Return values + interval
					values = BTB(fRange, 0);

					if (m_bAutoFormatLabels)
					{

						int iNo = 2; //Size for maximum and minimum + some margin.

						if (values != null)
						{
							iNo = values.Length;
						}

						// At least two ticks keep the step divisor at one or more. Example: range
						// 0..10 with 6 ticks gives a step of 2 for the format.
						if (iNo < 2)
						{
							iNo = 2;
						}

						double stepScale = 0;
						GTB((m_dMaximum - m_dMinimum) / (iNo - 1), ref strReturnFormat, ref stepScale);

						//Return Fromats
						if (m_valueType == AxisValueType.Time || m_valueType == AxisValueType.DateTime)
						{
							strFormatTime = strReturnFormat;
						}
						else
						{
							strFormatNumber = strReturnFormat;
						}
					}//Auto labeling
					//Use Default/custom format
				}//Linear axis
			}//Division calculation by manual division

			//Cache values
			m_cachedTickValues = values;

			m_strCachedNumberFormat = strFormatNumber;
			m_strCachedTimeFormat = strFormatTime;
			m_strCachedReturnFormat = strReturnFormat;
			return values;
		}

		/// <summary>
		/// Determines if the pixel is inside the scale. The text is not included in this measure.
		/// </summary>
		/// <param name="X">The graph X-coordinate in pixels to examine.</param>
		/// <param name="Y">The graph Y-coordinate in pixels to examine.</param>
		/// <returns>Is inside the scale or not.</returns>
		/// <remarks>The top left of the graph has coordinates (0,0).</remarks>
		/// 
		internal override bool PPB(int X, int Y)
		{
			// Points inside IM or HM are excluded before the axis rectangle test.
			if (IM.Contains(X, Y))
			{
				return false;
			}

			if (HM.Contains(X, Y))
			{
				return false;
			}

			//Is pixel above the axis
			if (Y < JM.Y)
			{
				return false;
			}

			//Is pixel below the axis
			if (JM.Bottom < Y)
			{
				return false;
			}

			return (JM.Left <= X) && (X <= JM.Right);
		}


		/// <summary>
		/// Called when zooming by dragging begins.
		/// </summary>
		/// <param name="firstPoint"></param>
		/// <param name="secondPoint"></param>
		internal void BeginDragZoom(PointFloat firstPoint, PointFloat secondPoint)
		{
			if (!m_bZoomingEnabled)
				return;

			// Anchor values are captured once at the start. Each later drag step is rebuilt from
			// these values, not from the changing range.
			PCC();

			//Records which point is nearer to the center
			float fCenterCoord = ValueToCoord(UM);

			// The point nearer the center value stays pinned under its finger while zooming.
			m_bZoomNearSecondPoint = Math.Abs(fCenterCoord - secondPoint.Y) < Math.Abs(fCenterCoord - firstPoint.Y);

			CoordToValue(firstPoint.Y, out m_dFirstZoomValue);
			CoordToValue(secondPoint.Y, out m_dSecondZoomValue);
		}

		/// <summary>
		/// Zooms <see cref="AxisY"/> range by dragging.
		/// </summary>
		internal void DragZoom(PointFloat startPoint1, PointFloat startPoint2,
			PointFloat currentPoint1, PointFloat currentPoint2)
		{
			if (!m_bZoomingEnabled)
				return;

			double dRange;

			if (m_scaleType == ScaleType.Linear)
			{
				dRange = VM - UM;
			}
			else
			{
				dRange = Math.Log(VM, m_dLogBase) - Math.Log(UM, m_dLogBase);
			}

			double dStartDistance = Math.Abs(startPoint1.Y - startPoint2.Y);
			double dCurrentDistance = Math.Abs(currentPoint1.Y - currentPoint2.Y);

			// Distances are clamped to at least 1 px to prevent division by zero when the points
			// meet.
			if (dStartDistance < 1)
				dStartDistance = 1;

			if (dCurrentDistance < 1)
				dCurrentDistance = 1;

			// Example: range 100, start spread 50 px, current spread 100 px gives a new range of
			// 50, so spreading the points zooms in.
			double dNewAxisRange = dRange * (dStartDistance / dCurrentDistance);

			double dHeight = JM.Height;

			if (m_scaleType == ScaleType.Linear)
			{
				double dPxPerUnit = dHeight / dNewAxisRange;

				if (m_bReversed)
				{
					double dTop = JM.Top;

					if (m_bZoomNearSecondPoint)
					{
						// DD is solved so that the anchor value lands at the current Y of its
						// point.
						DD = (dTop + dPxPerUnit * m_dSecondZoomValue - currentPoint2.Y) / dPxPerUnit;
					}
					else
					{
						DD = (dTop + dPxPerUnit * m_dFirstZoomValue - currentPoint1.Y) / dPxPerUnit;
					}
				}
				else
				{
					double dBottom = JM.Bottom;

					if (m_bZoomNearSecondPoint)
					{
						DD = (currentPoint2.Y - dBottom + dPxPerUnit * m_dSecondZoomValue) / dPxPerUnit;
					}
					else
					{
						DD = (currentPoint1.Y - dBottom + dPxPerUnit * m_dFirstZoomValue) / dPxPerUnit;
					}
				}

				ED = DD + dNewAxisRange;
			}
			else
			{
				double dPowerMin;

				if (m_bReversed)
				{
					double dTop = JM.Top;

					if (m_bZoomNearSecondPoint)
					{
						dPowerMin = dNewAxisRange * (currentPoint2.Y - dTop - dHeight * Math.Log(m_dSecondZoomValue, m_dLogBase) / dNewAxisRange) / -dHeight;
					}
					else
					{
						dPowerMin = dNewAxisRange * (currentPoint1.Y - dTop - dHeight * Math.Log(m_dFirstZoomValue, m_dLogBase) / dNewAxisRange) / -dHeight;
					}
				}
				else
				{
					double dBottom = JM.Bottom;

					if (m_bZoomNearSecondPoint)
					{
						dPowerMin = dNewAxisRange * (currentPoint2.Y - dBottom + dHeight * Math.Log(m_dSecondZoomValue, m_dLogBase) / dNewAxisRange) / dHeight;
					}
					else
					{
						dPowerMin = dNewAxisRange * (currentPoint1.Y - dBottom + dHeight * Math.Log(m_dFirstZoomValue, m_dLogBase) / dNewAxisRange) / dHeight;
					}
				}

				DD = Math.Pow(m_dLogBase, dPowerMin);
				// The log maximum is set from UC plus the new exponent span.
				ED = Math.Pow(m_dLogBase, UC + dNewAxisRange);
			}

			// A non-positive span is widened by cdMinRange, so the maximum always stays above the
			// minimum.
			if (ED <= DD)
			{
				//Maximum too small
				ED = DD + cdMinRange;
			}

			if (ED == DD)
			{
				AxisBase.RSB(ref DD, ref ED, true);
			}
		}
	


		/// <summary>
		/// Invalidates cached values of auto-generated tick values and labels.
		/// </summary>
		internal void InvalidateTickCache()
		{
			// Clearing the return format alone is enough to miss the cache. All four are cleared
			// together.
			m_cachedTickValues = null;
			m_strCachedReturnFormat = null;
			m_strCachedNumberFormat = null;
			m_strCachedTimeFormat = null;
		}


		#endregion

		#region public methods



		
		/// <summary>
		/// String representation.
		/// </summary>
		/// <returns>String representation.</returns>
		/// <remarks>Member of <see cref="Arction.Wpf.Charting.Axes.AxisY"/>.</remarks>
		public override string ToString()
		{
			return "AxisY";
		}

		#endregion
		#region Freezable

		/// <summary>
		/// Implements Freezable.Create abstract method creating a new instance of AxisY.
		/// </summary>
		/// <returns>New instance of AxisY.</returns>
		protected override Freezable CreateInstanceCore()
		{
			return new AxisY();
		}

		#endregion
	
		#region Written from the callers
		// The segment conversions under the names the axis mouse code gives them.
		internal double HAD(float pixel, float fGraphTop, float fGraphHeight)
		{
			return CoordToValueInSegment(pixel, fGraphTop, fGraphHeight);
		}

		internal float YFC(double value, float fSegmentTop, float fSegmentHeight)
		{
			return ValueToCoordInSegment(value, fSegmentTop, fSegmentHeight);
		}

		internal double NNC(float pixel, float fGraphTop, float fGraphHeight)
		{
			return CoordToValueInSegment(pixel, fGraphTop, fGraphHeight);
		}

		internal float MNC(double value, float fSegmentTop, float fSegmentHeight)
		{
			return ValueToCoordInSegment(value, fSegmentTop, fSegmentHeight);
		}

		internal float ValueToCoord(double value, float fSegmentTop, float fSegmentHeight)
		{
			return ValueToCoordInSegment(value, fSegmentTop, fSegmentHeight);
		}

		internal float ValueToScreen(double value, float fSegmentTop, float fSegmentHeight)
		{
			return ValueToCoordInSegment(value, fSegmentTop, fSegmentHeight);
		}

		/// <summary>
		/// Position of a value along the axis: 0 at the minimum, 1 at the maximum (on the log scale for logarithmic axes).
		/// </summary>
		internal float ValueToRelativeValue(double value)
		{
			if (m_scaleType == ScaleType.Linear)
				return m_dMaximum - m_dMinimum != 0 ? (float)((value - m_dMinimum) / (m_dMaximum - m_dMinimum)) : 0f;
			return TC - UC != 0 ? (float)((ETB(value) - UC) / (TC - UC)) : 0f;
		}

		// The conversions under the view code's other forms: with a range check flag, in a given segment, and
		// under the name KPC.
		internal bool CoordToValue(float coordY, out double value, bool rangeValidation)
		{
			return CoordToValue(coordY, out value);
		}

		internal double CoordToValue(float pixel, float fGraphTop, float fGraphHeight)
		{
			return CoordToValueInSegment(pixel, fGraphTop, fGraphHeight);
		}

		internal bool KPC(float coordY, out double value)
		{
			return CoordToValue(coordY, out value);
		}

		internal double tgprr(float pixel, float fGraphTop, float fGraphHeight)
		{
			return CoordToValueInSegment(pixel, fGraphTop, fGraphHeight);
		}

		// More names of the two conversions, as the chart's drawing code calls them.
		internal float tgprl(double value, float fSegmentTop, float fSegmentHeight)
		{
			return ValueToCoordInSegment(value, fSegmentTop, fSegmentHeight);
		}

		internal double CoordInAxis(float pixel, float fGraphTop, float fGraphHeight)
		{
			return CoordToValueInSegment(pixel, fGraphTop, fGraphHeight);
		}

		internal float GetPx(double value)
		{
			return ValueToCoord(value);
		}

		internal float GetCoordByValue(double value)
		{
			return ValueToCoord(value);
		}

		internal float CalcPositionY(double value)
		{
			return ValueToCoord(value);
		}

		internal float InternalAxisToCoord(double value)
		{
			return ValueToCoord(value);
		}

		// Where the layout placed the axis on the screen (top and height).
		internal int m_iScreenTop;
		internal double m_fScreenHeight;

		internal float IPC(double value)
		{
			return ValueToCoord(value);
		}

		internal float IPC(double value, bool useDIP)
		{
			return ValueToCoord(value);
		}

		internal float ValueToCoordInternal(double value)
		{
			return ValueToCoord(value);
		}

		// The series event markers' name of the pixel to value conversion.
		internal bool CoordToValueInternal(float coordY, out double value)
		{
			return CoordToValue(coordY, out value);
		}

		/// <summary>
		/// Converts a Y pixel coordinate in the graph to a value of the axis. With useDIP the coordinate is in
		/// device-independent pixels, which on this chart are the pixels it draws in.
		/// </summary>
		public bool CoordToValue(int coordY, out double value, bool useDIP)
		{
			return CoordToValue(coordY, out value);
		}

		/// <summary>
		/// Converts a value of the axis to a Y pixel coordinate in the graph (see CoordToValue for useDIP).
		/// </summary>
		public float ValueToCoord(double value, bool useDIP)
		{
			return ValueToCoord(value);
		}
		#endregion
}
}
