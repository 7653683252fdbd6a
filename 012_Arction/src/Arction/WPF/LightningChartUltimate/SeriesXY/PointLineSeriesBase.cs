/*
 * Holds the state and behaviour shared by the XY point line series. It builds the line style,
 * point style, title, value-range palette and event-marker list in Construct, and builds a fresh
 * default again whenever one of them is set to null. WPF dependency-property callbacks copy each
 * new value into its backing field and then raise Internal_PropertyChanged with a flag. The
 * drawing caches, hit-test shapes and cursor arrays are reset by Internal_ToBeDrawnOnNextUpdate
 * and ReleaseDrawData. Cursor solving reads two arrays of min/max index buckets, ordered along the
 * screen X axis, while holding m_lockCursorResolverData, and binary-searches them for the bucket
 * nearest a pixel column.
 */
namespace Arction.Wpf.Charting.SeriesXY
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.Serialization;
    using System.Windows;

    [Serializable]
    [Description("This is base class for all sorts of point line series.")]
    public partial class PointLineSeriesBase : SeriesBaseXY, SeriesData
    {
        //Data
        [NonSerialized]
        internal int m_iCursorResolveIndex = -1;
        /// <summary>
        /// Fields marked NonSerialized are skipped by binary serialization. They come back holding
        /// their type's default, because deserialization runs no field initializers, so this field
        /// and m_dLastValueY return as 0 rather than positive infinity.
        /// </summary>
        [NonSerialized]
        internal double m_dLastValueX = double.PositiveInfinity;
        [NonSerialized]
        internal double m_dLastValueY = double.PositiveInfinity;
        /// <summary>
        /// Internal_ToBeDrawnOnNextUpdate sets this back to -1, its starting value, together with
        /// m_iCursorResolveIndex.
        /// </summary>
        [NonSerialized]
        internal int m_iValuesSize = -1;

        /// <summary>
        /// Backing field of LineStyleProperty. LineStyleChanged keeps the two in step and returns
        /// early when the new value is already stored here.
        /// </summary>
        internal LineStyle m_lineStyle = null;
        /// <summary>
        /// Read by IsMouseOver: the line hit shapes are tested only while this is true.
        /// </summary>
        internal bool m_bLineVisible = true;
        /// <summary>
        /// Construct replaces this instance with a new one, sets its X range to empty, and
        /// publishes it through StatisticsProperty.
        /// </summary>
        internal LineSeriesStat m_stat = new LineSeriesStat();

        /// <summary>
        /// Read by IsMouseOver: the point hit shapes and the pixel mask are tested only while this
        /// is true.
        /// </summary>
        internal bool m_bPointsVisible = false;
        /// <summary>
        /// SetSubNodeOwners treats a null here as the sign that the sub-objects are missing, and
        /// runs Construct to build them all.
        /// </summary>
        internal PointShapeStyle m_pointStyle = null;
        /// <summary>
        /// When this is PointsRenderOptimization.LotsOfPixels, IsMouseOver tests points against
        /// m_lineImagePixelsMask instead of the point hit shapes.
        /// </summary>
        internal PointsRenderOptimization m_pointsOptimization;
        /// <summary>
        /// Point count shared by XE, m_iPointCount and the cursor code. Internal_ResolvePoint scans
        /// this many entries of the arrays it is given, and Internal_SolveYCoordAtXCoord reports
        /// NoPointsFound when it is below 1.
        /// </summary>
        [NonSerialized]
        internal int m_iPointsSize;

        // The point count under the names the derived series give it (PointLineSeries XE, SampleDataSeries
        // m_iPointCount).
        internal int XE
        {
            get { return m_iPointsSize; }
            set { m_iPointsSize = value; }
        }

        internal int m_iPointCount
        {
            get { return m_iPointsSize; }
            set { m_iPointsSize = value; }
        }

        /// <summary>
        /// Index of the point the line series cursors' track point was last drawn at.
        /// </summary>
        internal int m_nTrackPoint_MinIndex = -1;

        // What the chart's drawing code keeps on a line series between frames: the line, point and error-bar
        // draw data, the point texture (-1 for none), the index of the last line point mapped (LLB, -1 for none:
        // the next mapping seeks the view's start), whether the
        // drawing is to be redone (HB), and the data cursor's last point index (-1 for none).
        internal Arction.RenderingEngine.DrawData m_lineDrawData;
        internal Arction.RenderingEngine.DrawData m_pointDrawData;
        internal Arction.RenderingEngine.DrawData BMB;
        internal int LMB = -1;
        internal int LLB = -1;
        internal bool HB;
        internal int m_lastDataCursorIndex = -1;

        // The screen points of the data within the view (012's CPB, which the chart calls, and the names the
        // sample and freeform series override, each reaching the next); the base series has none.
        internal virtual PointFloat[] CPB(double dPosX, double dRangeEnd, int iGraphSegmentWidth, int iGraphSegmentLeft, int iGraphSegmentRight,
            int iCurrentPosIsEndOrStart, double pdblCacheXMin, int iLastCalculatedRangeStartPos, double dScreenOffset)
        {
            // Forwards every argument unchanged. The parameter names differ between CPB,
            // GetDataPoints and GetAnalogUnbufPoints, so match the arguments by position, not by
            // name.
            return GetDataPoints(dPosX, dRangeEnd, iGraphSegmentWidth, iGraphSegmentLeft, iGraphSegmentRight, iCurrentPosIsEndOrStart, pdblCacheXMin, iLastCalculatedRangeStartPos, dScreenOffset);
        }

        internal virtual PointFloat[] GetDataPoints(double xMinViewMargin, double xMaxViewMargin, int iSizeX, int iLeftMargin,
            int iRightMargin, int iViewIndex, double dStartXShifted, int iPointsBefore, double halfOfMarkerSize)
        {
            // The base chain ends in GetAnalogUnbufPoints, which returns null here, so a series
            // that overrides none of the three gets null.
            return GetAnalogUnbufPoints(xMinViewMargin, xMaxViewMargin, iSizeX, iLeftMargin, iRightMargin, iViewIndex, dStartXShifted, iPointsBefore, halfOfMarkerSize);
        }

        internal virtual PointFloat[] GetAnalogUnbufPoints(double axisStart, double axisEnd, int width, int left, int right, int axisIndex, double meanY, int rangeXDecreasing, double offset)
        {
            // Only the freeform series has unbuffered points here (it overrides this; the point line and sample data series give theirs
            // through CPB and GetDataPoints).
            return null;
        }

        internal virtual PointFloat[] GetDigitalUnbufPoints(double axisStart, double axisEnd, int width, int left, int right, int axisIndex, double meanY, int rangeXDecreasing, double offset)
        {
            // Only the freeform series has unbuffered digital points (it overrides this).
            return null;
        }

        /// <summary>
        /// Drops what the series cached for the last view arrangement: the next mappings of the line and of the points
        /// start at the view's start, with no earlier X to shift from.
        /// </summary>
        internal virtual void ClearAllCacheOnViewArrange()
        {
            LLB = OLB = -1;
            GMB = KLB = double.MinValue;
        }

        /// <summary>
        /// The view's release of the series (zoom, pan, resize, axis range, new points): the line's and the points' draw
        /// data are dropped and the next frame maps the points again through the axes' ranges.
        /// </summary>
        internal override void ReleaseDrawData()
        {
            // Each DrawDataGroup in ZLB and in DMB drops its draw data. The groups themselves stay
            // in their lists.
            foreach (DrawDataGroup group in ZLB)
                group.ClearDrawData();
            foreach (DrawDataGroup group in DMB)
                group.ClearDrawData();
            // Raises the changed flag of both pages, index 0 and 1, so that each page's draw data
            // is built again on its next update.
            m_aHasPointsChangedSinceLastDrawdataUpdate[0] = true;
            m_aHasPointsChangedSinceLastDrawdataUpdate[1] = true;
            // Runs last and is virtual, so any override in a derived series also clears its own
            // cached positions.
            ClearAllCacheOnViewArrange();
        }

        // The coordinate solve for one side of a two-sided series (high-low); one-sided series solve their line.
        internal virtual LineSeriesCoordinateSolveResult SolveYCoordAtXCoordSide(int x, int side)
        {
            // The base series has one side only and ignores the side argument.
            return SolveYCoordAtXCoord(x);
        }

        // The change notice under the name the series' property callbacks give it.
        internal void Internal_PropertyChanged(uint flags)
        {
            // Passes the flag value through unchanged. The callbacks below pass 64 for the line
            // style, 32 for point and line visibility, point style, optimization and palette, and
            // 0 for title, markers and UsePalette.
            FQB(flags);
        }

        internal Arction.Wpf.Charting.Titles.SeriesTitle m_title = null;
        /// <summary>
        /// Backing field of ValueRangePaletteProperty. CreatePointColorPalette fills it with a
        /// six-step gradient.
        /// </summary>
        internal ValueRangePalette m_palette = null;
        internal bool m_bUsePalette = false;
        [NonSerialized]
        internal int m_iDataPointsDesiredSize;
        [NonSerialized]
        internal int m_iDataPointsSize;
        [NonSerialized]
        internal double m_dXBeforeMaster;
        [NonSerialized]
        internal int m_iPreviousSeriesMarkersSize;
        /// <summary>
        /// Internal_ToBeDrawnOnNextUpdate sets this back to false.
        /// </summary>
        [NonSerialized]
        internal bool m_bUseDynamicTreshold = false;
        /// <summary>
        /// Each minimum starts at float.MaxValue and each maximum at float.MinValue: an empty range
        /// in which the minimum exceeds the maximum until coordinates are folded in.
        /// </summary>
        [NonSerialized]
        internal float m_fRenderedMinCoordX = float.MaxValue;
        [NonSerialized]
        internal float m_fRenderedMaxCoordX = float.MinValue;
        [NonSerialized]
        internal float m_fRenderedMinCoordY = float.MaxValue;
        [NonSerialized]
        internal float m_fRenderedMaxCoordY = float.MinValue;
        [NonSerialized]
        internal bool m_bInFlashViewMode = false;
        internal bool m_bScrollModeShiftPixelRounding;

        /// <summary>
        /// Bucket arrays read by the cursor solvers. Every access in this class holds
        /// m_lockCursorResolverData, and Internal_ToBeDrawnOnNextUpdate sets both to null under the
        /// same lock.
        /// </summary>
        [NonSerialized]
        internal PointMinMaxIndexDataItem[] m_dataMinMaxIndexXAxis = null;
        [NonSerialized]
        internal PointMinMaxIndexDataItem[] m_dataMinMaxIndexYAxis = null;

        /// <summary>
        /// Internal_UpdatePoints_SingleBuffered sets this and m_shapeScrollModeShadow to null. The
        /// shadow shape of the line points is not reset there.
        /// </summary>
        [NonSerialized]
        internal HitTestShape m_shapeLinePoints = null;

        [NonSerialized]
        internal HitTestShape m_shapeLinePointsShadow = null;

        [NonSerialized]
        internal HitTestShape m_shapeScrollModeShadow = null;

        /// <summary>
        /// Internal_ToBeDrawnOnNextUpdate sets this to double.MinValue and sets both scroll start
        /// coordinates to 0.
        /// </summary>
        [NonSerialized]
        internal double m_dLastInsertTimeStamp;
        [NonSerialized]
        internal float m_fLastScrollStartCoordX = 0.0f;
        [NonSerialized]
        internal float m_fLastScrollStartCoordY = 0.0f;

        [NonSerialized]
        internal bool m_bSkipCheckIfPointsAreInRangeAtRenderingTime = false;

        [NonSerialized]
        internal float m_fScrollModeShiftPixels = 0;

        /// <summary>
        /// Disposed and set to null both in Dispose and in Internal_ToBeDrawnOnNextUpdate. The
        /// latter checks IsDisposed before disposing it.
        /// </summary>
        [NonSerialized]
        internal ScrollPushVertexBuffer m_vertexBufferPointScrollPush = null;

        /// <summary>
        /// Disposed and set to null in Internal_ToBeDrawnOnNextUpdate, and a new buffer is then
        /// needed before scroll-push drawing of the point line.
        /// </summary>
        [NonSerialized]
        internal PointLineVertexBuffer m_vertexBufferPointLineScrollPush = null;

        [NonSerialized]
        internal int m_iScrollModePointLinePointsMoved;

        /// <summary>
        /// Internal_ToBeDrawnOnNextUpdate sets both the previous and the current hidden counts to
        /// 0.
        /// </summary>
        [NonSerialized]
        internal int m_iPreviousScrollModePointLinePointsHidden;

        [NonSerialized]
        internal int m_iScrollModePointLinePointsHidden;

        [NonSerialized]
        internal double m_dScrollStartAt = 0;

        internal bool m_bPointsCreatedByDesignerRandomizer = false;

        //Image optimization
        [NonSerialized]
        internal bool[] m_lineImagePixelsMask = null;

        /// <summary>
        /// Row length used to index m_lineImagePixelsMask. For example, with a width of 100, pixel
        /// (5, 3) is entry 305.
        /// </summary>
        [NonSerialized]
        internal int m_iPixelBufferIterateWidth = 0;

        internal object m_lockDataPoints = new object();

        /// <summary>
        /// Guards the two bucket arrays. Because it is NonSerialized, deserialization leaves it
        /// null, so OnDeserialized creates a new lock object for every deserialized series.
        /// </summary>
        [NonSerialized]
        protected object m_lockCursorResolverData = new object();

        /// <summary>
        /// Changed flags for the two pages, index 0 and 1. ReleaseDrawData,
        /// Internal_ToBeDrawnOnNextUpdate and both X-offset methods raise the two together.
        /// </summary>
        internal bool[] m_aHasPointsChangedSinceLastDrawdataUpdate = new bool[2];

        internal bool m_bEnableCursorTracking = true;

        //Points indicated with mouse
        [NonSerialized]
        internal int m_iActivePointIndex = -1;

        /// <summary>
        /// Subtracted from the mouse position, with each part truncated to int, before the pixel
        /// mask is indexed.
        /// </summary>
        [NonSerialized]
        internal PointFloat m_ptfRenderOffset = new PointFloat();

        /// <summary>
        /// Series mouse hit points shape in real control coordinates. 
        /// </summary>
        [NonSerialized]
        internal List<HitTestShape> m_listMouseHitPointsShapeRuntime = new System.Collections.Generic.List<HitTestShape>();

        [NonSerialized]
        internal List<HitTestShape> m_listMouseHitPointsShapePointShadowRuntime = new System.Collections.Generic.List<HitTestShape>();

        [NonSerialized]
        internal List<HitTestShape> m_listMouseHitPointsShapeLineRuntime = new System.Collections.Generic.List<HitTestShape>();

        [NonSerialized]
        internal List<HitTestShape> m_listMouseHitPointsShapeLineShadowRuntime = new System.Collections.Generic.List<HitTestShape>();

        // Event markers
        internal Arction.Wpf.Charting.Views.ViewXY.SeriesEventMarkerObservableCollection m_listSeriesEventMarkers = new Arction.Wpf.Charting.Views.ViewXY.SeriesEventMarkerObservableCollection(); //Markers for the series

        /// <summary>
        /// Passes the owning view to the base constructor; the sub-objects are built later, in
        /// Construct.
        /// </summary>
        public PointLineSeriesBase(Arction.Wpf.Charting.Views.ViewXY.ViewXY owner)
            : base(owner)
        {
        }

        /// <exclude />
        public PointLineSeriesBase()
        {
        }

        // Dependency properties...
        /// <summary> This is a dependency property. </summary>
        public static readonly DependencyProperty LineStyleProperty = DependencyProperty.Register("LineStyle", typeof(Arction.Wpf.Charting.LineStyle), typeof(PointLineSeriesBase), new PropertyMetadata(null, new PropertyChangedCallback(LineStyleChanged)));
        /// <summary> This is a dependency property. </summary>
        public static readonly DependencyProperty PointsVisibleProperty = DependencyProperty.Register("PointsVisible", typeof(bool), typeof(PointLineSeriesBase), new PropertyMetadata(false, new PropertyChangedCallback(PointsVisibleChanged)));
        /// <summary> This is a dependency property. </summary>
        public static readonly DependencyProperty PointStyleProperty = DependencyProperty.Register("PointStyle", typeof(Arction.Wpf.Charting.PointShapeStyle), typeof(PointLineSeriesBase), new PropertyMetadata(null, new PropertyChangedCallback(PointStyleChanged)));
        /// <summary> This is a dependency property. </summary>
        public static readonly DependencyProperty PointsOptimizationProperty = DependencyProperty.Register("PointsOptimization", typeof(Arction.Wpf.Charting.PointsRenderOptimization), typeof(PointLineSeriesBase), new PropertyMetadata(PointsRenderOptimization.None, new PropertyChangedCallback(PointsOptimizationChanged)));
        /// <summary> This is a dependency property. </summary>
        public static readonly DependencyProperty LineVisibleProperty = DependencyProperty.Register("LineVisible", typeof(bool), typeof(PointLineSeriesBase), new PropertyMetadata(true, new PropertyChangedCallback(LineVisibleChanged)));
        /// <summary> This is a dependency property. </summary>
        public static readonly DependencyProperty PointCountProperty = DependencyProperty.Register("PointCount", typeof(int), typeof(PointLineSeriesBase), new PropertyMetadata(0, new PropertyChangedCallback(ReadOnlyChanged)));
        /// <summary> This is a dependency property. </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(Arction.Wpf.Charting.Titles.SeriesTitle), typeof(PointLineSeriesBase), new PropertyMetadata(null, new PropertyChangedCallback(TitleChanged)));
        /// <summary> This is a dependency property. </summary>
        public static readonly DependencyProperty SeriesEventMarkersProperty = DependencyProperty.Register("SeriesEventMarkers", typeof(Arction.Wpf.Charting.Views.ViewXY.SeriesEventMarkerObservableCollection), typeof(PointLineSeriesBase), new PropertyMetadata(null, new PropertyChangedCallback(SeriesEventMarkersChanged)));
        /// <summary> This is a dependency property. </summary>
        public static readonly DependencyProperty ValueRangePaletteProperty = DependencyProperty.Register("ValueRangePalette", typeof(Arction.Wpf.Charting.ValueRangePalette), typeof(PointLineSeriesBase), new PropertyMetadata(null, new PropertyChangedCallback(ValueRangePaletteChanged)));
        /// <summary> This is a dependency property. </summary>
        public static readonly DependencyProperty UsePaletteProperty = DependencyProperty.Register("UsePalette", typeof(bool), typeof(PointLineSeriesBase), new PropertyMetadata(false, new PropertyChangedCallback(UsePaletteChanged)));
        /// <summary> This is a dependency property. </summary>
        public static readonly DependencyProperty StatisticsProperty = DependencyProperty.Register("Statistics", typeof(Arction.Wpf.Charting.LineSeriesStat), typeof(PointLineSeriesBase), new PropertyMetadata(new LineSeriesStat(), new PropertyChangedCallback(ReadOnlyChanged)));

        /// <exclude />
        protected override void Construct()
        {
            // Runs the base first, then creates the line style, point style, title and palette.
            // Each helper assigns its field before calling SetCurrentValue, so the change callback
            // triggered by SetCurrentValue finds the field already equal to the new value and
            // returns without sending a change notice.
            base.Construct();
            this.CreateLineStyle();
            this.StylePointCreate();
            this.CreateTitle();
            this.CreatePointColorPalette();

            // The minimum X starts at double.MaxValue and the maximum at double.MinValue, an empty
            // range. internal_GetLastPointCoordinate reads XMax from this instance.
            m_stat = new LineSeriesStat();
            m_stat.XMin = double.MaxValue;
            m_stat.XMax = double.MinValue;

            // SetCurrentValue sets the effective value but keeps any binding or local value source
            // in place. SeriesEventMarkersChanged sees the same non-null list and only attaches
            // the list's owner.
            SetCurrentValue(SeriesEventMarkersProperty, m_listSeriesEventMarkers);
            SetCurrentValue(StatisticsProperty, m_stat);
        }
    
        /// <exclude />
        /// <summary>Create LineStyle </summary>
        protected virtual void CreateLineStyle()
        {
            // Default line: 2 pixels wide with normal antialiasing, passed the series as its
            // owner.
            m_lineStyle = new LineStyle(this);

            // The defaults are written straight into the style's fields, which runs no property
            // code before the style is published through LineStyleProperty.
            m_lineStyle.m_fWidth = 2;
            m_lineStyle.m_enumAntiAliasing = Arction.RenderingDefinitions.LineAntialias.Normal;


            //Dependency...
            SetCurrentValue(LineStyleProperty, m_lineStyle);
            //---
        }


        /// <exclude />
        /// <summary>Create StylePoint </summary>
        void StylePointCreate()
        {
            // Default point shape: a 10 by 10 circle, with red and black as its two colors and no
            // gradient direction.
            m_pointStyle = new Arction.Wpf.Charting.PointShapeStyle(this);

            m_pointStyle.m_color1 = Color.Red;
            m_pointStyle.m_color2 = Color.Black;
            m_pointStyle.m_enumLinearGradientDirection = Arction.RenderingDefinitions.Direction.None;
            m_pointStyle.m_enumShape = Arction.RenderingDefinitions.Shape.Circle;
            m_pointStyle.m_fHeight = 10;
            m_pointStyle.m_fWidth = 10;


            //Dependency...
            SetCurrentValue(PointStyleProperty, m_pointStyle);
            //---
        }


        /// <exclude />
        /// <summary>Create Title </summary>
        protected virtual void CreateTitle()
        {
            m_title = new Arction.Wpf.Charting.Titles.SeriesTitle(this);

            //Dependency...
            SetCurrentValue(TitleProperty, m_title);
            //---
        }

        /// <exclude />
        /// <summary>Create default Colors Palette for creating a Palette Colored Band Series</summary>
        void CreatePointColorPalette()
        {
            // Default palette, starting at value 0, with six opaque steps: blue at 0, teal at 10,
            // green at 20, gold at 30, red at 50 and white at 100.
            m_palette = new ValueRangePalette(this);
            m_palette.m_dMinValue = 0;

            // An alpha of 255 makes every step fully opaque. Color.FromArgb keeps each named
            // color's RGB and replaces only its alpha.
            int numAlpha = 255;

            // New palette steps
            List<PaletteStep> listPointPaletteSteps = new List<PaletteStep>();

            listPointPaletteSteps.Add(new PaletteStep(m_palette, Color.FromArgb(numAlpha, Color.Blue).ToSWCMediaColor(), 0, true));
            listPointPaletteSteps.Add(new PaletteStep(m_palette, Color.FromArgb(numAlpha, Color.Teal).ToSWCMediaColor(), 10, true));
            listPointPaletteSteps.Add(new PaletteStep(m_palette, Color.FromArgb(numAlpha, Color.Green).ToSWCMediaColor(), 20, true));
            listPointPaletteSteps.Add(new PaletteStep(m_palette, Color.FromArgb(numAlpha, Color.Gold).ToSWCMediaColor(), 30, true));
            listPointPaletteSteps.Add(new PaletteStep(m_palette, Color.FromArgb(numAlpha, Color.Red).ToSWCMediaColor(), 50, true));
            listPointPaletteSteps.Add(new PaletteStep(m_palette, Color.FromArgb(numAlpha, Color.White).ToSWCMediaColor(), 100, true));

            // The palette's subscription is removed before m_listSteps is replaced and added again
            // afterwards, bracketing the swap of the step collection.
            m_palette.RemoveSubscription();
            m_palette.m_listSteps = new Arction.Wpf.Charting.Views.ViewXY.PaletteStepObservableCollection(listPointPaletteSteps);
            m_palette.AddSubscription();

            //Update current value
            SetCurrentValue(ValueRangePaletteProperty, m_palette);

            // Set after SetCurrentValue. ValueRangePaletteChanged returned early because the field
            // already held this palette, so no change notice carries this type change.
            m_palette.m_type = PaletteType.Gradient;
        }

        /// <exclude />
        /// <summary>Class Destructor </summary>
        ~PointLineSeriesBase()
        {
            Dispose();
        }

        /// <exclude />
        /// <summary>Dispose </summary>
        public override void Dispose()
        {
            // The base is disposed first. Each resource is then set to null after disposal, so a
            // second call to Dispose skips it.
            base.Dispose();

            if (m_pointStyle != null)
            {
                m_pointStyle.Dispose();
                m_pointStyle = null;
            }

            if (m_vertexBufferPointScrollPush != null)
            {
                m_vertexBufferPointScrollPush.Dispose();
                m_vertexBufferPointScrollPush = null;
            }
        }

        /// <exclude />
        /// <summary>
        /// Checks if the series holds any points.
        /// </summary>
        internal virtual bool HaveScrollModeOldPointsBeenOverwritten()
        {
            // True as soon as the series holds one or more points, false for zero or a negative
            // count.
            if (0 < m_iPointsSize)
                return true;

            return false;
        }

        /// <exclude />
        internal override bool Internal_GetLegendBoxData(out string sText)
        {
            // Without a title the legend gets an empty text and the series is left out. With a
            // title, the text is returned and m_bShowInLegendBox alone decides whether the series
            // is shown, even when the text is empty.
            if (m_title == null)
            {
                sText = "";
                return false;
            }

            sText = m_title.m_strTitleText;

            return m_bShowInLegendBox;
        }

        /// <exclude />
        internal override System.Drawing.Color Internal_GetLegendColor()
        {
            // Reads m_title without a null check. Construct and Internal_SetTitle keep a title
            // object in place once the series is constructed.
            return m_title.m_color;
        }

        /// <exclude />
        private void Internal_SetLineStyle(LineStyle lineStyle)
        {
            // A null value is replaced by a new default built by CreateLineStyle. Its
            // SetCurrentValue reenters LineStyleChanged, which returns early because the field
            // already holds the new style, and the outer callback then sends the change notice.
            m_lineStyle = lineStyle;
            if (m_lineStyle != null)
            {
                m_lineStyle.SetSubNodeOwners(this);
            }
            else
            {
                this.CreateLineStyle();
            }
        }

        /// <exclude />
        private void Internal_SetPointStyle(Arction.Wpf.Charting.PointShapeStyle pointStyle)
        {
            // Same pattern as Internal_SetLineStyle: a non-null style gets the series as owner,
            // and null is replaced by the default point style.
            m_pointStyle = pointStyle;
            if (m_pointStyle != null)
            {
                m_pointStyle.SetSubNodeOwners(this);
            }
            else
            {
                this.StylePointCreate();
            }
        }

        /// <exclude />
        private void Internal_SetTitle(Arction.Wpf.Charting.Titles.SeriesTitle title)
        {
            // Same pattern for the title: null gives a new default title, which CreateTitle also
            // pushes into TitleProperty.
            m_title = title;
            if (m_title != null)
            {
                m_title.SetSubNodeOwners(this);
            }
            else
            {
                this.CreateTitle();
            }
        }

        /// <exclude />
        private void Internal_SetValueRangePalette(ValueRangePalette palette)
        {
            // Same pattern for the palette, except that InitEventSubscription runs in both
            // branches, on the given palette or on the new default.
            m_palette = palette;
            if (m_palette != null)
            {
                m_palette.SetSubNodeOwners(this);
            }
            else
            {
                this.CreatePointColorPalette();
            }

            m_palette.InitEventSubscription();
        }

        /// <exclude />
        internal override void Internal_ToBeDrawnOnNextUpdate()
        {
            // Resets everything that must be rebuilt on the next update: hit shapes, scroll-push
            // state and buffers, cursor arrays, visible-range statistics and marker symbol
            // rectangles. The stored points are not touched.
            if (m_listMouseHitPointsShapeLineRuntime != null)
                m_listMouseHitPointsShapeLineRuntime.Clear();
            if (m_listMouseHitPointsShapeLineShadowRuntime != null)
                m_listMouseHitPointsShapeLineShadowRuntime.Clear();

            // A double.MinValue time stamp and zero start coordinates mean no scroll position has
            // been recorded yet.
            m_dLastInsertTimeStamp = double.MinValue;
            m_fLastScrollStartCoordX = 0;
            m_fLastScrollStartCoordY = 0;
            // Raises the changed flag of both pages, so each page's draw data is rebuilt.
            m_aHasPointsChangedSinceLastDrawdataUpdate[0] = true;
            m_aHasPointsChangedSinceLastDrawdataUpdate[1] = true;
            m_iPreviousScrollModePointLinePointsHidden = 0;
            m_iScrollModePointLinePointsHidden = 0;
            // These counters start over at zero, with m_dXBeforeMaster at double.MinValue, while
            // the cursor index and values size go back to -1.
            m_dXBeforeMaster = double.MinValue;
            m_iDataPointsDesiredSize = 0;
            m_iDataPointsSize = 0;
            m_iCursorResolveIndex = -1;
            m_iValuesSize = -1;
            m_fScrollModeShiftPixels = 0;

            if (m_listMouseHitPointsShapePointShadowRuntime != null)
                m_listMouseHitPointsShapePointShadowRuntime.Clear();
            if (m_listMouseHitPointsShapeRuntime != null)
                m_listMouseHitPointsShapeRuntime.Clear();

            if (m_vertexBufferPointLineScrollPush != null)
            {
                m_vertexBufferPointLineScrollPush.Dispose();
                m_vertexBufferPointLineScrollPush = null;
            }

            // Held while both arrays are set to null, so a solve running under the same lock never
            // sees one array cleared and the other not. Until new arrays are built,
            // SolveYCoordAtXCoord returns NoPointsFound.
            lock (m_lockCursorResolverData)
            {
                m_dataMinMaxIndexXAxis = null;
                m_dataMinMaxIndexYAxis = null;
            }

            if (m_vertexBufferPointScrollPush != null && !m_vertexBufferPointScrollPush.IsDisposed)
            {
                m_vertexBufferPointScrollPush.Dispose();
                m_vertexBufferPointScrollPush = null;
            }

            m_fScrollModeShiftPixels = 0;
            m_bUseDynamicTreshold = false;

            // The total count is copied from the stored points. The visible count goes to zero and
            // each visible range is set empty, with the minimum above the maximum, and
            // StatDataValid marks the statistics as stale.
            m_stat.PointCount = m_iPointsSize;
            m_stat.VisiblePointCount = 0;
            m_stat.VisibleXMax = double.MinValue;
            m_stat.VisibleXMin = double.MaxValue;
            m_stat.VisibleYMax = double.MinValue;
            m_stat.VisibleYMin = double.MaxValue;
            m_stat.StatDataValid = false;

            // Each marker's symbol rectangle on both pages is set to empty, to be placed again
            // when the markers are next drawn.
            if (m_listSeriesEventMarkers != null)
            {
                foreach (Arction.Wpf.Charting.EventMarkers.SeriesEventMarker seriesMarker in m_listSeriesEventMarkers)
                {
                    seriesMarker.m_rectSymbolPage0 = System.Drawing.RectangleF.Empty;
                    seriesMarker.m_rectSymbolPage1 = System.Drawing.RectangleF.Empty;
                }
            }
        }

        /// <exclude />
        internal virtual PointFloat[] Internal_GetXShadowDataPoints_YMaxMin(double XVisibleRangeMin, double XVisibleRangeMax, int pointsViewWidth, int coordUsed, int startIndex, int endIndex, double dLastValueAxisPos, int iYValuesViewWidth, double dYValuesViewMax)
        {
            // The base series has no shadow points to give; derived series override this.
            return null;
        }

        /// <exclude />
        internal virtual PointFloat[] Internal_GetDataPointsForPointsToRender_YMaxMin(double XVisibleRangeMin, double XVisibleRangeMax, int pointsViewWidth, int coordUsed, int startIndex, int endIndex, double dLastValueAxisPos, int iYValuesViewWidth, double dYValuesViewMax)
        {
            return null;
        }

        /// <exclude />
        public virtual bool GetMinMaxFromXRange(out double yMin, out double yMax, double xRangeMin, double xRangeMax, bool ignoreZeros)
        {
            // The base series reports no Y range: both outputs are 0 and the result is false.
            yMin = 0;
            yMax = 0;
            return false;
        }

        /// <exclude />
        internal override void Internal_UpdatePoints_SingleBuffered()
        {
            // Besides the base update, the line point shape and the scroll-mode shadow shape are
            // dropped, to be rebuilt from the new points.
            base.Internal_UpdatePoints_SingleBuffered();

            m_shapeLinePoints = null;
            m_shapeScrollModeShadow = null;
        }

        /// <exclude />
        public override void Clear()
        {
            // Resets the draw state first and then sets PointCountProperty to 0 with
            // SetCurrentValue, since the property has no public setter.
            this.Internal_ToBeDrawnOnNextUpdate();

            SetCurrentValue(PointCountProperty, 0);
        }

        #region Cursor resolving
        /// <exclude />
        /// <summary>Finds a point from the data (by range, mouse distance). Method is NOT thread safe without manually locking.</summary>
        /// <param name="mouseCoordX">The X of Point in coordinate.</param>
        /// <param name="mouseCoordY">The Y of Point in coordinate.</param>
        /// <param name="distX">Output</param>
        /// <param name="distY">Output</param>
        /// <param name="dataIndex">Output</param>
        /// <param name="enumType">PointsType - which array is searched.</param>
        /// <param name="arrayPoints">Points of the series.</param>
        /// <param name="arrayErrorPoints">Error points of the series.</param>
        internal bool Internal_ResolvePoint(double mouseCoordX, double mouseCoordY, out double distX, out double distY, out int dataIndex, PointsType enumType, Arction.Wpf.Charting.SeriesPoint[] arrayPoints, Arction.Wpf.Charting.SeriesErrorPoint[] arrayErrorPoints)
        {
            // Every output is set before the early returns, so a false result always comes with an
            // index of -1 and zero for both values.
            dataIndex = -1;
            distX = 0;
            distY = 0;

            // The count is read once. Both arrays must hold at least this many entries; the array
            // matching enumType is the one indexed.
            int pcount = m_iPointsSize;

            // Without both axes, the chart and its XY view, nothing can be measured and the search
            // returns false.
            if (m_xAxis == null || m_yAxis == null || m_chart == null || m_chart.m_viewXY == null)
                return false;

            // With both axes linear, distances are scaled in value space with a constant
            // pixels-per-value factor. Any other scale type maps each point through ValueToCoord
            // instead.
            bool linear = m_xAxis.m_scaleType == ScaleType.Linear && m_yAxis.m_scaleType == ScaleType.Linear;

            if (linear)
            {
                double dist;
                double distMin = double.MaxValue;
                double dx, dy;
                // Pixels per value unit = plot width (or height) without margins, divided by the
                // axis range. For example, a draw width of 1000 with margins of 50 and 50 over an
                // axis from 0 to 90 gives 900 / 90 = 10 pixels per unit.
                double pixelsPerValueX = (double)(m_chart.m_iDrawWidth - m_chart.m_viewXY.m_margins.Left - m_chart.m_viewXY.m_margins.Right) / (m_xAxis.m_dMaximum - m_xAxis.m_dMinimum);
                double pixelsPerValueY = (double)(m_chart.m_iDrawHeight - m_chart.m_viewXY.m_margins.Top - m_chart.m_viewXY.m_margins.Bottom) / (m_yAxis.m_dMaximum - m_yAxis.m_dMinimum);

                // PointShadows searches arrayPoints; any other PointsType searches
                // arrayErrorPoints.
                if (enumType == PointsType.PointShadows)
                {
                    for (int i = 0; i < pcount; i++)
                    {
                        dx = (arrayPoints[i].X - mouseCoordX) * pixelsPerValueX;
                        dy = (arrayPoints[i].Y - mouseCoordY) * pixelsPerValueY;

                        // The squared pixel distance is compared without a square root, since
                        // squaring keeps the order. The strict comparison keeps the lowest index
                        // among equally near points. With 10 pixels per unit on both axes, a point
                        // 2 X units and 1 Y unit away gives 20² + 10² = 500.
                        dist = dx * dx + dy * dy;
                        if (dist < distMin)
                        {
                            distMin = dist;
                            dataIndex = i;
                        }
                    }                    
                }
                else
                {
                    for (int i = 0; i < pcount; i++)                    
                    {
                        dx = (arrayErrorPoints[i].X - mouseCoordX) * pixelsPerValueX;
                        dy = (arrayErrorPoints[i].Y - mouseCoordY) * pixelsPerValueY;

                        dist = dx * dx + dy * dy;
                        if (dist < distMin)
                        {
                            distMin = dist;
                            dataIndex = i;
                        }
                    }
                }
            }
            else
            {
                // The mouse position is mapped to screen coordinates once, before the loop. Each
                // point is then mapped and compared in float pixels.
                float mouseVal = (float)this.m_xAxis.ValueToCoord(mouseCoordX);
                float mouseVal2 = (float)this.m_yAxis.ValueToCoord(mouseCoordY);
                float dist;
                float distMin = float.MaxValue;
                float dx, dy;
                float valAsCoord;
                float val2AsCoord;

                for (int i = 0; i < pcount; i++)
                {
                    if (enumType == PointsType.PointShadows)
                    {
                        valAsCoord = (float)this.m_xAxis.ValueToCoord(arrayPoints[i].X);
                        val2AsCoord = (float)this.m_yAxis.ValueToCoord(arrayPoints[i].Y);
                    }
                    else
                    {
                        valAsCoord = (float)this.m_xAxis.ValueToCoord(arrayErrorPoints[i].X);
                        val2AsCoord = (float)this.m_yAxis.ValueToCoord(arrayErrorPoints[i].Y);
                    }

                    dx = valAsCoord - mouseVal;
                    dy = val2AsCoord - mouseVal2;

                    dist = (dx * dx + dy * dy);
                    if (dist < distMin)
                    {
                        distMin = dist;
                        dataIndex = i;
                    }
                }
            }
            

            // distX and distY receive the data X and Y of the chosen point, not its distance from
            // the mouse.
            if (dataIndex >= 0)
            {
                if (enumType == PointsType.PointShadows)
                {
                    distX = arrayPoints[dataIndex].X;
                    distY = arrayPoints[dataIndex].Y;
                }
                else
                {
                    distX = arrayErrorPoints[dataIndex].X;
                    distY = arrayErrorPoints[dataIndex].Y;
                }

                return true;
            }

            // Reached when no point was compared, for example with a count of 0, or when no
            // distance came below the starting maximum.
            return false;
        }

        /// <exclude />
        public virtual LineSeriesCoordinateSolveResult SolveYCoordAtXCoord(int x)
        {
            int iSolveIndex = -1;

            // With no X axis, no pixel can be matched and NoPointsFound is returned.
            if (m_xAxis == null)
                return new LineSeriesCoordinateSolveResult { SolveStatus = LineSeriesSolveStatus.NoPointsFound };

            // With a reversed axis, the buckets run from the largest X at index 0 to the smallest
            // at the end, so the range test swaps its two ends.
            bool reversed = m_xAxis.m_bReversed;

            lock (this.m_lockCursorResolverData)
            {
                // The Y-axis bucket array is tried first, and x must lie within its first and last
                // X, inclusive. For example, with buckets spanning 100 to 400, x = 250 selects
                // mode 1, while x = 50 falls through to the X-axis array.
                if (m_dataMinMaxIndexYAxis != null && 0 < m_dataMinMaxIndexYAxis.Length)
                {
                    if (!reversed && m_dataMinMaxIndexYAxis[0].X <= x && x <= m_dataMinMaxIndexYAxis[m_dataMinMaxIndexYAxis.Length - 1].X
                        || reversed && m_dataMinMaxIndexYAxis[m_dataMinMaxIndexYAxis.Length - 1].X <= x && x <= m_dataMinMaxIndexYAxis[0].X)
                    {
                        iSolveIndex = 1;
                    }
                }

                if (iSolveIndex == -1 && m_dataMinMaxIndexXAxis != null && 0 < m_dataMinMaxIndexXAxis.Length)
                {
                    if (!reversed && m_dataMinMaxIndexXAxis[0].X <= x && x <= m_dataMinMaxIndexXAxis[m_dataMinMaxIndexXAxis.Length - 1].X
                        || reversed && m_dataMinMaxIndexXAxis[m_dataMinMaxIndexXAxis.Length - 1].X <= x && x <= m_dataMinMaxIndexXAxis[0].X)
                    {
                        iSolveIndex = 0;
                    }
                }
            }

            // Neither array covers the pixel, or both are null or empty.
            if (iSolveIndex == -1)
                return new LineSeriesCoordinateSolveResult { SolveStatus = LineSeriesSolveStatus.NoPointsFound };

            // Internal_SolveYCoordAtXCoord takes the lock again itself and reads the chosen array
            // there.
            return Internal_SolveYCoordAtXCoord(x, iSolveIndex);
        }

        /// <exclude />
        /// <param name="x"></param>
        /// <param name="mode"></param>
        internal virtual LineSeriesCoordinateSolveResult Internal_SolveYCoordAtXCoord(int x, int mode)
        {
            // The coordinates and nearest X start at 0. Only the status is set on the early
            // returns.
            LineSeriesCoordinateSolveResult result = new LineSeriesCoordinateSolveResult();
            result.CoordTop = 0;
            result.CoordBottom = 0;
            result.NearestX = 0;

            if (this.m_iPointsSize < 1)
            {
                result.SolveStatus = LineSeriesSolveStatus.NoPointsFound;
                return result;
            }


            lock (this.m_lockCursorResolverData)
            {
                PointMinMaxIndexDataItem[] solveArr;

                // Mode 1 selects the Y-axis buckets; any other value selects the X-axis buckets.
                if (mode == 1)
                {
                    solveArr = m_dataMinMaxIndexYAxis;
                }
                else
                {
                    solveArr = m_dataMinMaxIndexXAxis;
                }

                if (solveArr != null)
                {
                    // The search runs while the lock is held, so Internal_ToBeDrawnOnNextUpdate
                    // cannot null the array partway through.
                    return Internal_SolveYCoordAtXCoord(x, solveArr);
                }
                else
                {
                    result.SolveStatus = LineSeriesSolveStatus.NoPointsFound;
                    return result;
                }
            }
        }

        private LineSeriesCoordinateSolveResult Internal_SolveYCoordAtXCoord(int x, PointMinMaxIndexDataItem[] solveArr)
        {
            LineSeriesCoordinateSolveResult result = new LineSeriesCoordinateSolveResult();
            // Starts as NoPointsFound, which is what the result stays when the array is null or
            // empty or there is no X axis.
            result.SolveStatus = LineSeriesSolveStatus.NoPointsFound;

            if (solveArr == null || solveArr.Length < 1 || m_xAxis == null)
                return result;

            // A single bucket is returned whatever its distance from x.
            if (solveArr.Length == 1)
            {
                PointMinMaxIndexDataItem item = solveArr[0];
                result.NearestX = item.X;
                result.CoordTop = item.CoordTop;
                result.CoordBottom = item.CoordBottom;
                result.MinIndex = item.MinIndex;
                result.PointCount = item.PointCount;
                result.SolveStatus = LineSeriesSolveStatus.OK;
                return result;
            }
            else if (solveArr.Length == 2)
            {
                // With two buckets, the one with the nearer X wins, and a tie goes to the first.
                // For example, x = 15 with buckets at 10 and 20 returns the bucket at 10.
                PointMinMaxIndexDataItem item0 = solveArr[0];
                PointMinMaxIndexDataItem item1 = solveArr[1];
                if (Math.Abs(item0.X - x) <= Math.Abs(item1.X - x))
                {
                    result.NearestX = item0.X;
                    result.CoordTop = item0.CoordTop;
                    result.CoordBottom = item0.CoordBottom;
                    result.MinIndex = item0.MinIndex;
                    result.PointCount = item0.PointCount;
                }
                else
                {
                    result.NearestX = item1.X;
                    result.CoordTop = item1.CoordTop;
                    result.CoordBottom = item1.CoordBottom;
                    result.MinIndex = item1.MinIndex;
                    result.PointCount = item1.PointCount;
                }

                result.SolveStatus = LineSeriesSolveStatus.OK;
                return result;
            }

            // distMin is the smallest distance seen among the data buckets visited. Until one is
            // visited, result.NearestX is still 0.
            int distMin = int.MaxValue;
            int dist = int.MaxValue;

            // The search narrows posA and posB toward each other until they are adjacent or equal.
            int posA = 0;
            int posB = solveArr.Length - 1;

            while (true)
            {
                // Integer division makes mid equal posA once the bounds are adjacent or equal,
                // which leads to the final comparison below.
                int mid = (posA + posB) / 2;
                PointMinMaxIndexDataItem item = solveArr[mid];

                // Final step: the bucket at posA replaces the best so far only if it is strictly
                // nearer than result.NearestX. Otherwise posB is tried when it lies right after
                // mid. With buckets at X 10, 20, 30, 40 and 50 and x = 33, the search keeps 30
                // (distance 3), rejects 40 (distance 7), stops with posA = 2 and posB = 3, and
                // returns 30.
                if (mid == posA)
                {
                    // Check mid and mid + 1...

                    if (Math.Abs(item.X - x) < Math.Abs(result.NearestX - x))
                    {
                        result.NearestX = item.X;
                        result.CoordTop = item.CoordTop;
                        result.CoordBottom = item.CoordBottom;
                        result.MinIndex = item.MinIndex;
                        result.PointCount = item.PointCount;
                    }
                    else if (mid + 1 == posB && Math.Abs(solveArr[posB].X - x) < Math.Abs(result.NearestX - x))
                    {
                        item = solveArr[posB];
                        result.NearestX = item.X;
                        result.CoordTop = item.CoordTop;
                        result.CoordBottom = item.CoordBottom;
                        result.MinIndex = item.MinIndex;
                        result.PointCount = item.PointCount;
                    }

                    result.SolveStatus = LineSeriesSolveStatus.OK;
                    return result;
                }

                // A bucket with points moves one bound to mid, depending on which side of x its X
                // lies and on the axis direction.
                if (item.PointCount > 0)
                {
                    // Data point...
                    if (item.X < x)
                    {
                        dist = x - item.X;

                        // When reversed, X falls along the array, so a bucket left of x lies after
                        // mid and posB moves instead of posA.
                        if (m_xAxis.m_bReversed)
                        {
                            posB = mid;
                        }
                        else
                        {
                            posA = mid;
                        }
                    }
                    else if (x < item.X)
                    {
                        dist = item.X - x;

                        if (m_xAxis.m_bReversed)
                        {
                            posA = mid;
                        }
                        else
                        {
                            posB = mid;
                        }
                    }
                    else
                    {
                        // An exact pixel match is returned at once.
                        result.NearestX = item.X;
                        result.CoordTop = item.CoordTop;
                        result.CoordBottom = item.CoordBottom;
                        result.MinIndex = item.MinIndex;
                        result.PointCount = item.PointCount;
                        result.SolveStatus = LineSeriesSolveStatus.OK;
                        return result;
                    }

                    // The visited bucket becomes the best so far only when it is strictly nearer
                    // than any data bucket seen before.
                    if (dist < distMin)
                    {
                        distMin = dist;
                        result.NearestX = item.X;
                        result.CoordTop = item.CoordTop;
                        result.CoordBottom = item.CoordBottom;
                        result.MinIndex = item.MinIndex;
                        result.PointCount = item.PointCount;
                    }
                }
                else
                {
                    // Gap between data...
                    if (posA < posB)
                    {
                        // A gap bucket, with no points, at mid cannot guide the search, so the
                        // bounds are narrowed one step from the ends. posA steps forward past a
                        // gap, or past data that lies before x in the axis order.
                        if (solveArr[posA].PointCount == 0 || (0 < solveArr[posA].PointCount && (m_xAxis.m_bReversed ? x < solveArr[posA].X : solveArr[posA].X < x)))
                        {
                            posA++;
                            continue;
                        }
                    }

                    // Reached when posA did not move. posB steps back past a gap bucket, or past
                    // data that lies after x in the axis order.
                    if (posA < posB)
                    {
                        if (solveArr[posB].PointCount != 0)
                        {
                            if (0 >= solveArr[posB].PointCount)
                                continue;

                            // posB is kept when its data lies at or before x in the buckets' order.
                            if (m_xAxis.m_bReversed ? solveArr[posB].X >= x : x >= solveArr[posB].X)
                                continue;
                        }

                        posB--;
                    }
                }
            }
        }
        #endregion

        /// <exclude />
        /// <param name="x"></param>
        /// <param name="y"></param>
        public override bool IsMouseOver(int x, int y)
        {
            // Hit testing needs a chart and a pass from the base test before any shape is checked.
            if (m_chart == null)
                return false;

            if (!base.IsMouseOver(x, y))
                return false;

            // Line...
            if (m_bLineVisible)
            {
                // The line hit shapes are checked first, then the line's shadow hit shapes; the
                // first hit returns true.
                foreach (HitTestShape shape in m_listMouseHitPointsShapeLineRuntime)
                {
                    if (shape.IsMouseOver(x, y))
                    {
                        return true;
                    }
                }

                foreach (HitTestShape shape in m_listMouseHitPointsShapeLineShadowRuntime)
                {
                    if (shape.IsMouseOver(x, y))
                    {
                        return true;
                    }
                }
            }

            // Point...
            if (m_bPointsVisible)
            {
                // In LotsOfPixels mode with a non-empty mask, the mask decides the result by
                // itself. With a null or empty mask, the method falls through to false without
                // checking any shapes.
                if (m_pointsOptimization == PointsRenderOptimization.LotsOfPixels)
                {
                    if (m_lineImagePixelsMask != null && 0 < m_lineImagePixelsMask.Length)
                    {
                        // Rectangular image mask bitmap based pointshapes,
                        y -= (int)m_ptfRenderOffset.Y;
                        x -= (int)m_ptfRenderOffset.X;                        

                        // Row-major index into the mask. For example, a render offset of (10, 20),
                        // a mouse at (15, 23) and a width of 100 give x = 5, y = 3 and index 305.
                        int iPixel = y * m_iPixelBufferIterateWidth + x;

                        if (y < 0 || x < 0 || m_lineImagePixelsMask.Length <= iPixel)
                            return false;

                        return m_lineImagePixelsMask[iPixel];
                    }
                }
                else
                {
                    // Triangle mesh based pointshapes,
                    // series itself manages point shape hit tests

                    // Shadow...
                    foreach (HitTestShape shape in m_listMouseHitPointsShapePointShadowRuntime)
                    {
                        if (shape.IsMouseOver(x, y))
                        {
                            return true;
                        }
                    }

                    // Points
                    foreach (HitTestShape shape in m_listMouseHitPointsShapeRuntime)
                    {
                        if (shape.IsMouseOver(x, y))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;                        
        }
        #region SeriesPointLineShadow/SeriesPointLine

        /// <exclude />
        public virtual bool GetXMinMax(out double xMin, out double xMax)
        {
            // The base series reports no X range: both outputs are 0 and the result is false.
            xMin = 0;
            xMax = 0;

            return false;
        }
        #endregion

        /// <exclude />
        public override void SetProperCursor()
        {
            // While selecting, the cursor is a hand, or the default cursor when dragging is
            // disabled. While dragging it is the No cursor, and in every other state the default.
            if (m_enumMouseState == MouseItemBase.ObjectMouseState.Selecting)
            {
                if (m_bDisableDragging)
                {
                    SetChartCursor(MouseCursors.Default);
                }
                else
                {
                    SetChartCursor(MouseCursors.Hand);
                }
            }
            else if (m_enumMouseState == MouseItemBase.ObjectMouseState.Drag)
            {
                SetChartCursor(MouseCursors.No);
            }
            else
            {
                SetChartCursor(MouseCursors.Default);
            }

        }

        /// <exclude />
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {   
            // The runtime lists are NonSerialized, so they come back null after deserialization
            // and are created empty here before any hit test or reset uses them.
            if (m_listMouseHitPointsShapeLineRuntime == null)
                m_listMouseHitPointsShapeLineRuntime = new System.Collections.Generic.List<HitTestShape>();

            if (m_listMouseHitPointsShapeLineShadowRuntime == null)
                m_listMouseHitPointsShapeLineShadowRuntime = new System.Collections.Generic.List<HitTestShape>();

            if (m_listMouseHitPointsShapePointShadowRuntime == null)
                m_listMouseHitPointsShapePointShadowRuntime = new System.Collections.Generic.List<HitTestShape>();

            if (m_listMouseHitPointsShapeRuntime == null)
                m_listMouseHitPointsShapeRuntime = new System.Collections.Generic.List<HitTestShape>();

            if (m_listSeriesEventMarkers == null)
            {
                // A missing marker list is created with the series as its owner.
                m_listSeriesEventMarkers = new Arction.Wpf.Charting.Views.ViewXY.SeriesEventMarkerObservableCollection(this);
            }            

            // Recreate objects which are not serialized
            m_lockCursorResolverData = new object();

            // The base handler runs after this series has restored its own objects.
            base.OnDeserialized(context);
        }

        /// <exclude />
        protected virtual void ItemListChanged(object sender, ListChangedEventArgs e)
        {
            // Forwards any change in a child list as a child property change on the series, with a
            // zero flag and an empty name.
            ChildPropertyChanged(this, sender, 0, "");
        }

        /// <exclude />
        /// <summary>
        /// Proper SetOwnerViewXY implementation..
        /// </summary>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            // The result tells the caller whether the points must be initialized again. Each step
            // below can raise it, and none can lower it.
            bool pointsReinit = base.SetSubNodeOwners(ownerNode);

            // Axes
            if (m_chart != null && m_chart.m_viewXY != null)
            {
                // Link
                if ((0 <= m_iAssignXAxisIndex && m_iAssignXAxisIndex < m_chart.m_viewXY.m_listXAxes.Count))
                {
                    // A stored axis index that is in range wins, and the axis object is taken from
                    // the view's list. For example, index 1 with two X axes links the second axis.
                    m_xAxis = m_chart.m_viewXY.m_listXAxes[m_iAssignXAxisIndex];
                }
                else if (m_xAxis != null)
                {
                    // Otherwise the index is computed again from the linked axis object. IndexOf
                    // gives -1 when that axis is not in the view's list.
                    m_iAssignXAxisIndex = m_chart.m_viewXY.m_listXAxes.IndexOf(m_xAxis);
                }

                if ((0 <= m_iAssignYAxisIndex && m_iAssignYAxisIndex < m_chart.m_viewXY.m_listYAxes.Count))
                {
                    m_yAxis = m_chart.m_viewXY.m_listYAxes[m_iAssignYAxisIndex];
                }
                else if (m_yAxis != null)
                {
                    m_iAssignYAxisIndex = m_chart.m_viewXY.m_listYAxes.IndexOf(m_yAxis);
                }
            }

            if (m_pointStyle == null)
            {
                // Construct builds all the sub-objects, and a reinit is reported because the
                // series now has new styles.
                Construct();
                pointsReinit = true;
            }
            else
            {
                // The |= operator on bool evaluates its right side every time, so the title, the
                // line style and the point style each get their owner set even after the result is
                // already true.
                pointsReinit |= m_title.SetSubNodeOwners(this);

                pointsReinit |= m_lineStyle.SetSubNodeOwners(this);

                pointsReinit |= m_pointStyle.SetSubNodeOwners(this);

                if (m_listSeriesEventMarkers != null)
                {
                    foreach (Arction.Wpf.Charting.EventMarkers.SeriesEventMarker seriesMarker in m_listSeriesEventMarkers)
                    {
                        pointsReinit |= seriesMarker.SetSubNodeOwners(this);
                    }

                    // A change in the number of markers also forces a reinit, and the new count is
                    // stored. For example, going from 3 markers to 4 returns true and stores 4.
                    int iNewSeriesMarkerSize = m_listSeriesEventMarkers.Count;
                    if (m_iPreviousSeriesMarkersSize != iNewSeriesMarkerSize)
                    {
                        pointsReinit = true;
                        m_iPreviousSeriesMarkersSize = iNewSeriesMarkerSize;
                    }
                }
            }

            return pointsReinit;
        }


        /// <exclude />
        internal int[] Internal_CallColoringDelegate(ref PointFloat[] coords, bool canModifyCoords, bool canModifyColors)
        {
            // With no handler attached, or with a null or empty coordinate array, null is returned
            // and the coordinates are left untouched.
            if (coords != null && coords.Length > 0)
            {
                if (CustomLinePointColoringAndShaping != null)
                {
                    // The color array starts at the coordinates' length with every entry 0. The
                    // handler may fill it or replace it through ref, and the returned array is
                    // whatever the handler left in colors.
                    int[] colors = new int[coords.Length];

                    // The coordinate array is passed by ref, so a handler may give the caller a
                    // different array. The two bool flags are passed on for the handler to read;
                    // nothing here enforces them.
                    CustomLinePointColoringAndShaping(this, ref coords, ref colors, canModifyCoords, canModifyColors);

                    return colors;
                }
            }

            return null;
        }

        /// <summary>
        /// Delegate for event CustomLinePointColoring.
        /// </summary>
        [Description("Delegate for event CustomLinePointColoring.")]
        public delegate void CustomLinePointColoringAndShapingHandler(PointLineSeriesBase series, ref PointFloat[] coords, ref int[] colors, bool canModifyCoords, bool canModifyColors);

        /// <summary>
        /// Custom line coloring and shaping.
        /// </summary>
        [Description("Custom line coloring and shaping.")]
        [field: NonSerialized]
        public event CustomLinePointColoringAndShapingHandler CustomLinePointColoringAndShaping;

        #region Properties

        #region DependencyProperty...

        internal static void LineStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PointLineSeriesBase item = (PointLineSeriesBase)d;
            Arction.Wpf.Charting.LineStyle value = (Arction.Wpf.Charting.LineStyle)e.NewValue;

            // Returns without a notice when the field already holds the new value. This is the
            // case for every value pushed by Construct or by the Internal_Set* helpers, because
            // they assign the field before calling SetCurrentValue.
            if (item.m_lineStyle == value)
                return;

            item.Internal_SetLineStyle(value);

            // Sent after the field and the style's owner are set, so handlers of the notice see
            // the new style.
            item.Internal_PropertyChanged(64);
        }


        internal static void PointsVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PointLineSeriesBase item = (PointLineSeriesBase)d;
            bool value = (bool)e.NewValue;

            // Every simple callback follows the same three steps: cast, compare with the field,
            // then store and notify. Only a real change raises Internal_PropertyChanged.
            if (item.m_bPointsVisible == value)
                return;

            item.m_bPointsVisible = value;

            item.Internal_PropertyChanged(32);
        }


        internal static void PointStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PointLineSeriesBase item = (PointLineSeriesBase)d;
            Arction.Wpf.Charting.PointShapeStyle value = (Arction.Wpf.Charting.PointShapeStyle)e.NewValue;

            if (item.m_pointStyle == value)
                return;

            item.Internal_SetPointStyle(value);

            item.Internal_PropertyChanged(32);
        }


        internal static void PointsOptimizationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PointLineSeriesBase item = (PointLineSeriesBase)d;
            PointsRenderOptimization value = (PointsRenderOptimization)e.NewValue;

            if (item.m_pointsOptimization == value)
                return;

            item.m_pointsOptimization = value;

            item.Internal_PropertyChanged(32);
        }


        internal static void LineVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PointLineSeriesBase item = (PointLineSeriesBase)d;
            bool value = (bool)e.NewValue;

            if (item.m_bLineVisible == value)
                return;

            item.m_bLineVisible = value;

            item.Internal_PropertyChanged(32);
        }


        internal static void TitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PointLineSeriesBase item = (PointLineSeriesBase)d;
            Arction.Wpf.Charting.Titles.SeriesTitle value = (Arction.Wpf.Charting.Titles.SeriesTitle)e.NewValue;

            if (item.m_title == value)
                return;

            item.Internal_SetTitle(value);

            item.Internal_PropertyChanged(0);
        }


        internal static void SeriesEventMarkersChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PointLineSeriesBase item = (PointLineSeriesBase)d;
            Arction.Wpf.Charting.Views.ViewXY.SeriesEventMarkerObservableCollection value = (Arction.Wpf.Charting.Views.ViewXY.SeriesEventMarkerObservableCollection)e.NewValue;

            // Setting the same non-null list again attaches its owner and returns without a change
            // notice. This is the path Construct's SetCurrentValue takes.
            if (item.m_listSeriesEventMarkers == value && value != null)
            {
                item.m_listSeriesEventMarkers.SetSubNodeOwners(item);
                return;
            }

            // A new list gets the series as owner, both for the list and for each marker in it.
            item.m_listSeriesEventMarkers = value;
            if (item.m_listSeriesEventMarkers != null)
            {
                item.m_listSeriesEventMarkers.SetSubNodeOwners(item);

                foreach (Arction.Wpf.Charting.EventMarkers.SeriesEventMarker seriesMarker in item.m_listSeriesEventMarkers)
                {
                    seriesMarker.SetSubNodeOwners(item);
                }
            }
            else
            {
                // A null value gives the field a new empty collection owned by the series.
                item.m_listSeriesEventMarkers = new Arction.Wpf.Charting.Views.ViewXY.SeriesEventMarkerObservableCollection(item);
            }

            item.Internal_PropertyChanged(0);
        }

        internal static void ValueRangePaletteChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PointLineSeriesBase item = (PointLineSeriesBase)d;
            Arction.Wpf.Charting.ValueRangePalette value = (Arction.Wpf.Charting.ValueRangePalette)e.NewValue;

            if (item.m_palette == value)
                return;

            // The palette helper also subscribes the palette to its events, or builds and
            // subscribes the default palette when the value is null.
            item.Internal_SetValueRangePalette(value);

            item.Internal_PropertyChanged(32);
        }

        internal static void UsePaletteChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PointLineSeriesBase item = (PointLineSeriesBase)d;
            bool value = (bool)e.NewValue;

            if (item.m_bUsePalette == value)
                return;

            item.m_bUsePalette = value;

            item.Internal_PropertyChanged(0);
        }

        #endregion

        /// <summary>
        /// Gets or sets line style. This is a dependency property.
        /// </summary>
        [Description("Gets or sets line style. This is a dependency property.")]
        public virtual Arction.Wpf.Charting.LineStyle LineStyle
        {
            get
            {
                // These getters read the dependency property, not the field. Setters go through
                // SetValue, and the change callbacks update the fields the drawing code uses.
                return (Arction.Wpf.Charting.LineStyle)GetValue(LineStyleProperty);
            }
            set
            {
                SetValue(LineStyleProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets are points visible or not. This is a dependency property.
        /// </summary>
        [Description("Gets or sets are points visible or not. This is a dependency property.")]
        [DefaultValue(false)]
        public virtual bool PointsVisible
        {
            get
            {
                return (bool)GetValue(PointsVisibleProperty);
            }
            set
            {
                SetValue(PointsVisibleProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets point style. This is a dependency property.
        /// </summary>
        [Description("Gets or sets point style. This is a dependency property.")]
        public virtual Arction.Wpf.Charting.PointShapeStyle PointStyle
        {
            get
            {
                return (Arction.Wpf.Charting.PointShapeStyle)GetValue(PointStyleProperty);
            }
            set
            {
                SetValue(PointStyleProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets points rendering optimization. This is a dependency property.
        /// </summary>
        [Description("Gets or sets points rendering optimization. This is a dependency property.")]
        [DefaultValue(PointsRenderOptimization.None)]
        public Arction.Wpf.Charting.PointsRenderOptimization PointsOptimization
        {
            get
            {
                return (Arction.Wpf.Charting.PointsRenderOptimization)GetValue(PointsOptimizationProperty);
            }
            set
            {
                SetValue(PointsOptimizationProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets if line is visible or not. This is a dependency property.
        /// </summary>
        [Description("Gets or sets if line is visible or not. This is a dependency property.")]
        [DefaultValue(true)]
        public virtual bool LineVisible
        {
            get
            {
                return (bool)GetValue(LineVisibleProperty);
            }
            set
            {
                SetValue(LineVisibleProperty, value);
            }
        }

        /// <summary>
        /// Gets point count stored in the Points array. This is a dependency property.
        /// </summary>
        [Description("Gets point count stored in the Points array. This is a dependency property.")]
        public int PointCount
        {
            get
            {
                // No public setter. In this class, only Clear writes this property, setting it to
                // 0 with SetCurrentValue.
                return (int)GetValue(PointCountProperty);
            }
        }

        /// <summary>
        /// Gets or sets series title. This is a dependency property.
        /// </summary>
        [Description("Gets or sets series title. This is a dependency property.")]
        public Arction.Wpf.Charting.Titles.SeriesTitle Title
        {
            get
            {
                return (Arction.Wpf.Charting.Titles.SeriesTitle)GetValue(TitleProperty);
            }
            set
            {
                SetValue(TitleProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets series event markers. This is a dependency property.
        /// </summary>
        [Description("Gets or sets series event markers. This is a dependency property.")]
        public Arction.Wpf.Charting.Views.ViewXY.SeriesEventMarkerObservableCollection SeriesEventMarkers
        {
            get
            {
                return (Arction.Wpf.Charting.Views.ViewXY.SeriesEventMarkerObservableCollection)GetValue(SeriesEventMarkersProperty);
            }
            set
            {
                SetValue(SeriesEventMarkersProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets color palette for Y value range. This is a dependency property.
        /// </summary>
        [Description("Gets or sets color palette for Y value range. This is a dependency property.")]
        public Arction.Wpf.Charting.ValueRangePalette ValueRangePalette
        {
            get
            {
                return (Arction.Wpf.Charting.ValueRangePalette)GetValue(ValueRangePaletteProperty);
            }
            set
            {
                SetValue(ValueRangePaletteProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets if use palette for line coloring. This is a dependency property.
        /// </summary>
        [Description("Gets or sets if use palette for line coloring. This is a dependency property.")]
        [DefaultValue(false)]
        public bool UsePalette
        {
            get
            {
                return (bool)GetValue(UsePaletteProperty);
            }
            set
            {
                SetValue(UsePaletteProperty, value);
            }
        }

        /// <summary>
        /// Gets statistics of the series. This is a dependency property.
        /// </summary>
        [Description("Gets statistics of the series. This is a dependency property.")]
        public Arction.Wpf.Charting.LineSeriesStat Statistics
        {
            get
            {
                // After Construct this property holds the same LineSeriesStat instance as m_stat,
                // so it shows the values that the reset methods write.
                return (Arction.Wpf.Charting.LineSeriesStat)GetValue(StatisticsProperty);
            }
        }
        #endregion
    
        // The X axis' scrolling steps (written from its calls): the pixel of the last point, and the X offsets of
        // the drawn data, which the drawing computes anew when it draws (nothing kept here to move).
        internal bool internal_GetLastPointCoordinate(Arction.Wpf.Charting.Axes.AxisX axis, out float xPixel)
        {
            // Returns false with 0 when there is no axis or no point. Otherwise, the largest X in
            // the statistics is mapped through the given axis to a pixel.
            xPixel = 0;
            if (axis == null || m_iPointCount <= 0)
                return false;
            xPixel = axis.ValueToCoord(m_stat.XMax);
            return true;
        }

        internal void internal_CalculateOffsetsX(Arction.Wpf.Charting.Axes.AxisX axis, double xMin)
        {
            // The series' points scrolled past the axis' minimum: the draw data are made again for both pages in the new range.
            m_aHasPointsChangedSinceLastDrawdataUpdate[0] = true;
            m_aHasPointsChangedSinceLastDrawdataUpdate[1] = true;
        }

        internal void internal_RecalculateOffsetsXAfterDeletion(double firstXBefore, double xMin)
        {
            // Old points were dropped: the draw data made from them are made again for both pages.
            m_aHasPointsChangedSinceLastDrawdataUpdate[0] = true;
            m_aHasPointsChangedSinceLastDrawdataUpdate[1] = true;
        }
}
}
