using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Globalization;

namespace Arction.Wpf.Charting.SeriesXY
{
    using Views.ViewXY;
    using Views;
    using Axes;
    using A = Abstract;


    /// <summary>
    /// This is a base class for all series.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [Description("Event marker X or Y value has been changed.")]
    public abstract partial class SeriesBaseXY : MouseItemBase, IDisposable
    {
        #region Fields
        /// <summary>
        /// Resolved axis objects. They are not serialized; SetSubNodeOwners rebuilds them from the
        /// stored indexes.
        /// </summary>
        [NonSerialized]
        internal Arction.Wpf.Charting.Axes.AxisY m_axisY;
        [NonSerialized]
        internal AxisX m_axisX;

        /// <summary>
        /// m_bHighlightRequested is set by SetHighlight/RemoveHighlight. IsHighlighted reports
        /// m_bHighlighted, and only while the series is visible.
        /// </summary>
        [NonSerialized]
        internal bool m_bHighlighted;
        [NonSerialized]
        internal bool m_bHighlightRequested;
        [NonSerialized]
        internal bool m_bMouseHighlighted;

        /// <summary>
        /// Index of Y axis assigned to this series. -1 means that the series is not assigned to any Y axes.
        /// </summary>
        internal int m_iAssignYAxisIndex;
        /// <summary>
        /// Index of X axis assigned to this series. -1 means that the series is not assigned to any X axes.
        /// </summary>
        internal int m_iAssignXAxisIndex;

        /// <summary>
        /// Series show in legend box state.
        /// </summary>
        internal bool m_bShowInLegendBox = true;

        /// <summary>
        /// Mirror of DisableDragToAnotherAxis. The default true matches the property default, and
        /// while it is true MouseEventInner never enters Drag.
        /// </summary>
        internal bool m_bDisableDragging = true;
        /// <summary>
        /// These mirrors must start equal to their property defaults, because each changed callback
        /// returns early when the field already holds the new value.
        /// </summary>
        internal bool m_bVisible = true;
        internal bool m_bIncludeInAutoFit = true;
        internal bool m_bLimitYToStackSegment = false;

        internal bool m_bAddingPoints;
        internal object m_lockPointsChanged = new object();

        /// <summary>
        /// Null until SetClipAreas is called. GetClipAreas returns the same array reference.
        /// </summary>
        [NonSerialized]
        internal ClipArea[] ClipAreas;

        // The drawing's names of the clip areas (025: ZKB, 011: cjljn), of the stencil draw data built from them
        // (011: cjljo) and of the highlight state the drawing applied (025: HB, 011: cjkks).
        internal ClipArea[] ZKB
        {
            get { return ClipAreas; }
            set { ClipAreas = value; }
        }

        internal ClipArea[] cjljn
        {
            get { return ClipAreas; }
            set { ClipAreas = value; }
        }

        [NonSerialized]
        internal Arction.RenderingEngine.DrawData cjljo;

        [NonSerialized]
        internal bool HB;

        internal bool cjkks
        {
            get { return HB; }
            set { HB = value; }
        }


        [NonSerialized]
        internal Arction.Wpf.Charting.Views.LegendBoxMouseObject LBmouse;

        /// <summary>
        /// Invocation list for BeforeSeriesRendering. It is updated only through compare-and-swap
        /// in the event accessors.
        /// </summary>
        [NonSerialized]
        BeforeSeriesRenderingHandler _beforeSeriesRendering;        
        #endregion Fields

        #region Dependency properties
        /// <summary>
        /// This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty AssignYAxisIndexProperty;

        /// <summary>
        /// This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty AssignXAxisIndexProperty;

        /// <summary>
        /// This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty DisableDragToAnotherAxisProperty;

        /// <summary>
        /// This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty VisibleProperty;

        /// <summary>
        /// This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty ShowInLegendBoxProperty;

        /// <summary>
        /// This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty IncludeInAutoFitProperty;

        public static readonly DependencyProperty LimitYToStackSegmentProperty;

        /// <summary>
        /// Registers the properties. The axis index properties accept values of -1 or more; -1
        /// means unassigned.
        /// </summary>
        static SeriesBaseXY()
        {
            // The validate callback rejects values below -1 before any change callback runs. A
            // value above the axis count passes validation and throws later in
            // _IndexAssignYChanged.
            AssignYAxisIndexProperty = DependencyProperty.Register("AssignYAxisIndex",
            typeof(int), typeof(SeriesBaseXY),
            new PropertyMetadata(0, new PropertyChangedCallback(YAxisIndexChanged)),
            new ValidateValueCallback(AxisIndexValidateValueCallback));

            AssignXAxisIndexProperty = DependencyProperty.Register("AssignXAxisIndex",
            typeof(int), typeof(SeriesBaseXY),
            new PropertyMetadata(0, new PropertyChangedCallback(XAxisIndexChanged)),
            new ValidateValueCallback(AxisIndexValidateValueCallback));

            DisableDragToAnotherAxisProperty = DependencyProperty.Register("DisableDragToAnotherAxis",
            typeof(bool), typeof(SeriesBaseXY),
            new PropertyMetadata(true, new PropertyChangedCallback(DisableDragToAnotherAxisChanged)));

            VisibleProperty = DependencyProperty.Register("Visible",
            typeof(bool), typeof(SeriesBaseXY),
            new PropertyMetadata(true, new PropertyChangedCallback(VisibleChanged)));

            ShowInLegendBoxProperty = DependencyProperty.Register("ShowInLegendBox",
            typeof(bool), typeof(SeriesBaseXY),
            new PropertyMetadata(true, new PropertyChangedCallback(ShowInLegendBoxChanged)));

            IncludeInAutoFitProperty = DependencyProperty.Register("IncludeInAutoFit",
            typeof(bool), typeof(SeriesBaseXY),
            new PropertyMetadata(true, new PropertyChangedCallback(IncludeInAutoFitChanged)));

            LimitYToStackSegmentProperty = DependencyProperty.Register("LimitYToStackSegment",
            typeof(bool), typeof(SeriesBaseXY),
            new PropertyMetadata(false, new PropertyChangedCallback(LimitYToStackSegmentChanged)));

            // Overrides the inherited MouseInteraction metadata so that changes update
            // m_bMouseInteraction and redraw this series.
            MouseItemBase.MouseInteractionProperty.OverrideMetadata(typeof(SeriesBaseXY),
                new PropertyMetadata(true, new PropertyChangedCallback(MouseInteractionOnSeriesBaseXYChanged)));

        }

        [DefaultValue(0)]
        [Description("Gets or sets index of Y axis assigned to this series. Give -1 when you don't want to assign it yet to any Y axis. This is a dependency property.")]
        public int AssignYAxisIndex
        {
            get
            {
                return (int)GetValue(AssignYAxisIndexProperty);
            }
            set
            {
                SetValue(AssignYAxisIndexProperty, value);
            }
        }

        [Description("Gets or sets index of X axis assigned to this series. Give -1 when you don't want to assign it yet to any X axis. This is a dependency property.")]
        [DefaultValue(0)]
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

        [DefaultValue(true)]
        [Description("Gets or sets if disable dragging from Y axis to another Y axis or from chart to another chart. This is a dependency property.")]
        public bool DisableDragToAnotherAxis
        {
            get
            {
                return (bool)GetValue(DisableDragToAnotherAxisProperty);
            }
            set
            {
                SetValue(DisableDragToAnotherAxisProperty, value);
            }
        }

        [DefaultValue(true)]
        [Description("Gets or sets series visible state. This is a dependency property.")]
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

        [DefaultValue(true)]
        [Description("Gets or sets if enlists the series title text in Legend box of the chart. This is a dependency property.")]
        public bool ShowInLegendBox
        {
            get
            {
                return (bool)GetValue(ShowInLegendBoxProperty);
            }
            set
            {
                SetValue(ShowInLegendBoxProperty, value);
            }
        }

        /// <summary>
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets if includes series values in automatic fit. This is a dependency property.")]
        [DefaultValue(true)]
        public bool IncludeInAutoFit
        {
            get
            {
                return (bool)GetValue(IncludeInAutoFitProperty);
            }
            set
            {
                SetValue(IncludeInAutoFitProperty, value);
            }
        }

        [Description("Gets or sets if limit Y draw range to segment area when y-axes are stacked. This is a dependency property.")]
        public bool LimitYToStackSegment
        {
            get
            {
                return (bool)GetValue(LimitYToStackSegmentProperty);
            }
            set
            {
                SetValue(LimitYToStackSegmentProperty, value);
            }
        }

        #endregion

        #region Construction

        protected SeriesBaseXY()
            : base()
        {
        }// public SeriesBaseXY()
        protected SeriesBaseXY(IChartNode owner)
            : base(owner)
        {
        }// public SeriesBaseXY(IChartNode owner)

        /// <summary>
        /// Creates the legend box mouse object. OnDeserialized repeats this because the object is
        /// not serialized.
        /// </summary>
        protected virtual void Construct()
        {
            LBmouse = new Arction.Wpf.Charting.Views.LegendBoxMouseObject(this);
        }// protected virtual void Construct()

    


        ~SeriesBaseXY()
        {
            Dispose();
        }// ~SeriesBaseXY()

        public override void Dispose()
        {
            base.Dispose();
        }// public override void Dispose()

        /// <summary>
        /// Stores the current list positions of the assigned axes after axes are added, removed or
        /// reordered. An axis no longer in its list gives IndexOf -1, which is written back as
        /// unassigned.
        /// </summary>
        internal void UpdateAxisIndexes(Views.ViewXY.ViewXY ownerView)
        {
            if (m_axisY != null && ownerView.m_listYAxes != null)
            {
                m_iAssignYAxisIndex = ownerView.m_listYAxes.IndexOf(m_axisY);
                // SetCurrentValue re-enters YAxisIndexChanged. The new index maps to the same axis
                // object, so it reports no change and does not redraw.
                SetCurrentValue(AssignYAxisIndexProperty, m_iAssignYAxisIndex);
            }
            if (m_axisX != null && ownerView.m_listXAxes != null)
            {
                m_iAssignXAxisIndex = ownerView.m_listXAxes.IndexOf(m_axisX);
                SetCurrentValue(AssignXAxisIndexProperty, m_iAssignXAxisIndex);
            }
        }// UpdateAxisIndexes()
        #endregion Construction

        #region Serialization
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            // The legend mouse object is created again here because it is not serialized.
            LBmouse = new Arction.Wpf.Charting.Views.LegendBoxMouseObject(this);
            // Rebuilds the axis references from the deserialized indexes. This only resolves axes
            // when a chart is already attached.
            SetSubNodeOwners(this);
        }

        internal virtual bool _GetAxisTitle(out string title)
        {
            title = "";
            return false;
        }
        #endregion Serialization

        internal virtual System.Drawing.Color _GetDefaultColor()
        {
            return System.Drawing.Color.Gray;
        }

        #region Dependency propertychange callbacks
        internal static void YAxisIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SeriesBaseXY _this = (SeriesBaseXY)d;
            // Redraws only when the resolved axis object changed. Auto-scale and legend are
            // refreshed because the series now belongs to another axis.
            if (_this._IndexAssignYChanged((int)e.NewValue))
                _this.Redraw((uint)(A.DrawFlags.AutoScale | A.DrawFlags.SeriesAppearance | A.DrawFlags.LegendUpdate));
        }// public static void YAxisIndexChanged

        internal static void XAxisIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SeriesBaseXY _this = (SeriesBaseXY)d;
            if (_this._IndexAssignXChanged((int)e.NewValue))
                _this.Redraw((uint)(A.DrawFlags.AutoScale | A.DrawFlags.SeriesAppearance | A.DrawFlags.LegendUpdate));
        }// public static void XAxisIndexChanged

        internal static void DisableDragToAnotherAxisChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SeriesBaseXY _this = (SeriesBaseXY)d;
            bool value = (bool)e.NewValue;
            if (_this.m_bDisableDragging == value) return;
            _this.m_bDisableDragging = value;
            _this.Redraw(0);
        }// public static void DisableDragToAnotherAxisChanged

        internal static void MouseInteractionOnSeriesBaseXYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SeriesBaseXY _this = (SeriesBaseXY)d;
            bool value = (bool)e.NewValue;
            // An unchanged value returns here, so the redraw below always has a different value
            // than before.
            if (_this.m_bMouseInteraction == value) return; // Value did not change.
            bool bOld = _this.m_bMouseInteraction;
            _this.m_bMouseInteraction = value;
            if (_this.m_bMouseInteraction != bOld)
                _this.Redraw((uint)A.DrawFlags.SeriesAppearance);
            else
                _this.Redraw(0);
        }// public static void MouseInteractionOnSeriesBaseXYChanged

        internal static void VisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SeriesBaseXY _this = (SeriesBaseXY)d;
            bool value = (bool)e.NewValue;
            if (_this.m_bVisible == value) return; // Value did not change.
            _this.m_bVisible = value;
            _this.Redraw((uint)A.DrawFlags.SeriesAppearance);
        }// public static void VisibleChanged

        internal static void ShowInLegendBoxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SeriesBaseXY _this = (SeriesBaseXY)d;
            bool value = (bool)e.NewValue;
            if (_this.m_bShowInLegendBox == value) return; // Value did not change.
            _this.m_bShowInLegendBox = value;
            _this.Redraw((uint)A.DrawFlags.LegendUpdate);
        }// public static void ShowInLegendBoxChanged

        internal static void IncludeInAutoFitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SeriesBaseXY _this = (SeriesBaseXY)d;
            bool value = (bool)e.NewValue;
            if (_this.m_bIncludeInAutoFit == value) return; // Value did not change.
            _this.m_bIncludeInAutoFit = value;
            _this.Redraw(0);
        }// public static void IncludeInAutoFitChanged

        internal static void LimitYToStackSegmentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SeriesBaseXY _this = (SeriesBaseXY)d;
            bool value = (bool)e.NewValue;
            if (_this.m_bLimitYToStackSegment == value) return; // Value did not change.
            _this.m_bLimitYToStackSegment = value;
            _this.Redraw((uint)A.DrawFlags.SeriesAppearance);
        }// public static void LimitYToStackSegmentChanged
        #endregion Dependency propertychange callbacks

        #region CoerceValueCallbacks
        /// <summary>
        /// Allows -1 (unassigned) and any non-negative index. Upper bounds are checked when the
        /// index is resolved against the view's axis list.
        /// </summary>
        internal static bool AxisIndexValidateValueCallback(object value)
        {
            int val = (int)value;
            return -1 <= val;
        }// public static bool AxisIndexValidateValueCallback
        #endregion CoerceValueCallbacks

        /// <summary>
        /// Clamps a non-negative index to the last Y axis. For example, 5 with 3 axes gives 2. -1
        /// passes through, and with no chart attached the index is returned unchanged.
        /// </summary>
        internal static object YAxisCoerceValueCallback(DependencyObject d, object baseValue)
        {
            SeriesBaseXY _this = (SeriesBaseXY)d;
            int index = (int)baseValue;
            if (_this._chart != null && _this._chart.m_viewXY != null && 0 <= index)
            {
                int max = _this._chart.m_viewXY.m_listYAxes.Count - 1;
                if (max < index) return max;
            }
            return index;
        }

        /// <summary>
        /// Same clamping for X axes. An empty axis list gives max -1, so any non-negative index
        /// becomes -1.
        /// </summary>
        internal static object XAxisCoerceValueCallback(DependencyObject d, object baseValue)
        {
            SeriesBaseXY _this = (SeriesBaseXY)d;
            int index = (int)baseValue;
            if (_this._chart != null && _this._chart.m_viewXY != null && 0 <= index)
            {
                int max = _this._chart.m_viewXY.m_listXAxes.Count - 1;
                if (max < index) return max;
            }
            return index;
        }

        internal virtual void _PointsLimitInfinity()
        {
            // nothing to do
        }

        #region Methods public
        public abstract void Clear();

        // Drops what the series cached from its data; the series that cache something override it.
        internal virtual void _InvalidateCachedData()
        {
            // Right empty: the base caches nothing from its data (the block and polygon series override this).
        }

        [Description("Owner view.")]
        [Browsable(false)]
        public Views.ViewXY.ViewXY OwnerView
        {
            get
            {
                return this._owner as Views.ViewXY.ViewXY;
            }
        }

        /// <summary>
        /// Lets a series be used wherever its legend box mouse object is expected. This gives null
        /// until Construct or deserialization has run.
        /// </summary>
        public static implicit operator LegendBoxMouseObject(SeriesBaseXY s)
        {
            return s.LBmouse;
        }

        public virtual void InvalidateData()
        {
            ChildPropertyChanged(this, this, (uint)(A.DrawFlags.AutoScale | A.DrawFlags.SeriesAppearance), "");
        }

        public virtual bool IsHighlighted()
        {
            // A hidden series never reports highlighted, even when a highlight was requested.
            return this.m_bHighlighted && m_bVisible;
        }
        /// <summary>
        /// Notifies only on a false to true transition, so repeated calls cause no extra redraws.
        /// RemoveHighlight mirrors this.
        /// </summary>
        public void SetHighlight()
        {
            bool bOld = this.m_bHighlightRequested;
            this.m_bHighlightRequested = true;
            if (!bOld)
                ChildPropertyChanged(this, this, (uint)(A.DrawFlags.SeriesAppearance), "");
        }

        public void RemoveHighlight()
        {
            bool bOld = this.m_bHighlightRequested;
            this.m_bHighlightRequested = false;
            if (bOld)
                ChildPropertyChanged(this, this, (uint)(A.DrawFlags.SeriesAppearance), "");
        }

        /// <summary>
        /// Clears the legend hit rectangles so stale bounds are not hit-tested before the legend is
        /// laid out again.
        /// </summary>
        internal virtual void CalculateBoundsForMouseObjects()
        {
            if (LBmouse != null)
            {
                LBmouse.LegendBoxRectangleBounds = System.Drawing.Rectangle.Empty;
                LBmouse.LegendBoxTextBounds = System.Drawing.Rectangle.Empty;
            }
        }

        /// <summary>
        /// Sets the clip areas.
        /// </summary>
        public void SetClipAreas(ClipArea[] clipAreas)
        {
            ClipAreas = clipAreas;
            // Flags 0 asks for a plain repaint with no auto-scale or appearance rebuild.
            ChildPropertyChanged(this, this, 0, "");
        }

        /// <summary>
        /// Gets the clip areas which have been set with <see cref="SetClipAreas"/>. Returns null if not set.
        /// </summary>
        public ClipArea[] GetClipAreas()
        {
            return ClipAreas;
        }

        #region MouseObject

        /// <summary>
        /// Returns true if repaint is needed.
        /// </summary>
        internal override bool MouseEventInner(MouseEventArgs e, MouseEventType eventType, A.HitInfo hi, bool bMouseOverMultiple, bool bDoNotSelectPreviousCursor)
        {
            // Hidden or non-interactive series ignore the mouse. Turning interaction off also
            // drops any drag or selection state to Idle.
            if (!m_bVisible || !m_bMouseInteraction)
            {
                if (!m_bMouseInteraction)
                    m_mouseState = MouseItemBase.ObjectMouseState.Idle;
                return false;
            }

            // Check top object mouse over for immediate events
            bool flagRepaint = base.MouseEventInner(e, eventType, hi, bMouseOverMultiple, bDoNotSelectPreviousCursor);

            // Start to drag when mouse has moved suitable distance at first
            if (!m_bDisableDragging && m_mouseState == MouseItemBase.ObjectMouseState.Selecting && eventType == MouseEventType.Moved)
            {
                // Drag starts only after the Manhattan distance from the press point exceeds 5
                // pixels. For example, pressed at (10,10) and now at (13,13) gives 3+3=6, so
                // dragging starts; (12,12) gives 4 and stays Selecting.
                if (System.Math.Abs(m_mouseXLeftButtonPressed - m_iMouseX) + System.Math.Abs(m_mouseYLeftButtonPressed - m_iMouseY) > 5)
                {
                    m_mouseState = MouseItemBase.ObjectMouseState.Drag;
                    SetItemDragStartPosition();
                    flagRepaint = true;
                }
            }

            // Set cursors while dragging
            if (!bMouseOverMultiple)
                SetProperCursor();

            // A click counts only when the pointer stayed within the same 5-pixel distance and is
            // still over the series. Leaving the series resets the state to Idle.
            if (eventType == MouseEventType.Clicked || eventType == MouseEventType.DoubleClicked)
            {
                if (m_mouseOverCursorMode != 0)
                {
                    if (m_bMouseOver && System.Math.Abs(m_mouseXLeftButtonPressed - m_iMouseX) + System.Math.Abs(m_mouseYLeftButtonPressed - m_iMouseY) <= 5)
                        m_mouseState = eventType == MouseEventType.Clicked ? ObjectMouseState.Clicked : ObjectMouseState.DoubleClicked;
                    else if (!m_bMouseOver)
                        m_mouseState = MouseItemBase.ObjectMouseState.Idle;
                    flagRepaint = true;
                }
            }
            else if (eventType == MouseEventType.Up)
            {
                // Ending a drag reports Release once, so listeners see the drop.
                if (m_mouseState == MouseItemBase.ObjectMouseState.Drag)
                {
                    m_mouseState = MouseItemBase.ObjectMouseState.Release;
                    flagRepaint = true;
                }
                if (m_mouseOverCursorMode != 0)
                {
                    if (m_bMouseOver && System.Math.Abs(m_mouseXLeftButtonPressed - m_iMouseX) + System.Math.Abs(m_mouseYLeftButtonPressed - m_iMouseY) <= 5)
                        m_mouseState = MouseItemBase.ObjectMouseState.Release;
                    else if (!m_bMouseOver)
                        m_mouseState = MouseItemBase.ObjectMouseState.Idle;
                    flagRepaint = true;
                }
            }

            // Records that the state differs from the one seen on the rising edge of this event,
            // so the change is reported to the chart.
            if (m_mouseState != m_mouseStateRising)
                m_bMouseStateChangedFromAbove = true;

            return flagRepaint;
        }// MouseEventInner(MouseEventArgs
        #endregion MouseObject

        #region 'New mouse' object mouse over
        /// <summary>
        /// Coarse hit test. It is false without both axes, outside the Y axis segment when limiting
        /// to the stack segment, and outside the view margins. Point-level hits are left to derived
        /// series.
        /// </summary>
        public override bool IsMouseOver(int x, int y)
        {
            if (m_axisX == null || m_axisY == null)
                return false;

            if (m_bLimitYToStackSegment && m_axisY != null)
            {
                m_axisY.GetGraphSegmentTopAndHeight(out float top, out float height);
                // The segment is inclusive at both ends. Top 100 and height 50 accept y from 100
                // to 150.
                if (y < top || (top + height) < y)
                    return false;
            }

            Views.ViewXY.ViewXY viewXY = (this._owner as Views.ViewXY.ViewXY);
            if (viewXY != null && _chart != null)
            {
                if (y < viewXY.m_iMarginTop || _chart.m_iChartHeight - viewXY.m_iMarginBottom < y ||
                    x < viewXY.m_iMarginLeft || _chart.m_iChartWidth - viewXY.m_iMarginRight < x)
                    return false;
            }

            return true;
        }
        #endregion 'New mouse' object mouse over
        #region methods for seriesmouse

        /// <summary>
        /// Raised just before series rendering takes place.
        /// </summary>
        [Description("Raised just before series rendering takes place.")]
        public event BeforeSeriesRenderingHandler BeforeSeriesRendering
        {
            // Lock-free subscribe. The delegate is rebuilt and swapped in only if no other thread
            // changed it meanwhile; otherwise the loop retries.
            add
            {
                BeforeSeriesRenderingHandler current, updated;
                do
                {
                    current = _beforeSeriesRendering;
                    updated = (BeforeSeriesRenderingHandler)Delegate.Combine(current, value);
                } while (System.Threading.Interlocked.CompareExchange(ref _beforeSeriesRendering, updated, current) != current);
            }
            remove
            {
                BeforeSeriesRenderingHandler current, updated;
                do
                {
                    current = _beforeSeriesRendering;
                    updated = (BeforeSeriesRenderingHandler)Delegate.Remove(current, value);
                } while (System.Threading.Interlocked.CompareExchange(ref _beforeSeriesRendering, updated, current) != current);
            }
        }

        /// <summary>
        /// Delegate for event BeforeSeriesRendering.
        /// </summary>
        [Description("Delegate for event BeforeSeriesRendering.")]
        public delegate void BeforeSeriesRenderingHandler (SeriesBaseXY series, ref bool cancelSeriesRendering);

        /// <summary>
        /// Any handler can set the cancel flag; the last one to run decides. With no handlers the
        /// series is always drawn.
        /// </summary>
        internal void CallBeforeSeriesRendering(ref bool cancelSeriesRendering)
        {
            bool cancel = false;
            // Delegate.Remove can return null, so the null check is required.
            if (_beforeSeriesRendering != null) _beforeSeriesRendering(this, ref cancel);
            cancelSeriesRendering = cancel;
        }
        #endregion

        #region LoadSave to CSV

        public virtual bool SaveToCSV(string fileName, SeparatorCSV separator)
        {
            return false;
        }

        /// <summary>
        /// Accepts both comma and dot as the decimal mark; "1,5" parses as 1.5. Text that cannot be
        /// parsed, including thousands-grouped values such as "1,000.5", returns NaN instead of
        /// throwing.
        /// </summary>
        internal double DoubleParse(string val)
        {
            double ret = double.NaN;
            try
            {
                val = val.Replace(',', '.');
                ret = double.Parse(val, CultureInfo.InvariantCulture);
            }
            catch
            {
            }
            return ret;
        }

        public virtual bool LoadFromCSV(string fileName, SeparatorCSV separator)
        {
            return false;
        }
        #endregion LoadSave to CSV
        #endregion Methods public

        public override string ToString()
        {
            return "";
        }// public override string ToString()

        /// <summary>
        /// After the owner is set, the axis references are resolved again from the stored indexes.
        /// This throws if a stored index exceeds the current axis count.
        /// </summary>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool bRes = base.SetSubNodeOwners(ownerNode);
            bRes |= _IndexAssignXChanged(m_iAssignXAxisIndex);
            bRes |= _IndexAssignYChanged(m_iAssignYAxisIndex);
            return bRes;
        }

        public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
        {
            if (_owner != null)
            {
                // Adds appearance flags for each kind of child style before passing the change up.
                // Mouse graphics depend on line, fill and title styles, so those also set
                // MouseAppearance.
                if (source is PointShapeStyle && relayer is PointShapeStyle)
                {
                    flags |= (uint)A.DrawFlags.SeriesAppearance;
                    flags |= (uint)A.DrawFlags.MouseAppearance;
                }
                else if (source is LineStyle)
                {
                    flags |= (uint)A.DrawFlags.SeriesAppearance;
                    flags |= (uint)A.DrawFlags.MouseAppearance;
                    if (this is FreeformPointLineSeries)
                    {
                        ((FreeformPointLineSeries)this).InvalidateFreeformSeries();
                    }
                }
                else if (source is Fill)
                {
                    flags |= (uint)A.DrawFlags.MouseAppearance;
                }
                else if (source is Arction.Wpf.Charting.Views.ViewXY.ErrorBarSettings)
                {
                    flags |= (uint)A.DrawFlags.SeriesAppearance;
                }
                else if (source is Titles.TitleBase)
                {
                    flags |= (uint)A.DrawFlags.MouseAppearance;
                }

                if (this is BarSeries)
                {
                    BarSeries _this = (BarSeries)this;
                    // A change to the bar series' main fill is copied into every per-element fill.
                    // The old fills are disposed first because their mouse graphics must be
                    // released before the references are replaced.
                    if (ReferenceEquals(relayer, _this.m_fill))
                    {
                        // mouse graphics must be destroyed before changing reference
                        foreach (Fill fill in _this.ElementFillStyles)
                        {
                            fill.Dispose();
                        }
                        for (int i = 0; i < _this.ElementFillStyles.Count; i++)
                            _this.ElementFillStyles[i] = new Fill(_this.m_fill);
                        flags |= (uint)A.DrawFlags.SeriesAppearance;
                        flags |= (uint)A.DrawFlags.MouseAppearance;
                    }
                }
                else if (this is Band)
                {
                    Band _this = (Band)this;
                    if (ReferenceEquals(relayer, _this.m_fill))
                    {
                        flags |= (uint)A.DrawFlags.SeriesAppearance;
                        flags |= (uint)A.DrawFlags.MouseAppearance;
                    }
                }

                // Passes the change up with this series as relayer. Changes made before an owner
                // is set are dropped.
                (owner as global::A.A)?.SDC(this, source, flags, param);
            }
        }

        /// <summary>
        /// Resolves a Y axis index to the axis object. -1 clears it; an index outside the axis list
        /// throws. It returns true only when the axis object changed. Without a chart, only the
        /// index is stored and the result is false.
        /// </summary>
        private bool _IndexAssignYChanged(int iNewIndexAssign)
        {
            if (_chart != null)
            {
                Axes.AxisY axisYOld = m_axisY;
                if (iNewIndexAssign == -1)
                {
                    m_axisY = null;
                }
                else if (0 <= iNewIndexAssign && iNewIndexAssign < _chart.m_viewXY.m_listYAxes.Count)
                {
                    m_axisY = _chart.m_viewXY.m_listYAxes[iNewIndexAssign];
                }
                else
                {
                    throw new Exception("Y axis index is out of range.");
                }

                m_iAssignYAxisIndex = iNewIndexAssign;
                if (!ReferenceEquals(m_axisY, axisYOld))
                    return true;
            }// if(_chart != null)
            // Runs only when no chart is attached; the early return above skips it otherwise. The
            // index is kept for later resolution.
            m_iAssignYAxisIndex = iNewIndexAssign;
            return false;
        }// private bool _IndexAssignYChanged(int iNewIndexAssign)

        /// <summary>
        /// Same rules as for the Y axis, applied to the X axis list.
        /// </summary>
        private bool _IndexAssignXChanged(int iNewIndexAssign)
        {
            if (_chart != null)
            {
                AxisX axisXOld = m_axisX;
                if (iNewIndexAssign == -1)
                {
                    m_axisX = null;
                }
                else if (0 <= iNewIndexAssign && iNewIndexAssign < _chart.m_viewXY.m_listXAxes.Count)
                {
                    m_axisX = _chart.m_viewXY.m_listXAxes[iNewIndexAssign];
                }
                else
                {
                    throw new Exception("X axis index is out of range.");
                }

                m_iAssignXAxisIndex = iNewIndexAssign;
                if (!ReferenceEquals(m_axisX, axisXOld))
                    return true;
            }// if(_chart != null)
            m_iAssignXAxisIndex = iNewIndexAssign;
            return false;
        }// private bool _IndexAssignXChanged(int iNewIndexAssign)

        #region Written from the callers
        // The assigned axes under the other names the series files give them (012's IB/JB, m_dstAxisX/Y,
        // _axisX/_axisY, m_xAxis/m_yAxis).
        internal AxisX IB
        {
            get { return m_axisX; }
            set { m_axisX = value; }
        }

        internal Arction.Wpf.Charting.Axes.AxisY JB
        {
            get { return m_axisY; }
            set { m_axisY = value; }
        }

        internal AxisX m_dstAxisX
        {
            get { return m_axisX; }
            set { m_axisX = value; }
        }

        internal Arction.Wpf.Charting.Axes.AxisY m_dstAxisY
        {
            get { return m_axisY; }
            set { m_axisY = value; }
        }

        internal AxisX _axisX
        {
            get { return m_axisX; }
            set { m_axisX = value; }
        }

        internal Arction.Wpf.Charting.Axes.AxisY _axisY
        {
            get { return m_axisY; }
            set { m_axisY = value; }
        }

        internal AxisX m_xAxis
        {
            get { return m_axisX; }
            set { m_axisX = value; }
        }

        internal Arction.Wpf.Charting.Axes.AxisY m_yAxis
        {
            get { return m_axisY; }
            set { m_axisY = value; }
        }

        // 011's names of the axes.
        internal AxisX cjklr
        {
            get { return m_axisX; }
            set { m_axisX = value; }
        }

        internal Arction.Wpf.Charting.Axes.AxisY cjkls
        {
            get { return m_axisY; }
            set { m_axisY = value; }
        }

        internal Arction.Wpf.Charting.Axes.AxisY NB
        {
            get { return m_axisY; }
            set { m_axisY = value; }
        }

        internal AxisX MB
        {
            get { return m_axisX; }
            set { m_axisX = value; }
        }

        internal AxisX m_assignedXAxis
        {
            get { return m_axisX; }
            set { m_axisX = value; }
        }

        internal Arction.Wpf.Charting.Axes.AxisY m_assignedYAxis
        {
            get { return m_axisY; }
            set { m_axisY = value; }
        }

        public AxisX XAxis
        {
            get { return m_axisX; }
        }

        public Arction.Wpf.Charting.Axes.AxisY YAxis
        {
            get { return m_axisY; }
        }

        /// <summary>
        /// The node that holds the series (its view).
        /// </summary>
        internal object _owner
        {
            get { return owner; }
        }

        // The chart under the name StockSeries, FreeformPointLineSeries and ConstantLine give it.
        internal LightningChart m_owner
        {
            get { return B; }
        }

        internal int m_iLegendBoxIndex;

        /// <summary>
        /// Index of the legend box that lists the series.
        /// </summary>
        [Description("Index of the legend box that lists the series.")]
        public int LegendBoxIndex
        {
            get { return m_iLegendBoxIndex; }
            set
            {
                if (m_iLegendBoxIndex == value) return;
                m_iLegendBoxIndex = value;
                ChildPropertyChanged(this, this, (uint)A.DrawFlags.LegendUpdate, "");
            }
        }

        /// <summary>
        /// Asks the chart to draw again, with the draw flags of what changed.
        /// </summary>
        internal void Redraw(uint flags)
        {
            ChildPropertyChanged(this, this, flags, "");
        }

        // What the legend box, the chart's render and the mouse handling ask each series; the base series shows
        // nothing in the legend, keeps no function or render state, and raises no mouse action event. The
        // chart calls them by 012's letters (VOB, WOB, XOB, YOB, ZOB); the series override them under those or
        // under the names below, which the letters reach one after another.
        internal virtual bool VOB(out string strLegendBoxText)
        {
            return Internal_GetLegendBoxData(out strLegendBoxText);
        }

        internal virtual System.Drawing.Color WOB()
        {
            return Internal_GetLegendColor();
        }

        internal virtual void XOB()
        {
            ResetFunctionState();
        }

        internal virtual void YOB()
        {
            ResetRenderState();
        }

        internal virtual void ResetStockValues()
        {
            // Right empty: the base keeps no per-pass stock drawing state (the stock series overrides this).
        }

        internal virtual void ResetStockValues2()
        {
            // Right empty: the base keeps no last stock fills (the stock series overrides this).
        }

        internal virtual void ZOB()
        {
            UpdateDataPointResetDependencyProperties();
        }

        internal virtual bool GetLegendTitle(out string strTitle)
        {
            return GetLegendBoxText(out strTitle);
        }

        internal virtual System.Drawing.Color GetLegendTitleColor()
        {
            return GetLegendBoxTextColor();
        }

        internal virtual bool GetLegendBoxText(out string strLegendBoxText)
        {
            return MakeStockLegend(out strLegendBoxText);
        }

        internal virtual System.Drawing.Color GetLegendBoxTextColor()
        {
            return GetLegendBoxColor();
        }

        internal virtual System.Drawing.Color GetLegendBoxColor()
        {
            return GetStockLegendColor();
        }

        // Drops the series' hit-test shapes (and with them the coordinate transforms they were made with).
        internal virtual void SeriesInvalidateHitTest()
        {
            // The base series keeps no hit-test shapes; the series that keep some override this.
        }

        internal virtual void SeriesInvalidateHitTestAndCoordTransformData()
        {
            SeriesInvalidateHitTest();
        }

        internal virtual bool MakeStockLegend(out string text)
        {
            // The base holds no title to show: no legend text (the stock series and the kinds with a title override the chain).
            text = null;
            return false;
        }

        internal virtual System.Drawing.Color GetStockLegendColor()
        {
            // The base holds no title colour (the stock series overrides this with its title's).
            return System.Drawing.Color.Empty;
        }

        internal virtual void UpdateDataPointResetDependencyProperties()
        {
            // Right empty: the base has no data point properties to reset (the sample data series overrides this).
        }

        // Frees the series' draw data and bitmap fills; the series that hold some override these.
        internal virtual void ReleaseDrawData()
        {
            // Right empty: the base keeps no draw data (the high-low series override this; the stock series keep theirs between
            // frames, shifted and combined by the frame's stock step).
        }

        internal virtual void ReleaseBitmapFills()
        {
            // Right empty: the base keeps no bitmap fill textures (the high-low series override this).
        }

        internal virtual void ResetFunctionState()
        {
            ResetStockValues();
        }

        internal virtual void ResetRenderState()
        {
            ResetStockValues2();
        }

        internal virtual bool InvokeMouseActionsEvent()
        {
            // The base series raises no mouse action events (the bands raise theirs in their override).
            return false;
        }

        // The legend data and the point updates the line series give under their own names.
        internal virtual bool Internal_GetLegendBoxData(out string sText)
        {
            return GetLegendTitle(out sText);
        }

        internal virtual System.Drawing.Color Internal_GetLegendColor()
        {
            return GetLegendTitleColor();
        }

        internal virtual void Internal_ToBeDrawnOnNextUpdate()
        {
            // Right empty: the base keeps no draw data to mark (the point line series override this).
        }

        internal virtual void Internal_UpdatePoints_SingleBuffered()
        {
            // Right empty: the base has no point buffers (the point line series override this).
        }

        // Mouse state of the series' own handling: where the left button went down, the cursor mode over
        // the series, the state it rose to, and whether the state was changed by the chart above.
        internal int m_mouseXLeftButtonPressed
        {
            get { return m_mouseDownX; }
            set { m_mouseDownX = value; }
        }

        internal int m_mouseYLeftButtonPressed
        {
            get { return m_mouseDownY; }
            set { m_mouseDownY = value; }
        }

        internal int m_mouseOverCursorMode;

        /// <summary>
        /// Set while the series is highlighted from its legend box entry.
        /// </summary>
        internal bool m_bLegendHighlight;

        /// <summary>
        /// The series' title and legend entry are to be laid out again (the chart drawn again too with
        /// invalidateChart).
        /// </summary>
        internal void SeriesSetTitleAndLegendDirty(bool invalidateChart)
        {
            if (invalidateChart)
                Redraw((uint)A.DrawFlags.LegendUpdate);
        }

        /// <summary>
        /// The series is to be drawn again (and the chart asked to draw with invalidateChart).
        /// </summary>
        internal void RefreshGraphics(bool invalidateChart)
        {
            if (invalidateChart)
                Redraw((uint)A.DrawFlags.SeriesAppearance);
        }
        internal ObjectMouseState m_mouseStateRising;
        internal bool m_bMouseStateChangedFromAbove;

        internal void InvalidateSeries()
        {
            InvalidateSeries(InvalidationFlags.RenderingIsRequired);
        }

        internal void InvalidateSeries(InvalidationFlags flags)
        {
            // Picking (hit testing) data goes stale with the geometry, so the mouse appearance is redrawn too.
            uint drawFlags = (uint)A.DrawFlags.SeriesAppearance;
            if ((flags & InvalidationFlags.PickingIsRequired) != 0)
                drawFlags |= (uint)A.DrawFlags.MouseAppearance;
            Redraw(drawFlags);
        }
        #endregion
        /// <summary>
        /// Index of the point nearest the X value among the first count points of a series whose X values rise
        /// (binary search); -1 when it has none.
        /// </summary>
        internal static int GetMinimumPointIndexEstimateByBinarySearch(SeriesData series, double xValue, int count)
        {
            if (series == null || count <= 0)
                return -1;
            int low = 0, high = count - 1;
            while (low < high)
            {
                int mid = (low + high) / 2;
                if (series.GetXValue(mid) < xValue)
                    low = mid + 1;
                else
                    high = mid;
            }
            if (low > 0 && Math.Abs(series.GetXValue(low - 1) - xValue) <= Math.Abs(series.GetXValue(low) - xValue))
                return low - 1;
            return low;
        }

        /// <summary>
        /// The axes' ranges changed so that the series' cached minimum and maximum must be found again (the X
        /// axis' name); the series that cache them override it.
        /// </summary>
        internal virtual void internal_ReintializeMinMaxs()
        {
            // Right empty: no series of this build caches its minimum and maximum (they are found from the points when asked).
        }
    }// public abstract class SeriesBaseXY
}// namespace Arction.Wpf.Charting.SeriesXY
