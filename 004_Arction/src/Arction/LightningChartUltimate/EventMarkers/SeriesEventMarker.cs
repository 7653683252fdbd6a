/*
 * Implements an event marker bound to an XY series, whose position is an X and Y value on the
 * series' axes. The XValue and YValue setters store the value and, on a real change, invoke
 * PositionChanged before ChildPropertyChanged. A handler that sets cancelRendering adds tag bit
 * 0x8000. While a drag is in progress, OnMouseHover turns mouse pixels into values. In AtYValue
 * mode it moves Y. In AtCurve mode the owner series solves its curve at the marker's X, and the
 * marker snaps onto the result. SetItemDragPosition converts a drag position into the AB point,
 * clamping Y to the graph margins when clipping is on.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Arction.LightningChartUltimate;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.SeriesXY;
using Arction.LightningChartUltimate.Titles;

namespace Arction.LightningChartUltimate.EventMarkers
{
	/// <summary>
	/// Event marker that can be attached to a series.
	/// </summary>
	[Serializable]
	[Description("Event marker that can be attached to a series.")]
	[TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
	public class SeriesEventMarker : EventMarkerBase
	{

		#region Fields (15)

		/// <summary>
		/// Pixel Y of the curve point found in AtCurve mode; it is set only by OnMouseHover and is
		/// not serialized.
		/// </summary>
		[NonSerialized]
		internal float m_fCurveCoordY;
		internal SeriesEventMarkerHorizontalPosition m_enumHorizPosition;
		/// <summary>
		/// Default that Construct reads to choose the SizeAll drag cursor.
		/// </summary>
		internal SeriesEventMarkerVerticalPosition m_enumVertPosition = SeriesEventMarkerVerticalPosition.AtYValue;
		internal double m_dYValue;
		/// <summary>
		/// Backing delegate for PositionChanged; it is invoked directly, so each call site checks
		/// it for null first.
		/// </summary>
		private PositionChangedHandler m_positionChanged;
		/// <summary>
		/// When true, SetItemDragPosition passes it as CoordToValue's third argument for X and
		/// keeps dragged Y between the view's top and bottom margins.
		/// </summary>
		internal bool m_bClipInsideGraph = true;
		/// <summary>
		/// Delegate for event PositionChanged.
		/// </summary>
		/// <param name="sender">"the object which fired this event."</param>
		/// <param name="x">Point X position.</param>
		/// <param name="y">Point Y position.</param>
		/// <param name="cancelRendering">You can set this to true if you want to prevent the rendering of some event.</param>
		[Description("Delegate for event PositionChanged.")]
		public delegate void PositionChangedHandler(SeriesEventMarker sender, double x, double y, ref bool cancelRendering);
		/// <summary>
		/// Event marker X or Y value has been changed.
		/// </summary>
		[Description("Event marker X or Y value has been changed.")]
		public event PositionChangedHandler PositionChanged
		{
			// Subscribes without a lock: combine with the last-read delegate, then publish it with
			// CompareExchange only if no other thread replaced m_positionChanged meanwhile;
			// otherwise retry with the newer list.
			add
			{
				PositionChangedHandler positionChangedHandler = m_positionChanged;
				PositionChangedHandler positionChangedHandler2;
				do
				{
					positionChangedHandler2 = positionChangedHandler;
					PositionChangedHandler value2 = (PositionChangedHandler)System.Delegate.Combine(positionChangedHandler2, value);
					positionChangedHandler = System.Threading.Interlocked.CompareExchange(ref m_positionChanged, value2, positionChangedHandler2);
				}
				while (positionChangedHandler != positionChangedHandler2);
			}
			// Same compare-and-retry loop using Delegate.Remove; removing a handler that is not
			// subscribed leaves the list unchanged.
			remove
			{
				PositionChangedHandler positionChangedHandler = m_positionChanged;
				PositionChangedHandler positionChangedHandler2;
				do
				{
					positionChangedHandler2 = positionChangedHandler;
					PositionChangedHandler value2 = (PositionChangedHandler)System.Delegate.Remove(positionChangedHandler2, value);
					positionChangedHandler = System.Threading.Interlocked.CompareExchange(ref m_positionChanged, value2, positionChangedHandler2);
				}
				while (positionChangedHandler != positionChangedHandler2);
			}
		}

		#endregion Fields

		#region Constructors (3)

		/// <summary>
		/// Constructor.
		/// </summary>
		public SeriesEventMarker(SeriesBaseXY owner) : base(owner)
		{
			// Copies the owner's axes so values and pixels can be converted at once; with a null
			// owner they stay unset, and SetItemDragPosition fetches them from the owner later.
			if (owner != null)
			{
				this.m_axisX = owner.m_axisX;
				m_axisY = owner.m_axisY;
			}

			Construct();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public SeriesEventMarker()
		{
			Construct();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public SeriesEventMarker(SeriesBaseXY owner, PointShapeStyle symbol, SeriesEventMarkerVerticalPosition verticalPos, double xValue, double yValue, EventMarkerTitle label) : base(owner)
		{
			if (owner != null)
			{
				this.m_axisX = owner.m_axisX;
				m_axisY = owner.m_axisY;
			}

			// Set before Construct(), which picks the drag cursor from it: SizeAll for AtYValue,
			// SizeWE otherwise.
			m_enumVertPosition = verticalPos;
			Construct();
			m_dXValue = xValue;
			m_dYValue = yValue;
			// Label and symbol are assigned after Construct() and re-parented to this marker
			// through SetSubNodeOwners; a null label or symbol throws here.
			m_label = label;
			m_label.SetSubNodeOwners(this);
			m_symbol = symbol;
			m_symbol.SetSubNodeOwners(this);
		}

		#endregion Constructors

		#region Properties (7)

		/// <summary>
		/// Vertical position.
		/// </summary>
		[Description("Vertical position.")]
		[DefaultValue(SeriesEventMarkerVerticalPosition.AtYValue)]
		public SeriesEventMarkerVerticalPosition VerticalPosition
		{
			get
			{
				return m_enumVertPosition;
			}
			set
			{
                // AtCurve needs an owner that implements ITrackable; otherwise the error goes
                // through B when B exists, and the old position stays.
                if (A != null && !(A is ITrackable) && value == SeriesEventMarkerVerticalPosition.AtCurve)
                {
                    if (B != null)
                        B.XBC(ErrorType.InvalidPropertySetting, this, "Illegal event marker VerticalPosition for series which doesn't implement ITrackable.", "", true);
                    return;
                }

                m_enumVertPosition = value;

                // AtYValue gets the SizeAll cursor, and any other vertical position gets SizeWE;
                // when BB is true, AB is rebuilt from the current X and Y values.
                if (m_enumVertPosition == SeriesEventMarkerVerticalPosition.AtYValue)
                {
                    if (BB == true)
                        AB = new PointDouble2D(m_dXValue, m_dYValue);
                    m_cursorDragging = System.Windows.Forms.Cursors.SizeAll;
                }
                else
                {
                    m_cursorDragging = System.Windows.Forms.Cursors.SizeWE;
                }

                // Changing the position mode raises no PositionChanged, only ChildPropertyChanged
                // with tag 0.
                ChildPropertyChanged(this, this, 0, "");

			}
		}

		/// <summary>
		/// Horizontal position.
		/// </summary>
		[Description("Horizontal position.")]
		[DefaultValue(SeriesEventMarkerHorizontalPosition.SnapToPoints)]
		public SeriesEventMarkerHorizontalPosition HorizontalPosition
		{
			get
			{
				return m_enumHorizPosition;
			}
			set
			{
				m_enumHorizPosition = value;

                // AtXValue gets the SizeAll cursor, and any other horizontal position gets SizeWE;
                // when BB is true, AB is rebuilt from the current values.
                if (m_enumHorizPosition == SeriesEventMarkerHorizontalPosition.AtXValue)
                {
                    if (BB == true)
                        AB = new PointDouble2D(m_dXValue, m_dYValue);
                    m_cursorDragging = System.Windows.Forms.Cursors.SizeAll;
                }
                else
                {
                    m_cursorDragging = System.Windows.Forms.Cursors.SizeWE;
                }
                ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// X value of marker.
		/// </summary>
		[Description("X value of marker.")]
		[DefaultValue(typeof(double), "0")]
		public double XValue
		{
			get
			{
				return m_dXValue;
			}
			set
			{
                // The comparison is made before storing; NaN != NaN is true, so assigning NaN
                // always counts as a change and raises PositionChanged.
                bool changed = false;
				if (m_dXValue != value)
				{
                    changed = true;
				}
					
				// The value is stored, and AB.X synced, even when unchanged; only the
				// notifications depend on a change.
				m_dXValue = value;
                if (BB)
                    AB.X = m_dXValue;
                if(changed)
                {
                    uint tags = 0;
                    bool cancelRendering = false;
                    // Handlers receive the new X with the current Y. If one sets cancelRendering,
                    // tags becomes 0x8000 instead of 0 in the ChildPropertyChanged call.
                    if (m_positionChanged != null)
                        m_positionChanged(this, m_dXValue, m_dYValue, ref cancelRendering);

                    if (cancelRendering)
                    {
                        tags |= 0x8000;
                    }

                    ChildPropertyChanged(this, this, tags, "");
                }
			}
		}

		/// <summary>
		/// Y value of marker.
		/// </summary>
		[Description("Y value of marker.")]
		[DefaultValue(typeof(double), "0")]
		public double YValue
		{
			get
			{
				return m_dYValue;
			}
			set
			{
				bool changed = false;
				// Same flow as XValue: store, sync AB.Y when BB is true, and notify only on a real
				// change.
				if (m_dYValue != value)
				{
					changed = true;
				}

				m_dYValue = value;
                if (BB)
                    AB.Y = m_dYValue;
				if(changed)
				{
					uint tags = 0;
					bool cancelRendering = false;
					if (m_positionChanged != null)
						m_positionChanged(this, m_dXValue, m_dYValue, ref cancelRendering);

					if (cancelRendering)
					{
						tags |= 0x8000;
					}

					ChildPropertyChanged(this, this, tags, "");
				}
			}
		}

		/// <summary>
		/// Marker is drawn inside graph area.
		/// </summary>
		[DefaultValue(true)]
		[Description("Marker is drawn inside graph area.")]
		public bool ClipInsideGraph
		{
			get
			{
				return m_bClipInsideGraph;
			}
			set
			{
				// Read by SetItemDragPosition on the next drag; setting it only notifies the
				// chart.
				m_bClipInsideGraph = value;
				ChildPropertyChanged(this, this, 0, "");
			}
		}
		#endregion Properties

		#region Methods (7)


		// Protected Methods (3) 

		protected override void Construct()
		{
			// The base runs first; then visibility is forced on and the drag cursor is chosen from
			// the current vertical position, so a non-default position must be set before this
			// call.
			base.Construct();

			m_bVisible = true;

			if (m_enumVertPosition == SeriesEventMarkerVerticalPosition.AtYValue)
			{
				m_cursorDragging = System.Windows.Forms.Cursors.SizeAll;
			}
			else
			{
				m_cursorDragging = System.Windows.Forms.Cursors.SizeWE;
			}

		}

		/// <summary>
		/// Runs the base hover handling, then updates X and Y from the mouse during a drag, and
		/// finally sets G to say whether a redraw is needed. Returns the base result, or false when
		/// A is null or the owner lacks an axis.
		/// </summary>
		internal override bool OnMouseHover(MouseEventArgs e, MouseEventType eventType, AddingToolInformation addToolInfo, bool checkOnly, bool checkToolTipDisplayCondition)
		{
			PointFloat floatPointMouseCoord = new PointFloat();

			// Values before this call, compared at the end to detect a move.
			double orgPixelCoordX = m_dXValue;
			double orgPixelCoordY = m_dYValue;

            if (A == null)
                return false;
			
			bool bRet = base.OnMouseHover(e, eventType, addToolInfo, checkOnly, checkToolTipDisplayCondition);

            var owner = (A as SeriesBaseXY);
            if (owner.m_axisX == null || owner.m_axisY == null)
                return false;

			if (m_enumVertPosition == SeriesEventMarkerVerticalPosition.AtYValue)
			{
				// AtYValue drag: Y follows the mouse pixel plus m_pixelYOffsetMouseToRect, and X
				// is left alone; if CoordToValue fails, Y keeps its old value.
				if (C == ObjectMouseState.Drag)
				{
					double newPixelCoordY = 0;
                    if (owner.m_axisY.CoordToValue(m_iMouseY + m_pixelYOffsetMouseToRect, out newPixelCoordY))
					{
						m_dYValue = newPixelCoordY;
					}
				}
			}
			else if (m_enumVertPosition == SeriesEventMarkerVerticalPosition.AtCurve)
			{
                if (C == ObjectMouseState.Drag && A is ITrackable)
				{
					// iPattern is 0 when X lies inside the axis range and 1 otherwise; with 1, the
					// range passed to BWB is shifted forward by one span. Example: axis 0..10 with
					// X 15 gives iPattern 1 and range 10..20, while X 5 gives iPattern 0 and range
					// 0..10.
					int iPattern = 1; //search forward
                    if (m_dXValue >= owner.m_axisX.m_dMinimum && m_dXValue <= owner.m_axisX.m_dMaximum)
                        iPattern = 0; //search return all found
                    double min = owner.m_axisX.m_dMinimum;
                    double max = owner.m_axisX.m_dMaximum;
                    double diff = max - min;
                    if (iPattern == 1)
                    {
                        min += diff;
                        max += diff;
                    }

					floatPointMouseCoord.X = owner.m_axisX.BWB(m_dXValue, min, max);
                    LineSeriesCoordinateSolveResult solveResult;
                    solveResult = default(LineSeriesCoordinateSolveResult);
                    // Starts as NoPointsFound, so an owner that is neither a StockSeries nor a
                    // PointLineSeriesBase leaves the marker unchanged.
                    solveResult.SolveStatus = LineSeriesSolveStatus.NoPointsFound;                

                    if (A is StockSeries)
                    {
                        solveResult = ((StockSeries)owner).HRB(
							MathRoutines.RoundToInt(floatPointMouseCoord.X), iPattern);
                    }
                    else if (A is PointLineSeriesBase)
                    {
                        solveResult = ((PointLineSeriesBase)owner).HRB(
                            MathRoutines.RoundToInt(floatPointMouseCoord.X), iPattern);
                    }

					if (solveResult.SolveStatus == LineSeriesSolveStatus.NoError)
					{
                        // High-low series put the marker at CoordTop, and others at the midpoint;
                        // for example, CoordTop 100 and CoordBottom 140 give 120.
                        var isHighLow = (owner is HighLowSeriesBase);
						
                        floatPointMouseCoord.X = solveResult.NearestX;
						if (isHighLow)
						{
							floatPointMouseCoord.Y = solveResult.CoordTop;
						}
						else
						{
							floatPointMouseCoord.Y = (solveResult.CoordTop + solveResult.CoordBottom) / 2;
						}

                        m_fCurveCoordY = floatPointMouseCoord.Y;

						// Only SnapToPoints moves X onto the solved point's X; Y is always taken
						// from the curve coordinate.
						if (m_enumHorizPosition == SeriesEventMarkerHorizontalPosition.SnapToPoints)
							owner.m_axisX.CoordToValue((int)floatPointMouseCoord.X, out m_dXValue, true);

                        owner.m_axisY.CoordToValue(floatPointMouseCoord.Y, out m_dYValue);
					}
				}
			}

			// After a move of a visible marker, PositionChanged is raised; G is true while
			// dragging and otherwise only if no handler cancelled. With no move, or a hidden
			// marker, G is true only when F differs from C.
			if (m_dXValue != orgPixelCoordX || m_dYValue != orgPixelCoordY)
			{
				// Marker position has been changed.
				// Raise event.
				if (m_bVisible)
				{
					uint tags4 = 0;
					bool cancelRendering = false;
					if (m_positionChanged != null)
						m_positionChanged(this, m_dXValue, m_dYValue, ref cancelRendering);

					if (cancelRendering)
					{
						tags4 |= 0x8000;
					}

					// Render while dragging, otherwise only if the event did not cancel rendering.
					G = (C != ObjectMouseState.Drag) ? !cancelRendering : true;
				}
				else
				{
					// Marker is not visible. Render only if mouse state has been changed.
					G = (F == C) ? false : true;
				}
			}
			else
			{
				// Position has not been changed by OnMouseHover. 
				// Render only if mouse state has been changed.
				G = (F == C) ? false : true;
			}

			return bRet;

		}

		/// <summary>
		/// Converts a drag position in pixels, plus the stored mouse-to-rectangle offsets, into
		/// axis values kept in AB. Does nothing unless B and its m_viewXY exist.
		/// </summary>
		protected override void SetItemDragPosition(int x, int y)
		{
			if (B != null && B.m_viewXY != null)
			{
				AxisX xAxis = m_axisX;
				AxisY yAxis = m_axisY;

				var viewXY = B.m_viewXY;

                SeriesBaseXY series;
				// With no axes (as after the parameterless constructor), they are fetched from the
				// owner series and cached on the marker; the method returns if the owner still
				// lacks one.
				if (m_axisX == null || m_axisY == null)
				{
                    if (A is SeriesBaseXY)
					{
                        series = A as SeriesBaseXY;

                        // Resolve needed pointers
                        xAxis = m_axisX = series.m_axisX;
                        yAxis = m_axisY = series.m_axisY;

						if (xAxis == null)
							return;
						if (yAxis == null)
							return;
					}
				}

				if(xAxis != null && yAxis != null)
				{
					double tmpXCoord, tmpYCoord;
                    xAxis.CoordToValue(x + m_pixelXOffsetMouseToRect, out tmpXCoord, this.m_bClipInsideGraph);
                    int offsetY = y + this.m_pixelYOffsetMouseToRect;
                    // Clamps Y between the top margin and B.PM minus the bottom margin. Example:
                    // top margin 20, B.PM 500 and bottom margin 30 turn offsetY 10 into 20 and 510
                    // into 470.
                    if (m_bClipInsideGraph)
                    {
                        if (offsetY < B.m_viewXY.m_iMarginTop)
                        {
                            // outside graph, adjust pixel offset.
                            offsetY = B.m_viewXY.m_iMarginTop;
                        }
                        else if (B.PM - B.m_viewXY.m_iMarginBottom < offsetY)
                        {
                            // outside graph, adjust pixel offset.
                            offsetY = B.PM - B.m_viewXY.m_iMarginBottom;
                        }
                    }
					yAxis.CoordToValue(offsetY, out tmpYCoord);

					AB = new PointDouble2D(tmpXCoord, tmpYCoord);
				}
			}
		}

		#endregion Methods

        #region Public Methods (2) 

        /// <summary>
        /// Direct cast: it returns null when A is null and throws InvalidCastException when A is
        /// not a SeriesBaseXY.
        /// </summary>
        public SeriesBaseXY GetOwnerSeries()
        {
            return (SeriesBaseXY)this.A;
        }

        /// <summary>
        /// Returns an empty string instead of the type name.
        /// </summary>
        public override string ToString()
        {
        	return "";
        }

        #endregion Public Methods 
    }
}
