/*
 * Serves as the common base for XY series drawn as a line, point markers or both: it disposes and
 * re-parents its line style, point style, title, value-range palette, data-breaking options and
 * event markers, and builds defaults whenever one is missing. Each public setter stores its value
 * and then reports the change through WEC, which also runs QEC first when the data-breaking
 * options are the source. QEC drops cached drawing data, hit-test lists, vertex buffers and
 * visible statistics; Clear and Dispose both go through it. Mouse hit tests and nearest-point
 * lookup read those cached lists, a per-pixel flag array and the axis scales. CAE hands
 * coordinates and colors to a CustomLinePointColoringAndShaping handler and takes back whatever it
 * changed.
 */
namespace Arction.WinForms.Charting.SeriesXY
{
    using System;
    using A;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Arction.RenderingDefinitions;
    using System.Drawing;
    using Arction.RenderingEngine;
    using Arction.WinForms.Charting.Titles;
    using System.ComponentModel;
    using Arction.WinForms.Charting.Views.ViewXY;
    using System.Runtime.Serialization;
    using Direction = Arction.WinForms.Charting.Direction;

    [Serializable]
    [DescriptionAttribute("Base class for point line series.")]
    public partial class PointLineSeriesBase : SeriesBaseXY, A.KI
    {
        /// <summary>
        /// Each constructor takes the next value of this static counter into m_DebugID, so the
        /// first instance gets 0, the next 1, and so on.
        /// </summary>
        private static int s_debugIdCounter = 0;
        private readonly int m_DebugID;

        internal LineStyle m_lineStyle = null;
        internal bool m_bLineVisible = true;
        
        /// <summary>
        /// NonSerialized fields are not written by the formatter, and field initializers do not run
        /// on deserialization; ResetNonSerializedState puts these starting values back, so a new
        /// field here that needs a non-default start must be added there too.
        /// </summary>
        [NonSerialized]
        internal int PHB = -1;
        [NonSerialized]
        internal int SHB = -1;
        [NonSerialized]
        internal int YHB = -1;
        [NonSerialized]
        internal double ZHB = double.PositiveInfinity;
        [NonSerialized]
        internal double AIB = double.PositiveInfinity;
        [NonSerialized]
        internal int BIB = -1;
        [NonSerialized]
        internal bool CIB = true;
        
        [NonSerialized]
        internal Arction.RenderingDefinitions.PointFloat QHB;
        [NonSerialized]
        internal int RHB;
        [NonSerialized]
        internal int NZ;
        [NonSerialized]
        internal int THB;
        [NonSerialized]
        internal int UHB;
        [NonSerialized]
        internal int VHB;
        [NonSerialized]
        internal int WHB;
        
        /// <summary>
        /// FIB and HIB start at float.MaxValue and GIB and IIB at float.MinValue;
        /// ResetNonSerializedState restores exactly these values.
        /// </summary>
        [NonSerialized]
        internal float FIB = float.MaxValue;
        [NonSerialized]
        internal float GIB = float.MinValue;
        [NonSerialized]
        internal float HIB = float.MaxValue;
        [NonSerialized]
        internal float IIB = float.MinValue;

        [NonSerialized]
        internal double XHB;
        [NonSerialized]
        internal int DIB;
        [NonSerialized]
        internal bool EIB;
        [NonSerialized]
        internal bool JIB;

        [NonSerialized]
        internal System.Collections.Generic.List<A.MD<A.LD>> DEB = new System.Collections.Generic.List<A.MD<A.LD>>();
        [NonSerialized]
        internal System.Collections.Generic.List<A.MD<A.LD>> EEB = new System.Collections.Generic.List<A.MD<A.LD>>();

        internal bool m_bEnableCursorTracking = true;
        
        [NonSerialized]
        protected object m_lockCursorResolverData = new object();

        /// <summary>
        /// Two flags, both set to true by QEC each time cached drawing state is dropped.
        /// </summary>
        internal bool[] m_aHasPointsChangedSinceLastDrawdataUpdate = new bool[2];

        /// <summary>
        /// Line style.
        /// </summary>
        [DescriptionAttribute("Line style.")]
        public virtual LineStyle LineStyle
        {
            get => m_lineStyle;
            set
            {
                // Assigning null does not leave the style null: SetLineStyle builds a fresh
                // default style instead.
                SetLineStyle(value);

                // The flag passed to WEC differs by property (64 here, 32 for the point and
                // visibility settings, 0 for title, palette use and data breaking), so a new
                // property should reuse the value of its nearest peer.
                WEC(this, this, 64, "");
            }
        }

        /// <summary>
        /// Are points visible or not.
        /// </summary>
        [DescriptionAttribute("Are points visible or not.")]
        [DefaultValue(false)]
        public virtual bool PointsVisible
        {
            get => m_bPointsVisible;
            set
            {
                m_bPointsVisible = value;

                WEC(this, this, 32, "");
            }
        }

        /// <summary>
        /// Point style.
        /// </summary>
        [DescriptionAttribute("Point style.")]
        public virtual PointShapeStyle PointStyle
        {
            get => m_pointStyle;
            set
            {
                // As with LineStyle, a null value is replaced by a default point style rather than
                // stored.
                SetPointStyle(value);

                WEC(this, this, 32, "");
            }
        }

        /// <summary>
        /// Points rendering optimization
        /// </summary>
        [DescriptionAttribute("Points rendering optimization")]
        [DefaultValue(PointsRenderOptimization.None)]
        public PointsRenderOptimization PointsOptimization
        {
            get => m_pointsOptimization;
            set
            {
                m_pointsOptimization = value;

                WEC(this, this, 32, "");
            }
        }

        /// <summary>
        /// Is line visible or not.
        /// </summary>
        [DescriptionAttribute("Is line visible or not.")]
        [DefaultValue(true)]
        public virtual bool LineVisible
        {
            get => m_bLineVisible;
            set
            {
                m_bLineVisible = value;

                WEC(this, this, 32, "");
            }
        }

        /// <summary>
        /// Point count stored in the Points array.
        /// </summary>
        [DescriptionAttribute("Point count stored in the Points array.")]
        public int PointCount { get { return NZ; } internal set { NZ = value; } }
        internal bool m_bPointsVisible;
        internal PointShapeStyle m_pointStyle;
        internal PointsRenderOptimization m_pointsOptimization;

        /// <summary>
        /// The delegate to use for handlers that receive the CustomLinePointColoringAndShaping event.
        /// </summary>
        [DescriptionAttribute("The delegate to use for handlers that receive the CustomLinePointColoringAndShaping event.")]
        public delegate void CustomLinePointColoringAndShapingEventHandler(object sender, CustomLinePointColoringAndShapingEventArgs e);

        /// <summary>
        /// The field: target keeps the delegate list out of serialization, so subscribers are not
        /// saved with the series and BAE reports false after deserialization until a handler is
        /// attached again.
        /// </summary>
        [field: NonSerialized]
        [DescriptionAttribute("Custom line coloring and shaping.")]
        public event PointLineSeriesBase.CustomLinePointColoringAndShapingEventHandler CustomLinePointColoringAndShaping;
        internal bool m_bScrollModeShiftPixelRounding;
        [NonSerialized]
        internal object MDB;
        [NonSerialized]
        internal Arction.RenderingEngine.DrawData MIB;
        [NonSerialized]
        internal object NIB;
        [NonSerialized]
        internal object QIB;
        [NonSerialized]
        internal float RIB;
        [NonSerialized]
        internal double SIB;
        [NonSerialized]
        internal float TIB;
        [NonSerialized]
        internal float UIB;
        [NonSerialized]
        internal bool VIB;
        [NonSerialized]
        internal float WIB;
        [NonSerialized]
        internal Arction.RenderingDefinitions.PointFloat YIB;
        [NonSerialized]
        internal object ZIB;
        /// <summary>
        /// KIB and OIB hold hit-test entries for the line and for the points; IsMouseOver asks each
        /// one through J, and KHC looks up or appends entries keyed by the X axis value VYB. LIB
        /// and PIB hold draw-data objects tested with IsMouseOverDrawData.
        /// </summary>
        [NonSerialized]
        internal System.Collections.Generic.List<A.HE> KIB = new List<A.HE>();
        [NonSerialized]
        internal System.Collections.Generic.List<object> LIB = new List<object>();
        [NonSerialized]
        internal System.Collections.Generic.List<A.HE> OIB = new List<A.HE>();
        [NonSerialized]
        internal System.Collections.Generic.List<object> PIB = new List<object>();
        [NonSerialized]
        internal int XIB = -1;
        internal object m_lockDataPoints = new object();

        /// <summary>
        /// Series title.
        /// </summary>
        [DescriptionAttribute("Series title.")]
        public Arction.WinForms.Charting.Titles.SeriesTitle Title
        {
            get => m_title;
            set
            {
                SetTitle(value);

                WEC(this, this, 0, "");
            }
        }

        /// <summary>
        /// Series event markers.
        /// </summary>
        [DescriptionAttribute("Series event markers.")]
        public System.Collections.Generic.List<Arction.WinForms.Charting.EventMarkers.SeriesEventMarker> SeriesEventMarkers
        {
            get => m_listSeriesEventMarkers;
            // When a different list is assigned, markers in the old list are disposed before the
            // new list is taken. A null value
            // becomes an empty list, so the field is never null after this setter.
            set
            {
                // The reference comparison means reassigning the same list leaves its markers
                // alive; they are only re-parented below.
                if (m_listSeriesEventMarkers != value)
                    foreach (Arction.WinForms.Charting.EventMarkers.SeriesEventMarker serieEventMarker in m_listSeriesEventMarkers)
                        if (serieEventMarker != null)
                            serieEventMarker.Dispose();

                m_listSeriesEventMarkers = value;
                if (m_listSeriesEventMarkers != null)
                {
                    // Every non-null marker in the new list is attached to this series through
                    // YEC; null entries are skipped here and in QEC and YEC as well.
                    foreach (Arction.WinForms.Charting.EventMarkers.SeriesEventMarker serieEventMarker in m_listSeriesEventMarkers)
                    {
                        if (serieEventMarker != null)
                            serieEventMarker.YEC(this);
                    }
                }
                else
                    m_listSeriesEventMarkers = new System.Collections.Generic.List<Arction.WinForms.Charting.EventMarkers.SeriesEventMarker>();

                WEC(this, this, 0, "");
            }
        }

        internal System.Collections.Generic.List<Arction.WinForms.Charting.EventMarkers.SeriesEventMarker> m_listSeriesEventMarkers = new System.Collections.Generic.List<Arction.WinForms.Charting.EventMarkers.SeriesEventMarker>();

        /// <summary>
        /// Color palette for Y value range.
        /// </summary>
        [DescriptionAttribute("Color palette for Y value range.")]
        public ValueRangePalette ValueRangePalette
        {
            get => m_palette;
            set
            {
                // SetValueRangePalette calls RFD on whichever palette ends up stored, including a
                // default one built for a null value.
                SetValueRangePalette(value);

                WEC(this, this, 32, "");
            }
        }

        /// <summary>
        /// Use palette for line coloring.
        /// </summary>
        [DescriptionAttribute("Use palette for line coloring.")]
        [DefaultValue(false)]
        public bool UsePalette
        {
            get => m_bUsePalette;
            set
            {
                m_bUsePalette = value;

                WEC(this, this, 0, "");
            }
        }

        /// <summary>
        /// Data breaking options.
        /// </summary>
        [DescriptionAttribute("Data breaking options.")]
        public DataBreakingOptions DataBreaking
        {
            get => m_dataBreaking;
            set
            {
                SetDataBreaking(value);

                WEC(this, this, 0, "");
            }
        }

        internal Arction.WinForms.Charting.Titles.SeriesTitle m_title;
        internal ValueRangePalette m_palette;
        internal bool m_bUsePalette;

        /// <summary>
        /// Statistics of the series.
        /// </summary>
        [DescriptionAttribute("Statistics of the series.")]
        public LineSeriesStat Statistics => m_stat;

        internal LineSeriesStat m_stat;
        [NonSerialized]
        internal A.LD CFB;
        internal DataBreakingOptions m_dataBreaking;
        internal bool m_bContinuousOverScaleBreak;
        /// <summary>
        /// Both constructors only take a debug id here; the remaining setup is done in Construct.
        /// </summary>
        public PointLineSeriesBase(Arction.WinForms.Charting.Views.ViewXY.ViewXY owner) : base(owner) { m_DebugID = PointLineSeriesBase.s_debugIdCounter++; }

        public PointLineSeriesBase() { m_DebugID = PointLineSeriesBase.s_debugIdCounter++; }

        /// <summary>
        /// Sub-objects are created in a fixed order after the base has run, and NZ starts at zero
        /// so the series begins with no points. The statistics start with XMin above XMax, an empty
        /// X range.
        /// </summary>
        protected override void Construct()
        {
            base.Construct();

            NZ = 0;

            CreateLineStyle();

            CreatePointStyle();

            CreateTitle();

            CreateValueRangePalette();

            CreateDataBreaking();

            m_stat = new LineSeriesStat();
            m_stat.XMin = double.MaxValue;
            m_stat.XMax = double.MinValue;

            CFB = new A.LD();
        }

        /// <summary>
        /// Disposes any existing style before replacing it, so calling this again never leaves two
        /// styles attached. New line styles get width 2 and normal antialiasing.
        /// </summary>
        protected virtual void CreateLineStyle()
        {
            if (m_lineStyle != null)
                m_lineStyle.Dispose();

            m_lineStyle = new LineStyle(this);

            m_lineStyle.m_fWidth = 2f;
            m_lineStyle.m_enumAntiAliasing = LineAntialias.Normal;
        }

        /// <summary>
        /// The default marker is a 10 by 10 circle in red with black as the second color and no
        /// gradient direction.
        /// </summary>
        private void CreatePointStyle()
        {
            if (m_pointStyle != null)
                m_pointStyle.Dispose();

            m_pointStyle = new PointShapeStyle(this);

            m_pointStyle.m_color1 = Color.Red;
            m_pointStyle.m_color2 = Color.Black;
            m_pointStyle.m_enumLinearGradientDirection = Direction.None;
            m_pointStyle.m_enumShape = Shape.Circle;
            m_pointStyle.m_fHeight = 10f;
            m_pointStyle.m_fWidth = 10f;
        }

        protected virtual void CreateTitle()
        {
            if (m_title != null)
                m_title.Dispose();

            m_title = new SeriesTitle(this);
        }

        /// <summary>
        /// Builds the default gradient palette starting at 0: blue at 0, teal at 10, green at 20,
        /// gold at 30, red at 50 and white at 100, each fully opaque (alpha 255). QFD runs before
        /// the steps are added.
        /// </summary>
        private void CreateValueRangePalette()
        {
            if (m_palette != null)
                m_palette.Dispose();

            m_palette = new ValueRangePalette(this);

            m_palette.m_dMinValue = 0;
            int transval = 255;
            m_palette.QFD();
            m_palette.m_listSteps.Add(new PaletteStep(m_palette, ConversionRoutines.A(Color.FromArgb(transval, Color.Blue)), 0.0));
            m_palette.m_listSteps.Add(new PaletteStep(m_palette, ConversionRoutines.A(Color.FromArgb(transval, Color.Teal)), 10.0));
            m_palette.m_listSteps.Add(new PaletteStep(m_palette, ConversionRoutines.A(Color.FromArgb(transval, Color.Green)), 20.0));
            m_palette.m_listSteps.Add(new PaletteStep(m_palette, ConversionRoutines.A(Color.FromArgb(transval, Color.Gold)), 30.0));
            m_palette.m_listSteps.Add(new PaletteStep(m_palette, ConversionRoutines.A(Color.FromArgb(transval, Color.Red)), 50.0));
            m_palette.m_listSteps.Add(new PaletteStep(m_palette, ConversionRoutines.A(Color.FromArgb(transval, Color.White)), 100.0));
            m_palette.m_type = PaletteType.Gradient;
        }

        private void CreateDataBreaking()
        {
            if (m_dataBreaking != null)
                m_dataBreaking.Dispose();

            m_dataBreaking = new DataBreakingOptions(this);
        }
        /// <summary>
        /// Sub-objects are released only when disposing is true, but the references and XIB are
        /// reset in both cases so a disposed series keeps no handles to them. The vertex buffer is
        /// freed only when ExtensionsClass.SB accepts O and O.m_rd exists.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_lineStyle != null)
                    m_lineStyle.Dispose();

                if (ZIB != null)
                {
                    if (ExtensionsClass.SB(this.O, false) && this.O.m_rd != null)
                        this.O.m_rd.DisposeVertexBuffer(ref ZIB);
                }

                if (m_pointStyle != null)
                    m_pointStyle.Dispose();

                ExtensionsClass.BC(this.O, ref XIB);

                if (m_title != null)
                    m_title.Dispose();

                if (m_palette != null)
                    m_palette.Dispose();

                if (m_listSeriesEventMarkers != null)
                {
                    ExtensionsClass.FB(m_listSeriesEventMarkers);
                }

                if (m_dataBreaking != null)
                    m_dataBreaking.Dispose();

                // QEC and XGC run after the children are disposed, releasing hit-test lists, draw
                // data and other cached state before the base dispose.
                this.QEC();

                XGC();
            }

            m_lineStyle = null;
            ZIB = null;
            m_pointStyle = null;
            XIB = -1;
            m_title = null;
            m_palette = null;
            m_dataBreaking = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// With no title the series reports an empty caption and false; otherwise the caption is
        /// the title text and the result is m_bShowInLegendBox, so a titled series can still be
        /// kept out of the legend.
        /// </summary>
        internal override bool VGC(out string title)
        {
            if (m_title == null)
            {
                title = "";

                return false;
            }
            else
            {
                title = m_title.m_strTitleText;
                return m_bShowInLegendBox; 
            }
        }

        internal override Color WGC()
        {
            return m_title.m_color;
        }

        /// <summary>
        /// True as soon as NZ holds at least one point; zero or a negative count gives false.
        /// </summary>
        internal virtual bool JHC() => this.NZ > 0;

        /// <summary>
        /// Same pattern as the other Set methods: dispose the old object only when a different one
        /// is given, attach the new one through YEC, or build a default when the value is null.
        /// </summary>
        private void SetLineStyle(LineStyle value)
        {
            if (m_lineStyle != null && m_lineStyle != value)
                m_lineStyle.Dispose();

            m_lineStyle = value;
            if (m_lineStyle != null)
                m_lineStyle.YEC(this);
            else
                CreateLineStyle();
        }

        private void SetPointStyle(PointShapeStyle value)
        {
            if (m_pointStyle != null && m_pointStyle != value)
                m_pointStyle.Dispose();

            m_pointStyle = value;
            if (m_pointStyle != null)
                m_pointStyle.YEC(this);
            else
                CreatePointStyle();
        }

        private void SetTitle(SeriesTitle value)
        {
            if (m_title != null && m_title != value)
                m_title.Dispose();

            m_title = value;
            if (m_title != null)
                m_title.YEC(this);
            else
                CreateTitle();
        }

        private void SetValueRangePalette(ValueRangePalette value)
        {
            if (m_palette != null && m_palette != value)
                m_palette.Dispose();

            m_palette = value;
            if (m_palette != null)
                m_palette.YEC(this);
            else
                CreateValueRangePalette();
            m_palette.RFD();
        }

        private void SetDataBreaking(DataBreakingOptions value)
        {
            if (m_dataBreaking != null && m_dataBreaking != value)
                m_dataBreaking.Dispose();

            m_dataBreaking = value;
            if (m_dataBreaking != null)
                m_dataBreaking.YEC(this);
            else
                CreateDataBreaking();
        }

        /// <summary>
        /// Resets every piece of derived state while leaving the stored points and NZ untouched,
        /// which is why Clear in this class keeps the point count. Statistics keep PointCount equal
        /// to NZ but mark visible values invalid with empty min/max ranges.
        /// </summary>
        internal override void QEC(bool hardClear = false)
        {
            base.QEC(hardClear);

            if (m_title != null)
                m_title.QEC();

            // The four hit-test and draw-data lists are passed to ExtensionsClass.FB, the same
            // call Dispose uses for the event markers.
            ExtensionsClass.FB(KIB);
            ExtensionsClass.FB(LIB);
            ExtensionsClass.FB(OIB);
            ExtensionsClass.FB(PIB);

            Arction.RenderingEngine.DrawData.DisposeAndNull(ref MIB);
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref NIB);

            if (m_pointStyle != null)
                m_pointStyle.XDD();

            SIB = double.MinValue;

            TIB = 0;
            UIB = 0;

            m_aHasPointsChangedSinceLastDrawdataUpdate[0] = true;
            m_aHasPointsChangedSinceLastDrawdataUpdate[1] = true;

            AJB = 0;
            BJB = 0;

            XHB = double.MinValue;

            VHB = 0;
            WHB = 0;

            YHB = -1;

            BIB = -1;

            EIB = false;

            WIB = 0;

            // Same guard as in Dispose: the buffer is freed only when the renderer is there, but
            // the reference is dropped in either case.
            if (ZIB != null)
            {
                if (ExtensionsClass.SB(this.O, false) && this.O.m_rd != null)
                    this.O.m_rd.DisposeVertexBuffer(ref ZIB);

                ZIB = null;
            }

            if (DEB != null)
            {
                DEB.Clear();
            }

            if (EEB != null)
            {
                EEB.Clear();
            }

            // XIB is -1 when nothing is held, so the release call runs only for a valid index.
            if (0 <= XIB)
                ExtensionsClass.BC(this.O, ref XIB);

            WIB = 0;

            m_stat.PointCount = NZ;
            m_stat.VisiblePointCount = 0;
            m_stat.VisibleXMax = double.MinValue;
            m_stat.VisibleXMin = double.MaxValue;
            m_stat.VisibleYMax = double.MinValue;
            m_stat.VisibleYMin = double.MaxValue;

            m_stat.StatDataValid = false;

            // Markers get the same hardClear value, so a hard clear reaches them as well.
            if (m_listSeriesEventMarkers != null)
            {
                foreach (Arction.WinForms.Charting.EventMarkers.SeriesEventMarker serieEventMarker in m_listSeriesEventMarkers)
                    if (serieEventMarker != null)
                        serieEventMarker.QEC(hardClear);
            }

            PHB = -1;
        }

        /// <summary>
        /// Convenience overload that forwards to the full YGC and discards the verticalLines
        /// output.
        /// </summary>
        internal virtual System.Collections.Generic.List<PointFloat[]> YGC(double xv1, double yv1, int xpage, int ypage, int pointIndex, int pointIndexMax, double firstXValue, int page, double minSubs, bool graph, out System.Collections.Generic.List<int[]> verticalLinesSegmentsIndices, bool optimizeForOpenGL = true)
        {
            return this.YGC(xv1, yv1, xpage, ypage, pointIndex, pointIndexMax, firstXValue, page, minSubs, out var verticalLines, graph, out verticalLinesSegmentsIndices, optimizeForOpenGL);
        }

        /// <summary>
        /// Virtual; this version produces no segments, returning null with an empty vertical-line
        /// array and no segment indices, so callers have to cope with a null list.
        /// </summary>
        internal virtual System.Collections.Generic.List<Arction.RenderingDefinitions.PointFloat[]> YGC(double xv1, double yv1, 
            int xpage, int ypage, int pointIndex, int pointIndexMax, 
            double firstXValue, int page, double minSubs, out int[] verticalLines, 
            bool graph, out System.Collections.Generic.List<int[]> verticalLinesSegmentsIndices, bool optimizeForOpenGL = true)
        {
            verticalLines = new int[0];
            verticalLinesSegmentsIndices = null;
            return null;
        }

        internal virtual Arction.RenderingDefinitions.PointFloat[] ZGC(double xv1, double yv1, int pageIndexX, int pageIndexY, int pointIndex, int pointIndexMax, double firstXValue, int page, double minSubs, out int[] verticalLines)
        {
            verticalLines = new int[0];
            return null;
        }

        /// <summary>
        /// Forwards to the overload with the out parameter; the empty array set here is overwritten
        /// by that call.
        /// </summary>
        internal virtual Arction.RenderingDefinitions.PointFloat[] ZGC(double xv1, double yv1, int pageIndexX, int pageIndexY, int pointIndex, int pointIndexMax, double firstXValue, int page, double minSubs) 
        {
            int[] verticalLines = new int[0]; 
            return this.ZGC(xv1, yv1, pageIndexX, pageIndexY, pointIndex, pointIndexMax, firstXValue, page, minSubs, out verticalLines); 
        }

        /// <summary>
        /// This version finds no data: it sets both outputs to 0 and returns false, so a false
        /// result means yMin and yMax carry no values.
        /// </summary>
        public virtual bool GetMinMaxFromXRange(out double yMin, out double yMax, 
            double xRangeMin, double xRangeMax, bool ignoreZeros)
        {
            yMin = 0;
            yMax = 0;
            return false;
        }

        public virtual bool GetMinMaxFromXRangeIgnoreValue(out double yMin, out double yMax,
            double xRangeMin, double xRangeMax, double dIgnoreValue)
        {
            yMin = 0;
            yMax = 0;
            return false;
        }

        /// <summary>
        /// Extends the base cleanup by disposing the two draw-data objects MDB and QIB and setting
        /// them to null.
        /// </summary>
        internal override void XGC()
        {
            base.XGC();
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref MDB);
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref QIB);
        }

        /// <summary>
        /// Only runs QEC; in this class the stored points and NZ are not removed.
        /// </summary>
        public override void Clear()
        {
            this.QEC();
        }
        /// <summary>
        /// Finds the stored point nearest to (valueX, valueY) by squared distance, scanning the
        /// first NZ entries of pSample or, for any other pointType, pErrorSample; that array must
        /// hold at least NZ items. A strict less-than keeps the lowest index on ties. Returns false
        /// with index -1 when the axes or view are missing or NZ is zero.
        /// </summary>
        internal bool UXD(double valueX, double valueY, out double xPos, out double yPos, out int index, PointsType pointType, SeriesPoint[] pSample, SeriesErrorPoint[] pErrorSample)
        {
            index = -1;
            xPos = 0;
            yPos = 0;

            int count = this.NZ;

            if (this.DP == null || this.EP == null) return false;
            if (this.O == null || this.O.m_viewXY == null)
                return false;

            // When both axes are linear, value differences are scaled by constant factors rather
            // than converting every point. Example: if the width term is 800 and the X axis spans
            // 0 to 100, fMultS is 8, so a point at X 10 against valueX 12 gives dx = -16.
            if (this.DP.m_scaleType == ScaleType.Linear && this.EP.m_scaleType == ScaleType.Linear)
            {
                double d, dx, dy;
                double dMin = double.MaxValue;

                double fMultS = (this.O.au - this.O.m_viewXY.m_margins.Left - this.O.m_viewXY.m_margins.Right) / (this.DP.m_dMaximum - this.DP.m_dMinimum);
                
                float fTop;
                float fHeight;
                // The Y factor uses the graph segment height from EP, so distances in both
                // directions are measured on comparable scales.
                this.EP.GetGraphSegmentTopAndHeight(out fTop, out fHeight);
                double fMultYS = ((double)fHeight) / (this.EP.m_dMaximum - this.EP.m_dMinimum);
                if (pointType == PointsType.PointsArray)
                {
                    for (int i = 0; i < count; i++)
                    {
                        dx = (pSample[i].X - valueX) * fMultS;
                        dy = (pSample[i].Y - valueY) * fMultYS;
                        d = (dx * dx) + (dy * dy);
                        if (d < dMin)
                        {
                            dMin = d;
                            index = i;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < count; i++)
                    {
                        dx = (pErrorSample[i].X - valueX) * fMultS;
                        dy = (pErrorSample[i].Y - valueY) * fMultYS;
                        d = (dx * dx) + (dy * dy);
                        if (d < dMin)
                        {
                            dMin = d;
                            index = i;
                        }
                    }
                }
            }
            else
            {
                // Non-linear scales cannot use one factor, so the query and every point are
                // converted with ValueToCoord and XMD and compared in float coordinates.
                float ax = this.DP.ValueToCoord(valueX, true);
                float ay = this.EP.XMD(valueY);
                float d;
                float dMin = float.MaxValue;
                float ptX, ptY;
                float dx, dy;

                if (pointType == PointsType.PointsArray)
                {
                    for (int i = 0; i < count; i++)
                    {
                        ptX = this.DP.ValueToCoord(pSample[i].X, true);
                        ptY = this.EP.XMD(pSample[i].Y);

                        dx = ptX - ax;
                        dy = ptY - ay;
                        d = (dx * dx) + (dy * dy);
                        if (d < dMin)
                        {
                            dMin = d;
                            index = i;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < count; i++)
                    {
                        ptX = this.DP.ValueToCoord(pErrorSample[i].X, true);
                        ptY = this.EP.XMD(pErrorSample[i].Y);

                        dx = ptX - ax;
                        dy = ptY - ay;
                        d = (dx * dx) + (dy * dy);
                        if (d < dMin)
                        {
                            dMin = d;
                            index = i;
                        }
                    }
                }
            }

            // Index stays -1 only when no squared distance fell below the starting maximum, as
            // with an empty series.
            if (0 <= index)
            {
                if (pointType == PointsType.PointsArray)
                {
                    xPos = pSample[index].X;
                    yPos = pSample[index].Y;
                }
                else
                {
                    xPos = pErrorSample[index].X;
                    yPos = pErrorSample[index].Y;
                }
                
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false at once without a renderer or when SAE rejects the position for DP. Line
        /// hits are tested only when the line is visible and point hits only when points are
        /// visible, each through its hit-test entries first and then its draw data.
        /// </summary>
        public override bool IsMouseOver(int x, int y, bool useDIP = false)
        {
            if (this.O == null || this.O.m_rd == null)
                return false;

            // With useDIP the coordinates are converted in place by SDD before any test.
            if (useDIP)
                MouseItemBase.SDD(ref x, ref y);

            if (!SeriesBaseXY.SAE(x, y, this.DP))
                return false;

            if (this.m_bLineVisible)
            {
                for (int i = 0; i < KIB.Count; i++)
                {
                    if (KIB[i].J(x, y, this.O.m_rd))
                        return true;
                }

                for (int i = 0; i < LIB.Count; i++)
                {
                    object drawData = LIB[i];
                    if (this.O.m_rd.IsMouseOverDrawData(drawData, x, y))
                        return true;
                }
            }

            if (this.m_bPointsVisible)
            {
                if (this.m_pointsOptimization == PointsRenderOptimization.LotsOfPixels)
                {
                    // The LotsOfPixels mode looks the mouse up in DJB, a flag per pixel stored row
                    // by row with EJB flags per row and its origin at YIB. Example: YIB (100, 50),
                    // mouse (110, 53), EJB 200 gives y 3, x 10 and index 610. If DJB is null or
                    // empty the method falls through to false.
                    if (DJB != null && DJB.Length > 0)
                    {
                        y -= (int)YIB.Y;
                        x -= (int)YIB.X;

                        int indexPixel = y * EJB + x;

                        if (y < 0 || x < 0 || DJB.Length <= indexPixel)
                            return false;

                        return DJB[indexPixel];
                    }
                }
                else
                {
                    for (int i = 0; i < OIB.Count; i++)
                    {
                        if (OIB[i].J(x, y, this.O.m_rd))
                            return true;
                    }

                    for (int i = 0; i < PIB.Count; i++)
                    {
                        object drawData = PIB[i];
                        if (this.O.m_rd.IsMouseOverDrawData(drawData, x, y))
                            return true;
                    }
                }
            }

            return false;
        }

        public virtual bool GetXMinMax(out double xMin, out double xMax)
        {
            xMin = 0;
            xMax = 0;
            return false;
        }

        /// <summary>
        /// While selecting, the hand cursor appears only if dragging is allowed; while dragging,
        /// the No cursor is set unless the current cursor is already DragDrop; any other state
        /// restores the default cursor.
        /// </summary>
        public override void SetProperCursor()
        {
            if (this.LO == MouseItemBase.ObjectMouseState.Selecting)
            {
                if (this.m_bDisableDragging)
                    this.SetChartCursor(MouseCursors.Default);
                else
                    this.SetChartCursor(MouseCursors.Hand);
            }
            else if (this.LO == MouseItemBase.ObjectMouseState.Drag)
            {
                if (Cursor.Current != MouseCursors.DragDrop)
                    this.SetChartCursor(MouseCursors.No);
            }
            else
                this.SetChartCursor(MouseCursors.Default);
        }

        /// <summary>
        /// Runs after the formatter has filled the serialized fields, rebuilding the NonSerialized
        /// lists, sentinels and lock object, which would otherwise be null or zero.
        /// </summary>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            if (this.KIB == null)
                this.KIB = new System.Collections.Generic.List<A.HE>();
            if (this.LIB == null)
                this.LIB = new System.Collections.Generic.List<object>();
            if (this.OIB == null)
                this.OIB = new System.Collections.Generic.List<A.HE>();
            if (this.PIB == null)
                this.PIB = new System.Collections.Generic.List<object>();
            if (DEB == null)
                DEB = new System.Collections.Generic.List<A.MD<A.LD>>();
            if (EEB == null)
                EEB = new System.Collections.Generic.List<A.MD<A.LD>>();

            ResetNonSerializedState();

            m_lockCursorResolverData = new object();
        }

        /// <summary>
        /// Sets the same starting values as the field initializers; any NonSerialized field whose
        /// default matters should be restored here.
        /// </summary>
        private void ResetNonSerializedState()
        {
            PHB = -1;
            SHB = -1;
            YHB = -1;
            ZHB = double.PositiveInfinity;
            AIB = double.PositiveInfinity;
            BIB = -1;
            CIB = true;
            FIB = float.MaxValue;
            GIB = float.MinValue;
            HIB = float.MaxValue;
            IIB = float.MinValue;

            DEB = new System.Collections.Generic.List<A.MD<A.LD>>();
            EEB = new System.Collections.Generic.List<A.MD<A.LD>>();

            KIB = new System.Collections.Generic.List<A.HE>();
            LIB = new System.Collections.Generic.List<object>();
            OIB = new System.Collections.Generic.List<A.HE>();
            PIB = new System.Collections.Generic.List<object>();

            XIB = -1;
            YIB = new Arction.RenderingDefinitions.PointFloat();
            m_lockCursorResolverData = new object();
            FJB = -1;
        }

        /// <summary>
        /// Any change to a watched list is reported with flag 0 and the list itself as the source.
        /// </summary>
        protected virtual void ItemListChanged(object sender, ListChangedEventArgs e)
        {
            WEC(this, sender, 0, "");
        }

        /// <summary>
        /// A change coming from the data-breaking options clears all cached state before the base
        /// handles it, so nothing computed under the old breaking settings survives.
        /// </summary>
        internal override void WEC(object sender, object source, uint flags, string info)
        {
            if (source == m_dataBreaking)
            {
                this.QEC();
            }

            base.WEC(sender, source, flags, info);
        }

        /// <summary>
        /// Attaches the series to its owner and each sub-object to the series, creating defaults
        /// for any that are missing, and ORs every child's result into changed.
        /// </summary>
        internal override bool YEC(A.JE owner)
        {
            bool changed = base.YEC(owner);

            if (m_lineStyle == null)
                CreateLineStyle();
            else
                changed |= m_lineStyle.YEC(this);
            
            if (m_pointStyle == null)
                CreatePointStyle();
            else
                changed |= m_pointStyle.YEC(this);
            
            if (m_title == null)
                CreateTitle();
            else
                changed |= m_title.YEC(this);

            if (m_palette == null)
                CreateValueRangePalette();
            else
                changed |= m_palette.YEC(this);

            if (m_dataBreaking == null)
                CreateDataBreaking();
            else
                changed |= m_dataBreaking.YEC(this);

            if (m_listSeriesEventMarkers != null)
            {
                foreach (Arction.WinForms.Charting.EventMarkers.SeriesEventMarker serieEventMarker in m_listSeriesEventMarkers)
                {
                    if (serieEventMarker != null)
                        changed |= serieEventMarker.YEC(this);
                }
                // DIB remembers the marker count from the previous call, so adding or removing a
                // marker reports a change on its own. Example: DIB 0 with two markers sets changed
                // and DIB to 2; a later call with the same two markers adds nothing from this
                // check.
                int n = m_listSeriesEventMarkers.Count;
                if (DIB != n)
                {
                    changed = true;
                    DIB = n;
                }
            }

            return changed;
        }

        internal bool BAE()
        {
            return this.CustomLinePointColoringAndShaping != null;
        }

        internal bool m_bPointsCreatedByDesignerRandomizer;

        /// <summary>
        /// Returns null when coords is empty or no handler is attached. Otherwise the handler gets
        /// a copy of the coordinates divided by the DPI factors, with every color set to
        /// LineStyle.JO, and its Coords and Colors are written back. If the handler changes the
        /// number of points, coords is replaced by a new array of that length through the ref
        /// parameter.
        /// </summary>
        internal int[] CAE(ref Arction.RenderingDefinitions.PointFloat[] coords, int sweepPageIndex, bool canModifyCoords, bool canModifyColors, ref int[] dataPointIndices)
        {
            if (coords == null || coords.Length == 0)
                return null;

            if (this.CustomLinePointColoringAndShaping != null)
            {
                int num = coords.Length;
                int[] colours = new int[num];
                Arction.RenderingDefinitions.PointFloat[] coordinates = new Arction.RenderingDefinitions.PointFloat[num];
                float oglSpaceToDipsMultX = 1;
                float oglSpaceToDipsMultY = 1;

                // Without O the factors stay 1, so coordinates pass through unscaled. Example:
                // with DpiXFactor 1.25, X 125 reaches the handler as 100, and a value of 80 set by
                // the handler comes back as 100.
                if (this.O != null)
                {
                    oglSpaceToDipsMultX = DpiHelper.DpiXFactor;
                    oglSpaceToDipsMultY = DpiHelper.DpiYFactor;
                }
                for (int index = 0; index < num; index++)
                {
                    coordinates[index].X = coords[index].X / oglSpaceToDipsMultX;
                    coordinates[index].Y = coords[index].Y / oglSpaceToDipsMultY;
                    colours[index] = this.LineStyle.JO;
                }
                CustomLinePointColoringAndShapingEventArgs e = new CustomLinePointColoringAndShapingEventArgs();
                e.CanModifyColors = canModifyColors;
                e.CanModifyCoords = canModifyCoords;
                e.Colors = colours;
                e.Coords = coordinates;
                e.Series = this;
                e.SweepPageIndex = sweepPageIndex;
                // dataPointIndices is passed to the handler but never reassigned, so the ref
                // argument is unchanged on return.
                e.DataPointIndices = dataPointIndices;
                e.HasDataPointIndices = dataPointIndices != null;
                this.CustomLinePointColoringAndShaping(this, e);
                coordinates = e.Coords;
                colours = e.Colors;
                int dipNum = coordinates.Length;
                if (num != dipNum)
                    coords = new Arction.RenderingDefinitions.PointFloat[dipNum];
                int index2 = 0;
                while (index2 < dipNum)
                {
                    coords[index2].X = coordinates[index2].X * oglSpaceToDipsMultX;
                    coords[index2].Y = coordinates[index2].Y * oglSpaceToDipsMultY;
                    index2++;
                }
                return colours;
            }
            return null;
        }

        /// <summary>
        /// True only when data-breaking options exist and are enabled.
        /// </summary>
        internal bool DAE()
        {
            return m_dataBreaking != null && m_dataBreaking.m_bEnabled;
        }

        internal virtual int KHC()
        {
            if (this.DP == null)
                return -1;

            if (this.DP.m_enumScrollMode != XAxisScrollMode.None)
            {
                if (this.m_bLineVisible && this.KIB.Count < 1)
                    this.KIB.Add(new A.HE(this.DP.VYB));

                if (this.m_bPointsVisible && this.OIB.Count < 1)
                    this.OIB.Add(new A.HE(this.DP.VYB));

                return 0;
            }

            int index = -1;
            if (0 < this.KIB.Count)
            {
                for (int i = 0; i < this.KIB.Count; i++)
                {
                    if (this.KIB[i].I(this.DP.VYB))
                    {
                        index = i;
                        break;
                    }
                }
            }

            if (index < 0)
            {
                for (int i = 0; i < OIB.Count; i++)
                {
                    if (this.OIB[i].I(this.DP.VYB))
                    {
                        index = i;
                        break;
                    }
                }
            }

            // When neither list matches, an entry is appended to both and the index comes from
            // KIB. Example: KIB with 2 entries and OIB with 1, none matching, become 3 and 2 and
            // the index is 2; visible points then pad OIB to 3.
            if (index < 0)
            {
                this.KIB.Add(new A.HE(this.DP.VYB));
                this.OIB.Add(new A.HE(this.DP.VYB));

                index = this.KIB.Count - 1;
            }

            // Padding makes sure the visible parts have an entry at the returned index even when
            // the match was found in only one list.
            if (this.m_bLineVisible)
            {
                while (this.KIB.Count < index + 1)
                {
                    this.KIB.Add(new A.HE(this.DP.VYB));
                }
            }

            if (this.m_bPointsVisible)
            {
                while (this.OIB.Count < index + 1)
                {
                    this.OIB.Add(new A.HE(this.DP.VYB));
                }
            }
            return index;
        }

        int A.KI.FHC()
        {
            return this.NZ;
        }

        /// <summary>
        /// When the statistics are valid, min and max are first taken from the visible Y range. A
        /// non-negative index records source.DHC(index) as VisibleXMax and marks the statistics
        /// valid; a negative index invalidates them and sets min above max.
        /// </summary>
        internal void FAE(A.KI source, ref double min, ref double max, int index)
        {
            if (m_stat.StatDataValid)
            {
                min = m_stat.VisibleYMin;
                max = m_stat.VisibleYMax;
            }
            if (0 <= index)
            {
                m_stat.VisibleXMax = source.DHC(index);
                m_stat.StatDataValid = true;
            }
            else
            {
                m_stat.StatDataValid = false;
                min = double.MaxValue;
                max = double.MinValue;
            }
        }

        [NonSerialized]
        internal int FJB = -1;
        [NonSerialized]
        internal int JGB;
        [NonSerialized]
        internal int AJB;
        [NonSerialized]
        internal int BJB;
        [NonSerialized]
        internal double CJB;
        /// <summary>
        /// Per-pixel hit flags read by IsMouseOver in the LotsOfPixels mode, EJB entries per row.
        /// </summary>
        [NonSerialized]
        internal bool[] DJB;
        [NonSerialized]
        internal int EJB;
        [NonSerialized]
        internal bool GJB;
    }
}
