/*
 * An event marker placed at an X value in a ViewXY chart, optionally bound by index to one of the
 * view's X axes and draggable with the mouse. Each of the five dependency properties has an m_
 * field copy. Its change callback writes the new value into that field and calls Invalidate(0),
 * and drawing and dragging read the fields. The full constructor fills the fields first and then
 * pushes them into the properties. While dragging, SetItemDragStartPosition records a grab offset,
 * and SetItemDragPosition turns mouse pixels into axis values in m_pointDragItem.
 * MouseStateEvaluation raises PositionChanged whenever the base evaluation moved the X value.
 */
using System;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.EventMarkers
{


    /// <summary>
    /// Chart event marker class.
    /// </summary>
    [Serializable]
    [System.ComponentModel.TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [System.ComponentModel.Description("Chart event marker class.")]
    public class ChartEventMarker : EventMarkerBase
    {
        /// <summary>
        /// These field copies start at the same defaults as the registered metadata: true, true, 0,
        /// GraphCenter and true.
        /// </summary>
        internal bool m_bBindToXAxis = true;
        internal bool m_bClipInsideXRange = true;
        internal int m_iAssignXAxisIndex = 0;
        internal ChartEventMarkerVerticalPosition m_enumVertPosition = ChartEventMarkerVerticalPosition.GraphCenter;
        internal bool m_bClipInsideGraph = true;

        /// <summary>
        /// Construct runs first so that the arguments overwrite the base defaults rather than the
        /// other way round.
        /// </summary>
        public ChartEventMarker(Views.ViewXY.ViewXY ownerView,
            PointShapeStyle symbol,
            ChartEventMarkerVerticalPosition verticalPos,
           bool bindToXAxis,
           Axes.AxisX axisX,
           double xValue,
           Titles.EventMarkerTitle label,
           PointInt offset)
            : base(ownerView)
        {
            Construct();

            m_dXValue = xValue;
            SetLabel(label);
            m_bBindToXAxis = bindToXAxis;
            // IndexOf returns -1 for an axis not in the view's list, so an unlisted axis and a
            // null axis both store -1, although AssignedXAxis still keeps the given axis.
            if (axisX != null)
                m_iAssignXAxisIndex = ownerView.m_listXAxes.IndexOf(axisX);
            else
                m_iAssignXAxisIndex = -1;
            AssignedXAxis = axisX;
            // Binding to the X axis also turns on clipping to its range, and unbinding turns it
            // off.
            m_bClipInsideXRange = bindToXAxis;
            SetSymbol(symbol);
            m_enumVertPosition = verticalPos;
            m_offset.m_iX = offset.X;
            m_offset.m_iY = offset.Y;


            //modify GUI button values here
            SetCurrentValue(BindToXAxisProperty, m_bBindToXAxis);
            // Together with the line above, these copy the fields into the dependency properties
            // with SetCurrentValue, which keeps any existing binding on the property. The equality
            // checks in the bool and position callbacks then find nothing to change.
            // ClipInsideGraph is not pushed and keeps its metadata default.
            SetCurrentValue(AssignXAxisIndexProperty, m_iAssignXAxisIndex);
            SetCurrentValue(ClipInsideXRangeProperty, m_bClipInsideXRange);
            SetCurrentValue(VerticalPositionProperty, m_enumVertPosition);
            // m_offset keeps its own X and Y dependency properties, which are synced from its
            // fields in the same way.
            m_offset.SetCurrentValue(PointIntXY.XProperty, m_offset.m_iX);
            m_offset.SetCurrentValue(PointIntXY.YProperty, m_offset.m_iY);

        }
       
        /// <summary>
        /// This is the form CreateInstanceCore uses when WPF clones the Freezable. The copied
        /// property values then reach the fields through the change callbacks.
        /// </summary>
        public ChartEventMarker() : base()
        {
            Construct();
        }

        public static readonly System.Windows.DependencyProperty BindToXAxisProperty =
            System.Windows.DependencyProperty.Register("BindToXAxis",
                typeof(bool),
                typeof(ChartEventMarker),
                new System.Windows.PropertyMetadata(true,
                   new System.Windows.PropertyChangedCallback(BindToXAxisChanged)));

        public static readonly System.Windows.DependencyProperty ClipInsideXRangeProperty =
            System.Windows.DependencyProperty.Register("ClipInsideXRange",
                typeof(bool),
                typeof(ChartEventMarker),
                new System.Windows.PropertyMetadata(true,
                   new System.Windows.PropertyChangedCallback(ClipInsideXRangeChanged)));

        public static readonly System.Windows.DependencyProperty ClipInsideGraphProperty =
            System.Windows.DependencyProperty.Register("ClipInsideGraph",
                typeof(bool),
                typeof(ChartEventMarker),
                new System.Windows.PropertyMetadata(true,
                   new System.Windows.PropertyChangedCallback(ClipInsideGraphChanged)));

        /// <summary>
        /// The index 0 selects the first X axis; -1 means no axis, as AssignXAxisIndexChanged
        /// handles it.
        /// </summary>
        public static readonly System.Windows.DependencyProperty AssignXAxisIndexProperty =
            System.Windows.DependencyProperty.Register("AssignXAxisIndex",
                typeof(int),
                typeof(ChartEventMarker),
                new System.Windows.PropertyMetadata(0,
                   new System.Windows.PropertyChangedCallback(AssignXAxisIndexChanged)));

        public static readonly System.Windows.DependencyProperty VerticalPositionProperty =
            System.Windows.DependencyProperty.Register("VerticalPosition",
                typeof(ChartEventMarkerVerticalPosition),
                typeof(ChartEventMarker),
                new System.Windows.PropertyMetadata(ChartEventMarkerVerticalPosition.GraphCenter,
                   new System.Windows.PropertyChangedCallback(VerticalPositionChanged)));

        /// <summary>
        /// As in most of the callbacks below, an unchanged value returns early, so setting the same
        /// value again does not trigger a redraw.
        /// </summary>
        internal static void BindToXAxisChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ChartEventMarker item = (ChartEventMarker)d;
            bool newValue = (bool)e.NewValue;

            if (item.m_bBindToXAxis == newValue)
                return;

            item.m_bBindToXAxis = newValue;

            item.Invalidate(0);
        }

        internal static void ClipInsideXRangeChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ChartEventMarker item = (ChartEventMarker)d;
            bool newValue = (bool)e.NewValue;

            if (item.m_bClipInsideXRange == newValue)
                return;

            item.m_bClipInsideXRange = newValue;

            item.Invalidate(0);
        }

        internal static void ClipInsideGraphChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ChartEventMarker item = (ChartEventMarker)d;
            bool newValue = (bool)e.NewValue;

            if (item.m_bClipInsideGraph == newValue)
                return;

            item.m_bClipInsideGraph = newValue;

            item.Invalidate(0);
        }

        /// <summary>
        /// This callback has no equality check. With an owner chart, -1 clears the axis, an index
        /// from 0 to Count-1 selects that axis, and any other value throws before the field is
        /// updated. For example, with two X axes, 1 selects the second axis and 2 throws. Without
        /// an owner chart, only the index is stored and SetSubNodeOwners resolves it later.
        /// </summary>
        internal static void AssignXAxisIndexChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ChartEventMarker item = (ChartEventMarker)d;
            int newValue = (int)e.NewValue;

            if (item.OwnerChart != null)
            {
                Axes.AxisX oldAxis = item.AssignedXAxis;
                if (newValue == -1)
                    item.AssignedXAxis = null;
                else
                    if (newValue >= 0 && newValue < item.OwnerChart.m_viewXY.m_listXAxes.Count)
                        item.AssignedXAxis = item.OwnerChart.m_viewXY.m_listXAxes[newValue];
                    else
                        throw new Exception("Bad index value.");
                item.m_iAssignXAxisIndex = newValue;
                // Redraw only when the resolved axis really differs, so choosing the index of the
                // current axis again stays silent.
                if (item.AssignedXAxis != oldAxis)
                    item.Invalidate(0);
            }
            else
                item.m_iAssignXAxisIndex = newValue;
        }

        internal static void VerticalPositionChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ChartEventMarker item = (ChartEventMarker)d;
            ChartEventMarkerVerticalPosition newValue = (ChartEventMarkerVerticalPosition)e.NewValue;

            if (item.m_enumVertPosition == newValue)
                return;

            item.m_enumVertPosition = newValue;

            item.Invalidate(0);
        }

        /// <summary>
        /// Gets or sets if the marker is bound to X axis by XValue. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets if the marker is bound to X axis by XValue. This is a dependency property.")]
        [System.ComponentModel.DefaultValue(true)]
        public bool BindToXAxis
        {
            get
            {
                return (bool)GetValue(BindToXAxisProperty);
            }
            set
            {
                SetValue(BindToXAxisProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets if clips inside X axis range. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets if clips inside X axis range. This is a dependency property.")]
        [System.ComponentModel.DefaultValue(true)]
        public bool ClipInsideXRange
        {
            get
            {
                return (bool)GetValue(ClipInsideXRangeProperty);
            }
            set
            {
                SetValue(ClipInsideXRangeProperty, value);
            }
        }
        /// <summary>
        /// Gets or sets if marker is drawn inside graph area. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets if marker is drawn inside graph area. This is a dependency property.")]
        [System.ComponentModel.DefaultValue(true)]
        public bool ClipInsideGraph
        {
            get
            {
                return (bool)GetValue(ClipInsideGraphProperty);
            }
            set
            {
                SetValue(ClipInsideGraphProperty, value);
            }
        }

        [System.ComponentModel.Description("Gets or sets index of X axis assigned to this series. Give -1 when you don't want to assign it yet to any X axis. This is a dependency property.")]
        [System.ComponentModel.DefaultValue(0)]
        public int AssignXAxisIndex
        {
            get
            {
                return (int)GetValue(AssignXAxisIndexProperty);
            }
            set
            {
                SetValue(AssignXAxisIndexProperty, value);
            }
        }

        [System.ComponentModel.Description("Gets or sets event marker vertical position. This is a dependency property.")]
        [System.ComponentModel.DefaultValue(ChartEventMarkerVerticalPosition.GraphCenter)]
        public ChartEventMarkerVerticalPosition VerticalPosition
        {
            get
            {
                return (ChartEventMarkerVerticalPosition)GetValue(VerticalPositionProperty);
            }
            set
            {
                SetValue(VerticalPositionProperty, value);
            }
        }

        #region Constructor function

        /// <summary>
        /// For deep copy
        /// </summary>
        /// <returns></returns>
        protected override System.Windows.Freezable CreateInstanceCore()
        {
            // Freezable cloning creates the clone through this method, so it must return the
            // concrete marker type.
            return (new ChartEventMarker());
        }

        protected override void Construct()
        {
            base.Construct();

            // Markers start visible. MouseStateEvaluation ignores markers that are not visible.
            m_bVisible = true;
        }
        #endregion

        #region Mouse handling

        /// <summary>
        /// Delegate for event PositionChanged.
        /// </summary>
        [System.ComponentModel.Description("Delegate for event PositionChanged.")]
        public delegate void PositionChangedHandler(ChartEventMarker sender, double x);
        /// <summary>
        /// Event marker X value has been changed.
        /// </summary>
        [System.ComponentModel.Description("Event marker X or Y value has been changed.")]
        public event PositionChangedHandler PositionChanged;

        /// <summary>
        /// Records the offset from the press point to the symbol centre, so later drag steps move
        /// the marker by that grab point and not by its corner.
        /// </summary>
        protected override void SetItemDragStartPosition()
        {
            // X and Y hold the mouse-down point in chart pixels.
            X = m_labelPage0.X;
            Y = m_labelPage0.Y;

            Axes.AxisX axisX = this.AssignedXAxis;
            Views.ViewXY.ViewXY view = this.OwnerChart.m_viewXY;
            if (axisX == null && view.m_listXAxes.Count > 0)
                axisX = view.m_listXAxes[0];

            // The grab offset is the symbol centre minus the press point. For example, a symbol at
            // x=100 with width 10 and a press at x=103 gives (int)(100+5)-103 = 2. Adding 2 to
            // later mouse X values keeps the same part of the symbol under the cursor.
            m_iMouseOffsetXStartDrag = (int)(m_rectSymbolPage0.X + m_symbol.Width / 2f) - m_labelPage0.X;
            m_iMouseOffsetYStartDrag = (int)(m_rectSymbolPage0.Y + m_symbol.Height / 2f) - m_labelPage0.Y;
        }

        /// <summary>
        /// This converts the mouse position plus the grab offset into axis values. It falls back to
        /// X axis [0] when no axis is assigned or binding is off, and to Y axis [0] when no Y axis
        /// is assigned, so the view needs at least one axis of each kind.
        /// </summary>
        protected override void SetItemDragPosition(int mouseX, int mouseY)
        {
            if (this.OwnerChart != null && this.OwnerChart.m_viewXY != null)
            {
                Axes.AxisX axisX = this.AssignedXAxis;
                Axes.AxisY axisY = this.AssignedYAxis;
                Views.ViewXY.ViewXY view = this.OwnerChart.m_viewXY;
                if (axisX == null || !m_bBindToXAxis)
                    axisX = view.m_listXAxes[0];
                if (axisY == null)
                    axisY = view.m_listYAxes[0];

                if (axisX != null && axisY != null)
                {
                    double dx;
                    // X is clamped to the axis range when either clipping flag is on.
                    axisX.CoordToValue(mouseX + m_iMouseOffsetXStartDrag, out dx, m_bClipInsideGraph || m_bClipInsideXRange);
                    double dy;
                    // The row is shifted back by the marker's vertical pixel offset before it is
                    // converted.
                    int iNewY = mouseY + m_iMouseOffsetYStartDrag - m_offset.m_iY;
                    if (m_bClipInsideGraph)
                    {
                        // ClipInsideGraph clamps the row between the top margin and the chart
                        // height minus the bottom margin. For example, margins of 20 and 30 on a
                        // 400-pixel chart keep it within 20 to 370.
                        if (iNewY < this.OwnerChart.m_viewXY.m_iMarginTop)
                            iNewY = this.OwnerChart.m_viewXY.m_iMarginTop;
                        else
                            if (this.OwnerChart.ChartHeight - this.OwnerChart.m_viewXY.m_iMarginBottom < iNewY)
                                iNewY = this.OwnerChart.ChartHeight - this.OwnerChart.m_viewXY.m_iMarginBottom;
                    }
                    axisY.CoordToValue(iNewY, out dy);
                    // This only records the drag target; the marker's own X value is not changed
                    // here.
                    m_pointDragItem = new PointDouble2D(dx, dy);
                }
            }
        }

        /// <summary>The drag target, axis values.</summary>
        internal PointDouble2D m_pointDragItem;

        /// <summary>
        /// Markers that are hidden or have mouse interaction off return false without running the
        /// base evaluation. Otherwise m_dXValue is saved first so a move made by the base can be
        /// detected. A move forces the result to true and raises PositionChanged with the new X.
        /// </summary>
        internal override bool MouseStateEvaluation(
           System.Windows.Input.MouseEventArgs e,
           MouseEventType eMouseEventType,
           ChartMouseEvens eChartEvent,
           bool bAnnotationGroupHandled,
           bool bObjectGroupHandled)
        {
            if (!m_bVisible)
                return false;
            if (!m_bMouseInteraction)
                return false;

            double dbOldX = this.m_dXValue;
            bool bMouseStateChanged = base.MouseStateEvaluation(e,
               eMouseEventType,
               eChartEvent,
               bAnnotationGroupHandled,
               bObjectGroupHandled);

            if (m_dXValue != dbOldX && m_bVisible)
            {
                bMouseStateChanged = true;
                if (this.PositionChanged != null)
                    PositionChanged(this, m_dXValue);
            }

            return bMouseStateChanged;
        }
        #endregion

        /// <summary>
        /// This resolves an index that was stored before an owner existed. If no X axis is
        /// assigned, binding is on and the index is within 0 to Count-1, that axis is assigned. An
        /// index of -1 or one out of range leaves the marker without an axis.
        /// </summary>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool bSet = base.SetSubNodeOwners(ownerNode);

            if (AssignedXAxis == null && m_bBindToXAxis && OwnerChart != null && OwnerChart.m_viewXY != null && OwnerChart.m_viewXY.m_listXAxes != null 
                && m_iAssignXAxisIndex >=0 && m_iAssignXAxisIndex < OwnerChart.m_viewXY.m_listXAxes.Count)
            {
                AssignedXAxis = OwnerChart.m_viewXY.m_listXAxes[m_iAssignXAxisIndex];
            }

            return bSet;
        }

        #region Component Model serialization
        public override string ToString()
        {
            return "";
        }
        #endregion
    
        #region Written from the callers
        // The axes the marker is bound to (AssignedXAxis/AssignedYAxis; the X axis calls the field m_xAxis): the mouse
        // item's m_axisX/m_axisY, which the frame binds and draws the marker by (m_axisx, SetReferences), the press point
        // a drag starts from, and the grab offset from it to the symbol (the drag offset the marker's drag reads).
        internal Axes.AxisX m_xAxis
        {
            get { return m_axisX; }
            set { m_axisX = value; }
        }

        internal Axes.AxisY m_yAxis
        {
            get { return m_axisY; }
            set { m_axisY = value; }
        }

        /// <summary>
        /// This is built on each read from the latest mouse-down coordinates.
        /// </summary>
        internal System.Drawing.Point m_labelPage0
        {
            get { return new System.Drawing.Point(MouseDownX, MouseDownY); }
        }
        /// <summary>
        /// In this class, these two fields are written only by SetItemDragStartPosition.
        /// </summary>
        internal int X;
        internal int Y;
        internal int m_iMouseOffsetXStartDrag
        {
            get { return m_iDragOffsetX; }
            set { m_iDragOffsetX = value; }
        }
        internal int m_iMouseOffsetYStartDrag
        {
            get { return m_iDragOffsetY; }
            set { m_iDragOffsetY = value; }
        }

        /// <summary>
        /// AssignedXAxis, m_xAxis and m_axisX share one storage, so setting any of them changes the
        /// axis used by dragging and by SetSubNodeOwners.
        /// </summary>
        internal Axes.AxisX AssignedXAxis
        {
            get { return m_xAxis; }
            set { m_xAxis = value; }
        }

        internal Axes.AxisY AssignedYAxis
        {
            get { return m_yAxis; }
            set { m_yAxis = value; }
        }
        #endregion
}
}
