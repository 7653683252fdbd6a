namespace Arction.WinForms.Charting.SeriesXY
{
    using System;
    using System.Drawing;
    using System.Runtime.Serialization;
    using System.Threading;
    using System.Windows.Forms;
    using System.ComponentModel;

    /// <summary>
    /// Constant line is a horizontal line attached to a Y-axis value.
    /// </summary>
    [Serializable()]
    [Description("Constant line is a horizontal line attached to a Y-axis value.")]
    public partial class ConstantLine : SeriesBaseXY
    {
#region Public type definitions

        /// <summary>
        /// The delegate to use for handlers that receive the ValueChanged event.
        /// </summary>
        [Description("The delegate to use for handlers that receive the ValueChanged event.")]
        public delegate void ValueChangedEventHandler(object sender, ValueChangedEventArgs e);

#endregion Public type definitions

#region Protected instance fields

        internal Arction.WinForms.Charting.Titles.SeriesTitle m_title;
        /// <summary>
        /// Line style
        /// </summary>
        internal LineStyle m_lineStyle;

        /// <summary>
        /// Constant value.
        /// </summary>
        internal double m_dValue = 0;
        /// <summary>
        /// Whether this line will be drawn behind series.
        /// </summary>
        internal bool m_bIsBehind = false;
        /// <summary>
        /// Set to false if mouse shouldn't move the line.
        /// </summary>
        internal bool m_bMouseMove = true;

#endregion Protected instance fields

#region Non serialized fields

        [NonSerialized()]
        internal object LDB = null;
        [NonSerialized()]
        internal object MDB = null;

        /// <summary>
        /// Rectangle of how much space it takes on the view.
        /// </summary>
        [NonSerialized()]
        internal Rectangle NDB;

        /// <summary>
        /// For collecting line thickness, when it is calculated.
        /// </summary>
        [NonSerialized()]
        internal float BDB = 0;

        /// <summary>
        /// For storing the drag position.
        /// </summary>
        [NonSerialized()]
        private int m_iDragOffsetY;

        /// <summary>
        /// For automatic boundaries calculation
        /// </summary>
        /// <hintTag><i>AutomaticCalcActive</i></hintTag>
        [NonSerialized]
        internal bool ADB = true;

        [NonSerialized()]
        private ConstantLine.ValueChangedEventHandler m_valueChanged;

#endregion Non serialized fields

#region Public constructor

        /// <summary>
        /// ConstantLine for XY chart constructor.
        /// </summary>
        public ConstantLine()
        {
            // Call "constructor" 
            this.Construct();
        }
        public ConstantLine( Arction.WinForms.Charting.Views.ViewXY.ViewXY owner, Arction.WinForms.Charting.Axes.AxisX axisX, Arction.WinForms.Charting.Axes.AxisY axisY) : base(owner)
        {
            this.EP = axisY;
            this.DP = axisX;

            // Set top-reference.
            this.OAE(owner);

            // Call "constructor" 
            this.Construct();
        }

        /// <summary>
        /// User defined mark. This function should be called in any constructor.
        /// </summary>
        protected override void Construct()
        {
            // Call base constructor.
            base.Construct();

            this.CreateLineStyle();
            this.CreateTitle();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Drawing data and children are disposed only when disposing is true. References
                // are dropped on both paths.
                Arction.RenderingEngine.DrawData.Dispose(this.LDB);
                Arction.RenderingEngine.DrawData.Dispose(this.MDB);

                if (this.m_lineStyle != null)
                {
                    this.m_lineStyle.Dispose();
                }
                if (this.m_title != null)
                {
                    this.m_title.Dispose();
                }
            }

            this.LDB = null;
            this.MDB = null;
            this.m_lineStyle = null;
            this.m_title = null;

            // Call base.
            base.Dispose(disposing);
        }
        private void CreateLineStyle()
        {
            if (this.m_lineStyle != null)
            {
                this.m_lineStyle.Dispose();
            }
            this.m_lineStyle = new LineStyle(this);
        }
        private void CreateTitle()
        {
            if (this.m_title != null)
            {
                this.m_title.Dispose();
            }
            // Defaults: no text shadow, aligned right and top, black text.
            this.m_title = new Arction.WinForms.Charting.Titles.SeriesTitle(this, A.DB.MB);
            this.m_title.m_shadow.m_style = TextShadowStyle.Off;
            this.m_title.m_enumHorizAlign = AlignmentHorizontal.Right;
            this.m_title.m_enumVertAlign = AlignmentVertical.Top;
            this.m_title.m_color = Color.Black;
        }

        /// <summary>
        /// Gets series title as legend text.
        /// </summary>
        /// <param name="title">Out parameter for series title (legend text).</param>
        /// <returns><b>true</b> when ShowInLegendBox is true.</returns>
        internal override bool VGC(out string title)
        {
            title = this.m_title.m_strTitleText;
            return this.m_bShowInLegendBox;
        }
        /// <summary>
        /// Get title visual color.
        /// </summary>
        /// <returns>Title color.</returns>
        internal override Color WGC()
        {
            return this.m_title.m_color;
        }
        
        /// <summary>
        /// Called after deserialization.
        /// </summary>
        /// <param name="context">Serialization context.</param>
        [OnDeserialized()]
        protected void OnDeserialized(StreamingContext context)
        {
            // ADB is not serialized, so it is set back to true before re-linking.
            this.ADB = true;
            this.YEC(this);
        }

        /// <summary>
        /// Make this object to reference to its chart and all its children.
        /// </summary>
        /// <param name="parent">Top object must be given here.</param>
        internal override bool YEC(A.JE parent)
        {
            // Call base.
            bool r = base.YEC(parent);

            // A missing line style or title is created here rather than re-linked.
            if (this.m_lineStyle == null)
            {
                this.CreateLineStyle();
            }
            else
            {
                r |= this.m_lineStyle.YEC(this);
            }

            if (this.m_title == null)
            {
                this.CreateTitle();
            }
            else
            {
                r |= this.m_title.YEC(this);
            }

            if (ExtensionsClass.SB(this.O, false))
            {
                // Axes that are still null are looked up by their stored index in the owner view's
                // axis lists. A negative index leaves the axis null.
                if (this.DP == null && this.m_iAssignXAxisIndex >= 0)
                {
                    this.DP = (this.O.m_viewXY.m_listXAxes != null) ? this.O.m_viewXY.m_listXAxes[this.m_iAssignXAxisIndex] : null;
                }

                if (this.EP == null && this.m_iAssignYAxisIndex >= 0)
                {
                    this.EP = (this.O.m_viewXY.m_listYAxes != null) ? this.O.m_viewXY.m_listYAxes[this.m_iAssignYAxisIndex] : null;
                }
            }

            return r;
        }
        private void SetTitle(Arction.WinForms.Charting.Titles.SeriesTitle title)
        {
            // Reassigning the current title keeps it alive, while any other old title is disposed.
            // Null creates a default title.
            if (this.m_title != null && object.ReferenceEquals(this.m_title, title) == false)
            {
                this.m_title.Dispose();
            }
            this.m_title = title;
            if (this.m_title != null)
            {
                this.m_title.YEC(this);
            }
            else
            {
                this.CreateTitle();
            }
        }
        private void SetLineStyle(LineStyle style)
        {
            // Same rule as SetTitle: the same instance is kept, another one is disposed, and null
            // creates a default line style.
            if (this.m_lineStyle != null && object.ReferenceEquals(this.m_lineStyle, style) == false)
            {
                this.m_lineStyle.Dispose();
            }
            this.m_lineStyle = style;
            if (this.m_lineStyle != null)
            {
                this.m_lineStyle.YEC(this);
            }
            else
            {
                this.CreateLineStyle();
            }
        }
        private void SetConstantValue(double value)
        {
            bool changed = false;

            // An equal value triggers no event and no redraw. NaN never equals itself, so
            // assigning NaN always fires the event.
            if (this.m_dValue != value)
            {
                changed = true;
            }
            
            // The value is stored before handlers run, so a handler reading Value sees the new
            // one.
            this.m_dValue = value;

            if (changed)
            {
                // Indicate need to redraw.
                uint iInvalidate = (uint)ChartData.InvalidateFlags.SeriesData;

                // Fire value changed event.
                bool bStopRendering = false;
                if (this.m_valueChanged != null)
                {
                    ValueChangedEventArgs ucValueChangedEventArgs = new ValueChangedEventArgs();
                    ucValueChangedEventArgs.CancelRendering = bStopRendering;
                    // Assign event fields.
                    ucValueChangedEventArgs.NewValue = this.m_dValue;
                    ucValueChangedEventArgs.ConstantLine = this;
                    // Notify value changed event.
                    this.m_valueChanged(this, ucValueChangedEventArgs);
                    // Get event fields.
                    bStopRendering = ucValueChangedEventArgs.CancelRendering;
                }

                // If user wants to prevent rendering, then mark it.
                if (bStopRendering)
                {
                    // A handler that sets CancelRendering adds PreventRendering to the redraw
                    // request.
                    iInvalidate |= (uint)ChartData.InvalidateFlags.PreventRendering;
                }

                // Request redraw.
                this.WEC(this, this, iInvalidate, "");
            }            
        }
        /// <summary>
        /// A constant line holds no value array, so Clear leaves Value as it is.
        /// </summary>
        public override void Clear()
        {
        }

        /// <summary>
        /// Set chart control regeneration.
        /// <br/>Implements series specific reset and calls then base class QEC.
        /// </summary>
        /// <param name="recursive">True is reset is recursive.</param>
        internal override void QEC(bool recursive = false)
        {
            if (this.m_title != null)
            {
                this.m_title.QEC();
            }

            // Drawing data is disposed, BDB zeroed and ADB set before base.QEC, so that thickness
            // and boundaries are collected again.
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref this.LDB);
            this.BDB = 0;

            this.ADB = true;

            // Call base to call reset and invalidate.
            base.QEC(recursive);
        }

        /// <summary>
        /// Set legend box image re-creation
        /// </summary>
        internal override void XGC()
        {
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref this.MDB);

            base.XGC();
        }

        /// <summary>
        /// Test if mouse x-, and y-coordinates are over a constant line control or not.
        /// </summary>
        /// <param name="x">X mouse position.</param>
        /// <param name="y">Y mouse position.</param>
        /// <param name="useDIP">if true, then parameters are given as DIPs, otherwise in physical pixels.</param>
        /// <returns>True if the position is over the line.</returns>
        public override bool IsMouseOver(int x, int y, bool useDIP = false)
        {
            if (useDIP)
                MouseItemBase.SDD(ref x, ref y);
            
            // The base IsMouseOver is not called, so only NDB decides.
            return this.NDB.Contains(x, y);
        }

        /// <summary>
        /// Set up the start position of drag.
        /// </summary>
        protected override void SetItemDragStartPosition()
        {
            base.SetItemDragStartPosition();
            // Stores the difference between NDB.Y and OE (the press y), which ProcessMouseEvent adds back to
            // the mouse y while dragging.
            this.m_iDragOffsetY = this.NDB.Y - this.OE;
        }

        /// <summary>
        /// Mouse event handler function that will handle mouse events for specific mouse interactive cart control.
        /// </summary>
        /// <param name="args">Mouse event arguments</param>
        /// <param name="type">Mouse event type</param>
        /// <param name="viewAreaClicked">View area which was clicked.</param>
        /// <param name="mouseDownInside">If mouse is already down specify true.</param>
        /// <param name="isMultiSelectionKeyDown">Multiselection is pressed.</param>
        /// <param name="addToSelection">Multiselection is pressed and the new item needs to be added to multi selection.</param>
        internal override bool ProcessMouseEvent(MouseEventArgs args, MouseEventType type, MouseActionSorce viewAreaClicked, bool mouseDownInside, bool isMultiSelectionKeyDown, bool addToSelection)
        {
            // Hidden lines, and lines with mouse interaction off, never take mouse events.
            if (!this.m_bVisible || !this.m_bMouseInteraction)
                return false;

            // Call base
            bool response = base.ProcessMouseEvent(args, type, viewAreaClicked, true, isMultiSelectionKeyDown, addToSelection);

            // The base was called with mouseDownInside forced to true. When both LO and MO are
            // idle, the line does not handle the event.
            if (this.LO == MouseItemBase.ObjectMouseState.Idle && this.MO == MouseItemBase.ObjectMouseState.Idle)
                return false;

            // A drag starts only after the pointer has moved more than 5 pixels, counted as |NE -
            // m_iMouseX| + |OE - m_iMouseY|. Example: 3 across and 3 down (6) start a drag, while
            // 2 and 3 (5) do not.
            if (this.m_bMouseMove &&
               (this.LO == MouseItemBase.ObjectMouseState.Selecting && type == MouseEventType.Moved &&
               5 < Math.Abs(this.NE - this.m_iMouseX) + Math.Abs(this.OE - this.m_iMouseY)))
            {
                this.LO = MouseItemBase.ObjectMouseState.Drag;
                this.SetItemDragStartPosition();
                response = true;
            }

            if (this.LO == MouseItemBase.ObjectMouseState.Drag)
            {
                response = true;

                // Calculate new value based on axis.
                if (this.EP != null)
                {
                    double newValue = 0D;
                    float fLineThickness = 0;
                    if (this.m_lineStyle != null)
                    {
                        fLineThickness = this.m_lineStyle.m_fWidth / 2;
                    }
                    // The pixel y given to EP.MLE is mouse y plus the drag offset, plus half the
                    // line width, plus 1. Example: a 4 px line adds 3. Value changes only when MLE
                    // succeeds, and it goes through the setter so that ValueChanged fires.
                    if (this.EP.MLE(this.m_iMouseY + this.m_iDragOffsetY + fLineThickness + 1, out newValue))
                    {
                        this.Value = newValue;
                    }
                }

                // On mouse up the drag ends and the state becomes IdleMouseOver. The default
                // cursor is restored only when mouseDownInside is false.
                if (type == MouseEventType.Up)
                {
                    if (!mouseDownInside)
                    {
                        this.SetChartCursor(MouseCursors.Default);
                    }
                    this.LO = MouseItemBase.ObjectMouseState.IdleMouseOver;
                    response = true;
                }
                else if (this.MO != MouseItemBase.ObjectMouseState.Idle && type == MouseEventType.Up)
                {
                    this.LO = MouseItemBase.ObjectMouseState.Release;
                    response = true;
                }
            }

            if (!mouseDownInside)
            {
                this.SetProperCursor();
            }

            return response;
        }

        /// <summary>
        /// Set Cursor icon.
        /// </summary>
        public override void SetProperCursor()
        {
            System.Windows.Forms.Cursor cursor = MouseCursors.Default;

            // The split cursor shows only while the line is movable and its LO state is not Idle.
            if (this.m_bMouseInteraction && this.m_bMouseMove && this.LO != MouseItemBase.ObjectMouseState.Idle)
                cursor = MouseCursors.HSplit;
            else
                cursor = MouseCursors.Default;

            if (ExtensionsClass.SB(this.O, false) && this.O.m_viewXY != null)
            {
                this.O.m_viewXY.XFC(cursor);
            }
        }

        /// <summary>
        /// Value has been changed.
        /// </summary>
        [Description("Value has been changed.")]
        public event ConstantLine.ValueChangedEventHandler ValueChanged
        {
            add
            {
                Delegate r;
                ConstantLine.ValueChangedEventHandler d;
                do
                {
                    // Lock-free add: retries until no other thread has changed the delegate
                    // between the read and the exchange.
                    d = this.m_valueChanged;
                    r = Delegate.Combine(d, value);
                }
                while (Interlocked.CompareExchange<ConstantLine.ValueChangedEventHandler>(ref this.m_valueChanged, (ConstantLine.ValueChangedEventHandler)r, d) != d);
            }
            remove
            {
                Delegate r;
                ConstantLine.ValueChangedEventHandler d;
                do
                {
                    // Same retry loop as add, for removal.
                    d = this.m_valueChanged;
                    r = Delegate.Remove(d, value);
                }
                while (Interlocked.CompareExchange<ConstantLine.ValueChangedEventHandler>(ref this.m_valueChanged, (ConstantLine.ValueChangedEventHandler)r, d) != d);
            }
        }


#endregion Public functions

#region Public interface

        /// <summary>
        /// Series title.
        /// </summary>
        [Description("Series title.")]
        public Arction.WinForms.Charting.Titles.SeriesTitle Title
        {
            get
            {
                return this.m_title;
            }
            set
            {
                this.SetTitle(value);
                this.WEC(this, this, 0, "");
            }
        }
        /// <summary>
        /// Line style
        /// </summary>
        [Description("Line style.")]
        public LineStyle LineStyle
        {
            get
            {
                return this.m_lineStyle;
            }
            set
            {
                this.SetLineStyle(value);
                this.WEC(this, this, (uint)ChartData.InvalidateFlags.Grids, "");
            }
        }
        /// <summary>
        /// Constant value.
        /// </summary>
        [DefaultValue(typeof(double), "0")]
        [Description("Constant line value.")]
        public double Value
        {
            get
            {
                return this.m_dValue;
            }
            set
            {
                this.SetConstantValue(value);
            }
        }
        /// <summary>
        /// Whether this line will be drawn behind series.
        /// </summary>
        [DefaultValue(false)]
        [Description("Is the constant line behind lineseries or on front of it.")]
        public bool Behind
        {
            get
            {
                return this.m_bIsBehind;
            }
            set
            {
                this.m_bIsBehind = value;
                this.WEC(this, this, 0, "");
            }
        }
        /// <summary>
        /// Set to false if mouse shouldn't move the line.
        /// </summary>
        [DefaultValue(true)]
        [Description("Allows moving the band with mouse.")]
        public bool MoveByMouse
        {
            get
            {
                return m_bMouseMove;
            }
            set
            {
                // No redraw is requested. The change takes effect at the next mouse event.
                m_bMouseMove = value;
            }
        }

#endregion Public interface
    }
}
