using System;
using System.Linq;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Axes;
using System.Threading;
using Arction.Wpf.Charting.TypeConverters;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Titles
{
	// The design-time defaults take the node they are set for (the sources name its type Axis).
	using Axis = Arction.Wpf.Charting.ChartNode;

	/// <summary>
	/// Polygon series title class.
	/// </summary>
	[System.ComponentModel.TypeConverter(typeof(GeneralTypeConverter))]
	[Serializable]
	[System.ComponentModel.Description("Polygon series title class.")]
	public partial class PolygonSeriesTitle : BorderedFilledTitle
	{
		// Written from the callers: dragging and snapping state of the title.
		internal int m_nMouseDownXOnItem;
		internal int m_nMouseDownYOnItem;
		internal int m_nSnapValueX_2;
		internal int m_nSnapValueY_2;
		internal int m_nStoredXposition;
		internal int m_nStoredYposition;
		internal bool m_bLockAutoPositionInitialized;

		// GETTERS & SETTERS

		[NonSerialized]
		internal System.Drawing.Font m_fontImmediate;

		internal PolygonTitleAlignmentVertical m_enumVertAlign = PolygonTitleAlignmentVertical.CenterOfGravity;
		/// <summary>
		/// Vertical alignment within Y axis.
		/// </summary>
		[Description("Vertical alignment within Y axis.")]
		[DefaultValue(PolygonTitleAlignmentVertical.CenterOfGravity)]
		public PolygonTitleAlignmentVertical VerticalAlign
		{
			// A change to alignment only requests a redraw; any position that has already been
			// computed is not cleared here.
			get { return m_enumVertAlign; }
			set {
				m_enumVertAlign = value;
				SetGraphModified(this, this, 0, ""); // class PolygonSeriesTitle
			}
		}

		internal PolygonTitleAlignmentHorizontal m_enumHorizAlign = PolygonTitleAlignmentHorizontal.CenterOfGravity;
		/// <summary>
		/// Horizontal alignment within X axis.
		/// </summary>
		[Description("Horizontal alignment within X axis.")]
		[DefaultValue(PolygonTitleAlignmentHorizontal.CenterOfGravity)]
		public PolygonTitleAlignmentHorizontal HorizontalAlign
		{
			get { return m_enumHorizAlign; }
			set {
				m_enumHorizAlign = value;
				SetGraphModified(this, this, 0, ""); // class PolygonSeriesTitle
			}
		}

		internal PointIntXY m_offset;
		/// <summary>
		/// Title offset of its aligned position.
		/// </summary>
		[Description("Title offset of its aligned position.")]
		public PointIntXY Offset
		{
			get{ return m_offset; }
			set{
				SetOffset(value);
				SetGraphModified(this, this, 0, ""); // class PolygonSeriesTitle
			}
		}

		internal bool m_bLimitInsideGraphMargins = false;
		/// <summary>
		/// If set, limits text inside graph margins area.
		/// </summary>
		[Description("If set, limits text inside graph margins area.")]
		[DefaultValue(false)]
		public bool LimitInsideGraphMargins
		{
			get{ return m_bLimitInsideGraphMargins; }
			set{
				m_bLimitInsideGraphMargins = value;
				SetGraphModified(this, this, 0, ""); // class PolygonSeriesTitle
			}
		}

		internal bool m_bAutoPlacement = false;
		/// <summary>
		/// Place title automatically on chart near the series data.
		/// </summary>
		[Description("Place title automatically on chart near the series data.")]
		[DefaultValue(false)]
		public bool AutoPlacement
		{
			get { return m_bAutoPlacement; }
			set
			{
				m_bAutoPlacement = value;
				// Unlike the other setters, this one passes 1 instead of 0; the effect depends on
				// SetGraphModified.
				SetGraphModified(this, this, 1, ""); // class PolygonSeriesTitle
			}
		}

		[NonSerialized]
		internal ClientItemDragPositioningSettings m_dragPosSets = null;
		internal bool m_bLockAutoPosition = false;
		/// <summary>
		/// Lock title position to current X and Y data values. Prevent automatic title placement routine from relocating the title.
		/// </summary>
		[Description("Lock title position to current X and Y data values. Prevent automatic title placement routine from relocating the title.")]
		[DefaultValue(false)]
		public bool LockAutoPosition
		{
			get { return m_bLockAutoPosition; }
			set
			{
				SetLockAutoPosition(value);
				SetGraphModified(this, this, 0, ""); // class PolygonSeriesTitle
			}
		}

		//Construct and Dispose

		//CONSTRUCTORS
		public PolygonSeriesTitle():base(){}
		public PolygonSeriesTitle(IChartNode owner):base(owner){}

		/// <summary>
		/// Constructor.
		/// </summary>
		protected override void Construct()  // class PolygonSeriesTitle
		{
			base.Construct();
			// Polygon titles start hidden, drawn in red and unrotated.
			m_bVisible = false;
			m_strTitleText = StringTable.PolygonSeriesTitleText();
			m_dAngle = 0;
			m_color = System.Drawing.Color.Red;
			CreateOffset();
		}

		/// <summary>
		/// Disposes the object.
		/// </summary>
		/// <param name="disposing">If set to <c>true</c> the framework is disposing the object.</param>
		protected override void Dispose(bool disposing)  // class PolygonSeriesTitle
		{
			if(disposing)
			{
				// Only a managed dispose releases the offset, but the reference is cleared in both
				// cases.
				if(m_offset != null) m_offset.Dispose();
			}
			m_offset = null;
			base.Dispose(disposing);
		}

		private void CreateOffset()
		{
			if(m_offset != null) m_offset.Dispose();
			m_offset = new PointIntXY(this, 0, 0);
		}

		// IChartNode Related
		/// <summary>
		/// Recreates font.
		/// </summary>
		protected override void CreateFont() // class PolygonSeriesTitle
		{
			if(m_font != null) m_font.Dispose();
			m_font = Helpers.DefaultWpfFontSetted(DefaultFonts.PolygonTitleFont);
			m_font.AddOwner(this);
		}

		/// <summary>
		/// Recreates shadow.
		/// </summary>
		protected override void CreateShadow() // class PolygonSeriesTitle
		{
			base.CreateShadow();
			m_shadow.m_color = System.Drawing.Color.FromArgb(200, System.Drawing.Color.Black);
			m_shadow.m_style = TextShadowStyle.DropShadow;
			m_shadow.m_offset.m_iX = 1;
			m_shadow.m_offset.m_iY = 1;
		}

		private void SetOffset(PointIntXY child)
		{
			// The old offset is disposed only when a different instance replaces it; setting the
			// same instance again must not dispose the object that is being kept.
			if(m_offset!=null && m_offset != child) m_offset.Dispose();
			m_offset = child;
			// A null value is never stored: a fresh zero offset owned by this title takes its
			// place, so readers of Offset can rely on it being non-null.
			if(m_offset != null) m_offset.SetOwner(this); else CreateOffset();
		}

		internal override bool SetDesignTimeDefaults(Axis axis)  // class PolygonSeriesTitle
		{
			// Any exception from the base or child defaults is swallowed, and the method then
			// reports that nothing was changed.
			try {
				bool modified = base.SetDesignTimeDefaults(axis);

				if(m_offset != null) modified |= m_offset.SetDesignTimeDefaults(this);
				if(m_font != null) modified |= m_font.SetDesignTimeDefaults(this);

				return modified;
			}
			catch {}

			return false;
		}

		private void SetLockAutoPosition(bool bLock)  // class PolygonSeriesTitle
		{
			m_bLockAutoPosition = bLock;

			if(m_bLockAutoPosition)
			{
				// Freezes the title at the centre of its last drawn rectangle, e.g. X 100, Width
				// 41 gives 100 + 20 = 120, the integer half of the width.
				System.Drawing.RectangleF r = m_rectDraw;

				// Stored drag state is reset so the position that follows comes only from the
				// current draw rectangle, not from an earlier drag.
				m_nSnapValueX_2 = 0;
				m_nSnapValueY_2 = 0;
				
				m_nStoredXposition = 0;
				m_nStoredYposition = 0;

				m_nMouseDownXOnItem = (int)r.X + (int)r.Width / 2;
				m_nMouseDownYOnItem = (int)r.Y + (int)r.Height / 2;
				
				m_nMouseDownX = m_nMouseDownXOnItem;
				m_nMouseDownY = m_nMouseDownYOnItem;

				// Uses float halves here, unlike the integer halves above, so an odd width or
				// height may round differently by one pixel.
				SetItemDragPosition((int)(m_rectDraw.X + m_rectDraw.Width / 2f), (int)(m_rectDraw.Y + m_rectDraw.Height / 2f), false);
			}
			else
			{
				// Unlocking clears the compare point to NaN, so the stored data position no longer
				// holds and the next lock starts fresh.
				m_bLockAutoPositionInitialized = false;
				m_ptLockAutoPositionCompare = new PointDouble2D(double.NaN, double.NaN);
			}
		}
	}

	/// <summary>
	/// Round series title.
	/// </summary>
	[System.ComponentModel.TypeConverter(typeof(GeneralTypeConverter))]
	[Serializable]
	[Description("Round series title.")]
	public class RoundSeriesTitle : BorderedFilledTitle
	{
		// GETTERS & SETTERS

		internal PointIntXY m_pointOffset;
		/// <summary>
		/// Offset.
		/// </summary>
		[Description("Offset.")]
		public PointIntXY Offset
		{
			get{ return m_pointOffset; }
			set
			{
				// This setter never disposes the offset it replaces, unlike SetOffset below, which
				// does.
				m_pointOffset = value;
				if(m_pointOffset != null) m_pointOffset.SetOwner(this); else CreateOffset();
				SetGraphModified(this, this, 0, ""); // class RoundSeriesTitle
			}
		}

		//Construct and Dispose

		//CONSTRUCTORS
		public RoundSeriesTitle():base(){}
		public RoundSeriesTitle(IChartNode owner):base(owner){}

		/// <summary>
		/// Constructor.
		/// </summary>
		protected override void Construct()  // class RoundSeriesTitle
		{
			base.Construct();
			CreateOffset();
		}

		/// <summary>
		/// Disposes the object.
		/// </summary>
		/// <param name="disposing">If set to <c>true</c> the framework is disposing the object.</param>
		protected override void Dispose(bool disposing)  // class RoundSeriesTitle
		{
			if(disposing)
			{
				if(m_pointOffset != null) m_pointOffset.Dispose();
			}
			m_pointOffset = null;
			base.Dispose(disposing);
		}

		private void CreateOffset()
		{
			if(m_pointOffset != null) m_pointOffset.Dispose();
			m_pointOffset = new PointIntXY(this, 0, 0);
		}

		private void SetOffset(PointIntXY child)
		{
			// The old offset is disposed only when it is a different instance, so assigning the
			// current offset again keeps it alive.
			if(m_pointOffset!=null && m_pointOffset != child) m_pointOffset.Dispose();
			m_pointOffset = child;
			if(m_pointOffset != null) m_pointOffset.SetOwner(this); else CreateOffset();
		}

		internal override bool SetDesignTimeDefaults(Axis axis)
		{
			bool modified = base.SetDesignTimeDefaults(axis);

			if(m_pointOffset != null) modified |= m_pointOffset.SetDesignTimeDefaults(this);

			return modified;
		}
	}

	/// <summary>
	/// Bar series bars title style.
	/// </summary>
	[System.ComponentModel.TypeConverter(typeof(GeneralTypeConverter))]
	[Serializable]
	[System.ComponentModel.Description("Bar series bars title style.")]
	public class BarLabelsStyle : BorderedFilledTitle
	{
		// GETTERS & SETTERS

		internal BarsTitleVerticalAlign m_enumVertAlign = BarsTitleVerticalAlign.BarCenter;
		/// <summary>
		/// Vertical alignment.
		/// </summary>
		[Description("Vertical alignment.")]
		[DefaultValue(BarsTitleVerticalAlign.BarCenter)]
		public BarsTitleVerticalAlign VerticalAlign
		{
			get { return m_enumVertAlign; }
			set {
				m_enumVertAlign = value;
				SetGraphModified(this, this, 0, ""); // class BarLabelsStyle
			}
		}

		internal BarsTitleHorizontalAlign m_enumHorizAlign = BarsTitleHorizontalAlign.BarCenter;
		/// <summary>
		/// Horizontal alignment.
		/// </summary>
		[Description("Horizontal alignment.")]
		[DefaultValue(BarsTitleHorizontalAlign.BarCenter)]
		public BarsTitleHorizontalAlign HorizAlign
		{
			get { return m_enumHorizAlign; }
			set {
				m_enumHorizAlign = value;
				SetGraphModified(this, this, 0, ""); // class BarLabelsStyle
			}
		}

		internal bool m_bOutside;
		/// <summary>
		/// Set true if you want to draw text outside the bar / graph segment.
		/// </summary>
		[Description("Set true if you want to draw text outside the bar / graph segment.")]
		[DefaultValue(false)]
		public bool Outside
		{
			get { return m_bOutside; }
			set {
				m_bOutside = value;
				SetGraphModified(this, this, 0, ""); // class BarLabelsStyle
			}
		}

		internal PointIntXY m_offset;
		/// <summary>
		/// Label shift from it's align origin.
		/// </summary>
		[Description("Label shift from it's align origin.")]
		public PointIntXY Offset
		{
			get{ return m_offset; }
			set{
				SetOffset(value);
				SetGraphModified(this, this, 0, ""); // class BarLabelsStyle
			}
		}

		internal int m_iDistance = 2;
		/// <summary>
		/// Label distance from bar edge.
		/// </summary>
		[Description("Label distance from bar edge.")]
		[DefaultValue(2)]
		public int Distance
		{
			get { return m_iDistance; }
			set {
				m_iDistance = value;
				SetGraphModified(this, this, 0, ""); // class BarLabelsStyle
			}
		}

		/// <summary>
		/// Title text.
		/// </summary>
		[Description("Title text.")]
		[System.ComponentModel.Browsable(false)]
		public string Text
		{
			get{ return m_strTitleText; }
		}

		//Construct and Dispose

		//CONSTRUCTORS
		public BarLabelsStyle():base(){}
		public BarLabelsStyle(IChartNode owner):base(owner){}

		/// <summary>
		/// Constructor.
		/// </summary>
		protected override void Construct()  // class BarLabelsStyle
		{
			base.Construct();
			m_color = System.Drawing.Color.White;
			// Bar labels are rotated 90 degrees by default.
			m_dAngle = 90;
			CreateOffset();
		}

		/// <summary>
		/// Disposes the object.
		/// </summary>
		/// <param name="disposing">If set to <c>true</c> the framework is disposing the object.</param>
		protected override void Dispose(bool disposing)  // class BarLabelsStyle
		{
			if(disposing)
			{
				if(m_offset != null) m_offset.Dispose();
			}
			m_offset = null;
			base.Dispose(disposing);
		}

		private void CreateOffset()
		{
			if(m_offset != null) m_offset.Dispose();
			m_offset = new PointIntXY(this, 0, 0);
		}

		// IChartNode Related
		/// <summary>
		/// Recreates font.
		/// </summary>
		protected override void CreateFont() // class BarLabelsStyle
		{
			if(m_font != null) m_font.Dispose();
			m_font = Helpers.DefaultWpfFontSetted(DefaultFonts.BarLabelsStyleTitleFont);
			m_font.AddOwner(this);
		}

		/// <summary>
		/// Recreates shadow.
		/// </summary>
		protected override void CreateShadow() // class BarLabelsStyle
		{
			base.CreateShadow();
			m_shadow.m_style = TextShadowStyle.DropShadow;
		}

		private void SetOffset(PointIntXY child)
		{
			if(m_offset!=null && m_offset != child) m_offset.Dispose();
			m_offset = child;
			if(m_offset != null) m_offset.SetOwner(this); else CreateOffset();
		}

		internal override bool SetDesignTimeDefaults(Axis axis)  // class BarLabelsStyle
		{
			bool modified = base.SetDesignTimeDefaults(axis);

			if(m_offset != null) modified |= m_offset.SetDesignTimeDefaults(this);

			return modified;
		}
	}

	/// <summary>
	/// Mini scale title. Shows text near mini scale axes.
	/// </summary>
	[System.ComponentModel.TypeConverter(typeof(GeneralTypeConverter))]
	[Serializable]
	[System.ComponentModel.Description("Mini scale title. Shows text near mini scale axes.")]
	public class MiniScaleTitle : BorderedFilledTitle
	{
		// GETTERS & SETTERS

		internal Alignment m_enumAlign = Alignment.Far;
		/// <summary>
		/// Alignment.
		/// </summary>
		[Description("Alignment.")]
		[DefaultValue(Alignment.Center)]
		public Alignment Align
		{
			get { return m_enumAlign; }
			set
			{
				m_enumAlign = value;
				SetGraphModified(this, this, 0, ""); // class MiniScaleTitle
			}
		}

		internal int m_iDistance = 10;
		/// <summary>
		/// Label distance from dimension line.
		/// </summary>
		[Description("Label distance from dimension line.")]
		[DefaultValue(10)]
		public int Distance
		{
			get { return m_iDistance; }
			set {
				m_iDistance = value;
				SetGraphModified(this, this, 0, ""); // class MiniScaleTitle
			}
		}

		// Construct and Dispose

		//CONSTRUCTORS
		public MiniScaleTitle():base(){}
		public MiniScaleTitle(IChartNode owner):base(owner)
		{
			// This font is set after the base constructor has run, and unlike the other titles it
			// is not given an owner through AddOwner.
			if(m_font != null) m_font.Dispose();
			m_font = Helpers.DefaultWpfFontSetted(DefaultFonts.MiniScaleTitleFont);
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		protected override void Construct()  // class MiniScaleTitle
		{
			base.Construct();
			// Construct sets the alignment to Center, which replaces the field initializer value
			// of Far and matches the DefaultValue attribute.
			m_enumAlign = Alignment.Center;
		}

		// IChartNode Related
		/// <summary>
		/// Recreates shadow.
		/// </summary>
		protected override void CreateShadow() // class MiniScaleTitle
		{
			base.CreateShadow();
			m_shadow.m_style = TextShadowStyle.Off;
		}
	}

	/// <summary>
	/// Round axes title.
	/// </summary>
	[System.ComponentModel.TypeConverter(typeof(GeneralTypeConverter))]
	[Serializable]
	[System.ComponentModel.Description("Round axes title.")]
	public class RoundAxisTitle : BorderedFilledTitle
	{
		// GETTERS & SETTERS

		internal AlignmentVertical m_enumVertAlign = AlignmentVertical.Center;
		/// <summary>
		/// Vertical alignment.
		/// </summary>
		[Description("Vertical alignment.")]
		[DefaultValue(AlignmentVertical.Center)]
		public AlignmentVertical VerticalAlign
		{
			get { return m_enumVertAlign; }
			set {
				m_enumVertAlign = value;
				SetGraphModified(this, this, 0, ""); // class RoundAxisTitle
			}
		}

		internal double m_dDrawAngle;

		internal int m_iDistanceFromAxis = 40;
		/// <summary>
		/// Title distance from axis line.
		/// </summary>
		[Description("Title distance from axis line.")]
		[DefaultValue(40)]
		public int DistanceToAxis
		{
			get { return m_iDistanceFromAxis; }
			set {
				m_iDistanceFromAxis = value;
				SetGraphModified(this, this, 0, ""); // class RoundAxisTitle
			}
		}

		internal int m_iRadialOffsetPercentage = 50;
		/// <summary>
		/// Radial offset of title as percentage. 0 = axis begin, 100 = axis end.
		/// </summary>
		[Description("Radial offset of title as percentage. 0 = axis begin, 100 = axis end.")]
		[DefaultValue(50)]
		public int RadialOffsetPercentage
		{
			get{ return m_iRadialOffsetPercentage; }
			set {
				m_iRadialOffsetPercentage = value;
				SetGraphModified(this, this, 0, ""); // class RoundAxisTitle
			}
		}

		/// <summary>
		/// Both constants are private and are not read anywhere in this class.
		/// </summary>
		[NonSerialized]
		private const int DefaultRadialOffsetPercentageMin = 50;
		[NonSerialized]
		private const int DefaultRadialOffsetPercentageMax = 0;

		internal int m_iRadialOffsetPixels = 0;
		/// <summary>
		/// Radial offset of title as percentage. 0 = axis begin, 100 = axis end.
		/// </summary>
		[Description("Radial offset of title as percentage. 0 = axis begin, 100 = axis end.")]
		[DefaultValue(0)]
		public int RadialOffsetPixels
		{
			get{ return m_iRadialOffsetPixels; }
			set {
				m_iRadialOffsetPixels = value;
				SetGraphModified(this, this, 0, ""); // class RoundAxisTitle
			}
		}

		// Placed on the ray of the axis rotation (the chart's round axis drawing), its last measured text bounds
		// and its theme colour as shown to the user.
		internal bool m_bFollowRotationOfAxis;
		internal Arction.RenderingDefinitions.RectangleRD m_cacheDrawItem;
		internal System.Windows.Media.Color m_colorUI;

		//CONSTRUCTORS
		public RoundAxisTitle():base(){}
		public RoundAxisTitle(IChartNode owner):base(owner){}

		public override bool IsMouseOver(int x, int y)
		{
			// The point is rotated about the centre of the draw rectangle by the draw angle, so
			// the hit test can use the unrotated, axis-aligned rectangle.
			if(m_dDrawAngle != 0)
			{
				float x_orig = ((float)(m_rectDraw.Left + m_rectDraw.Right) / 2);
				float y_orig = ((float)(m_rectDraw.Top + m_rectDraw.Bottom) / 2);

				PointFloat p = new PointFloat(x - x_orig, y - y_orig);

				PointFloat p_new = MathRoutines.Rotate(p, MathRoutines.DegreesAsRadians(m_dDrawAngle));

				x = (int)(p_new.X + x_orig);
				y = (int)(p_new.Y + y_orig);
			}

			// Before first time rendering.
			if(m_rectDraw != System.Drawing.RectangleF.Empty)
			{
				// The edges count as inside, so a point that lies exactly on the border is a hit.
				if(m_rectDraw.Left <= x && x <= m_rectDraw.Right && m_rectDraw.Top <= y && y <= m_rectDraw.Bottom)
					return true;
			}

			return false;
		}

		// The same test from device-independent units with useDIP.
		public override bool IsMouseOver(int x, int y, bool useDIP = false)
		{
			if(useDIP)
				MouseItemBase.ConvertDipToPixels(ref x, ref y);
			return IsMouseOver(x, y);
		}

		public override string ToString()
		{
			return "";
		}
	}

	/// <summary>
	/// Chart title. Shows title text for the chart.
	/// </summary>
	[System.ComponentModel.TypeConverter(typeof(GeneralTypeConverter))]
	[Serializable]
	[System.ComponentModel.Description("Chart title. Shows title text for the chart.")]
	public partial class ChartTitle : BorderedFilledTitle
	{
		// GETTERS & SETTERS

		internal ChartTitleAlignment m_enumAlign = ChartTitleAlignment.TopCenter;
		/// <summary>
		/// Vertical alignment.
		/// </summary>
		[Description("Vertical alignment.")]
		[DefaultValue(ChartTitleAlignment.TopCenter)]
		public ChartTitleAlignment Align
		{
			get { return m_enumAlign; }
			set {
				m_enumAlign = value;

				SetGraphModified(this, this, 0, ""); // class ChartTitle
			}
		}

		internal PointIntXY m_offset;
		/// <summary>
		/// Title shift from it's align origin.
		/// </summary>
		[Description("Title shift from it's align origin.")]
		public PointIntXY Offset
		{
			get{ return m_offset; }
			set{
				SetOffset(value);
				SetGraphModified(this, this, 0, ""); // class ChartTitle
			}
		}

		//CONSTRUCTORS
		public ChartTitle(IChartNode owner):base(owner){}
		public ChartTitle():base(){}

		/// <summary>
		/// Constructor.
		/// </summary>
		protected override void Construct()  // class ChartTitle
		{
			base.Construct();
			m_color = DefaultColors.ChartTitleColor;
			m_dAngle = 0;
			
			CreateOffset();
		}

		/// <summary>
		/// Disposes the object.
		/// </summary>
		/// <param name="disposing">If set to <c>true</c> the framework is disposing the object.</param>
		protected override void Dispose(bool disposing)  // class ChartTitle
		{
			if(disposing)
			{
				if(m_offset != null) m_offset.Dispose();
			}
			m_offset = null;
			base.Dispose(disposing);
		}

		private void CreateOffset()
		{
			if(m_offset != null) m_offset.Dispose();
			m_offset = new PointIntXY(this, 0, 0);
		}

		/// <summary>
		/// Keeps the place the frame put the title at when a drag starts (the chart's title location); the frame places a
		/// title moved by the mouse there plus the mouse's movement from the press.
		/// </summary>
		protected override void SetItemDragStartPosition()
		{
			base.SetItemDragStartPosition();
			m_ptDragStart = new PointDouble2D(LightningChart.wtegs.relativePosition.X, LightningChart.wtegs.relativePosition.Y);
		}

		// IChartNode Related
		/// <summary>
		/// Recreates font.
		/// </summary>
		protected override void CreateFont() // class ChartTitle
		{
			if(m_font != null) m_font.Dispose();
			m_font = Helpers.DefaultWpfFontSetted(DefaultFonts.ChartTitleFont);
			m_font.AddOwner(this);
		}

		/// <summary>
		/// Recreates shadow.
		/// </summary>
		protected override void CreateShadow() // class ChartTitle
		{
			base.CreateShadow();
			m_shadow.m_color = DefaultColors.ShadowColor;
			m_shadow.m_style = TextShadowStyle.DropShadow;
			m_shadow.m_offset.m_iX = 1;
			m_shadow.m_offset.m_iY = 1;
		}

		private void SetOffset(PointIntXY child)
		{
			if(m_offset!=null && m_offset != child) m_offset.Dispose();
			m_offset = child;
			if(m_offset != null) m_offset.SetOwner(this); else CreateOffset();
		}

		public override string ToString()
		{
		return "";
		}

		internal override bool SetDesignTimeDefaults(Axis axis)  // class ChartTitle
		{
			bool modified = base.SetDesignTimeDefaults(axis);

			if(m_offset != null) modified |= m_offset.SetDesignTimeDefaults(this);

			return modified;
		}
	}

	/// <summary>
	/// Event marker title. Shows text near an event marker.
	/// </summary>
	[System.ComponentModel.TypeConverter(typeof(GeneralTypeConverter))]
	[Serializable]
	[System.ComponentModel.Description("Event marker title. Shows text near an event marker.")]
	public partial class EventMarkerTitle : BorderedFilledTitle
	{
		// GETTERS & SETTERS

		internal AlignmentVertical m_enumVertAlign = AlignmentVertical.Bottom;
		/// <summary>
		/// Vertical alignment.
		/// </summary>
		[Description("Vertical alignment.")]
		[DefaultValue(AlignmentVertical.Bottom)]
		public AlignmentVertical VerticalAlign
		{
			get { return m_enumVertAlign; }
			set {
				m_enumVertAlign = value;

				SetGraphModified(this, this, 0, ""); // class EventMarkerTitle
			}
		}

		internal AlignmentHorizontal m_enumHorizAlign = AlignmentHorizontal.Center;
		/// <summary>
		/// Horizontal alignment.
		/// </summary>
		[Description("Horizontal alignment.")]
		[DefaultValue(AlignmentHorizontal.Center)]
		public AlignmentHorizontal HorizontalAlign
		{
			get { return m_enumHorizAlign; }
			set {
				m_enumHorizAlign = value;

				SetGraphModified(this, this, 0, ""); // class EventMarkerTitle
			}
		}

		internal int m_iDistance = 2;
		/// <summary>
		/// Text distance from symbol.
		/// </summary>
		[Description("Text distance from symbol.")]
		[DefaultValue(2)]
		public int Distance
		{
			get { return m_iDistance; }
			set
			{
				m_iDistance = value;

				SetGraphModified(this, this, 0, ""); // class EventMarkerTitle
			}
		}

		//CONSTRUCTORS
		public EventMarkerTitle():base(){}
		public EventMarkerTitle(IChartNode owner):base(owner){}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="owner">Owner object. Should implement IChartNode interface.</param>
		/// <param name="text">Title text.</param>
		/// <param name="horizAlign">Horizonatal aligment.</param>
		/// <param name="vertAlign">Vertical alignment.</param>
		/// <param name="font">Font.</param>
		/// <param name="color">Text color.</param>
		/// <param name="angle">Angle.</param>
		/// <param name="distance">Distance.</param>
		/// <param name="shadow">Shadow.</param>
		public EventMarkerTitle(IChartNode owner, string text, AlignmentHorizontal horizAlign, AlignmentVertical vertAlign, WpfFont font, Color color, double angle, int distance, TextShadow shadow):base(owner)
		{
			m_strTitleText = text;
			m_enumVertAlign = vertAlign;
			m_enumHorizAlign = horizAlign;
			// The font that is given is disposed only when it differs from the current one; the
			// caller's font then becomes this title's font.
			if(m_font != null && m_font != font) m_font.Dispose();
			m_font = font;
			m_dAngle = angle;
			if(m_shadow != null && m_shadow != shadow) m_shadow.Dispose();
			// A null shadow is stored as it is; ownership is set further down only when a shadow
			// is given.
			m_shadow = shadow;
			m_iDistance = distance;
			// The WPF colour is converted to the System.Drawing colour that the title keeps
			// internally.
			m_color = ExtensionsClass.ToWinFormsColor(color);
			if(m_shadow != null) m_shadow.SetOwner(this);
			if(m_font != null) m_font.SetOwner(this);
		}

		// IChartNode Related
		/// <summary>
		/// Recreates font.
		/// </summary>
		protected override void CreateFont() // class EventMarkerTitle
		{
			if(m_font != null) m_font.Dispose();
			m_font = Helpers.DefaultWpfFontSetted(DefaultFonts.EventMarkerTitleFont);
			m_font.AddOwner(this);
		}

		/// <summary>
		/// Recreates shadow.
		/// </summary>
		protected override void CreateShadow() // class EventMarkerTitle
		{
			base.CreateShadow();
			m_shadow.m_style = TextShadowStyle.Off;
		}

		/// <summary>Links the title to the marker that shows it.</summary>
		internal bool LinkAttachedEventMarker(global::A.A marker)
		{
			return RelinkOwner(marker);
		}
	}

	/// <summary>
	/// Polar sector title.
	/// </summary>
	[System.ComponentModel.TypeConverter(typeof(GeneralTypeConverter))]
	[Serializable]
	[System.ComponentModel.Description("Polar sector title.")]
	public partial class PolarSectorTitle : BorderedFilledTitle
	{
		// GETTERS & SETTERS

		internal PointIntXY m_pointOffset;
		/// <summary>
		/// Offset.
		/// </summary>
		[Description("Offset.")]
		public PointIntXY Offset
		{
			get{ return m_pointOffset; }
			set
			{
				SetOffset(value);
				SetGraphModified(this, this, 0, ""); // class PolarSectorTitle
			}
		}

		internal int m_iRadialOffsetPercentage = 50;
		/// <summary>
		/// Radial offset of title as percentage. 0 = axis begin, 100 = axis end.
		/// </summary>
		[Description("Radial offset of title as percentage. 0 = axis begin, 100 = axis end.")]
		[DefaultValue(50)]
		public int RadialOffsetPercentage
		{
			get{ return m_iRadialOffsetPercentage; }
			set {
				m_iRadialOffsetPercentage = value;
				SetGraphModified(this, this, 0, ""); // class PolarSectorTitle
			}
		}

		//CONSTRUCTORS
		public PolarSectorTitle():base(){}
		public PolarSectorTitle(IChartNode owner):base(owner){}

		/// <summary>
		/// Constructor.
		/// </summary>
		protected override void Construct()  // class PolarSectorTitle
		{
			base.Construct();
			CreateOffset();
		}

		/// <summary>
		/// Disposes the object.
		/// </summary>
		/// <param name="disposing">If set to <c>true</c> the framework is disposing the object.</param>
		protected override void Dispose(bool disposing)  // class PolarSectorTitle
		{
			if(disposing)
			{
				if(m_pointOffset != null) m_pointOffset.Dispose();
			}
			m_pointOffset = null;
			base.Dispose(disposing);
		}

		private void CreateOffset()
		{
			if(m_pointOffset != null) m_pointOffset.Dispose();
			m_pointOffset = new PointIntXY(this, 0, 0);
		}

		private void SetOffset(PointIntXY child)
		{
			if(m_pointOffset!=null && m_pointOffset != child) m_pointOffset.Dispose();
			m_pointOffset = child;
			if(m_pointOffset != null) m_pointOffset.SetOwner(this); else CreateOffset();
		}

		internal override bool SetDesignTimeDefaults(Axis axis)
		{
			bool modified = base.SetDesignTimeDefaults(axis);

			if(m_pointOffset != null) modified |= m_pointOffset.SetDesignTimeDefaults(this);

			return modified;
		}
	}

	/// <summary>
	/// Overlay elements title style.
	/// </summary>
	[System.ComponentModel.TypeConverter(typeof(GeneralTypeConverter))]
	[Serializable]
	[System.ComponentModel.Description("Overlay elements title style.")]
	public class OverlayElementTextStyle : TitleBase
	{
		// The label text's bounds written by its last drawing (025's XDB); the label clears them
		// (m_rectOverlayElement) when its text changes, so they are measured again.
		internal System.Drawing.RectangleF XDB;

		internal System.Drawing.RectangleF m_rectOverlayElement
		{
			get { return XDB; }
			set { XDB = value; }
		}

		// GETTERS & SETTERS

		internal PointIntXY m_offset;
		/// <summary>
		/// Text shift from it's align origin.
		/// </summary>
		[Description("Text shift from it's align origin.")]
		public PointIntXY Offset
		{
			get{ return m_offset; }
			set
			{
				// This follows the same rule as SetOffset in the other titles: the old offset is
				// disposed only when replaced by another instance, and null is replaced by a fresh
				// zero offset.
				if(m_offset != null && m_offset != value) m_offset.Dispose();
				m_offset = value;
				if(m_offset != null) m_offset.SetOwner(this); else CreateOffset();
				SetGraphModified(this, this, 0, ""); // class OverlayElementTextStyle
			}
		}

		internal AlignmentVertical m_enumVertAlign = AlignmentVertical.Center;
		/// <summary>
		/// Vertical alignment.
		/// </summary>
		[Description("Vertical alignment.")]
		[DefaultValue(AlignmentVertical.Center)]
		public AlignmentVertical VerticalAlign
		{
			get { return m_enumVertAlign; }
			set {
				m_enumVertAlign = value;
				SetGraphModified(this, this, 0, ""); // class OverlayElementTextStyle
			}
		}

		internal AlignmentHorizontal m_enumHorizAlign = AlignmentHorizontal.Center;
		/// <summary>
		/// Horizontal alignment.
		/// </summary>
		[Description("Horizontal alignment.")]
		[DefaultValue(AlignmentHorizontal.Center)]
		public AlignmentHorizontal HorizAlign
		{
			get { return m_enumHorizAlign; }
			set {
				m_enumHorizAlign = value;
				SetGraphModified(this, this, 0, ""); // class OverlayElementTextStyle
			}
		}

		internal int m_iDistance = 2;
		/// <summary>
		/// Text distance from element edge, if aligned to edge.
		/// </summary>
		[Description("Text distance from element edge, if aligned to edge.")]
		[DefaultValue(2)]
		public int Distance
		{
			get { return m_iDistance; }
			set
			{
				m_iDistance = value;
				SetGraphModified(this, this, 0, ""); // class OverlayElementTextStyle
			}
		}

		internal bool m_bCutOnEdges = true;
		/// <summary>
		/// Is the text clipped on element edges.
		/// </summary>
		[Description("Is the text clipped on element edges.")]
		[DefaultValue(true)]
		public bool CutOnEdges
		{
			get { return m_bCutOnEdges; }
			set
			{
				m_bCutOnEdges = value;
				SetGraphModified(this, this, 0, ""); // class OverlayElementTextStyle
			}
		}

		//Construct and Dispose

		//CONSTRUCTORS
		public OverlayElementTextStyle():base(){Construct();}
		public OverlayElementTextStyle(IChartNode owner):base(owner){}

		/// <summary>
		/// Constructor.
		/// </summary>
		protected override void Construct()  // class OverlayElementTextStyle
		{
			base.Construct();
			m_color = System.Drawing.Color.White;
			m_dAngle = 0;
			
			CreateOffset();
		}

		private void CreateOffset()
		{
			if(m_offset != null) m_offset.Dispose();
			m_offset = new PointIntXY(this, 0, 0);
		}

		/// <summary>
		/// Disposes the object.
		/// </summary>
		/// <param name="disposing">If set to <c>true</c> the framework is disposing the object.</param>
		protected override void Dispose(bool disposing)  // class OverlayElementTextStyle
		{
			if(disposing)
			{
				if(m_offset != null) m_offset.Dispose();
			}
			m_offset = null;
			base.Dispose(disposing);
		}

		// IChartNode Related
		/// <summary>
		/// Recreates font.
		/// </summary>
		protected override void CreateFont() // class OverlayElementTextStyle
		{
			if(m_font != null) m_font.Dispose();
			// The new font is not given an owner here, unlike CreateFont in the other titles.
			m_font = Helpers.DefaultWpfFontSetted(DefaultFonts.OverlayElementTextStyleFont);
		}

		/// <summary>
		/// Recreates shadow.
		/// </summary>
		protected override void CreateShadow() // class OverlayElementTextStyle
		{
			base.CreateShadow();
			m_shadow.m_style = TextShadowStyle.DropShadow;
		}

		internal override bool SetDesignTimeDefaults(Axis axis)  // class OverlayElementTextStyle
		{
			bool modified = base.SetDesignTimeDefaults(axis);

			if(m_offset != null) modified |= m_offset.SetDesignTimeDefaults(this);

			return modified;
		}
	}

	/// <summary>
	/// LegendBox item title.
	/// </summary>
	[System.ComponentModel.TypeConverter(typeof(GeneralTypeConverter))]
	[Serializable]
	[System.ComponentModel.Description("LegendBox item title.")]
	public partial class LegendBoxItemTitle : ChartNode
	{
		// Construct and Dispose

		[NonSerialized]
		internal BorderedFilledTitle m_titleItem;

		//CONSTRUCTORS
		public LegendBoxItemTitle():base()
		{Construct();}
		public LegendBoxItemTitle(IChartNode owner):base(owner)
		{Construct();}

		// Construct and Dispose

		/// <summary>
		/// Disposes the object.
		/// </summary>
		/// <param name="disposing">If set to <c>true</c> the framework is disposing the object.</param>
		protected override void Dispose(bool disposing)  // class LegendBoxItemTitle
		{
			if(disposing)
			{
				if(m_font != null) m_font.Dispose();
				if(m_titleItem != null) m_titleItem.Dispose();
			}
			m_font = null;
			m_titleItem = null;

			base.Dispose(disposing);
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		protected virtual void Construct()
		{
			// The font must exist before the inner title is made, because the inner title shares
			// this font instance.
			if(m_font == null) CreateFont();
			m_titleItem = new BorderedFilledTitle(this);
			// The inner title shares this item's text, font and colour; the Font, Color and Text
			// setters keep them in step.
			m_titleItem.m_strTitleText = m_strTitleText;
			m_titleItem.m_font = m_font;
			m_titleItem.m_color = m_color;
		}

		internal System.Drawing.Color m_color = System.Drawing.Color.White;
		internal WpfFont m_font;
		[NonSerialized]
		internal System.Drawing.RectangleF m_bounds = System.Drawing.RectangleF.Empty;

		/// <summary>
		/// Title font.
		/// </summary>
		[Description("Title font.")]
		public WpfFont Font
		{
			get { return m_font; }
			set
			{
				// The font is disposed only when replaced by a different instance; null falls back
				// to the default font.
				if(m_font != null && m_font != value) m_font.Dispose();
				m_font = value;

				if(m_font == null) CreateFont();

				// The inner title uses the same font instance, so it has to be pointed at the new
				// one.
				m_titleItem.m_font = m_font;

				// Clearing the bounds to empty makes the text be measured again with the new font.
				m_bounds = System.Drawing.Rectangle.Empty;

				// This flag value differs from the plain zero change used by most setters; what it
				// means is decided by SetGraphModified.
				SetGraphModified(this, this, 65536, ""); // class LegendBoxItemTitle
			}
		}

		/// <summary>
		/// Color.
		/// </summary>
		[Description("Color.")]
		[DefaultValue(typeof(Color), "White")]
		public Color Color
		{
			get { return ConversionRoutines.ToWpfColor(m_color); }
			set
			{
				m_color = ConversionRoutines.ToWinFormsColor(value);
				m_titleItem.m_color = m_color;
				SetGraphModified(this, this, 0, ""); // class LegendBoxItemTitle
			}
		}

		internal string m_strTitleText = StringTable.LegendBoxItemTitleText();
		/// <summary>
		/// Title text.
		/// </summary>
		[Description("Title text.")]
		[DefaultValue("Title")]
		public string Text
		{
			get{ return m_strTitleText; }
			set
			{
				m_strTitleText = value;
				m_titleItem.m_strTitleText = m_strTitleText;
				// The bounds are cleared because new text needs to be measured again.
				m_bounds = System.Drawing.Rectangle.Empty;
				SetGraphModified(this, this, 65552, ""); // class LegendBoxItemTitle
			}
		}

		// IChartNode Related
		/// <summary>
		/// Recreates font.
		/// </summary>
		protected virtual void CreateFont() // class LegendBoxItemTitle
		{
			// The old font is not disposed here; the Font setter disposes it before falling back
			// to this method.
			m_font = Helpers.DefaultWpfFontSetted(DefaultFonts.LegendBoxItemTitleFont);
			m_font.AddOwner(this);
		}

		internal override bool SetDesignTimeDefaults(Axis axis)
		{
			bool modified = base.SetDesignTimeDefaults(axis);

			// A null font or inner title means the object was never constructed, which can happen
			// after deserialization because the inner title is not serialized, so the missing font
			// and the inner title are built again here.
			if(m_font == null || m_titleItem == null)
			{
				Construct();
				modified = true;
			}

			if(m_font != null) modified |= m_font.SetDesignTimeDefaults(this);

			return modified;
		}
	}
}
