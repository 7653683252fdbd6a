/*
 * Implements a vertical chart cursor that the user drags along one X axis of a ViewXY, keeping its
 * position as an axis value in m_dXValue rather than in pixels. While dragging, MouseEvent turns
 * the mouse X coordinate into an axis value. It can snap that value to the nearest data point of
 * the trackable series on the cursor's axis. It then writes the value through ValueAtXAxis, which
 * raises PositionChanged and notifies the owner through ChildPropertyChanged. The axis is held
 * both as a reference and as an index, and AssignXAxisIndex and SetSubNodeOwners keep the two in
 * step once the cursor has an owner. Hit testing answers from the line and track point rectangles
 * last stored in fields.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Arction.LightningChartUltimate;
using Arction.LightningChartUltimate.Axes;
using System.Drawing.Design;
using System.ComponentModel;
using System.Runtime.Serialization;
using Arction.LightningChartUltimate.TypeConverters;
using Arction.LightningChartUltimate.Editors;
using Arction.LightningChartUltimate.SeriesXY;

namespace Arction.LightningChartUltimate.Views.ViewXY
{
    [Serializable()]
    [Description("Line series cursor allows tracking and evaluating line series values.")]
    public class LineSeriesCursor : MouseMoveItem, IDisposable
    {
        #region Delegate

        /// <summary>
        /// Handlers receive the new X value and may set cancelRendering to true, in which case
        /// ValueAtXAxis adds bit 32768 to the flags it passes to ChildPropertyChanged.
        /// </summary>
        [Description("Delegate for event PositionChanged.")]
        public delegate void PositionChangedHandler(
            LineSeriesCursor sender,
            double newValue,
            ref bool cancelRendering);

        #endregion

        #region internal properties

        internal CursorStyle m_enumStyle = CursorStyle.PointTracking;
        internal bool m_bVisible = true;
        /// <summary>
        /// Stored index used while there is no owner or no axis reference; AssignXAxisIndex
        /// resolves it against the owner view's X axis list.
        /// </summary>
        internal int m_iAssignXAxisIndex;
        internal LineStyle m_lineStyle;
        internal bool m_bThinHairCross = false;
        internal bool m_bHairCrossColorMixing = false;
        /// <summary>
        /// Cursor position in X axis units, not screen pixels.
        /// </summary>
        internal double m_dXValue;
        internal PointShapeStyle m_pointStyle;
        internal bool m_bFullHeight = false;
        internal bool m_bSnapToPoints = false;
        internal bool m_bIndicateTrackYRange = false;
        internal bool m_bBehind = false;

        [NonSerialized()]
        internal int _mouseDownY;
        /// <summary>
        /// Overwritten with the current mouse X on each drag step in MouseEvent; not serialized, so
        /// it is 0 after deserialization.
        /// </summary>
        [NonSerialized()]
        internal int _mouseDownX;
        /// <summary>
        /// Screen bounds of the vertical line that IsMouseOver tests, widened there by 1 pixel on
        /// each side horizontally.
        /// </summary>
        internal RectangleF m_rectVerticalLine = new RectangleF();
        internal List<RectangleF> m_listTrackPointRectangles = new List<RectangleF>();
        /// <summary>
        /// Unsnapped axis value under the mouse, recomputed on each drag step; it becomes the new
        /// position when snapping is off or no series could be solved.
        /// </summary>
        [NonSerialized()]
        internal double _positionBeforeMove;

        #endregion

        #region Constructor

        [Description("Constructor.")]
        public LineSeriesCursor(ViewXY owner, AxisX axisX)
            : base(owner)
        {
            // The axis reference is set first so AssignXAxisIndex can later derive the index from
            // it.
            base.m_xaxis = axisX;
            // Without a chart on the owner the index stays 0; IndexOf gives -1 when axisX is not
            // in the owner's list.
            if (owner.m_chart != null)
            {
                m_iAssignXAxisIndex = owner.m_listXAxes.IndexOf(axisX);
            }
            Init();
        }

        public LineSeriesCursor()
        {
            // No axis is assigned here; SetSubNodeOwners later resolves it from
            // m_iAssignXAxisIndex, which starts at 0.
            Init();
        }

        /// <summary>
        /// Both styles are created with this cursor as their owner, and the null branches of the
        /// LineStyle and TrackPoint setters reuse the same defaults.
        /// </summary>
        private void Init()
        {

            InitLineStyle();
            InitPointStyle();
        }

        private void InitLineStyle()
        {
            m_lineStyle = new LineStyle(this);
            m_lineStyle.m_color = DefaultColors.LineSeriesCursor;
            m_lineStyle.m_fWidth = 5;
        }

        private void InitPointStyle()
        {
            m_pointStyle = new PointShapeStyle(this);
            m_pointStyle.m_enumShape = Shape.Cross;
            m_pointStyle.m_fAngle = 45;
            m_pointStyle.m_fBorderWidth = 0.0f;
            m_pointStyle.m_fHeight = 16;
            m_pointStyle.m_fWidth = 16;
            // Alpha 150 of 255 makes both track point colors partly see-through.
            m_pointStyle.m_color1 = Color.FromArgb(150, Color.Black);
            m_pointStyle.m_color2 = Color.FromArgb(150, Color.White);
        }


        #endregion

        #region Destructor

        ///<summary>
        ///Destructor.
        ///</summary>
        ~LineSeriesCursor()
        {
            // The finalizer runs the same Dispose; the null check and reset there keep a second
            // pass from disposing the point style again.
            Dispose();
        }

        [Description("Disposes the object properly.")]
        public override void Dispose()
        {
            base.Dispose();
            if (m_pointStyle != null)
            {
                m_pointStyle.Dispose();
                m_pointStyle = null;
            }
        }

        #endregion

        #region Events

        [Description("Cursor position on X axis has been changed.")]
        [field: NonSerialized()]
        public event PositionChangedHandler PositionChanged;

        [Description("Owner view.")]
        [Browsable(false)]
        public ViewXY OwnerView
        {
            get
            {
                // Null when the owner is not a ViewXY.
                return (base.Owner as ViewXY);
            }
        }

        #endregion

        #region Set/Get

        [OnDeserialized()]
	    protected void OnDeserialized(StreamingContext context)
	    {
	        // Runs SetSubNodeOwners after deserialization so the style objects are linked back to
	        // this cursor.
	        this.SetSubNodeOwners(this);
	    }

        [DefaultValue(0)]
        [Description("Index of X axis assigned to this cursor")]
        public int AssignXAxisIndex
        {
            get
            {
                // With an owner and an axis reference, the index is read from the axis's current
                // place in the view's list, so it follows reordering; otherwise the stored index
                // is returned.
                if (m_ownerNode != null)
                {
                    if (m_xaxis != null)
                    {
                        return m_ownerNode.m_viewXY.m_listXAxes.IndexOf(m_xaxis);
                    }
                }
                return m_iAssignXAxisIndex;
            }
            set
            {
                // With an owner, -1 detaches the axis, an index inside the list selects that axis,
                // and anything else throws before the stored index changes; with two X axes, 2
                // throws. Without an owner the index is stored unchecked.
                if (m_ownerNode != null)
                {
                    AxisX old = m_xaxis;

                    if (value == -1)
                    {
                        m_xaxis = null;
                    }
                    else if (value >= 0 && value < m_ownerNode.m_viewXY.m_listXAxes.Count)
                    {
                        m_xaxis = m_ownerNode.m_viewXY.m_listXAxes[value];
                    }
                    else
                        throw new Exception("Invalid axis assignment index: " + value);

                    m_iAssignXAxisIndex = value;

                    // Only a real change of axis notifies the owner; assigning the index of the
                    // current axis again stays silent.
                    if (m_xaxis != old)
                    {                        
                        ChildPropertyChanged(this, this, 0, "");
                    }
                }
                m_iAssignXAxisIndex = value;
            }
        }


        [Description("Line style.")]
        public LineStyle LineStyle
        {
            get { return m_lineStyle; }
            set
            {
                m_lineStyle = value;
                // A null value is replaced by a fresh default style, so the getter does not return
                // null after this setter runs.
                if (m_lineStyle != null)
                    m_lineStyle.SetSubNodeOwners(this);
                else
                    InitLineStyle();
                ChildPropertyChanged(this, this, 0, "");

            }
        }

        [Description("Draw haircross horizontal line as 1px width, otherwise as wide as vertical.")]
        [DefaultValue(false)]
        public bool ThinHairCross
        {
            get { return m_bThinHairCross; }
            set
            {
                m_bThinHairCross = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        [DefaultValue(false)]
        [Description("Use cursor and dataseries colors or just cursor color for haircross.")]
        public bool HairCrossColorMixing
        {
            get { return m_bHairCrossColorMixing; }
            set
            {
                m_bHairCrossColorMixing = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        [Description("X value.")]
        [DefaultValue(typeof(double), "0")]
        public double ValueAtXAxis
        {
            get { return m_dXValue; }
            set
            {
                // Cleared on every assignment, even an unchanged one; MouseEvent sets it back to
                // true after assigning a dragged position.
                m_bMustPerformStopPositionCalculation = false;
                if (m_dXValue != value)
                {
                    m_dXValue = value;
                    uint flags = 0;
                    bool cancel = false;
                    // The event fires only when the cursor has an owner and at least one handler,
                    // and handlers see m_dXValue already updated.
                    if (m_ownerNode != null && PositionChanged != null)
                    {
                        PositionChanged(this, m_dXValue, ref cancel);
                    }

                    // A cancelling handler only adds bit 32768; the change is still reported to
                    // the owner either way.
                    if (cancel)
                    {
                        flags |= 32768u;
                    }
                    ChildPropertyChanged(this, this, flags, "");
                }
            }
        }

        [DefaultValue(CursorStyle.PointTracking)]
        [Description("Cursor style.")]
        public CursorStyle Style
        {
            get { return m_enumStyle; }
            set
            {
                m_enumStyle = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        [Description("Tracking point style.")]
        public PointShapeStyle TrackPoint
        {
            get { return m_pointStyle; }
            set
            {
                m_pointStyle = value;
                // As with LineStyle, null is replaced by a default track point.
                if (m_pointStyle != null)
                    m_pointStyle.SetSubNodeOwners(this);
                else
                    InitPointStyle();
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        [Description("Full cursor height.")]
        [DefaultValue(false)]
        public bool FullHeight
        {
            get { return m_bFullHeight; }
            set
            {
                m_bFullHeight = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        [Description("When moving the cursor, jumps the cursor to neareast series point.")]
        [DefaultValue(false)]
        public bool SnapToPoints
        {
            get { return m_bSnapToPoints; }
            set
            {
                m_bSnapToPoints = value;
                // Toggling snapping also clears the flag that MouseEvent sets after a drag step.
                m_bMustPerformStopPositionCalculation = false;
                ChildPropertyChanged(this, this, 0, "");
            }
        }


        [Description("When Cursor style is set to 'TrackSeries', and multiple series values hit on same cursor X position, adjusts series tracking horizontal line height to match the minimum and maximum value on current cursor position.")]
        [DefaultValue(false)]
        public bool IndicateTrackingYRange
        {
            get { return m_bIndicateTrackYRange; }
            set
            {
                m_bIndicateTrackYRange = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        [DefaultValue(true)]
        [Description("Is cursor visible or not.")]
        public bool Visible
        {
            get { return m_bVisible; }
            set { m_bVisible = value; ChildPropertyChanged(this, this, 0, ""); }
        }


        [DefaultValue(false)]
        [Description("Is cursor behind series or front.")]
        public bool Behind
        {
            get { return m_bBehind; }
            set { m_bBehind = value; ChildPropertyChanged(this, this, 0, ""); }
        }


        #endregion


        #region Overrides

        [Description("Set subnode owners.")]
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            // Each child result is ORed in, so the method returns true if the base or either style
            // returned true.
            bool result = base.SetSubNodeOwners(ownerNode);

            if (m_pointStyle != null)
            {
                result |= m_pointStyle.SetSubNodeOwners(this);
            }

            if (m_lineStyle != null)
            {
                result |= m_lineStyle.SetSubNodeOwners(this);
            }

            if ((m_ownerNode != null) && (m_ownerNode.m_viewXY != null))
            {
                ViewXY view = m_ownerNode.m_viewXY;

                // Assigning the stored index to itself runs the setter, which looks the axis up in
                // the view's list and throws if the index is out of range.
                if (m_xaxis == null)
                {
                    //Assign X axis by index
                    this.AssignXAxisIndex = this.AssignXAxisIndex;
                }
                else if (this.m_xaxis != null && view.m_listXAxes.IndexOf(m_xaxis) < 0)
                {
                    // An axis that is no longer in the view is dropped by assigning -1, which
                    // clears both the reference and the stored index.
                    this.AssignXAxisIndex = -1;
                }
            }

            return result;
        }

        public override bool IsMouseOver(int x, int y)
        {
            bool isOver = false;

            // The line counts as hit within 1 pixel either side: for X = 100 and width 2, any x
            // from 99 to 103 over the line's full height is inside.
            if ((x >= m_rectVerticalLine.X - 1 && x <= m_rectVerticalLine.Right + 1) && (y >= m_rectVerticalLine.Y && y <= m_rectVerticalLine.Bottom))
            {
                isOver = true;

            }
            else
            {
                isOver = false;
                // Every track point rectangle is tested with inclusive edges, and any single hit
                // makes the result true.
                foreach (RectangleF r in m_listTrackPointRectangles)
                {
                    if ((x >= r.X && x <= r.Right) && (y >= r.Y && y <= r.Bottom))
                    {
                        isOver = true;
                    }
                }

            }
            return isOver;
        }

        internal override bool MouseEvent(MouseEventArgs e, MouseEventType evt, RelativeCoordinateHandler coordXHandler, bool mouseIsOverThisItem, bool performReleaseEvenIfMouseIsNotOverThis)
        {
            // Cursors that are hidden, have mouse interaction off, or lack a view ignore mouse
            // input and report it as unhandled.
            if (m_ownerNode == null || m_ownerNode.m_viewXY == null || m_bMouseInteraction == false || m_bVisible == false)
            {
                return false;
            }

            // The base is always told the mouse is over this item; the caller's hit test is used
            // only for the state reset at the end.
            bool result = base.MouseEvent(e, evt, coordXHandler, true, performReleaseEvenIfMouseIsNotOverThis);

            if (m_eMouseState == ObjectMouseState.Drag)
            {
                bool sortSeriesRequired = false;

                _mouseDownX = m_iMouseX;

                // A click, double click or release arriving while the mouse is off the cursor ends
                // the drag without moving it and requests a redraw.
                if (!m_bMouseOver)
                {
                    if (evt == MouseEventType.Clicked || evt == MouseEventType.DoubleClicked || evt == MouseEventType.Up)
                    {
                        m_eMouseState = ObjectMouseState.Idle;
                        base.m_bRecalculateGraph = true;
                        return true;
                    }
                }

                result = true;

                // Kept to decide after the update whether a redraw is needed.
                double oldValue = m_dXValue;

                try
                {
                    m_xaxis.CoordToValue(m_iMouseX, out _positionBeforeMove, false);
                    // Starts from the current position, so a single-point candidate of a series
                    // type not listed below leaves the cursor where it is.
                    double valueAtMouseX = m_dXValue;

                    if (m_bSnapToPoints)
                    {
                        bool snapCalculateSuccess = false;
                        int nearestScreenX = 0;
                        // int.MaxValue makes the first solved series the nearest one.
                        int distToNearestMouseX = int.MaxValue;
                        PointLineSeriesBase nearestLineSeries = null;
                        LineSeriesCoordinateSolveResult nearestSolve = new LineSeriesCoordinateSolveResult();
                        nearestSolve.MinIndex = 0;
                        nearestSolve.PointCount = int.MinValue;


                        // High-low series are appended to the line series list so both kinds take
                        // part in snapping.
                        IList<PointLineSeriesBase> lstSeries = m_ownerNode.m_viewXY.GetAllLineSeries();
                        IList<HighLowSeriesBase> lstHighLow = m_ownerNode.m_viewXY.GetAllHighLowSeries();
                        foreach (HighLowSeriesBase hls in lstHighLow)
                        {
                            lstSeries.Add(hls);
                        }

                        foreach (PointLineSeriesBase pls in lstSeries)
                        {
                            // Candidates must implement ITrackable, have cursor tracking enabled
                            // and use this cursor's X axis.
                            if (pls is ITrackable && pls.m_bEnableCursorTracking && pls.m_xaxis == this.m_xaxis)
                            {
                                LineSeriesCoordinateSolveResult solve = pls.SolveYCoordAtXCoord(m_iMouseX);
                                if (solve.SolveStatus == SolveStatus.Ok)
                                {
                                    snapCalculateSuccess = true;
                                    // A changed nearest point index is stored per series and marks
                                    // re-sorting as needed, even if the cursor value ends up
                                    // unchanged.
                                    if (pls.m_iPrevLineSeriesCursorPointIndex != solve.MinIndex)
                                    {
                                        sortSeriesRequired = true;
                                        pls.m_iPrevLineSeriesCursorPointIndex = solve.MinIndex;
                                    }


                                    int distToScreenX = Math.Abs(m_iMouseX - solve.NearestX);
                                    // Strict less-than keeps the earlier series when two are
                                    // equally near.
                                    if (distToScreenX < distToNearestMouseX)
                                    {
                                        distToNearestMouseX = distToScreenX;
                                        nearestScreenX = solve.NearestX;
                                        nearestLineSeries = pls;
                                        nearestSolve = solve;
                                    }
                                }
                            }
                        }

                        if (snapCalculateSuccess)
                        {
                            // With a single data point, X is read straight from that point in the
                            // series' data array instead of converting a screen pixel back.
                            if (nearestSolve.PointCount == 1)
                            {
                                //Only one data point
                                if (nearestLineSeries is HighLowSeriesBase)
                                {
                                    valueAtMouseX = (nearestLineSeries as HighLowSeriesBase).m_aPoints[nearestSolve.MinIndex].X;
                                }
                                else if (nearestLineSeries is FreeformPointLineSeries)
                                {
                                    valueAtMouseX = (nearestLineSeries as FreeformPointLineSeries).m_aPoints[nearestSolve.MinIndex].X;
                                }
                                else if (nearestLineSeries is PointLineSeries)
                                {
                                    PointLineSeries series = (nearestLineSeries as PointLineSeries);
                                    if (series.m_pointsType == PointsType.ErrorPoints)
                                    {
                                        valueAtMouseX = series.m_aPointsWithErrors[nearestSolve.MinIndex].X;
                                    }
                                    else
                                    {
                                        valueAtMouseX = series.m_aPoints[nearestSolve.MinIndex].X;
                                    }
                                }
                                else if (nearestLineSeries is SampleDataSeries)
                                {
                                    SampleDataSeries series = (nearestLineSeries as SampleDataSeries);
                                    // X comes from the first timestamp and the sampling rate:
                                    // first stamp 2.0, index 10 and rate 100 give 2.0 + 10 / 100 =
                                    // 2.1.
                                    valueAtMouseX = series.m_dFirstSampleTimeStamp + (nearestSolve.MinIndex / series.m_dSamplingFrequency);
                                }
                            }
                            else
                            {
                                // Otherwise the nearest series' screen X is converted back to an
                                // axis value.
                                m_xaxis.CoordToValue(nearestScreenX, out valueAtMouseX, true);
                            }
                        }
                        else
                        {
                            // When no series could be solved, snapping falls back to the unsnapped
                            // mouse value.
                            valueAtMouseX = _positionBeforeMove;
                        }

                        // Assigning through the property raises PositionChanged and notifies the
                        // owner when the value changed.
                        this.ValueAtXAxis = valueAtMouseX;
                    }
                    else
                    {
                        this.ValueAtXAxis = _positionBeforeMove;
                    }
                }
                catch
                {


                }

                // Set after ValueAtXAxis, whose setter clears it; reversing the order would leave
                // it false.
                m_bMustPerformStopPositionCalculation = true;


                // A redraw is needed when the value moved, the mouse state changed, or a series'
                // nearest point changed while the value stayed the same.
                m_bRecalculateGraph = oldValue != m_dXValue || m_eMouseStateOld != m_eMouseState || sortSeriesRequired && oldValue == m_dXValue;
            }
            // When the mouse is off the cursor and no drag is running, any state other than
            // Selecting or Idle falls back to Idle.
            if (!mouseIsOverThisItem && !m_bMouseOver && m_eMouseState != ObjectMouseState.Drag && m_eMouseState != ObjectMouseState.Selecting && m_eMouseState != ObjectMouseState.Idle)
            {
                m_eMouseState = ObjectMouseState.Idle;
            }
            return result;

        }



        public override void SetProperCursor()
        {
            // The vertical split pointer shows only when moving by mouse is allowed and the cursor
            // is hovered, dragged, selecting, selected or being released; every other case gets
            // the default pointer.
            if (m_bMoveByMouse)
            {

                if (m_eMouseState == ObjectMouseState.IdleMouseOver ||
                    m_eMouseState == ObjectMouseState.Drag ||
                    m_eMouseState == ObjectMouseState.Selecting ||
                    m_eMouseState == ObjectMouseState.Selected ||
                    m_eMouseState == ObjectMouseState.Release)
                {

                    SetChartCursor(MouseCursors.VSplit);
                    return;

                }

            }

            SetChartCursor(MouseCursors.Default);
        }

        public override string ToString()
        {
            return "";
        }

        #endregion Overrides
    }

}
