using System;

namespace Arction.WPF.LightningChartUltimate.EventMarkers
{
    /// <summary>
    /// Event marker base class.
    /// </summary>
    [Serializable]
    [System.ComponentModel.TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [System.ComponentModel.Description("Event marker base class.")]
    public abstract class EventMarkerBase : EventMarkerCommonBase
    {
        /// <summary>
        /// Backing copy of XValue. Drag and the property callback both write it; the callback
        /// compares against it to skip redundant work.
        /// </summary>
        internal double m_dXValue = 0;

        internal EventMarkerBase() : base()
        {
        }

        public EventMarkerBase(IChartNode owner)
            : base(owner)
        {
        }

        public static readonly System.Windows.DependencyProperty XValueProperty =
            System.Windows.DependencyProperty.Register("XValue",
                typeof(double),
                typeof(EventMarkerBase),
                new System.Windows.PropertyMetadata(0.0,
                   new System.Windows.PropertyChangedCallback(XValueChanged)));

        /// <summary>
        /// SeriesEventMarker instances are ignored here, so setting XValue on them only stores the
        /// dependency value and never updates m_dXValue, raises PositionChanged or invalidates.
        /// </summary>
        internal static void XValueChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if (d is SeriesEventMarker)
                return;

            EventMarkerBase item = (EventMarkerBase)d;
            double newValue = (double)e.NewValue;

            // Stops a loop when the drag code has already stored the value in m_dXValue and then
            // pushes it through SetCurrentValue: the callback sees equal values and returns.
            if (item.m_dXValue == newValue)
                return;

            item.m_dXValue = newValue;

            // Handlers can set cancelRendering through the ref argument; the event is raised only
            // when the marker belongs to a chart.
            bool cancelRendering = false;
            if (item.OwnerChart != null && item.PositionChanged != null)
                item.PositionChanged(item, item.m_dXValue, ref cancelRendering);

            uint uiChanges = 0;
            // A cancel request adds flag 0x8000 to the invalidation mask, so Invalidate receives
            // 0x8000 instead of 0.
            if (cancelRendering)
                uiChanges |= 0x8000u;
            item.Invalidate(uiChanges);
        }
        /// <summary>
        /// Gets or sets X value of event. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets X value of event. This is a dependency property.")]
        [System.ComponentModel.DefaultValue(typeof(double), "0")]
        public double XValue
        {
            get
            {
                return (double)GetValue(XValueProperty);
            }
            set
            {
                SetValue(XValueProperty, value);
            }
        }

        #region Mouse handling

        /// <summary>
        /// While the marker is dragged, this turns the mouse position into a new position. Markers
        /// that are hidden or have mouse interaction off never react.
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

            // ContinueEvaluation is passed instead of the caller's event so the base evaluation
            // goes on into this drag handling.
            bool bMouseStateChanged = base.MouseStateEvaluation(e,
               eMouseEventType,
               ChartMouseEvens.ContinueEvaluation,
               bAnnotationGroupHandled,
               bObjectGroupHandled);

            if (m_eMouseObjectState == MouseItemBase.ObjectMouseState.Drag)
            {
                // Every drag step reports a state change, even when the position does not move.
                bMouseStateChanged = true;

                try
                {
                   #region XValue
                  
                   // True when the position comes from the pixel offset and not from an X value,
                   // so the axis conversion below is skipped.
                   bool bRendererCalcXValue = false;
                   if (this is ChartEventMarker) //if owner changes event marker it needs to be supported here
                   {
                       ChartEventMarker item = (ChartEventMarker)this;
                       // An unbound chart marker follows the mouse in screen pixels: the mouse
                       // point is stored in the offset and XValue stays as it was.
                       if (!item.m_bBindToXAxis)
                       {
                           //attach marker offset here
                           m_offset.m_iX = m_iMouseX;
                           m_offset.m_iY = m_iMouseY;
                           bRendererCalcXValue = true;


                           //modify GUI button values here               
                           if (m_offset != null)
                           {
                               m_offset.SetCurrentValue(PointIntXY.XProperty, m_iMouseX);
                               m_offset.SetCurrentValue(PointIntXY.YProperty, m_iMouseY);
                           }
                       }
                   }

                    // Without an assigned X axis, dX stays 0, so dragging such a marker moves
                    // XValue to 0.
                    if (!bRendererCalcXValue)
                    {
                       double dX = 0;
                       Axes.AxisX axisBoundXAxis = null;
                       bool bClipInsideGraph = false;
                       if (this is ChartEventMarker)
                       {
                           ChartEventMarker item = (ChartEventMarker)this;
                           axisBoundXAxis = item.AssignedXAxis;
                           bClipInsideGraph = item.m_bClipInsideGraph;
                       }
                       else
                       if (this is SeriesEventMarker)
                       {
                           SeriesEventMarker item = (SeriesEventMarker)this;
                           axisBoundXAxis = item.AssignedXAxis;
                           bClipInsideGraph = item.m_bClipInsideGraph;
                       }

                       if (axisBoundXAxis != null)
                       {
                           // With the start-drag offset the grab point is kept: for example, mouse
                           // at 200 with offset -6 converts pixel 194. The plain path always clips
                           // to the graph.
                           if (m_bOffsetDispositionInMouseItemStartDrag)
                               axisBoundXAxis.CoordToValue(m_iMouseX + m_iMouseOffsetXStartDrag, out dX, bClipInsideGraph);
                           else
                               axisBoundXAxis.CoordToValue(m_iMouseX, out dX, true);
                       }

                       // m_dXValue is set before SetCurrentValue so that XValueChanged sees an
                       // equal value and returns early.
                       m_dXValue = dX;

                       //modify GUI button values here                                  
                       SetCurrentValue(XValueProperty, m_dXValue);
                    }
                   #endregion
                }
                catch
                {
                }
            }

            return bMouseStateChanged;
        }

        /// <summary>
        /// Hit test against the symbol rectangle on either page. Edges count as inside because both
        /// comparisons include equality.
        /// </summary>
        public override bool IsMouseOver(int x, int y)
        {
            return
                  (x >= m_rectSymbolPage0.X && x <= m_rectSymbolPage0.Right && y >= m_rectSymbolPage0.Y && y <= m_rectSymbolPage0.Bottom)
               || (x >= m_rectSymbolPage1.X && x <= m_rectSymbolPage1.Right && y >= m_rectSymbolPage1.Y && y <= m_rectSymbolPage1.Bottom);
        }
        #endregion

        /// <summary>
        /// When the owner chart is not yet known, it is taken from the series' view or directly
        /// from the view.
        /// </summary>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool bSet = base.SetSubNodeOwners(ownerNode);

            if (ownerNode != this && OwnerChart == null)
            {
                //take range holder from series if attached
                if (OwnerNode is SeriesXY.SeriesBaseXY)
                {
                    SeriesXY.SeriesBaseXY item = (SeriesXY.SeriesBaseXY)OwnerNode;
                    // The series' owner node is cast to ViewXY. Any other owner type throws
                    // InvalidCastException here.
                    Views.ViewXY.ViewXY chart = (Views.ViewXY.ViewXY)item.OwnerNode;
                    if (chart != null)
                    {
                        OwnerChart = chart.OwnerChart;
                    }
                    // Reports success even when the series has no view yet and OwnerChart stays
                    // null.
                    bSet = true;
                }
                else //take range holder from chart if attached
                if (OwnerNode is Views.ViewXY.ViewXY)
                {
                    Views.ViewXY.ViewXY chart = (Views.ViewXY.ViewXY)OwnerNode;
                    OwnerChart = chart.OwnerChart;
                    bSet = true;
                }
            }

            return bSet;
        }

        /// <summary>
        /// Delegate for event PositionChanged.
        /// </summary>
        [System.ComponentModel.Description("Delegate for event PositionChanged.")]
        public delegate void PositionChangedHandler(EventMarkerBase sender, double newValue, ref bool cancelRendering);
        /// <summary>
        /// Event marker position on axis has been changed.
        /// </summary>
        [System.ComponentModel.Description("Event marker position on axis has been changed.")]
        [field: NonSerialized]
        public event PositionChangedHandler PositionChanged;

        #region Component Model serialization
        [System.Runtime.Serialization.OnDeserialized]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // After deserialization, owners are rebuilt from this node because the non-serialized
            // links and event handlers are not restored.
            base.OnDeserialized(context);

            //propagate member values to sub nodes
            SetSubNodeOwners(this);
        }
        #endregion

    }


    /// <summary>
    /// Chart event marker class.
    /// </summary>
    [Serializable]
    [System.ComponentModel.TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [System.ComponentModel.Description("Chart event marker class.")]
    public class ChartEventMarker : EventMarkerBase
    {
        /// <summary>
        /// Default field values match the dependency property defaults below, so a marker built
        /// without arguments agrees with its properties.
        /// </summary>
        internal bool m_bBindToXAxis = true;
        internal bool m_bClipInsideXRange = true;
        internal int m_iAssignXAxisIndex = 0;
        internal ChartEventMarkerVerticalPosition m_enumVertPosition = ChartEventMarkerVerticalPosition.GraphCenter;
        internal bool m_bClipInsideGraph = true;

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
            // An axis that is not in the view's list gives IndexOf -1, which is the same as "no
            // axis".
            if (axisX != null)
                m_iAssignXAxisIndex = ownerView.m_listXAxes.IndexOf(axisX);
            else
                m_iAssignXAxisIndex = -1;
            AssignedXAxis = axisX;
            // X-range clipping follows the binding: an unbound marker is not clipped to the axis
            // range.
            m_bClipInsideXRange = bindToXAxis;
            SetSymbol(symbol);
            m_enumVertPosition = verticalPos;
            m_offset.m_iX = offset.X;
            m_offset.m_iY = offset.Y;


            //modify GUI button values here
            SetCurrentValue(XValueProperty, m_dXValue);
            SetCurrentValue(EventMarkerCommonBase.LabelProperty, m_label);
            SetCurrentValue(BindToXAxisProperty, m_bBindToXAxis);
            SetCurrentValue(AssignXAxisIndexProperty, m_iAssignXAxisIndex);
            SetCurrentValue(ClipInsideXRangeProperty, m_bClipInsideXRange);
            SetCurrentValue(EventMarkerCommonBase.SymbolProperty, m_symbol);
            SetCurrentValue(VerticalPositionProperty, m_enumVertPosition);
            m_offset.SetCurrentValue(PointIntXY.XProperty, m_offset.m_iX);
            m_offset.SetCurrentValue(PointIntXY.YProperty, m_offset.m_iY);

        }
       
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
        /// Index -1 clears the axis. With a chart attached, an index outside the view's X axes
        /// throws. Without a chart the index is only stored and is resolved later in
        /// SetSubNodeOwners.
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
                // The index is stored even when the axis does not change, but the chart is redrawn
                // only on an actual axis change.
                item.m_iAssignXAxisIndex = newValue;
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

        /// <summary>
        /// The -1 value described here means that no X axis is assigned yet.
        /// </summary>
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
            return (new ChartEventMarker());
        }

        protected override void Construct()
        {
            base.Construct();

            m_bVisible = true;
            SetCurrentValue(EventMarkerCommonBase.VisibleProperty, m_bVisible);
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
        /// Records the offset from the label origin to the symbol centre, so later drag steps move
        /// the marker by that grab point and not by its corner.
        /// </summary>
        protected override void SetItemDragStartPosition()
        {
            X = m_labelPage0.X;
            Y = m_labelPage0.Y;

            Axes.AxisX axisX = this.AssignedXAxis;
            // Needs an owner chart; a marker that is not attached throws here. The fallback axis
            // found here is not used below.
            Views.ViewXY.ViewXY view = this.OwnerChart.m_viewXY;
            if (axisX == null)
                axisX = view.m_listXAxes[0];

            m_iMouseOffsetXStartDrag = (int)(m_rectSymbolPage0.X + m_symbol.Width / 2f) - m_labelPage0.X;
            m_iMouseOffsetYStartDrag = (int)(m_rectSymbolPage0.Y + m_symbol.Height / 2f) - m_labelPage0.Y;
        }

        protected override void SetItemDragPosition(int mouseX, int mouseY)
        {
            if (this.OwnerChart != null && this.OwnerChart.m_viewXY != null)
            {
                Axes.AxisX axisX = this.AssignedXAxis;
                Axes.AxisY axisY = this.AssignedYAxis;
                Views.ViewXY.ViewXY view = this.OwnerChart.m_viewXY;
                // An unbound marker measures against the first X axis, whatever axis is assigned.
                if (axisX == null || !m_bBindToXAxis)
                    axisX = view.m_listXAxes[0];
                if (axisY == null)
                    axisY = view.m_listYAxes[0];

                if (axisX != null && axisY != null)
                {
                    double dx;
                    // X is clamped when either graph clipping or X-range clipping is on.
                    axisX.CoordToValue(mouseX + m_iMouseOffsetXStartDrag, out dx, m_bClipInsideGraph || m_bClipInsideXRange);
                    double dy;
                    // The vertical pixel offset is removed before conversion, so the Y value
                    // belongs to the marker's base point.
                    int iNewY = mouseY + m_iMouseOffsetYStartDrag - m_offset.m_iY;
                    if (m_bClipInsideGraph)
                    {
                        // Keeps the pixel inside the graph margins: with top margin 20 and mouse
                        // at 5, 20 is used.
                        if (iNewY < this.OwnerChart.m_viewXY.m_iMarginTop)
                            iNewY = this.OwnerChart.m_viewXY.m_iMarginTop;
                        else
                            if (this.OwnerChart.Height - this.OwnerChart.m_viewXY.m_iMarginBottom < iNewY)
                                iNewY = this.OwnerChart.Height - this.OwnerChart.m_viewXY.m_iMarginBottom;
                    }
                    axisY.CoordToValue(iNewY, out dy);
                    m_pointDragItem = new PointDouble2D(dx, dy);
                }
            }
        }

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

            // The X value is kept beforehand so that this class's PositionChanged, which gives no
            // cancel option, fires only when the drag actually moved it.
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

        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool bSet = base.SetSubNodeOwners(ownerNode);

            // Resolves an index stored before a chart was attached, but only for bound markers
            // whose index is within range.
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
    }
}
