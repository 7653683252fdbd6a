namespace Arction.WinForms.Charting.SeriesRound
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Runtime.Serialization;
    using System.Windows.Forms;
    using Arction.RenderingDefinitions;
    using Arction.RenderingEngine;
    using Arction.WinForms.Charting.Views;
    using Arction.WinForms.Charting.Views.ViewPolar;
    using Arction.WinForms.Charting.Views.ViewRound;
    using Arction.WinForms.Charting.Views.ViewSmith;
    using EventsState = A.JE;
    using Direction = Arction.WinForms.Charting.Direction;

    /// <summary>
    /// PolarSeries base class.
    /// </summary>
    [Serializable]
    [Description("PolarSeries base class.")]
    public abstract partial class SeriesBaseRound : MouseMoveItem, IDisposable, IPropertyEventPropagation, ILegendBoxItemSourceB
    {
        /// <summary>
        /// Base for round-view series. It owns its line style, point style, title, palette and
        /// legend box object, and disposes them.
        /// </summary>
        private bool m_bAllowMarkerSnapping = true;

        internal bool m_bLineVisible = true;

        private bool m_bDrawOutside;

        private bool m_bIncludeInAutoFit = true;
        internal bool m_bShowInLegendBox = true;
        /// <summary>
        /// Graphics and the legend box object are not serialized; they are rebuilt after loading.
        /// </summary>
        [NonSerialized]
        internal object m_DrawDataShadow;
        [NonSerialized]
        internal DrawData m_DrawDataLine;
        [NonSerialized]
        internal object m_DrawDataPoints;
        [NonSerialized]
        internal object m_DrawDataFill;
        [NonSerialized]
        internal object m_DrawDataCircularLines;
        [NonSerialized]
        internal object m_DrawDataStraightLines;

        [NonSerialized]
        internal LegendBoxMouseObject m_legendboxMO;

        /// <summary>The highlight was applied on the series' last draw (the chart sets it; written for this build).</summary>
        [NonSerialized]
        internal bool AB;

        /// <summary>The mouse is over the series (the mouse pass's hit test writes it): a drag ends on a click or button
        /// release away from the series.</summary>
        internal bool m_bMOH
        {
            get { return m_bMouseIsOver; }
        }

        /// <summary>The series reports a change, so that it is drawn again (the view's name; written for this build).</summary>
        internal void SetDirty(bool dataAreas)
        {
            ChildPropertyChanged(this, this, 0u, "");
        }

        /// <summary>
        /// Owner view.
        /// </summary>
        [NonSerialized]
        protected ViewRoundBase m_View;

        /// <summary>
        /// Minimum and maximum values of this series on a certain x-range.
        /// </summary>
        /// <param name="yMin">Lowest y-value of this series of the specified x-range.</param>
        /// <param name="yMax">Highest y-value of this series of the specified x-range.</param>
        /// <param name="xRangeMin">Lowest x-coordinate value that the analyzed range begins from.</param>
        /// <param name="xRangeMax">Highest x-coordinate value that the analyzed range ends into.</param>
        public abstract bool GetMinMaxFromXRange(out double yMin, out double yMax, double xRangeMin, double xRangeMax);

        internal abstract void UpdateDrawData(double dummy);

        /// <summary>Rebuilds the draw data (the name the chart's drawing code calls it by).</summary>
        internal void GHC(double dummy = 0)
        {
            UpdateDrawData(dummy);
        }

        internal LineStyle m_lineStyle;

        #region Point Visuals

        internal bool m_bPointsVisible;

        /// <summary>
        /// Initial point array size.
        /// </summary>
        protected const int ciPointInitialSize = 0;

        internal PointShapeStyle m_pointStyle;

        /// <summary>
        /// Point count.
        /// </summary>
        [NonSerialized]
        internal int m_iPointCount = 0;
        #endregion

        [NonSerialized]
        internal bool m_bPerformSpecialUpdate = true;

        /// <summary>
        /// Lock object for points array!
        /// </summary>
        [NonSerialized]
        protected object m_lockDataPoints = new object();
        /// <summary>
        /// The lock object is not serialized, so OnDeserialized makes a new one.
        /// </summary>
        internal int m_iAssignPolarAxisIndex = 0;

        internal Arction.WinForms.Charting.Titles.RoundSeriesTitle m_title;

        internal ValueRangePalette m_palette;
        internal PolarColorStyle m_ColorStyle;

        internal string m_strUnitsText;
        internal string m_strLegendBoxValuesFormat = "G";

        [NonSerialized]
        internal PointFloat m_pointFTitleCoord;

        /// <summary>
        /// Constructor
        /// </summary>
        protected SeriesBaseRound()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        protected SeriesBaseRound(ViewRoundBase owner)
            : base(owner)
        {
            m_View = owner;
        }

        /// <summary>
        /// Converts a specified series to LegendBoxMouseObject
        /// </summary>
        /// <param name="s">The specified series</param>
        /// <returns></returns>
        public static implicit operator LegendBoxMouseObject(SeriesBaseRound s)
        {
            // Returns null once the series has been disposed.
            return s.m_legendboxMO;
        }

        LegendBoxMouseObject ILegendBoxItemSourceB.GetLegendBoxMouseObject()
        {
            return m_legendboxMO;
        }

        /// <summary>
        /// Dispose interface implementation.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Owned children are disposed only on an explicit dispose.
                if (m_pointStyle != null)
                    m_pointStyle.Dispose();
                if (m_legendboxMO != null)
                    m_legendboxMO.Dispose();
                if (m_lineStyle != null)
                    m_lineStyle.Dispose();
                if (m_title != null)
                    m_title.Dispose();
                if (m_palette != null)
                    m_palette.Dispose();
            }

            // References are cleared in both cases, so a disposed series reads null here.
            m_legendboxMO = null;
            m_lineStyle = null;
            m_title = null;
            m_pointStyle = null;
            m_palette = null;

            base.Dispose(disposing);
        }


        /// <summary>
        /// Set default values when loading from serialization.
        /// </summary>
        /// <param name="context"></param>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            // Reattaches the line style, point style and title to this series after loading.
            PropagateEvents(this);
            // The lock object is not serialized and would be null after loading.
            m_lockDataPoints = new object();

            // Graphics are not serialized, so a rebuild is required.
            m_bPerformSpecialUpdate = true;
        }

        /// <summary>
        /// Initializes styles, palette, title and legend box object of the series.
        /// </summary>
        protected virtual void Construct()
        {
            InitializeLineStyle();

            InitializePointStyle();

            InitializeValueRangePalette();

            InitializeTitle();

            // Created last, after the styles and the title.
            m_legendboxMO = new LegendBoxMouseObject(this);
        }

        private void InitializeLineStyle()
        {
            m_lineStyle = new LineStyle(this);
            m_lineStyle.m_fWidth = 2;
            m_lineStyle.m_enumAntiAliasing = LineAntialias.Normal;
        }

        private void InitializePointStyle()
        {
            m_pointStyle = new PointShapeStyle(this);
            m_pointStyle.m_color1 = Color.Red;
            m_pointStyle.m_color2 = Color.Black;
            m_pointStyle.m_enumLinearGradientDirection = Direction.None;
            m_pointStyle.m_enumShape = Shape.Circle;
            m_pointStyle.m_fHeight = 10;
            m_pointStyle.m_fWidth = 10;
        }

        private void InitializeValueRangePalette()
        {
            m_palette = new ValueRangePalette();
        }

        private void InitializeTitle()
        {
            m_title = new Arction.WinForms.Charting.Titles.RoundSeriesTitle(this, ChartElement.SeriesBase);
            m_title.m_bVisible = false;
            m_title.m_strTitleText = "Title";
            m_title.m_dAngle = 0;
            m_title.m_color = Color.Red;
            m_title.m_shadow.m_color = Color.FromArgb(200, Color.Black);
            m_title.m_shadow.m_style = TextShadowStyle.DropShadow;
            m_title.m_shadow.m_offset.m_iX = 1;
            m_title.m_shadow.m_offset.m_iY = 1;
        }

        private void SetLineStyle(LineStyle value)
        {
            // A null value is replaced with a fresh default, so the line style is never null after
            // this call. A given style is reattached to this series.
            m_lineStyle = value;
            if (m_lineStyle != null)
                m_lineStyle.PropagateEvents(this);
            else
                InitializeLineStyle();
        }

        private void SetPolarColorStyle(PolarColorStyle value)
        {
            m_ColorStyle = value;

        }

        private void SetValueRangePalette(ValueRangePalette value)
        {
            m_palette = value;
            if (m_palette != null)
                m_palette = value;
        }

        private void SetPointStyle(PointShapeStyle value)
        {
            // As with the line style, null is replaced with a default point style.
            m_pointStyle = value;
            if (m_pointStyle != null)
                m_pointStyle.PropagateEvents(this);
            else
                InitializePointStyle();
        }

        private void SetTitle(Arction.WinForms.Charting.Titles.RoundSeriesTitle value)
        {
            // As with the line style, null is replaced with a default title.
            m_title = value;
            if (m_title != null)
                m_title.PropagateEvents(this);
            else
                InitializeTitle();
        }

        private bool SetAllowMarkerSnapping(bool b)
        {
            // Returns true only when the value really changes, so the setter signals only then.
            if (m_bAllowMarkerSnapping != b)
            {
                m_bAllowMarkerSnapping = b;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Change series to event-state: update-from-points-required.
        /// </summary>
        /// <returns></returns>
        public virtual void InvalidateData()
        {
            PointsChanged(this, this, 32u, "");
        }

        internal override bool ProcessMouseEvent(MouseEventArgs _eArgs, MouseEventType _eventType, MouseActionSorce _hitTestState, bool _beforeBegin, bool _OutsideChartGraphArea, bool _insideChartGraphArea)
        {

            // With interaction off, no renderer, or a clipped series and the mouse outside the
            // graph, the series goes idle and reports no change.
            if (!m_bMouseInteraction || m_chart == null || m_chart.m_rd == null || (ClipInsideGraph == true && _OutsideChartGraphArea == true))
            {
                m_objectMouseState = ObjectMouseState.Idle;
                return false;
            }

            // Determining mouse Over State
            base.ProcessMouseEvent(_eArgs, _eventType, _hitTestState, _beforeBegin, _OutsideChartGraphArea, _insideChartGraphArea);

            // A drag ends on click, double click or button up, and that counts as a change.
            if (m_objectMouseState == ObjectMouseState.Drag && !m_bMOH)
            {
                if (_eventType == MouseEventType.Clicked || _eventType == MouseEventType.DoubleClicked || _eventType == MouseEventType.Up)
                {
                    m_objectMouseState = ObjectMouseState.Idle;
                    m_bMouseStatesChanged = true;
                    return true;
                }
            }

            m_bMouseStatesChanged |= (m_objectMouseState == ObjectMouseState.Drag);

            // if mouse state changed and during dragging
            return (!(m_objectMouseState == m_objectMouseStatePrevious)) || m_objectMouseState == ObjectMouseState.Drag;
        }



        void IPropertyEventPropagation.PEPEvent()
        {
            PEPEvent(false);
        }

        /// <summary>
        /// Drops the line, point and shadow graphics and sets the update flag, so the next
        /// UpdateDrawData rebuilds them. The legend box graphics go too.
        /// </summary>
        internal virtual void PEPEvent(bool forceResetCachedData = false)
        {
            m_bPerformSpecialUpdate = true;
            DrawData.DisposeAndNull(ref m_DrawDataShadow);
            DrawData.DisposeAndNull(ref m_DrawDataLine);
            DrawData.DisposeAndNull(ref m_DrawDataPoints);

            DestroyDrawDataLegendbox();
        }

        internal virtual void DestroyDrawDataLegendbox()
        {
            (m_DrawDataFill as DrawData)?.Dispose();
            (m_DrawDataCircularLines as DrawData)?.Dispose();
            (m_DrawDataStraightLines as DrawData)?.Dispose();
            m_DrawDataFill = null;
            m_DrawDataCircularLines = null;
            m_DrawDataStraightLines = null;

            if (m_legendboxMO != null)
            {
                // Zero-size rectangles mark the legend box item as not yet laid out.
                m_legendboxMO.m_rectLegendBoxItem = new System.Drawing.Rectangle(0, 0, 0, 0);
                m_legendboxMO.m_rectLegendBoxValues = new System.Drawing.Rectangle(0, 0, 0, 0);
            }
        }

        /// <summary>
        /// Determine series mouse over state. Points are preferred over line.
        /// </summary>
        /// <param name="x">Mouse X coordinate in pixels</param>
        /// <param name="y">Mouse Y coordinate in pixels</param>
        /// <param name="useDIP">Coordinates are given in device-independent pixels.</param>
        /// <returns>True, if mouse over series, otherwise false.</returns>
        public override bool IsMouseOver(int x, int y, bool useDIP = false)
        {
            if (m_chart == null || m_chart.m_rd == null)
                return false;

            // Converts the position to device pixels, the space the graphics are tested in.
            if (useDIP)
                MouseItemBase.ToDevicePixels(ref x, ref y);

            // With inner-circle clipping, a position inside the minimum amplitude is never a hit.
            // With the amplitude reversed, a position beyond the maximum is never a hit.
            if (this is SeriesPolar.SeriesBasePolar && ((SeriesPolar.SeriesBasePolar)this).CenterClipping == CenterClipping.InnerCircle)
            {
                if (!m_axisPolar.m_bAmplitudeReversed)
                {
                    if (this.m_axisPolar.CoordToValue(new PointFloat(x, y), true).Amplitude < this.m_axisPolar.m_dMinAmplitude)
                        return false;
                }
                else
                {
                    if (this.m_axisPolar.CoordToValue(new PointFloat(x, y), true).Amplitude > this.m_axisPolar.m_dMaxAmplitude)
                        return false;
                }
            }

            // Points are tested before the line, so a hit on both counts as the points.
            if (m_bPointsVisible != false && m_chart.m_rd.IsMouseOverDrawData(m_DrawDataPoints, x, y) != false)
                return true;

            if (m_bLineVisible != false && m_chart.m_rd.IsMouseOverDrawData(m_DrawDataLine, x, y) != false)
                return true;

            // Only area series test their fill, and they test it last.
            if (this is SeriesPolar.AreaSeriesPolar && m_chart.m_rd.IsMouseOverDrawData(m_DrawDataFill, x, y) != false)
                return true;

            return false;
        }

        internal override void PointsChanged(object sender, object child, uint iMod, string sProp)
        {
            // Extra flags are added only while the series is attached to a node. Style and palette
            // children add 32 and 64, and an axis title adds 2.
            if (m_chartNode != null)
            {
                // Cascade some modifications.
                if (child is PointShapeStyle)
                {
                    iMod |= 32u;
                    iMod |= 64u;
                }

                else if (child is LineStyle)
                {
                    iMod |= 32u;
                    iMod |= 64u;
                }

                else if (child is PolarColorStyle)
                {
                    iMod |= 32u;
                    iMod |= 64u;
                }
                else if (child is ValueRangePalette)
                {
                    iMod |= 32u;
                    iMod |= 64u;
                }

                else if (child is Arction.WinForms.Charting.Titles.RoundAxisTitle)
                    iMod |= 2u;
            }

            // Propagate events.
            base.PointsChanged(this, child, iMod, sProp);
        }

        internal override bool PropagateEvents(EventsState eventState)
        {
            // The results of all children are ORed together. The update flag is only ever set
            // here, never cleared.
            bool graphicsPathChanged = base.PropagateEvents(eventState);

            if (m_lineStyle != null)
                graphicsPathChanged |= m_lineStyle.PropagateEvents(this);

            if (m_pointStyle != null)
                graphicsPathChanged |= m_pointStyle.PropagateEvents(this);

            if (m_title != null)
                graphicsPathChanged |= m_title.PropagateEvents(this);

            m_bPerformSpecialUpdate |= graphicsPathChanged;
            return graphicsPathChanged;
        }

        /// <summary>
        /// Parses a double value, accepting both comma and dot as decimal separator.
        /// </summary>
        /// <param name="value">Text to parse.</param>
        /// <returns>Parsed value, or NaN if parsing fails.</returns>
        protected double ParseDouble(string value)
        {
            // A null or unparsable value gives NaN. A comma becomes a dot, so "1,5" gives 1.5, but
            // "1,000.5" becomes "1.000.5", which fails and gives NaN.
            double result = double.NaN;
            try
            {
                value = value.Replace(',', '.');
                result = double.Parse(value, CultureInfo.InvariantCulture);
            }
            catch
            {
            }
            return result;
        }

        private bool SetDrawOutside(bool drawOutside)
        {
            // The flag and the update request change only when the value changes.
            if (m_bDrawOutside != drawOutside)
            {
                m_bDrawOutside = drawOutside;
                m_bPerformSpecialUpdate = true;
                return true;
            }

            return false;
        }

        private bool SetIncludeInAutoFit(bool include)
        {
            if (m_bIncludeInAutoFit != include)
            {
                m_bIncludeInAutoFit = include;
                PointsChanged(this, this, 32u, "");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Is line visible or not.
        /// </summary>
        [Description("Is line visible or not.")]
        [DefaultValue(true)]
        public bool LineVisible
        {
            get
            {
                return m_bLineVisible;
            }
            set
            {
                m_bLineVisible = value;
                PointsChanged(this, this, 48u, "");
            }
        }

        /// <summary>
        /// Series line style.
        /// </summary>
        [Description("Line style.")]
        public LineStyle LineStyle
        {
            get
            {
                return m_lineStyle;
            }
            set
            {
                SetLineStyle(value);
                PointsChanged(this, this, 48u, "");
            }
        }

        /// <summary>
        /// Are points visible or not.
        /// </summary>
        [Description("Are points visible or not.")]
        [DefaultValue(false)]
        public bool PointsVisible
        {
            get
            {
                return m_bPointsVisible;
            }
            set
            {
                m_bPointsVisible = value;
                PointsChanged(this, this, 48u, "");
            }
        }

        /// <summary>
        /// Point style and visuals.
        /// </summary>
        [Description("Point style.")]
        public PointShapeStyle PointStyle
        {
            get
            {
                return m_pointStyle;
            }
            set
            {
                SetPointStyle(value);
                PointsChanged(this, this, 48u, "");
            }
        }

        /// <summary>
        /// Palette
        /// </summary>
        [Description("Palette for color by Value.")]
        public ValueRangePalette ValueRangePalette
        {
            get
            {
                return m_palette;
            }
            set
            {
                // Unlike the style setters, null is stored as is here.
                m_palette = value;
                PointsChanged(this, this, 48u, "");
            }
        }

        /// <summary>
        /// Turn on coloring by Value
        /// </summary>
        [Description("Turn on coloring by Value.")]
        public PolarColorStyle ColorStyle
        {
            get
            {
                return m_ColorStyle;
            }
            set
            {
                m_ColorStyle = value;
                PointsChanged(this, this, 48u, "");
            }
        }

        /// <summary>
        /// Point count stored in the Points array.
        /// </summary>
        [Description("Point count stored in the Points array.")]
        public int PointCount
        {
            get
            {
                return m_iPointCount;
            }
        }

        /// <summary>
        /// Series title.
        /// </summary>
        [Description("Series title.")]
        public Titles.RoundSeriesTitle Title
        {
            get
            {
                return m_title;
            }
            set
            {
                SetTitle(value);
                PointsChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Owner polar view.
        /// </summary>
        [Browsable(false)]
        [Description("Owner view.")]
        public ViewRoundBase OwnerView
        {
            get
            {
                // Null when the owner node is not a round view.
                return m_chartNode as ViewRoundBase;
            }
        }

        /// <summary>
        /// Determines if the series is set visible or hidden.
        /// </summary>
        [Description("Is the series visible.")]
        [DefaultValue(true)]
        public bool Visible { get { return m_bVisible; } set { m_bVisible = value; PointsChanged(this, this, 0u, ""); } }

        /// <summary>
        /// Defines if the series is drawn outside the main chart circle or not.
        /// </summary>
        [Description("Defines if the series is drawn outside the main chart circle.")]
        [DefaultValue(true)]
        public bool ClipInsideGraph
        {
            get
            {
                // The inverse of the stored draw-outside flag.
                return !m_bDrawOutside;
            }
            set
            {
                if (SetDrawOutside(!value))
                    PointsChanged(this, this, 32u, "");
            }
        }

        /// <summary>
        /// Defines if the series affects ZoomToFit or not.
        /// </summary>
        [Description("Defines if the series affects ZoomToFit operations.")]
        [DefaultValue(true)]
        public bool IncludeInAutoFit
        {
            get
            {
                return m_bIncludeInAutoFit;
            }
            set
            {
                SetIncludeInAutoFit(value);
            }
        }

        /// <summary>
        /// Defines if the color to the series title text will be enlisted in Legend box of the chart or not.
        /// </summary>
        [DefaultValue(true)]
        [Description("Enlists the series title text in Legend box of the chart.")]
        public bool ShowInLegendBox
        {
            get
            {
                return m_bShowInLegendBox;
            }
            set
            {
                m_bShowInLegendBox = value;
                PointsChanged(this, this, 16u, "");
            }
        }

        /// <summary>
        /// Defines if the series can be snapped to by markers or not. Series specific property!
        /// </summary>
        [DefaultValue(true)]
        [Description("Defines if the series can be snapped to by markers. ")]
        public bool AllowMarkerSnapping //defines if marker can be snapped to series
        {
            get
            {
                return m_bAllowMarkerSnapping;
            }
            set
            {
                if (SetAllowMarkerSnapping(value))
                    PointsChanged(this, this, 16u, "");
            }
        }
        #region The series' mouse state and owner under the names its files use (written for this build from their uses)
        internal ObjectMouseState m_objectMouseState
        {
            get { return stateObject; }
            set { stateObject = value; }
        }

        internal ObjectMouseState m_objectMouseStatePrevious
        {
            get { return stateLastObject; }
            set { stateLastObject = value; }
        }

        internal bool m_bMouseStatesChanged
        {
            get { return m_bObjectChanged; }
            set { m_bObjectChanged = value; }
        }

        /// <summary>The node (view) the series belongs to.</summary>
        internal A.JE m_chartNode
        {
            get { return m_owner; }
        }

        /// <summary>The polar axis of a polar series (null for the other round series).</summary>
        internal Arction.WinForms.Charting.Axes.AxisPolar m_axisPolar
        {
            get
            {
                Arction.WinForms.Charting.SeriesPolar.SeriesBasePolar polar = this as Arction.WinForms.Charting.SeriesPolar.SeriesBasePolar;
                return polar != null ? polar.FP : null;
            }
        }
        #endregion
    }
}
