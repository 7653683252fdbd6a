/*
 * Defines a vertical cursor on an XY view that marks an X value on one X axis and can track the
 * line and high-low series drawn against that axis. The axis is held both as the XAxis reference
 * and as an index into the view's X-axis list, and SetOwner and AssignXAxisIndex keep the two in
 * step whenever the chart is ready. Position changes go through SetXValue_Exec, which raises
 * PositionChanged (or lets handlers cancel rendering) and then notifies the chart. During a mouse
 * drag, ProcessMouseEvent converts the mouse X to an axis value, optionally snaps it to the
 * nearest tracked series point, and feeds the result to SetXValue_Exec. IsMouseOver hit-tests
 * against the line and track-point rectangles stored on the cursor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;

using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;
using Arction.RenderingEngine;
using A;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.Views.ViewXY
{
    /// <summary>
    /// Line series cursor allows tracking and evaluating line series values.
    /// </summary>
    [Serializable]
    [Description("Line series cursor allows tracking and evaluating line series values.")]
    public partial class LineSeriesCursor : MouseMoveItem, IDisposable
    {

        #region Event management

        /// <summary>
        /// Cursor position on X-axis has changed.
        /// </summary>
        [field: NonSerialized]
        [Description("Cursor position on X-axis has changed.")]
        public event PositionChangedEventHandler PositionChanged;

        /// <summary>
        /// The delegate to use for handlers that receive the PositionChanged event.
        /// </summary>
        [Description("The delegate to use for handlers that receive the PositionChanged event.")]
        public delegate void PositionChangedEventHandler(object sender, PositionChangedEventArgs e);

        /// <summary>
        /// Builds the event arguments now but defers the handler call by adding an invoker to the
        /// caller's queue. The current PositionChanged delegate is captured when the invoker is
        /// created, so handlers added later are not part of that invocation. With no subscribers,
        /// nothing is enqueued.
        /// </summary>
        internal void QueuePositionChangedEvent(Queue<ExtendedMethodInvoker> queue,
      double newValue)
        {
            if (PositionChanged != null)
            {
                PositionChangedEventArgs args = new PositionChangedEventArgs();
                args.CancelRendering = false;
                args.NewValue = newValue;
                args.Cursor = this;

                ExtendedMethodInvoker invoker = new ExtendedMethodInvoker(PositionChanged,
                   new object[] { this, args });
                queue.Enqueue(invoker);
            }
        }

        #endregion



        #region Constructors, destructors and initializers

        /// <summary>
        /// Constructor.
        /// </summary>
        [Description("Constructor.")]
        public LineSeriesCursor(ViewXY owner, AxisX axisX) : base(owner)
        {
            XAxis = axisX;
            // The axis index is resolved only when the view already has an owning chart; otherwise
            // it keeps its default of 0. An axis not found in the list, or a missing list, gives
            // -1.
            if (owner.Owner != null) m_iAssignXAxisIndex = owner.m_listXAxes != null ? owner.m_listXAxes.IndexOf(axisX) : -1;

            // Both styles must exist before use, because the property setters and Dispose assume
            // owned style objects are present.
            InitOwnedClassMembers();



        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public LineSeriesCursor() : base()
        {
            InitOwnedClassMembers();

        }

        /// <summary>
        /// Called by both constructors, and indirectly when a null style is assigned, so every
        /// cursor always ends up with a line style and a track-point style.
        /// </summary>
        void InitOwnedClassMembers()
        {
            InitLineStyle();

            InitTrackPoint();
        }

        void InitLineStyle()
        {
            m_lineStyle = new LineStyle(this);
            m_lineStyle.m_color = DefaultColors.LineSeriesCursor;
            // The default line is 5 px wide.
            m_lineStyle.m_fWidth = 5.0f;
        }

        void InitTrackPoint()
        {
            // Default track point: a 16x16 cross turned 45 degrees with no border, drawn in
            // semi-transparent black and white (alpha 150 of 255).
            m_pointStyle = new PointShapeStyle(this);
            m_pointStyle.m_enumShape = Shape.Cross;
            m_pointStyle.m_fAngle = 45.0f;
            m_pointStyle.m_fBorderWidth = 0.0f;
            m_pointStyle.m_fHeight = 16.0f;
            m_pointStyle.m_fWidth = 16.0f;
            m_pointStyle.m_color1 = Color.FromArgb(150, Color.Black);
            m_pointStyle.m_color2 = Color.FromArgb(150, Color.White);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        [Description("Clean up any resources being used.")]
        protected override void Dispose(bool disposing)
        {
            // Owned objects are disposed only on explicit disposal. The fields are set to null
            // below in both cases, so the cursor cannot be reused after Dispose.
            if (disposing)
            {
                // free other state (managed objects).
                if (m_pointStyle != null) m_pointStyle.Dispose();


                if (m_lineStyle != null) m_lineStyle.Dispose();



                if (m_listTrackPointRectangles != null) m_listTrackPointRectangles.Clear();


                if (m_tempDrawData != null) m_tempDrawData.Dispose();


            }

            // set large fields to null.
            m_pointStyle = null;
            m_lineStyle = null;
            m_listTrackPointRectangles = null;
            m_tempDrawData = null;


            // The base class is disposed last, after this class has released its own members.
            base.Dispose(disposing);
        }

        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {

        }


        #endregion




        #region Member

        /// <summary>
        /// Stored axis index. It is used whenever XAxis cannot be resolved against a ready chart,
        /// and -1 means no axis is assigned.
        /// </summary>
        internal int m_iAssignXAxisIndex = 0;
        internal CursorStyle m_enumStyle = CursorStyle.PointTracking;
        internal LineStyle m_lineStyle;
        internal bool m_bThinHairCross = false;
        internal bool m_bHairCrossColorMixing = false;
        internal PointShapeStyle m_pointStyle;
        internal bool m_bFullHeight = false;
        internal bool m_bSnapToPoints = false;

        internal bool m_bIndicateTrackYRange = false;
        internal bool m_bBehind = false;

        /// <summary>
        /// The fields marked NonSerialized below hold per-render or per-drag working data and are
        /// not persisted.
        /// </summary>
        [NonSerialized]
        internal int m_iVertical_HalfBoundingPxWidth;
        [NonSerialized]
        internal int m_iPrevPosX;
        [NonSerialized]
        internal DrawData m_tempDrawData;

        #endregion

        /// <summary>
        /// Current cursor position in X-axis units. It is written directly by SetXValue, and
        /// through SetXValue_Exec when change handling is needed.
        /// </summary>
        internal double m_dXValue = 0.0;

        /// <summary>
        /// Screen rectangle of the vertical line. IsMouseOver hit-tests against it after widening
        /// it horizontally by MouseGrabPadding.
        /// </summary>
        internal RectangleF m_rectVerticalLine;

        /// <summary>
        /// Sets the position without raising PositionChanged or notifying the chart, unlike the
        /// ValueAtXAxis setter.
        /// </summary>
        internal void SetXValue(double val)
        {
            m_dXValue = val;
        }

        internal float m_fMouseGrabPadding = 1f;

        /// <summary>
        /// Screen rectangles of the drawn track points. IsMouseOver tests these without padding.
        /// </summary>
        internal List<RectangleF> m_listTrackPointRectangles = new List<RectangleF>();




        /// <summary>
        /// When the chart is ready, -1 clears the axis, an index inside the view's X-axis list
        /// selects that axis, and any other value throws. The chart is notified only if the axis
        /// instance actually changed. Example: with three X axes, an index of 2 selects the third
        /// axis and an index of 3 throws before the stored index is touched.
        /// </summary>
        void SetAssignXAxisIndex(int iVal)
        {
            if (OwnerChart.CheckIsRendering(false))
            {
                var x_valBefore = XAxis;
                if (iVal == -1)
                {
                    XAxis = null;
                }
                else
                {
                    if (iVal >= 0 && iVal < (OwnerChart.m_viewXY.m_listXAxes != null ? OwnerChart.m_viewXY.m_listXAxes.Count : 0))
                    {
                        XAxis = OwnerChart.m_viewXY.m_listXAxes[iVal];

                    }
                    else
                        throw new Exception(A.HM.C(36336));
                }

                m_iAssignXAxisIndex = iVal;
                if (XAxis != x_valBefore)
                {
                    NotifyChanged(this, this, 0u, "");
                }
            }
            // When the chart is not ready, only the index is stored and XAxis is left as it is, to
            // be resolved later by SetOwner.
            m_iAssignXAxisIndex = iVal;
        }

        /// <summary>
        /// Assigning null replaces the style with a fresh default one rather than leaving the
        /// cursor without a line style.
        /// </summary>
        void SetLineStyle(LineStyle val)
        {
            m_lineStyle = val;
            if (m_lineStyle != null)
                m_lineStyle.SetOwner(this);
            else
                InitLineStyle();
        }


        /// <summary>
        /// The defaulted flag is cleared even when the value is unchanged. An equal value then
        /// returns early, with no event and no notification.
        /// </summary>
        void SetXValue_Exec(double val)
        {
            IsCursorPositionDefaulted = false;

            if (m_dXValue == val)
                return;
            m_dXValue = val;

            uint m_UpdatedObjPropFlags = 0;
            bool m_bCancelRendering = false;
            // PositionChanged fires synchronously only when the chart is ready. A handler that
            // sets CancelRendering causes flag 32768 to be passed to NotifyChanged.
            if (OwnerChart.CheckIsRendering(false) && PositionChanged != null)
            {
                var e = new PositionChangedEventArgs();
                e.CancelRendering = m_bCancelRendering;
                e.NewValue = m_dXValue;
                e.Cursor = this;
                PositionChanged(this, e);
                m_bCancelRendering = e.CancelRendering;
            }
            if (m_bCancelRendering) m_UpdatedObjPropFlags |= 32768u;

            NotifyChanged(this, this, m_UpdatedObjPropFlags, "");

        }


        /// <summary>
        /// Same null handling as SetLineStyle: null restores the default cross-shaped track point.
        /// </summary>
        void SetTrackPoint(PointShapeStyle val)
        {
            m_pointStyle = val;
            if (m_pointStyle != null)
                m_pointStyle.SetOwner(this);
            else
                InitTrackPoint();
        }


        #region ** Properties ************ * Methods ***************




        [Browsable(false)]
        [Description("Owner view.")]
        public ViewXY OwnerView
        {
            get
            {
                return m_owner as ViewXY;
            }
        }



        #region All



        #region Methods

        /// <summary>
        /// Set subnode owners.
        /// </summary>
        [Description("Set subnode owners.")]
        internal override bool SetOwner(INodeOwner owner)
        {
            // The result combines, with OR, the cancel-rendering answers from the base class and
            // from both owned styles.
            bool m_bCancelRendering = base.SetOwner(owner);

            if (m_pointStyle != null) m_bCancelRendering |= m_pointStyle.SetOwner(this);

            if (m_lineStyle != null) m_bCancelRendering |= m_lineStyle.SetOwner(this);

            // Re-synchronises axis and index once a ready chart with an XY view is known.
            if (OwnerChart.CheckIsRendering(false) && OwnerChart.m_viewXY != null)
            {
                var viewXY = OwnerChart.m_viewXY;

                if (XAxis == null)
                {
                    // Assigning the index to itself runs SetAssignXAxisIndex, which resolves XAxis
                    // from the stored index.
                    this.AssignXAxisIndex = this.AssignXAxisIndex;

                }
                else if (XAxis != null)
                {
                    var x_index = viewXY.m_listXAxes != null ? viewXY.m_listXAxes.IndexOf(XAxis) : -1;
                    // The assigned axis is no longer in the view's list, so the cursor is detached
                    // by setting the index to -1, which also clears XAxis.
                    if (x_index < 0)
                    {
                        this.AssignXAxisIndex = -1;
                    }

                }
            }

            return m_bCancelRendering;
        }


        /// <summary>
        /// Coordinates are in screen pixels, converted first if they are given in
        /// device-independent pixels. Example: a line rectangle at X=100 with width 2 and padding 1
        /// accepts x from 99 to 103, within the rectangle's full vertical span.
        /// </summary>
        public override bool IsMouseOver(int x, int y, bool useDIP = false)
        {
            if (useDIP)
            {
                ConvertMouseCoordsFromDIP(ref x, ref y);
            }

            bool m_bIsMouseOver = false;
            if (x >= this.m_rectVerticalLine.X - this.MouseGrabPadding && x <= this.m_rectVerticalLine.Right + this.MouseGrabPadding && y >= this.m_rectVerticalLine.Y && y <= this.m_rectVerticalLine.Bottom)
            {
                m_bIsMouseOver = true;
            }
            else
            {
                m_bIsMouseOver = false;
                // Track-point rectangles are checked only when the line itself was missed. Any one
                // hit is enough.
                foreach (RectangleF rectP in this.m_listTrackPointRectangles)
                {
                    if (x >= rectP.X && x <= rectP.Right && y >= rectP.Y && y <= rectP.Bottom)
                    {
                        m_bIsMouseOver = true;
                    }
                }
            }



            return m_bIsMouseOver;
        }

        internal override bool ProcessMouseEvent(System.Windows.Forms.MouseEventArgs e, MouseEventType m_MouseEvent, MouseActionSorce clickState, bool bAllowStateChange, bool bAllowDrag, bool brightClickDoesntResetTracking)
        {

            // Without a chart and XY view, or when mouse interaction is off or the cursor is
            // hidden, the event is ignored and reported as not over.
            if (OwnerChart == null || OwnerChart.m_viewXY == null)
                return false;

            if (!m_bMouseInteraction || !m_bVisible) return false;
            // The base class always receives true for bAllowStateChange, so it can enter the Drag
            // state. The caller's flag is applied only at the end of this method.
            bool m_bIsMouseOver = base.ProcessMouseEvent(e, m_MouseEvent, clickState, true, bAllowDrag, brightClickDoesntResetTracking);


            if (m_MouseInteractionState == ObjectMouseState.Drag)
            {
                bool bMoved = false;

                // Remembers the mouse X seen during this drag step.
                m_iPrevPosX = this.m_iMouseX;


                // In non-sticky mode a click, double-click or button release ends the drag right
                // away, without moving the cursor for that event.
                if (!m_bStickyDrag)
                {
                    if (m_MouseEvent == MouseEventType.Clicked || m_MouseEvent == MouseEventType.DoubleClicked || m_MouseEvent == MouseEventType.Up)
                    {
                        m_MouseInteractionState = ObjectMouseState.Idle;
                        m_MouseInteractionStateEditorNotifyEvent = true;
                        return true;
                    }
                }

                // While dragging, the cursor counts as under the mouse even if the pointer has
                // left its rectangles.
                m_bIsMouseOver = true;




                var valBefore = m_dXValue;



                // Holds the solve result of the series whose nearest point is closest to the mouse
                // in pixels.
                LineSeriesCoordinateSolveResult solveResult = default(LineSeriesCoordinateSolveResult);
                try
                {
                    double X_val;


                    // Mouse pixel X converted to a value on the assigned X axis.
                    XAxis.ConvertScreenCoordinateFromAxis_calculation(m_iMouseX, out X_val, false);


                    var newVal_Raw = X_val;
                    var newVal_Snapped = m_dXValue;

                    // Snapping checks all line series plus all high-low series that are trackable,
                    // have cursor tracking enabled and use this cursor's X axis.
                    if (m_bSnapToPoints)
                    {
                        var pointFound = false;
                        // Starts at int.MaxValue so that the first successful solve always becomes
                        // the nearest candidate.
                        var nearestPxValue = (float)int.MaxValue;
                        PointLineSeriesBase nearestSeries = null;

                        solveResult.MinIndex = 0;
                        solveResult.PointCount = int.MinValue;

                        var seriesList = OwnerChart.m_viewXY.GetAllLineSeries();
                        foreach (var highLowSeries in OwnerChart.m_viewXY.GetAllHighLowSeries())
                            seriesList.Add(highLowSeries);

                        foreach (var series in seriesList)
                        {
                            if (series is ITrackable && series.m_bEnableCursorTracking && series.XAxis == XAxis)
                            {
                                var currentSolveResult = default(LineSeriesCoordinateSolveResult);
                                if (series is ISingleLineSeriesSolveResultReturningSeries)
                                    currentSolveResult = (series as ISingleLineSeriesSolveResultReturningSeries).SolveYCoordAtXCoord(m_iMouseX, false);

                                // Only successful solves take part. Each one updates that series'
                                // last hit index and marks the drag as moved when the index
                                // changed, even if the series is not the nearest.
                                if (currentSolveResult.SolveStatus == LineSeriesSolveStatus.OK)
                                {
                                    pointFound = true;


                                    if (series.YLastHitPointIndex != currentSolveResult.MinIndex)
                                    {
                                        bMoved = true;
                                        series.YLastHitPointIndex = currentSolveResult.MinIndex;
                                    }


                                    // Pixel distance between the mouse and the nearest data
                                    // point's X. The smallest distance wins, and on ties the
                                    // earlier series is kept.
                                    var pxValue = Math.Abs(m_iMouseX - currentSolveResult.NearestX);
                                    if (pxValue < nearestPxValue)
                                    {
                                        nearestPxValue = pxValue;
                                        nearestSeries = series;
                                        solveResult = currentSolveResult;
                                    }
                                }
                            }
                        }

                        if (pointFound)
                        {
                            // The winning point index is turned into an X value by reading it from
                            // the storage used by that series type. A type not listed here leaves
                            // the current position unchanged.
                            if (nearestSeries is HighLowSeriesBase)
                                newVal_Snapped = (nearestSeries as HighLowSeriesBase).m_points[solveResult.MinIndex].X;
                            else if (nearestSeries is FreeformPointLineSeries)
                                newVal_Snapped = (nearestSeries as FreeformPointLineSeries).m_aPoints[solveResult.MinIndex].X;
                            else if (nearestSeries is PointLineSeries)
                            {
                                var pointLineSeries = nearestSeries as PointLineSeries;
                                if (pointLineSeries.m_pointsType == PointsType.ErrorPoints)
                                    newVal_Snapped = pointLineSeries.m_pointsWithErrors[solveResult.MinIndex].X;
                                else
                                    newVal_Snapped = pointLineSeries.m_points[solveResult.MinIndex].X;
                            }
                            else if (nearestSeries is SampleDataSeries)
                            {
                                var sampleDataSeries = nearestSeries as SampleDataSeries;
                                // Sample data has no stored X, so X is derived from the first
                                // timestamp and the sampling rate. Example: first timestamp 2.0,
                                // frequency 100 and index 50 give 2.0 + 50/100 = 2.5.
                                newVal_Snapped = sampleDataSeries.m_dFirstSampleTimeStamp + solveResult.MinIndex / sampleDataSeries.m_dSamplingFrequency;
                            }
                        }
                        else
                        {
                            // No tracked series gave a point, so the unsnapped axis value is used.
                            newVal_Snapped = newVal_Raw; //Failed to snap.
                        }

                        IsCursorPositionDefaulted = true;
                        SetXValue_Exec(newVal_Snapped);
                    }
                    else
                    {
                        IsCursorPositionDefaulted = true;
                        SetXValue_Exec(newVal_Raw);
                        bMoved = newVal_Raw != m_dXValue;
                    }
                }
                catch
                {
                }

                // The editor is notified when the position changed, when the state differs from
                // the mouse-over state, or when some series' hit index moved while the X value
                // stayed the same.
                if (valBefore != m_dXValue || m_MouseInteractionState != m_MouseInteractionState_MouseOver || ((bMoved && valBefore == m_dXValue)))
                    m_MouseInteractionStateEditorNotifyEvent = true;
                else
                    m_MouseInteractionStateEditorNotifyEvent = false;

            }

            // If the caller does not allow state changes, any state other than Drag, Selecting or
            // Idle falls back to Idle, except in sticky-drag mode.
            if (!bAllowStateChange && !m_bStickyDrag && m_MouseInteractionState != ObjectMouseState.Drag && m_MouseInteractionState != ObjectMouseState.Selecting && m_MouseInteractionState != ObjectMouseState.Idle)
            {
                m_MouseInteractionState = ObjectMouseState.Idle;

            }
            return m_bIsMouseOver;
        }

        /// <summary>
        /// Shows the vertical split pointer only when the cursor can be moved by mouse and is
        /// hovered, dragged, selecting, selected or just released.
        /// </summary>
        public override void SetProperCursor()
        {
            if (m_bMoveByMouse && (m_MouseInteractionState == ObjectMouseState.IdleMouseOver || m_MouseInteractionState == ObjectMouseState.Drag || m_MouseInteractionState == ObjectMouseState.Selecting || m_MouseInteractionState == ObjectMouseState.Selected || m_MouseInteractionState == ObjectMouseState.Release))
            {
                SetChartCursor(MouseCursors.VSplit);
            }
            else
            {
                SetChartCursor(MouseCursors.Default);
            }
        }


        public override string ToString()
        {
            return string.Empty;
        }


        #endregion

        #region Properties


        [Description("Index of X-axis assigned to this cursor.")]
        [DefaultValue(0)]
        public int AssignXAxisIndex
        {
            // When the chart is ready and an axis is assigned, the index is read live from the
            // axis list, so it follows reordering. Otherwise the stored value is returned.
            get
            {
                if (OwnerChart.CheckIsRendering(false) && XAxis != null)
                {
                    return OwnerChart.m_viewXY.m_listXAxes.IndexOf(XAxis);
                }
                else
                {
                    return this.m_iAssignXAxisIndex;
                }
            }
            set
            {
                SetAssignXAxisIndex(value);
            }
        }




        [Description("Line style.")]
        public LineStyle LineStyle
        {
            get
            {
                return m_lineStyle;
            }
            set
            {
                // A null value installs the default line style, and the chart is notified in both
                // cases.
                SetLineStyle(value);
                NotifyChanged(this, this, 0u, "");
            }
        }

        [DefaultValue(false)]
        [Description("Draw haircross horizontal line as 1px width, otherwise as wide as vertical.")]
        public bool ThinHairCross
        {
            get
            {
                return m_bThinHairCross;
            }
            set
            {
                m_bThinHairCross = value;
                NotifyChanged(this, this, 0u, "");
            }
        }

        [DefaultValue(false)]
        [Description("Use cursor and dataseries colors or just cursor color for haircross.")]
        public bool HairCrossColorMixing
        {
            get
            {
                return m_bHairCrossColorMixing;
            }
            set
            {
                m_bHairCrossColorMixing = value;
                NotifyChanged(this, this, 0u, "");
            }
        }

        [Description("X-value.")]
        [DefaultValue(typeof(double), "0")]
        public double ValueAtXAxis
        {
            get
            {
                return m_dXValue;
            }
            // Goes through SetXValue_Exec, so PositionChanged can fire and an equal value causes
            // no notification.
            set
            {
                SetXValue_Exec(value);
            }
        }


        [DefaultValue(CursorStyle.PointTracking)]
        [Description("Cursor style.")]
        public CursorStyle Style
        {
            get
            {
                return this.m_enumStyle;
            }
            set
            {
                this.m_enumStyle = value;
                NotifyChanged(this, this, 0u, "");
            }
        }

        [Description("Tracking point style.")]
        public PointShapeStyle TrackPoint
        {
            get
            {
                return m_pointStyle;
            }
            // A null value installs the default cross-shaped track point.
            set
            {
                SetTrackPoint(value);
                NotifyChanged(this, this, 0u, "");
            }
        }
        [Description("Full cursor height.")]
        [DefaultValue(false)]
        public bool FullHeight
        {
            get
            {
                return m_bFullHeight;
            }
            set
            {
                this.m_bFullHeight = value;
                NotifyChanged(this, this, 0u, "");
            }
        }

        [DefaultValue(false)]
        [Description("When moving the cursor, jumps the cursor to nearest series point.")]
        public bool SnapToPoints
        {
            get
            {
                return m_bSnapToPoints;
            }
            // Clears the defaulted-position flag in addition to storing the snapping mode.
            set
            {
                this.m_bSnapToPoints = value;
                IsCursorPositionDefaulted = false;
                NotifyChanged(this, this, 0u, "");
            }
        }



        [Description("When Cursor style is set to 'TrackSeries', and multiple series values hit on same cursor X position, adjusts series tracking horizontal line height to match the minimum and maximum value on current cursor position.")]
        [DefaultValue(false)]
        public bool IndicateTrackingYRange
        {
            get
            {
                return m_bIndicateTrackYRange;
            }
            set
            {
                this.m_bIndicateTrackYRange = value;
                NotifyChanged(this, this, 0u, "");
            }
        }


        [Description("Is cursor visible or not.")]
        [DefaultValue(true)]
        public bool Visible
        {
            get
            {
                return m_bVisible;
            }
            set
            {
                this.m_bVisible = value;
                NotifyChanged(this, this, 0u, "");
            }
        }



        [Description("Is cursor behind series or front.")]
        [DefaultValue(false)]
        public bool Behind
        {
            get
            {
                return m_bBehind;
            }
            set
            {
                this.m_bBehind = value;
                NotifyChanged(this, this, 0u, "");
            }
        }


        [DefaultValue(1f)]
        [Description("Mouse grab padding is used to widen the mouse active area. The area is widened on both sides the specified amount.")]
        public float MouseGrabPadding
        {
            get
            {
                return m_fMouseGrabPadding;
            }
            // Notifies only when the requested value differs from the stored one, and clamps it to
            // the range 0 to 50. Example: 60 is stored as 50, and -3 is stored as 0.
            set
            {
                if (m_fMouseGrabPadding != value)
                {
                    if (value < 0)
                        m_fMouseGrabPadding = 0.0f;
                    else if (value > 50.0f)
                        m_fMouseGrabPadding = 50.0f;
                    else
                    {
                        m_fMouseGrabPadding = value;
                    }

                    NotifyChanged(this, this, 0u, "");
                }
            }
        }




        #endregion


        #endregion

        #endregion
    }
}
