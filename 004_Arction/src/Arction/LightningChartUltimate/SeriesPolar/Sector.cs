/*
 * Represents an annular sector of a polar view. It is bounded by two angles and two amplitudes on
 * an assigned polar axis, and has its own fill, border line, title and legend entry. Property
 * setters store values and report them upward through ChildPropertyChanged, which forwards them to
 * the owning view only when one is set. SetSubNodeOwners, which also runs after deserialization,
 * resolves the axis from its stored index and replaces any missing title, fill or border with
 * defaults. CacheCalculations turns the angles and amplitudes into screen radii, a filled drawing
 * action, a border polyline and a title position. TrackMouse and IsMouseOver let the user hit-test
 * the sector and drag it around the axis.
 */
using System;

namespace Arction.LightningChartUltimate.SeriesPolar;

[Serializable]
[System.ComponentModel.TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
[System.ComponentModel.Description("Sector class.")]
public class Sector : MouseMoveItem, IDisposable
{
	[System.ComponentModel.Description("Edge style.")]
	public enum BorderStyle
	{
		[System.ComponentModel.Description("Border is not drawn.")]
		None,
		[System.ComponentModel.Description("Border is drawn out of area.")]
		Outer,
		[System.ComponentModel.Description("Border is drawn in center of edge.")]
		Center,
		[System.ComponentModel.Description("Border is container in the sector draw area.")]
		Inner
	}

	/// <summary>
	/// Where the border line sits relative to the sector edge. CacheCalculations shrinks or grows
	/// the radii and angles by half the border width for Inner and Outer, and builds no border
	/// polyline for None.
	/// </summary>
	internal BorderStyle m_edgeStyle;

	/// <summary>
	/// Index into the chart's polar axis list, where -1 means no axis. SetSubNodeOwners uses it to
	/// resolve the axis when the axis is not resolved yet.
	/// </summary>
	internal int m_iAssignPolarAxisIndex = 0;

	internal Titles.PolarSectorTitle m_title;

	internal Fill m_fill;

	internal LineStyle m_lineStyleBorder;

	/// <summary>
	/// Begin angle in degrees as set through the property; m_dBeginAngle holds the same angle in
	/// radians. BeginAngle and TrackMouse update both, so they stay in step.
	/// </summary>
	internal double m_dBeginAngleUI;

	internal double m_dEndAngleUI = 10.0;

	internal double m_dBeginAngle;

	/// <summary>
	/// Radian copy of the end angle, matching the 10 degree default of m_dEndAngleUI.
	/// </summary>
	internal double m_dEndAngle = MathRoutines.DegreesAsRadians(10.0);

	/// <summary>
	/// Amplitude span of the sector in axis units; IsMouseOver treats both bounds as inclusive.
	/// </summary>
	internal double m_dMinAmplitude = 0.0;

	internal double m_dMaxAmplitude = 10.0;

	internal bool m_bIsBehind = true;

	internal bool m_bVisible = true;

	[NonSerialized]
	internal bool m_sectorRecalculateCache = true;

	[NonSerialized]
	internal bool m_isHighlighted = false;

	[NonSerialized]
	internal bool m_highlightRequested = false;

	[NonSerialized]
	internal System.Drawing.RectangleF m_clipRect = System.Drawing.RectangleF.Empty;

	[NonSerialized]
	internal PointFloat m_pointTextPos;

	[NonSerialized]
	private PointFloat m_center = new PointFloat(-1f, -1f);

	[NonSerialized]
	private double m_angleStoreBegin;

	[NonSerialized]
	private double m_angleStoreEnd;

	[NonSerialized]
	private double m_angleSelectBegin;

	[NonSerialized]
	private double m_innerCircleRadius = -1.0;

	[NonSerialized]
	private double m_outerCircleRadius = -1.0;

	[NonSerialized]
	private double m_visibleCircleRadius = -1.0;

	internal Fill m_fillLegendIcon;

	[NonSerialized]
	internal object m_legendIconCacheTag;

	[NonSerialized]
	internal GraphicsAction m_fillCache;

	[NonSerialized]
	internal GraphicsAction m_lineBorderCache;

	[NonSerialized]
	internal GraphicsAction m_legendIconCache;

	[NonSerialized]
	internal bool m_bChildObjectsUpdateCache;

	[NonSerialized]
	internal Views.LegendBoxMouseObject m_legendBoxMouseObject;

	[NonSerialized]
	internal bool m_bShowLegendBox;

	internal bool m_bShowInLegendBox = true;

	[System.ComponentModel.Description("Border location relative to sector edge.")]
	[System.ComponentModel.DefaultValue(BorderStyle.None)]
	public BorderStyle BorderLocation
	{
		get
		{
			return m_edgeStyle;
		}
		set
		{
			m_edgeStyle = value;
			ChildPropertyChanged(this, this, 32u, "");
		}
	}

	[System.ComponentModel.DefaultValue(0)]
	[System.ComponentModel.Description("Index of polar axis assigned to this series.")]
	public int AssignPolarAxisIndex
	{
		get
		{
			return m_iAssignPolarAxisIndex;
		}
		set
		{
			// With no owner yet, the setter does nothing and the stored index stays as it was.
			if (m_seriesOwner != null)
			{
				Axes.AxisPolar assignPolarAxis = m_pAssignPolarAxis;
				// -1 detaches the sector from any axis. Any other value must index the chart's
				// axis list, or an exception is thrown.
				if (value == -1)
				{
					m_pAssignPolarAxis = null;
				}
				else
				{
					if (value < 0 || value >= m_chart.m_viewPolar.m_listAxesPolar.Count)
					{
						throw new Exception(A.TI.B(6681));
					}
					m_pAssignPolarAxis = m_chart.m_viewPolar.m_listAxesPolar[value];
				}
				// Notifies only when the resolved axis actually changes, so setting the same index
				// twice raises no change.
				if (m_pAssignPolarAxis != assignPolarAxis)
				{
					ChildPropertyChanged(this, this, 96u, "");
				}
				// Stores -1 when no axis was resolved, otherwise the given index.
				m_iAssignPolarAxisIndex = ((m_pAssignPolarAxis != null) ? value : (-1));
			}
		}
	}

	[System.ComponentModel.Description("Sector title.")]
	public Titles.PolarSectorTitle Title
	{
		get
		{
			return m_title;
		}
		set
		{
			SetTitle(value);
			ChildPropertyChanged(this, this, 0u, "");
		}
	}

	[System.ComponentModel.Description("Fill.")]
	public Fill Fill
	{
		get
		{
			return m_fill;
		}
		set
		{
			SetFill(value);
			// 96 combines the 0x20 and 0x40 bits that ChildPropertyChanged also adds for changes
			// coming from style children.
			ChildPropertyChanged(this, this, 96u, "");
		}
	}

	[System.ComponentModel.Description("Borderline style.")]
	public LineStyle BorderlineStyle
	{
		get
		{
			return m_lineStyleBorder;
		}
		set
		{
			SetLineBorderStyle(value);
			ChildPropertyChanged(this, this, 32u, "");
		}
	}

	[System.ComponentModel.Description("Sector begin angle.")]
	[System.ComponentModel.DefaultValue(typeof(double), "0")]
	public double BeginAngle
	{
		get
		{
			return m_dBeginAngleUI;
		}
		set
		{
			m_dBeginAngleUI = value;
			// The degree value is kept for the property, while drawing and hit-testing use
			// radians.
			m_dBeginAngle = MathRoutines.DegreesAsRadians(value);
			ChildPropertyChanged(this, this, 32u, "");
		}
	}

	[System.ComponentModel.Description("Sector end angle.")]
	[System.ComponentModel.DefaultValue(typeof(double), "10")]
	public double EndAngle
	{
		get
		{
			return m_dEndAngleUI;
		}
		set
		{
			m_dEndAngleUI = value;
			m_dEndAngle = MathRoutines.DegreesAsRadians(value);
			ChildPropertyChanged(this, this, 32u, "");
		}
	}

	[System.ComponentModel.Description("Sector min amplitude.")]
	[System.ComponentModel.DefaultValue(typeof(double), "0")]
	public double MinAmplitude
	{
		get
		{
			return m_dMinAmplitude;
		}
		set
		{
			m_dMinAmplitude = value;
			ChildPropertyChanged(this, this, 32u, "");
		}
	}

	[System.ComponentModel.DefaultValue(typeof(double), "10")]
	[System.ComponentModel.Description("Sector max amplitude.")]
	public double MaxAmplitude
	{
		get
		{
			return m_dMaxAmplitude;
		}
		set
		{
			m_dMaxAmplitude = value;
			ChildPropertyChanged(this, this, 32u, "");
		}
	}

	[System.ComponentModel.DefaultValue(true)]
	[System.ComponentModel.Description("Is the sector behind series or on front of it.")]
	public bool Behind
	{
		get
		{
			return m_bIsBehind;
		}
		set
		{
			m_bIsBehind = value;
			ChildPropertyChanged(this, this, 0u, "");
		}
	}

	[System.ComponentModel.DefaultValue(true)]
	[System.ComponentModel.Description("Is the series visible.")]
	public bool Visible
	{
		get
		{
			return m_bVisible;
		}
		set
		{
			m_bVisible = value;
			ChildPropertyChanged(this, this, 0u, "");
		}
	}

	[System.ComponentModel.Description("Owner view.")]
	[System.ComponentModel.Browsable(false)]
	public Views.ViewPolar.ViewPolar OwnerView
	{
		get
		{
			return m_seriesOwner as Views.ViewPolar.ViewPolar;
		}
	}

	[System.ComponentModel.DefaultValue(true)]
	[System.ComponentModel.Description("Enlists the series title text in Legend box of the chart.")]
	public bool ShowInLegendBox
	{
		get
		{
			return m_bShowInLegendBox;
		}
		set
		{
			m_bShowInLegendBox = value;
			ChildPropertyChanged(this, this, 16u, "");
		}
	}

	/// <summary>
	/// Lets a sector be passed wherever a legend box mouse object is expected.
	/// </summary>
	public static implicit operator Views.LegendBoxMouseObject(Sector s)
	{
		return s.m_legendBoxMouseObject;
	}

	public void Clear()
	{
	}

	/// <summary>
	/// Drops the fill and border drawing actions and marks the geometry for recalculation, so
	/// CacheCalculations rebuilds them before they are used again.
	/// </summary>
	internal void RecalculateFillCache()
	{
		m_fillCache = null;
		m_lineBorderCache = null;
		m_sectorRecalculateCache = true;
	}

	/// <summary>
	/// Also empties the legend item rectangles, so a stale icon area is not hit-tested before the
	/// legend is laid out again.
	/// </summary>
	internal void DisposeLegendIconCache()
	{
		m_legendIconCacheTag = null;
		m_fillLegendIcon = null;
		m_legendIconCache = null;
		if (m_legendBoxMouseObject != null)
		{
			m_legendBoxMouseObject.LegendItemArea = System.Drawing.Rectangle.Empty;
			m_legendBoxMouseObject.OuterRectangle = System.Drawing.Rectangle.Empty;
		}
	}

	/// <summary>
	/// Restores the non-serialized legend object and reconnects the children to this sector after
	/// deserialization.
	/// </summary>
	[System.Runtime.Serialization.OnDeserialized]
	protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
	{
		m_legendBoxMouseObject = new Views.LegendBoxMouseObject(this);
		SetSubNodeOwners(this);
	}

	public override bool SetSubNodeOwners(IChartNode ownerNode)
	{
		bool changed = base.SetSubNodeOwners(ownerNode);
		m_sectorRecalculateCache = true;
		// Resolves the axis from the stored index only when the axis is not yet set, and the index
		// must be within the chart's axis list. Without a chart the method returns false before
		// the title, fill and border are checked.
		if (0 <= m_iAssignPolarAxisIndex && m_pAssignPolarAxis == null)
		{
			if (m_chart == null)
			{
				return false;
			}
			m_pAssignPolarAxis = m_chart.m_viewPolar.m_listAxesPolar[m_iAssignPolarAxisIndex];
			changed = true;
		}
		if (m_title != null)
		{
			changed |= m_title.SetSubNodeOwners(this);
		}
		else
		{
			// A missing child is replaced by its default and counted as a change.
			SetDefaultTitle();
			changed = true;
		}
		if (m_fill != null)
		{
			changed |= m_fill.SetSubNodeOwners(this);
		}
		else
		{
			SetDefaultFill();
			changed = true;
		}
		if (m_lineStyleBorder != null)
		{
			changed |= m_lineStyleBorder.SetSubNodeOwners(this);
		}
		else
		{
			SetDefaultLineBorderStyle();
			changed = true;
		}
		return changed;
	}

	public override string ToString()
	{
		return "";
	}

	/// <summary>
	/// The previous title is disposed before the new one is adopted, so a title object handed in
	/// here becomes owned by this sector.
	/// </summary>
	private void SetTitle(Titles.PolarSectorTitle value)
	{
		if (m_title != null)
		{
			m_title.Dispose();
		}
		m_title = value;
		if (m_title != null)
		{
			m_title.SetSubNodeOwners(this);
		}
	}

	private void SetFill(Fill value)
	{
		if (m_fill != null)
		{
			m_fill.Dispose();
		}
		m_fill = value;
		if (m_fill != null)
		{
			m_fill.SetSubNodeOwners(this);
		}
	}

	/// <summary>
	/// Adopts the given border style and makes this sector its owner; null is stored as is.
	/// </summary>
	private void SetLineBorderStyle(LineStyle value)
	{
		m_lineStyleBorder = value;
		if (m_lineStyleBorder != null)
		{
			m_lineStyleBorder.SetSubNodeOwners(this);
		}
	}

	public Sector()
	{
		Init();
	}

	/// <summary>
	/// The axis index is looked up in the owner's list, and IndexOf gives -1 when the axis is not
	/// in it. A null axis or owner falls back to index 0.
	/// </summary>
	public Sector(Views.ViewPolar.ViewPolar owner, Axes.AxisPolar axisPolar)
		: base(owner)
	{
		m_pAssignPolarAxis = axisPolar;
		if (axisPolar != null && owner != null)
		{
			m_iAssignPolarAxisIndex = owner.m_listAxesPolar.IndexOf(axisPolar);
		}
		else
		{
			m_iAssignPolarAxisIndex = 0;
		}
		Init();
	}

	/// <summary>
	/// Builds the default fill, title and border and the legend object; both constructors share it.
	/// </summary>
	private void Init()
	{
		SetDefaultFill();
		SetDefaultTitle();
		SetDefaultLineBorderStyle();
		m_legendBoxMouseObject = new Views.LegendBoxMouseObject(this);
	}

	/// <summary>
	/// Reports the highlight state only while the sector is visible.
	/// </summary>
	public virtual bool IsHighlighted()
	{
		return m_isHighlighted && m_bVisible;
	}

	/// <summary>
	/// Raises a change only on the transition from not requested to requested, so repeated calls do
	/// not trigger repeated redraws.
	/// </summary>
	public void SetHighlight()
	{
		bool isHighlighted = m_highlightRequested;
		m_highlightRequested = true;
		if (!isHighlighted)
		{
			ChildPropertyChanged(this, this, 32u, "");
		}
	}

	public void RemoveHighlight()
	{
		bool isHighlighted = m_highlightRequested;
		m_highlightRequested = false;
		if (isHighlighted)
		{
			ChildPropertyChanged(this, this, 32u, "");
		}
	}

	private void SetDefaultLineBorderStyle()
	{
		m_lineStyleBorder = new LineStyle(this);
		m_lineStyleBorder.m_fWidth = 1f;
	}

	/// <summary>
	/// The title starts hidden, with a 10 point sans-serif black font and its shadow turned off.
	/// </summary>
	private void SetDefaultTitle()
	{
		m_title = new Titles.PolarSectorTitle(this);
		m_title.m_shadow.SetSubNodeOwners(m_title);
		m_title.m_bVisible = false;
		m_title.m_strTitleText = A.TI.B(39617);
		m_title.m_dAngle = 0.0;
		m_title.m_font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 10f, System.Drawing.FontStyle.Regular);
		m_title.m_color = System.Drawing.Color.Black;
		m_title.m_shadow.m_color = System.Drawing.Color.FromArgb(200, System.Drawing.Color.Black);
		m_title.m_shadow.m_style = TextShadowStyle.Off;
		m_title.m_shadow.m_offset.m_iX = 1;
		m_title.m_shadow.m_offset.m_iY = 1;
	}

	private void SetDefaultFill()
	{
		m_fill = new Fill(this);
		// The default fill is semi-transparent orange with a solid fill type, so the gray gradient
		// color stays unused until the gradient type changes.
		m_fill.m_color = System.Drawing.Color.FromArgb(200, 253, 178, 76);
		m_fill.m_colorGradient = System.Drawing.Color.FromArgb(150, System.Drawing.Color.Gray);
		m_fill.m_enumGradientFillType = GradientFill.Solid;
	}

	~Sector()
	{
		Dispose();
	}

	public override void Dispose()
	{
		base.Dispose();
		if (m_fill != null)
		{
			m_fill.Dispose();
			m_fill = null;
		}
		if (m_fillLegendIcon != null)
		{
			m_fillLegendIcon.Dispose();
			m_fillLegendIcon = null;
		}
	}

	public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
	{
		// Changes are dropped while the sector has no owner.
		if (m_seriesOwner != null)
		{
			// Changes from child styles also set 0x20 and 0x40 before being forwarded, the same
			// bits the Fill setter passes directly as 96.
			if (source is PointShapeStyle || source is LineStyle || source is Fill || source is Titles.PolarAxisTitle)
			{
				flags |= 0x20;
				flags |= 0x40;
			}
			m_seriesOwner.ChildPropertyChanged(this, source, flags, param);
		}
	}

	/// <summary>
	/// Shows a hand cursor while dragging, a horizontal split while resizing, and the default
	/// cursor otherwise.
	/// </summary>
	public override void SetProperCursor()
	{
		if (m_mouseState == MouseItemBase.ObjectMouseState.Drag)
		{
			SetChartCursor(System.Windows.Forms.Cursors.Hand);
		}
		else if (m_mouseState == MouseItemBase.ObjectMouseState.Resize)
		{
			SetChartCursor(MouseCursors.HSplit);
		}
		else
		{
			SetChartCursor(MouseCursors.Default);
		}
	}

	internal override bool TrackMouse(System.Windows.Forms.MouseEventArgs e, MouseEventType type, MCHR data, bool updateNow, bool updateHighlight)
	{
		// Without a chart or its renderer the mouse is ignored and no state change is reported.
		if (m_chart == null || m_chart.m_rd == null)
		{
			return false;
		}
		base.TrackMouse(e, type, data, updateNow, updateHighlight);
		// On press, the angle under the mouse is read at half the axis diagonal, and the current
		// sector angles are stored as the base for the drag.
		if (m_mouseState == MouseItemBase.ObjectMouseState.Selecting)
		{
			m_pAssignPolarAxis.PointToAmplitudePhase(m_iMouseX, m_iMouseY, m_pAssignPolarAxis.m_diagonal / 2.0, out m_angleSelectBegin, out var _);
			m_angleStoreBegin = m_dBeginAngle;
			m_angleStoreEnd = m_dEndAngle;
		}
		else if (m_mouseState == MouseItemBase.ObjectMouseState.Drag)
		{
			m_pAssignPolarAxis.PointToAmplitudePhase(m_iMouseX, m_iMouseY, m_pAssignPolarAxis.m_diagonal / 2.0, out var angle, out var _);
			// The sector keeps its width and moves by the angle travelled. For example, a sector
			// from 0 to 10 degrees pressed at 30 degrees and dragged to 50 degrees gets a delta of
			// 20 degrees and becomes 20 to 30 degrees.
			double delta = angle - m_angleSelectBegin;
			m_dBeginAngle = m_angleStoreBegin + delta;
			m_dEndAngle = m_angleStoreEnd + delta;
			m_dBeginAngleUI = MathRoutines.RadiansAsDegrees(m_dBeginAngle);
			m_dEndAngleUI = MathRoutines.RadiansAsDegrees(m_dEndAngle);
			m_bNeedsRecalculation = true;
		}
		else if (m_mouseState == MouseItemBase.ObjectMouseState.Release && !m_bMouseOver)
		{
			m_mouseState = MouseItemBase.ObjectMouseState.Idle;
		}
		if (!updateNow)
		{
			SetProperCursor();
		}
		// The return value tells the caller whether the mouse state differs from m_mouseStateOld.
		// A change also forces recalculation, so the highlight color is redrawn.
		if (m_mouseState != m_mouseStateOld)
		{
			m_bNeedsRecalculation = true;
		}
		return m_mouseState != m_mouseStateOld;
	}

	internal void OnMouseLeave()
	{
		m_mouseState = MouseItemBase.ObjectMouseState.Idle;
	}

	public override bool IsMouseOver(int x, int y)
	{
		if (m_pAssignPolarAxis == null)
		{
			return false;
		}
		double angle = 0.0;
		// Converts the screen point to an angle and an amplitude on the assigned axis.
		m_pAssignPolarAxis.PointToAmplitudePhase(x, y, m_pAssignPolarAxis.m_diagonal / 2.0, out angle, out var amplitude);
		bool inAmplitudeRange = m_dMinAmplitude <= amplitude && amplitude <= m_dMaxAmplitude;
		// Both bounds are wrapped into 0 to 2π, negatives included, so a sector crossing zero is
		// tested in two parts. For example, 350 to 10 degrees gives begin ≈6.109 and end ≈0.175
		// radians; end is smaller, so angles from 6.109 up to 2π or from 0 up to 0.175 count as
		// inside.
		double beginAngle = m_dBeginAngle % (System.Math.PI * 2.0);
		double endAngle = m_dEndAngle % (System.Math.PI * 2.0);
		beginAngle = ((beginAngle < 0.0) ? (beginAngle + System.Math.PI * 2.0) : beginAngle);
		endAngle = ((endAngle < 0.0) ? (endAngle + System.Math.PI * 2.0) : endAngle);
		if (endAngle < beginAngle)
		{
			return inAmplitudeRange && ((beginAngle <= angle && angle <= System.Math.PI * 2.0) || (0.0 <= angle && angle <= endAngle));
		}
		return inAmplitudeRange && beginAngle <= angle && angle <= endAngle;
	}

	internal void CacheCalculations(double diagonal)
	{
		// Does nothing, and leaves m_sectorRecalculateCache set, when there is no axis or chart or
		// when the diagonal is under one pixel.
		if (m_pAssignPolarAxis != null && m_chart != null)
		{
			m_center = m_pAssignPolarAxis.m_drawCenter;
			double visibleCircleDiameter = diagonal;
			if (visibleCircleDiameter < 1.0)
			{
				return;
			}
			m_visibleCircleRadius = visibleCircleDiameter / 2.0;
			double amplitudeRange = m_pAssignPolarAxis.m_dMaxAmplitude - m_pAssignPolarAxis.m_dMinAmplitude;
			double innerRadius = visibleCircleDiameter * (double)m_pAssignPolarAxis.m_innerCircleRadiusPercentage / 200.0;
			double radialLength = m_visibleCircleRadius - innerRadius;
			m_innerCircleRadius = innerRadius + (m_dMinAmplitude - m_pAssignPolarAxis.m_dMinAmplitude) * radialLength / amplitudeRange - 2.0;
			m_outerCircleRadius = innerRadius + (m_dMaxAmplitude - m_pAssignPolarAxis.m_dMinAmplitude) * radialLength / amplitudeRange - 1.0;
			if (m_pAssignPolarAxis != null)
			{
				PointFloat innerPoint = m_pAssignPolarAxis.AmplitudePhaseToPoint(m_dBeginAngle, m_dMinAmplitude);
				PointFloat outerPoint = m_pAssignPolarAxis.AmplitudePhaseToPoint(m_dEndAngle, m_dMaxAmplitude);
				// The final radii are the screen distances from the center to the point at the
				// begin angle with minimum amplitude and to the point at the end angle with
				// maximum amplitude.
				m_innerCircleRadius = Axes.AxisPolar.GetDistance(m_center, innerPoint);
				m_outerCircleRadius = Axes.AxisPolar.GetDistance(m_center, outerPoint);
			}
			double innerAngleOffset = 0.0;
			double outerAngleOffset = 0.0;
			// A positive border width moves the fill edges by half the width. For Inner with width
			// 4 and an inner radius of 100, the radius grows to 102 and the inner angle offset is
			// atan(2/102) ≈ 0.0196 radians. Outer applies the same amounts with opposite signs.
			if (0f < m_lineStyleBorder.m_fWidth)
			{
				switch (m_edgeStyle)
				{
				case BorderStyle.Inner:
					m_innerCircleRadius += (double)(m_lineStyleBorder.m_fWidth / 2f);
					m_outerCircleRadius -= (double)(m_lineStyleBorder.m_fWidth / 2f);
					innerAngleOffset = System.Math.Atan((double)(m_lineStyleBorder.m_fWidth / 2f) / m_innerCircleRadius);
					outerAngleOffset = System.Math.Atan((double)(m_lineStyleBorder.m_fWidth / 2f) / m_outerCircleRadius);
					break;
				case BorderStyle.Outer:
					m_innerCircleRadius -= (double)(m_lineStyleBorder.m_fWidth / 2f);
					m_outerCircleRadius += (double)(m_lineStyleBorder.m_fWidth / 2f);
					innerAngleOffset = 0.0 - System.Math.Atan((double)(m_lineStyleBorder.m_fWidth / 2f) / m_innerCircleRadius);
					outerAngleOffset = 0.0 - System.Math.Atan((double)(m_lineStyleBorder.m_fWidth / 2f) / m_outerCircleRadius);
					break;
				}
			}
			double beginAngle;
			double endAngle;
			// Angles are shifted by the axis start angle and negated for a reversed axis. They are
			// then swapped, so the renderer always receives a begin angle no greater than the end
			// angle.
			if (m_pAssignPolarAxis.m_bReversed)
			{
				beginAngle = 0.0 - m_dBeginAngle - m_pAssignPolarAxis.m_startAngle;
				endAngle = 0.0 - m_dEndAngle - m_pAssignPolarAxis.m_startAngle;
			}
			else
			{
				beginAngle = m_dBeginAngle + m_pAssignPolarAxis.m_startAngle;
				endAngle = m_dEndAngle + m_pAssignPolarAxis.m_startAngle;
			}
			if (endAngle < beginAngle)
			{
				double swap = beginAngle;
				beginAngle = endAngle;
				endAngle = swap;
			}
			PointFloat[] outline = null;
			System.Drawing.Color color = m_fill.m_color;
			// Any mouse state other than idle recolors the fill. Blink uses the chart's flashing
			// color and counts a rendering, while Simple uses the fixed highlight color.
			if (m_mouseState != MouseItemBase.ObjectMouseState.Idle)
			{
				if (m_mouseHighlight == MouseOverHighlight.Blink)
				{
					m_chart.m_renderingCount++;
					color = m_chart.m_colorPointFlashing;
				}
				else if (m_mouseHighlight == MouseOverHighlight.Simple)
				{
					color = DefaultColors.SimpleHighlightGradient;
				}
			}
			// The renderer returns the fill action and fills in the outline and the clip rectangle
			// through the ref arguments.
			m_fillCache = m_chart.m_rd.SectorFilledActionCache(m_center, beginAngle, endAngle, innerAngleOffset, outerAngleOffset, m_outerCircleRadius, color, color, m_outerCircleRadius - m_innerCircleRadius, ref outline, ref m_clipRect);
			// The border polyline is built only when the renderer produced an outline, the width
			// is positive and a border location other than None is chosen.
			if (outline != null && 0f < m_lineStyleBorder.m_fWidth && m_edgeStyle != BorderStyle.None)
			{
				m_lineBorderCache = m_chart.m_rd.Polyline(outline, isPolyLine: false, m_lineStyleBorder, useBuffer: true, allowMerge: false);
			}
			else
			{
				m_lineBorderCache = null;
			}
			// The title is placed along the middle angle, at the title's radial offset percentage
			// of the outer radius. It is then shifted by half the text width times the cosine and
			// half the height times the sine. For example, a middle angle of 0, an outer radius of
			// 100 and 50 percent give center.X + 50, plus half the text width.
			double middleAngle = (beginAngle + (endAngle - beginAngle) / 2.0) % (System.Math.PI * 2.0);
			System.Drawing.Rectangle textSize = m_chart.m_rd.MeasureStringCached(m_title.m_strTitleText, m_title.m_font);
			float textX = m_center.X + (int)(m_outerCircleRadius * (double)m_title.m_iRadialOffsetPercentage / 100.0 * System.Math.Cos(middleAngle));
			float textY = m_center.Y - (int)(m_outerCircleRadius * (double)m_title.m_iRadialOffsetPercentage / 100.0 * System.Math.Sin(middleAngle));
			if (middleAngle < 0.0)
			{
				middleAngle += System.Math.PI * 2.0;
			}
			textX += (int)(System.Math.Cos(middleAngle) * (double)textSize.Width / 2.0);
			textY += (int)(System.Math.Sin(middleAngle) * (double)textSize.Height / 2.0);
			m_pointTextPos = new PointFloat(textX, textY);
			// The title's own point offset is applied last, in pixels.
			m_pointTextPos.X += m_title.m_pointOffset.X;
			m_pointTextPos.Y += m_title.m_pointOffset.Y;
			// Cleared only after a complete rebuild.
			m_sectorRecalculateCache = false;
		}
	}
}
