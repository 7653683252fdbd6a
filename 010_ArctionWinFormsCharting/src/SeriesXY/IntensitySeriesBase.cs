/*
 * Keeps a two-dimensional grid of intensity points, or separately supplied value and color arrays,
 * and turns it into draw data for an XY chart: filled triangle meshes, wireframes, contour lines
 * and contour labels, one set per sweep page. It also hit-tests the mouse against that data.
 * Property setters and loaders change the grid or its sizes, then call InvalidateData or WEC,
 * which marks the series dirty until GHC, reached through RefreshRenderingData, rebuilds a page.
 * GHC stores page 0 results in parallel lists at an index chosen by FZD and page 1 results in
 * single fields, and contour levels are cached in IGB until invalidated. QEC and LZD dispose that
 * draw data, while InvalidateValuesDataOnly and InvalidateColorsOnly patch existing vertex buffers
 * in place when the DynamicValuesData optimization is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Windows.Forms;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using A;

namespace Arction.WinForms.Charting.SeriesXY
{
    /// <summary>
    /// Base class for intensity series classes.
    /// </summary>
    [Serializable]
    [Description("Base class for intensity series classes.")]
    public partial class IntensitySeriesBase : SeriesBaseXY
    {
        /// <summary>
        /// Single-bit flags that can be OR-ed together for WEC. WEC adds DirtyViewXY and DirtyData
        /// to every notification it forwards, so DirtyPalette and DirtyStencil are the only bits a
        /// setter can add beyond those two.
        /// </summary>
        private const uint DirtyViewXY = 32u;
        private const uint DirtyData = 64u;
        private const uint DirtyPalette = 4096u;
        private const uint DirtyStencil = 16384u;

        /// <summary>
        /// Intensity series data.
        /// </summary>
        internal IntensityPoint[,] m_data = null;

        /// <summary>
        /// Value grid stored by SetValuesData, indexed [column][row] or [row][column] as QGB says.
        /// When set, it supplies the values that SaveToCSV writes. The Data setter drops it when
        /// given a non-null array, and Clear drops it when m_data exists.
        /// </summary>
        [NonSerialized]
        internal double[][] OFB;

        /// <summary>
        /// ARGB color grid stored by SetColorsData, in the same QGB order as the value grid.
        /// SaveToCSV lets it override point colors, and InvalidateColorsOnly passes it to the
        /// vertex buffer color update.
        /// </summary>
        [NonSerialized]
        internal int[][] PFB;

        /// <summary>
        /// Written by the renderer through the ref argument of MakeIntensityDrawData in GHC; this
        /// class only stores it.
        /// </summary>
        internal bool m_intensityGridIsTooBig = false;

        /// <summary>
        /// Grid sizes are kept apart from m_data because SetValuesData and SetColorsData set them
        /// from jagged arrays without creating m_data. The Data accessors bound-check against these
        /// two numbers, not against the array lengths.
        /// </summary>
        internal int m_iSizeX = 0;
        internal int m_iSizeY = 0;

        /// <summary>
        /// Cache for generated rendering points.
        /// </summary>
        [NonSerialized]
        private IntensityRenderingPoint[][] m_renderingPoints = null;

        /// <summary>
        /// Series title.
        /// </summary>
        internal Titles.SeriesTitle m_title;

        internal string m_strUnitsText = HM.C(36377);
        internal string m_strLegendBoxValuesFormat = HM.C(5796);
        internal AxisValueType m_valueType = AxisValueType.Number;
        internal IntensityFillStyle m_fillStyle = IntensityFillStyle.Paletted;
        internal Color m_toneColor = Color.Black;
        internal bool m_bUseCrossTriangulating = false;
        internal IntensitySeriesOptimization m_optimization = IntensitySeriesOptimization.DynamicData;
        internal bool m_bTraceMouseCell = true;
        internal ValueRangePalette m_palette = null;
        internal SurfaceWireframeType m_wireframeType = SurfaceWireframeType.None;
        internal LineStyle m_lineStyleWireframe = null;
        internal double m_dInitialValue = 0;
        internal IntensitySeriesStencil m_intensitySeriesStencil = null;
        internal bool m_bShowNodes = false;

        internal ContourLineTypeXY m_contourLineType = ContourLineTypeXY.None;
        internal LineStyle m_contourLineStyle = null;
        internal double m_dFastContourZoneRange = 1;
        internal ContourLineLabels m_contourLabelsOptions = null;

        /// <summary>
        /// Page 1 draw data is held as single objects, filled by GHC: TFB triangle buffer, VFB
        /// mesh, BGB octagon mesh, XFB wireframe and ZFB contour line draw data. Page 0 keeps the
        /// same kinds of object in the SFB, UFB, AGB, WFB and YFB lists instead.
        /// </summary>
        [NonSerialized]
        internal object TFB;
        [NonSerialized]
        internal object VFB;
        [NonSerialized]
        internal object XFB;
        [NonSerialized]
        internal object[] ZFB;
        [NonSerialized]
        internal object BGB;
        /// <summary>
        /// Static buffers filled by ref through MakeIntensityDrawData. As DisposeStaticBuffers
        /// shows, CGB, EGB and GGB belong to page 0 and DGB, FGB and HGB to page 1. CGB and DGB are
        /// vertex buffers, and the fast value and color updates write into them directly.
        /// </summary>
        [NonSerialized]
        internal object CGB;
        [NonSerialized]
        internal object DGB;
        [NonSerialized]
        internal object EGB;
        [NonSerialized]
        internal object FGB;
        [NonSerialized]
        internal object GGB;
        [NonSerialized]
        internal object HGB;
        /// <summary>
        /// Released by XGC after the base class has done its own work.
        /// </summary>
        [NonSerialized]
        internal object YV;

        /// <summary>
        /// Contour level cache of OI items. BuildContourLineDrawData fills it only when it is null.
        /// InvalidateData, InvalidateValuesDataOnly and InvalidateColorsOnly reset it so the
        /// contours are computed again from current data.
        /// </summary>
        [NonSerialized]
        internal List<OI> IGB;
        /// <summary>
        /// Output of MakeIntensityDrawData; nothing else in this class reads it.
        /// </summary>
        [NonSerialized]
        internal int JGB;
        /// <summary>
        /// Column and row of the cell under the mouse (KGB, LGB) and of its nearest corner (MGB,
        /// NGB), with -1 meaning nothing traced. ProcessMouseEvent compares them with their
        /// previous values to decide whether MouseTraceCellChanged fires.
        /// </summary>
        [NonSerialized]
        internal int KGB = -1;
        [NonSerialized]
        internal int LGB = -1;
        [NonSerialized]
        internal int MGB = -1;
        [NonSerialized]
        internal int NGB = -1;

        /// <summary>
        /// Set by ComputeContourLines from the shape of m_renderingPoints just before it builds the
        /// contour cells.
        /// </summary>
        [NonSerialized]
        private int m_iRenderingRows;
        [NonSerialized]
        private int m_iRenderingColumns;

        /// <summary>
        /// Data order last given to SetValuesData or SetColorsData. Renderer calls get it as a
        /// boolean that is true for ColumnsRows, and SaveToCSV uses it to index OFB and PFB.
        /// </summary>
        [NonSerialized]
        internal IntensityGridValuesDataOrder QGB;

        /// <summary>
        /// One needs-refresh flag per sweep page. QEC sets both to true, GHC clears the page it
        /// rebuilt, and the two fast invalidation methods clear both after patching buffers.
        /// </summary>
        [NonSerialized]
        internal bool[] RFB = new bool[2];

        /// <summary>
        /// Page 0 lists are kept the same length, because FZD appends to all five together, so one
        /// index returned by FZD addresses matching triangle, mesh, octagon, wireframe and contour
        /// entries.
        /// </summary>
        [NonSerialized]
        internal List<HE> SFB = new List<HE>();

        [NonSerialized]
        internal List<HE> UFB = new List<HE>();
        [NonSerialized]
        internal List<HE> WFB = new List<HE>();
        [NonSerialized]
        internal List<HE> YFB = new List<HE>();
        [NonSerialized]
        internal List<HE> AGB = new List<HE>();

        /// <summary>
        /// Contour label items built for page 0 (RGB) and page 1 (SGB) by BuildContourLabelItems.
        /// </summary>
        [NonSerialized]
        internal List<BatchTextDrawItem> RGB;
        [NonSerialized]
        internal List<BatchTextDrawItem> SGB;

        /// <summary>
        /// Passed by ref to MakeIntensityDrawData, which may change it; 6 is only the starting
        /// value.
        /// </summary>
        internal int m_staticSurfaceDrawDataType = 6;

        /// <summary>
        /// Lock held while SetHeightDataFromBitmap replaces m_data. It is recreated in
        /// OnDeserialized, because non-serialized fields come back null.
        /// </summary>
        [NonSerialized]
        protected object m_lockData = new object();

        /// <summary>
        /// Mouse has been moved to over different intensity series cell.
        /// </summary>
        [Description("Mouse has been moved to over different intensity series cell.")]
        public virtual event MouseTraceCellChangedHandler MouseTraceCellChanged;

        /// <summary>
        /// Delegate for MouseTraceCellChanged event.
        /// </summary>
        /// <param name="sender">IntensitySeriesBase</param>
        /// <param name="mouseX">Last mouse coordinate X in pixels</param>
        /// <param name="mouseY">Last mouse coordinate Y in pixels</param>
        /// <param name="newCellColumn">Selected data X-index</param>
        /// <param name="newCellRow">Selected data Y-index</param>
        /// <param name="nearestDataColumnIndex">Nearest data X-index to the selected coordinate</param>
        /// <param name="nearestDataRowIndex">Nearest data Y-index to the selected coordinate</param>
        /// <param name="nearestCellCorner">Data point at the nearest cell corner.</param>
        /// <param name="nearestCellCornerCoordX">Nearest cell corner X coordinate in pixels.</param>
        /// <param name="nearestCellCornerCoordY">Nearest cell corner Y coordinate in pixels.</param>
        [Description("Delegate for MouseTraceCellChanged event.")]
        public delegate void MouseTraceCellChangedHandler(
                IntensitySeriesBase sender,
                int mouseX, int mouseY,
                int newCellColumn, int newCellRow,
                int nearestDataColumnIndex, int nearestDataRowIndex,
                IntensityPoint nearestCellCorner,
                float nearestCellCornerCoordX, float nearestCellCornerCoordY);

        /// <summary>
        /// Gives the legend its entry text from the series title, and returns whether the series is
        /// listed in the legend box at all.
        /// </summary>
        internal override bool VGC(out string title)
        {
            title = m_title.m_strTitleText;
            return m_bShowInLegendBox;
        }

        /// <summary>
        /// Legend color is the title color, not any palette color.
        /// </summary>
        internal override System.Drawing.Color WGC()
        {
            return m_title.m_color;
        }

        public IntensitySeriesBase()
        {
        }

        /// <summary>
        /// Passes the owner to the base constructor; the sub-objects are created later in
        /// Construct.
        /// </summary>
        public IntensitySeriesBase(IChartNode owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Dropping IGB forces ComputeContourLines to run again on the next contour build. Grid
        /// series also get FFB set before the base invalidation runs.
        /// </summary>
        public override void InvalidateData()
        {
            IGB = null;

            if(this is IntensityGridSeries)
            {
                ((IntensityGridSeries)this).FFB = true;
            }

            base.InvalidateData();
        }

        /// <summary>
        /// Refresh the rendering data of the series for the given X-axis range and graph segment.
        /// </summary>
        /// <param name="xAxisMin">X-axis minimum.</param>
        /// <param name="xAxisMax">X-axis maximum.</param>
        /// <param name="sweepPageIndex">Sweep page index.</param>
        /// <param name="graphSegmentTop">Graph segment top.</param>
        /// <param name="graphSegmentHeight">Graph segment height.</param>
        public void RefreshRenderingData(double xAxisMin, double xAxisMax, int sweepPageIndex, float graphSegmentTop, float graphSegmentHeight)
        {
            // Public entry point to the per-page rebuild. All work, including the early returns
            // when axes, renderer or data are missing, happens in GHC.
            GHC(xAxisMin, xAxisMax, sweepPageIndex, graphSegmentTop, graphSegmentHeight);
        }

        /// <summary>
        /// The base class is set up first, then each owned object is created. The palette gets RFD
        /// only after CreatePalette has filled its steps. Mouse-over highlighting is turned off for
        /// intensity series.
        /// </summary>
        protected override void Construct()
        {
            base.Construct();
            CreateContourLineStyle();
            CreateWireframeLineStyle();
            CreateTitle();
            CreateStencil();
            CreateContourLabels();
            CreatePalette();
            m_palette.RFD();
            m_mouseHighlight = MouseOverHighlight.None;
        }

        /// <summary>
        /// Clears intensity series.
        /// </summary>
        public override void Clear()
        {
            // A null grid skips the reset but still disposes draw data and notifies. Reading the
            // second dimension only when the first is non-zero keeps both loop bounds at 0 for an
            // empty array.
            if(m_data != null)
            {
                int szDataY = 0;
                int szDataX = m_data.GetLength(0);
                if(szDataX > 0)
                    szDataY = m_data.GetLength(1);

                // Tone color is converted once, outside the loops; every cell gets the same color
                // and the InitialValue as its Value. X and Y coordinates are left unchanged.
                System.Drawing.Color colorInited = ConversionRoutines.A(m_toneColor);
                for (int k = 0; k < szDataY; k++)
                {
                    for (int i = 0; i < szDataX; i++)
                    {
                        m_data[i, k].Value = m_dInitialValue;
                        m_data[i, k].Color = colorInited;
                    }
                }

                // The separately supplied value grid would otherwise still drive rendering and
                // saving, so it is dropped together with the reset.
                OFB = null;
            }

            // Disposes both pages' draw data and marks them for refresh, so the cleared values are
            // redrawn.
            QEC();

            WEC(this, this, 0, "");
        }

        /// <summary>
        /// Disposes per-page draw data (LZD) before the base reset. It then marks both pages as
        /// needing refresh and drops the cached rendering points, so the next GHC starts from
        /// nothing.
        /// </summary>
        internal override void QEC(bool reset = false)
        {
            LZD(0);
            LZD(1);
            base.QEC(reset);
            if (m_title != null)
                m_title.QEC();

            // RFB can be null after deserialization until OnDeserialized runs, so it is recreated
            // here before indexing.
            if (RFB == null)
                RFB = new bool[2];
            RFB[0] = true;
            RFB[1] = true;
            m_renderingPoints = null;

            // LZD has already released these buffers and nulled the draw data, so these calls and
            // HHC repeat that work.
            DisposeStaticBuffers(0);
            DisposeStaticBuffers(1);

            HHC(0);
            HHC(1);
        }

        /// <summary>
        /// Page 0 entries live in the HE lists, which are emptied through ExtensionsClass.FB. Page
        /// 1 objects are disposed and nulled one by one, and the contour array ZFB is disposed as a
        /// whole.
        /// </summary>
        internal virtual void HHC(int sweepPageIndex)
        {
            if (sweepPageIndex == 0)
            {
                ExtensionsClass.FB(SFB);
                ExtensionsClass.FB(UFB);
                ExtensionsClass.FB(AGB);
                ExtensionsClass.FB(WFB);
                ExtensionsClass.FB(YFB);
            }
            else
            {
                DrawData.DisposeAndNull(ref TFB);
                DrawData.DisposeAndNull(ref VFB);
                DrawData.DisposeAndNull(ref BGB);
                DrawData.DisposeAndNull(ref XFB);

                DrawData.Dispose(ZFB);
                ZFB = null;
            }
        }

        /// <summary>
        /// Runs the base cleanup, then releases YV, the only object this override owns.
        /// </summary>
        internal override void XGC()
        {
            base.XGC();

            DrawData.DisposeAndNull(ref YV);
        }

        /// <summary>
        /// Force refresh of the palette. This is useful if you have auto-ranging palette and your minimum or maximum value information has changed, but you haven't invalidated the chart yet.
        /// </summary>
        internal void DZD()
        {
            // Null check lets this run before Construct has created the palette.
            if (m_palette != null)
                m_palette.RFD();
        }

        #region Properties.IntensitySeriesBase

        /// <summary>
        /// Series title.
        /// </summary>
        [Description("Series title.")]
        public Titles.SeriesTitle Title
        {
            get { return m_title; }
            set
            {
                // SetTitle never leaves m_title null; a null value makes a default title.
                SetTitle(value);
                WEC(this, this, 0, "");
            }
        }

        /// <summary>
        /// Intensity series units, shown in legend box. Use this for intensity data units, not Y-axis units.
        /// </summary>
        [DefaultValue("Units")]
        [Description("Intensity series units, shown in legend box. Use this for intensity data units, not Y-axis units.")]
        public string LegendBoxUnits
        {
            get { return m_strUnitsText; }
            set
            {
                m_strUnitsText = value;
                WEC(this, this, 0, "");
            }
        }
        /// <summary>
        /// Numeric format for showing legend box value labels.
        /// </summary>
        [Description("Numeric format for showing legend box value labels.")]
        [DefaultValue("0.0")]
        public string LegendBoxValuesFormat
        {
            get { return m_strLegendBoxValuesFormat; }
            set
            {
                m_strLegendBoxValuesFormat = value;
                WEC(this, this, 0, "");
            }
        }
        /// <summary>
        /// Value type: time, numeric or coordinates. Affects legend box value formatting.
        /// </summary>
        [Description("Value type: time, numeric or coordinates. Affects legend box value formatting.")]
        [DefaultValue(typeof(AxisValueType), "Number")]
        public AxisValueType LegendBoxValueType
        {
            get { return m_valueType; }
            set
            {
                m_valueType = value;
                WEC(this, this, 0, "");
            }
        }
        /// <summary>
        /// Intensity series data.
        /// </summary>
        [Description("Intensity series data.")]
        public IntensityPoint[,] Data
        {
            get { return m_data; }
            set
            {
                // A non-null grid replaces any separately supplied values and colors. Assigning
                // null keeps OFB and PFB, and the sizes are taken from the array only when it is
                // non-null.
                if (value != null)
                {
                    OFB = null;
                    PFB = null;
                }

                m_data = value;
                if (m_data != null)
                {
                    m_iSizeX = m_data.GetLength(0);
                    m_iSizeY = m_data.GetLength(1);
                }

                // Also drops the contour cache and, for grid series, sets FFB, before the view is
                // notified.
                InvalidateData();

                WEC(this, this, DirtyViewXY, "");
            }
        }
        /// <summary>
        /// Fill.
        /// </summary>
        [Description("Fill.")]
        [DefaultValue(IntensityFillStyle.Paletted)]
        public IntensityFillStyle Fill
        {
            get { return m_fillStyle; }
            set
            {
                m_fillStyle = value;
                WEC(this, this, DirtyViewXY | DirtyData, "");
            }
        }
        /// <summary>
        /// Surface tone color.
        /// </summary>
        [DefaultValue(typeof(Color), "Black")]
        [Description("Surface tone color.")]
        public Color ToneColor
        {
            // Stored in the WinForms color form and converted back on read, so the getter may
            // return a new Color value equal to the one set.
            get { return ExtensionsClass.ToPublicColor(m_toneColor); }
            set
            {
                m_toneColor = ExtensionsClass.ToWinFormsColor(value);
                WEC(this, this, DirtyViewXY | DirtyData, "");
            }
        }
        /// <summary>
        /// Render with full interpolation. If only half interpolation is used, it can give performance increment with large intensity series.
        /// </summary>
        [Description("Render with full interpolation. If only half interpolation is used, it can give performance increment with large intensity series.")]
        [DefaultValue(false)]
        public bool FullInterpolation
        {
            // Stored under the cross-triangulating name and passed to MakeIntensityDrawData as the
            // triangulation switch.
            get { return m_bUseCrossTriangulating; }
            set
            {
                m_bUseCrossTriangulating = value;
                WEC(this, this, DirtyViewXY, "");
            }
        }
        /// <summary>
        /// Trace the surface cell mouse is over.
        /// </summary>
        [DefaultValue(false)]
        [Description("Trace the surface cell mouse is over.")]
        public bool TraceMouseCell
        {
            get { return m_bTraceMouseCell; }
            set
            {
                m_bTraceMouseCell = value;
                WEC(this, this, DirtyViewXY, "");
            }
        }
        /// <summary>
        /// Optimization selection for the series usage.
        /// </summary>
        [Description("Optimization selection for the series usage.")]
        [DefaultValue(IntensitySeriesOptimization.DynamicData)]
        public IntensitySeriesOptimization Optimization
        {
            get { return m_optimization; }
            set
            {
                m_optimization = value;
                WEC(this, this, DirtyViewXY, "");
            }
        }

        /// <summary>
        /// Disposes the old title only when a different instance is assigned, so setting the same
        /// title again keeps it usable. A non-null title is attached to this series with YEC; null
        /// is replaced by a new default.
        /// </summary>
        private void SetTitle(Titles.SeriesTitle title)
        {
            if (m_title != null && m_title != title)
                m_title.Dispose();

            m_title = title;

            if (m_title != null)
                m_title.YEC(this);
            else
                CreateTitle();
        }

        private void CreateTitle()
        {
            m_title = new Titles.SeriesTitle(this);
        }

        /// <summary>
        /// Same replace pattern as SetTitle. RFD then runs on whichever palette ends up assigned,
        /// including a newly created default.
        /// </summary>
        private void SetPalette(ValueRangePalette palette)
        {
            if (m_palette != null && m_palette != palette)
                m_palette.Dispose();

            m_palette = palette;

            if (m_palette != null)
                m_palette.YEC(this);
            else
                CreatePalette();

            m_palette.RFD();
        }

        /// <summary>
        /// Builds the default palette: minimum -50, then steps blue at -10, teal at 10, green at
        /// 25, gold at 35, red at 60 and white at 100, all fully opaque. Any existing palette is
        /// disposed first.
        /// </summary>
        private void CreatePalette()
        {
            if (m_palette != null)
                m_palette.Dispose();

            int a = 255;

            m_palette = new ValueRangePalette(this);
            m_palette.QFD();
            // The minimum is set directly on the field after QFD and before the steps are added.
            m_palette.m_dMinValue = -50;

            m_palette.m_listSteps.Add(new PaletteStep(m_palette, ConversionRoutines.A(Color.FromArgb(a, Color.Blue)), -10));
            m_palette.m_listSteps.Add(new PaletteStep(m_palette, ConversionRoutines.A(Color.FromArgb(a, Color.Teal)), 10));
            m_palette.m_listSteps.Add(new PaletteStep(m_palette, ConversionRoutines.A(Color.FromArgb(a, Color.Green)), 25));
            m_palette.m_listSteps.Add(new PaletteStep(m_palette, ConversionRoutines.A(Color.FromArgb(a, Color.Gold)), 35));
            m_palette.m_listSteps.Add(new PaletteStep(m_palette, ConversionRoutines.A(Color.FromArgb(a, Color.Red)), 60));
            m_palette.m_listSteps.Add(new PaletteStep(m_palette, ConversionRoutines.A(Color.FromArgb(a, Color.White)), 100));
        }

        private void SetWireframeLineStyle(LineStyle lineStyle)
        {
            if (m_lineStyleWireframe != null && m_lineStyleWireframe != lineStyle)
                m_lineStyleWireframe.Dispose();

            m_lineStyleWireframe = lineStyle;

            if (m_lineStyleWireframe != null)
                m_lineStyleWireframe.YEC(this);
            else
                CreateWireframeLineStyle();
        }

        /// <summary>
        /// Default wireframe line: black, width 1, normal antialiasing. The contour line default
        /// below uses the same settings.
        /// </summary>
        private void CreateWireframeLineStyle()
        {
            m_lineStyleWireframe = new LineStyle(this);
            m_lineStyleWireframe.m_color = Color.Black;
            m_lineStyleWireframe.m_enumAntiAliasing = LineAntialias.Normal;
            m_lineStyleWireframe.m_fWidth = 1;
        }

        /// <summary>
        /// Same replace pattern: dispose a different old stencil, attach a new one with YEC, or
        /// create a default stencil for null.
        /// </summary>
        private void SetStencil(IntensitySeriesStencil stencil)
        {
            if (m_intensitySeriesStencil != null && m_intensitySeriesStencil != stencil)
                m_intensitySeriesStencil.Dispose();

            m_intensitySeriesStencil = stencil;

            if (m_intensitySeriesStencil != null)
                m_intensitySeriesStencil.YEC(this);
            else
                CreateStencil();
        }

        private void CreateStencil()
        {
            m_intensitySeriesStencil = new IntensitySeriesStencil(this);
        }

        private void SetContourLineStyle(LineStyle lineStyle)
        {
            if (m_contourLineStyle != null && m_contourLineStyle != lineStyle)
                m_contourLineStyle.Dispose();

            m_contourLineStyle = lineStyle;

            if (m_contourLineStyle != null)
                m_contourLineStyle.YEC(this);
            else
                CreateContourLineStyle();
        }

        private void CreateContourLineStyle()
        {
            m_contourLineStyle = new LineStyle(this);
            m_contourLineStyle.m_color = Color.Black;
            m_contourLineStyle.m_enumAntiAliasing = LineAntialias.Normal;
            m_contourLineStyle.m_fWidth = 1;
        }

        private void SetContourLineLabels(ContourLineLabels labels)
        {
            if (m_contourLabelsOptions != null && m_contourLabelsOptions != labels)
                m_contourLabelsOptions.Dispose();

            m_contourLabelsOptions = labels;

            if (m_contourLabelsOptions != null)
                m_contourLabelsOptions.YEC(this);
            else
                CreateContourLabels();
        }

        /// <summary>
        /// Disposes any existing label settings before creating new ones, so YEC can call this when
        /// the field is null without leaking.
        /// </summary>
        private void CreateContourLabels()
        {
            if (m_contourLabelsOptions != null)
                m_contourLabelsOptions.Dispose();

            m_contourLabelsOptions = new ContourLineLabels(this);
        }

        /// <summary>
        /// With disposing true, draw data, static buffers and every owned sub-object are released.
        /// The remaining GPU buffers are released through O.m_rd only when ExtensionsClass.SB(O,
        /// true) holds and a renderer exists.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeStaticBuffers(0);
                DisposeStaticBuffers(1);
                HHC(0);
                HHC(1);
                QEC(false);

                if (m_contourLineStyle != null)
                    m_contourLineStyle.Dispose();

                if (m_intensitySeriesStencil != null)
                    m_intensitySeriesStencil.Dispose();

                if (m_lineStyleWireframe != null)
                    m_lineStyleWireframe.Dispose();

                if (m_palette != null)
                    m_palette.Dispose();

                if (m_title != null)
                    m_title.Dispose();

                if (m_contourLabelsOptions != null)
                    m_contourLabelsOptions.Dispose();

                if (ExtensionsClass.SB(O, true) && O.m_rd != null)
                {
                    if (CGB != null)
                        O.m_rd.DisposeVertexBuffer(ref CGB);
                    if (DGB != null)
                        O.m_rd.DisposeVertexBuffer(ref DGB);
                    if (EGB != null)
                        O.m_rd.DisposeIndexBuffer(ref EGB);
                    if (FGB != null)
                        O.m_rd.DisposeIndexBuffer(ref FGB);
                }
            }

            // References are cleared on both paths, also when disposing is false, so later calls
            // see null instead of a disposed object.
            m_data = null;
            m_contourLineStyle = null;
            m_intensitySeriesStencil = null;
            m_lineStyleWireframe = null;
            m_palette = null;
            m_title = null;
            m_contourLabelsOptions = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Defines initial value for Data Y. Clears the series. It is applied when creating or resizing Data array.
        /// </summary>
        [DefaultValue(typeof(double), "0")]
        [Description("Initial value for data Y. Clears the series. It is applied when creating or resizing Data array.")]
        public double InitialValue
        {
            get { return m_dInitialValue; }
            set
            {
                // Clear applies the new value to every existing cell's Value and notifies. The
                // second WEC call then notifies once more.
                m_dInitialValue = value;
                Clear();

                WEC(this, this, 0, "");
            }
        }
        /// <summary>
        /// Stencil.
        /// </summary>
        [Description("Stencil.")]
        public IntensitySeriesStencil Stencil
        {
            get { return m_intensitySeriesStencil; }
            set
            {
                SetStencil(value);
                WEC(this, this, DirtyStencil, "");
            }
        }
        /// <summary>
        /// Grid size in X dimension (Data array columns).
        /// </summary>
        [DefaultValue(0)]
        [Description("Grid size in X dimension (Data array columns).")]
        public int SizeX
        {
            // Reads the real array length, so it can differ from m_iSizeX after SetValuesData or
            // SetColorsData.
            get
            {
                if (m_data == null)
                    return 0;

                return m_data.GetLength(0);
            }
            set
            {
                // Negative sizes are clamped to 0, which leaves a grid with no columns.
                if (value < 0)
                    value = 0;

                // The old size is remembered so the view is notified only when resizing actually
                // changed it.
                int iTmpSizeX = m_iSizeX;

                SetSizeXInternal(value);

                if (m_iSizeX != iTmpSizeX)
                    WEC(this, this, DirtyViewXY, "");
            }
        }
        /// <summary>
        /// Grid size in Y dimension (Data array rows).
        /// </summary>
        [DefaultValue(0)]
        [Description("Grid size in Y dimension (Data array rows).")]
        public int SizeY
        {
            get
            {
                if (m_data == null)
                    return 0;

                return m_data.GetLength(1);
            }
            set
            {
                if (value < 0)
                    value = 0;

                // Same as SizeX, for rows: clamp, resize through SetSizeYInternal, notify on
                // change.
                int iTmpSizeY = m_iSizeY;

                SetSizeYInternal(value);

                if (m_iSizeY != iTmpSizeY)
                    WEC(this, this, DirtyViewXY, "");
            }
        }
        /// <summary>
        /// Show nodes.
        /// </summary>
        [DefaultValue(false)]
        [Description("Show nodes.")]
        public bool ShowNodes
        {
            get { return m_bShowNodes; }
            set
            {
                m_bShowNodes = value;

                // Nodes affect how GHC colors rendering points (plain white when no source-color
                // mode is active), so the data flag is raised.
                WEC(this, this, DirtyData, "");
            }
        }
        /// <summary>
        /// Contour line style.
        /// </summary>
        [DefaultValue(ContourLineTypeXY.None)]
        [Description("Contour line style.")]
        public ContourLineTypeXY ContourLineType
        {
            get { return m_contourLineType; }
            set
            {
                m_contourLineType = value;
                // Contour levels depend on the line type, so the contour cache is dropped before
                // notifying.
                InvalidateData();
                WEC(this, this, DirtyData, "");
            }
        }
        /// <summary>
        /// Line style.
        /// </summary>
        [Description("Line style.")]
        public virtual LineStyle ContourLineStyle
        {
            get { return m_contourLineStyle; }
            set
            {
                SetContourLineStyle(value);
                WEC(this, this, DirtyData, "");
            }
        }
        /// <summary>
        /// Data value range for fast contour zones. The fast contour zone is a contour line equivalent.
        /// </summary>
        [DefaultValue(typeof(double), "1")]
        [Description("Data value range for fast contour zones. The fast contour zone is a contour line equivalent.")]
        public double FastContourZoneRange
        {
            get { return m_dFastContourZoneRange; }
            set
            {
                // Negative ranges are clamped to 0.
                if (value < 0)
                    value = 0;

                m_dFastContourZoneRange = value;
                WEC(this, this, 0, "");
            }
        }
        /// <summary>
        /// Color palette for Y value information.
        /// </summary>
        [Description("Color palette for Y value information.")]
        public ValueRangePalette ValueRangePalette
        {
            get { return m_palette; }
            set
            {
                SetPalette(value);
                WEC(this, this, DirtyViewXY, "");
            }
        }
        /// <summary>
        /// Wireframe type.
        /// </summary>
        [DefaultValue(SurfaceWireframeType.None)]
        [Description("Wireframe type.")]
        public SurfaceWireframeType WireframeType
        {
            get { return m_wireframeType; }
            set
            {
                m_wireframeType = value;
                WEC(this, this, DirtyData, "");
            }
        }
        /// <summary>
        /// Line style.
        /// </summary>
        [Description("Line style.")]
        public LineStyle WireframeLineStyle
        {
            get { return m_lineStyleWireframe; }
            set
            {
                SetWireframeLineStyle(value);
                WEC(this, this, DirtyViewXY | DirtyData, "");
            }
        }
        /// <summary>
        /// Contour Line Label settings.
        /// </summary>
        [Description("Contour Line Label settings.")]
        public ContourLineLabels ContourLineLabels
        {
            get { return m_contourLabelsOptions; }
            set
            {
                SetContourLineLabels(value);
                WEC(this, this, 0, "");
            }
        }
        #endregion

        #region Data access IntensitySeriesBase

        /// <summary>
        /// Set the coordinates, value and color of one data point.
        /// </summary>
        /// <param name="columnIndex">Column index.</param>
        /// <param name="rowIndex">Row index.</param>
        /// <param name="x">X coordinate.</param>
        /// <param name="y">Y coordinate.</param>
        /// <param name="value">Intensity value.</param>
        /// <param name="color">Color.</param>
        /// <returns>True if the indices are valid.</returns>
        public bool SetDataValue(int columnIndex, int rowIndex, double x, double y, double value, Color color)
        {
            // Indices are checked against m_iSizeX and m_iSizeY, and the method returns false
            // without writing when either index is outside. X, Y, value and color are written as
            // given, and nothing is invalidated, so the caller must invalidate to see the change.
            if (columnIndex < 0 || columnIndex >= m_iSizeX || rowIndex < 0 || rowIndex >= m_iSizeY)
                return false;

            m_data[columnIndex, rowIndex].X = x;
            m_data[columnIndex, rowIndex].Y = y;
            m_data[columnIndex, rowIndex].Value = value;
            m_data[columnIndex, rowIndex].Color = color;
            return true;
        }

        /// <summary>
        /// Get the X coordinate of one data point.
        /// </summary>
        /// <param name="columnIndex">Column index.</param>
        /// <param name="rowIndex">Row index.</param>
        /// <returns>X coordinate, or 0 if the indices are not valid.</returns>
        public double GetDataXValue(int columnIndex, int rowIndex)
        {
            if (columnIndex < 0 || columnIndex >= m_iSizeX || rowIndex < 0 || rowIndex >= m_iSizeY)
                return 0;

            return m_data[columnIndex, rowIndex].X;
        }

        /// <summary>
        /// Get the Y coordinate of one data point.
        /// </summary>
        /// <param name="columnIndex">Column index.</param>
        /// <param name="rowIndex">Row index.</param>
        /// <returns>Y coordinate, or 0 if the indices are not valid.</returns>
        public double GetDataYValue(int columnIndex, int rowIndex)
        {
            if (columnIndex < 0 || columnIndex >= m_iSizeX || rowIndex < 0 || rowIndex >= m_iSizeY)
                return 0;

            return m_data[columnIndex, rowIndex].Y;
        }

        /// <summary>
        /// Get the intensity value of one data point.
        /// </summary>
        /// <param name="columnIndex">Column index.</param>
        /// <param name="rowIndex">Row index.</param>
        /// <returns>Intensity value, or 0 if the indices are not valid.</returns>
        public double GetDataValue(int columnIndex, int rowIndex)
        {
            if (columnIndex < 0 || columnIndex >= m_iSizeX || rowIndex < 0 || rowIndex >= m_iSizeY)
                return 0;

            return m_data[columnIndex, rowIndex].Value;
        }

        /// <summary>
        /// Get the color of one data point.
        /// </summary>
        /// <param name="columnIndex">Column index.</param>
        /// <param name="rowIndex">Row index.</param>
        /// <returns>Color, or opaque black if the indices are not valid.</returns>
        public Color GetDataColor(int columnIndex, int rowIndex)
        {
            // An out-of-range index returns opaque black instead of throwing, matching the 0
            // returned by the other getters.
            if (columnIndex < 0 || columnIndex >= m_iSizeX || rowIndex < 0 || rowIndex >= m_iSizeY)
                return Color.FromArgb(255, 0, 0, 0);

            return m_data[columnIndex, rowIndex].Color;
        }

        #endregion

        #region Find Minimums & Maximums IntensitySeriesBase
        /// <summary>
        /// Try to get intensity series minimum and maximum values in X, Y and Value(Z) dimensions.
        /// </summary>
        /// <param name="minX">Minimum value in X dimension.</param>
        /// <param name="maxX">Maximum value in X dimension.</param>
        /// <param name="minY">Minimum value in Y dimension.</param>
        /// <param name="maxY">Maximum value in Y dimension.</param>
        /// <param name="minValue">Minimum value in Value dimension.</param>
        /// <param name="maxValue">Maximum value in Value dimension.</param>
        /// <returns>True if successful.</returns>
        public virtual bool GetMinimumsAndMaximums(out double minX, out double maxX, out double minY, out double maxY, out double minValue, out double maxValue)
        {
            // The base version finds nothing: all outputs are 0 and it returns false. Derived
            // series override it.
            minX = 0;
            maxX = 0;
            minY = 0;
            maxY = 0;
            minValue = 0;
            maxValue = 0;
            return false;
        }
        #endregion

        #region Methods IntensitySeriesBase

        /// <summary>
        /// Dispose the surface static buffers used in GPU if defined.
        /// </summary>
        /// <param name="sweepPageIndex">Sweep page index.</param>
        protected void DisposeStaticBuffers(int sweepPageIndex)
        {
            //Dispose old static buffers if defined
            if(sweepPageIndex == 0)
            {
                // Page 0 owns CGB, EGB and GGB, and page 1 owns DGB, FGB and HGB. Nothing is
                // released when there is no renderer or ExtensionsClass.SB(O, true) fails.
                if(ExtensionsClass.SB(O, true) && O.m_rd != null)
                {
                    O.m_rd.DisposeVertexBuffer(ref CGB);
                    O.m_rd.DisposeIndexBuffer(ref EGB);
                    O.m_rd.DisposeIndexBuffer(ref GGB);
                }
            }
            else
            {
                if(ExtensionsClass.SB(O, true) && O.m_rd != null)
                {
                    O.m_rd.DisposeVertexBuffer(ref DGB);
                    O.m_rd.DisposeIndexBuffer(ref FGB);
                    O.m_rd.DisposeIndexBuffer(ref HGB);
                }
            }
        }

        /// <summary>
        /// Scales value as a fraction of range onto the 2^31 scale. For example, value 0.25 with
        /// range 1 gives 0.25 * 2147483648 = 536870912.
        /// </summary>
        internal static int EZD(double value, double range)
        {
            double a = value * 2147483648.0 / range;

            if (a > 2147483648.0)
                a = 2147483648.0;

            return (int)a;
        }

        /// <summary>
        /// Rebuilds one sweep page: it projects the grid to rendering points, sets their colors,
        /// builds the triangle meshes, then the wireframe, contour lines and labels. Finally it
        /// clears RFB for the page.
        /// </summary>
        internal virtual void GHC(double xAxisMin, double xAxisMax, int sweepPageIndex, float graphSegmentTop, float graphSegmentHeight)
        {
            // Returns quietly, leaving RFB set, when no Y axis is assigned or the renderer, view,
            // DP or EP is missing.
            if (m_iAssignYAxisIndex < 0)
                return;

            if (O == null || O.m_rd == null || O.m_viewXY == null || DP == null || EP == null)
                return;

            // Sizes are copied once, so the color loops and the projection call use the same
            // values even if m_iSizeX or m_iSizeY change meanwhile.
            int iTmpSizeX = m_iSizeX;
            int iTmpSizeY = m_iSizeY;

            if (m_data == null)
                return;

            // Vertex counts come from m_data's real dimensions, while the color loops below use
            // the m_iSizeX and m_iSizeY copies.
            int viewWidth = m_data.GetLength(0);
            int viewHeight = m_data.GetLength(1);
            int dataSizeX = viewWidth - 1;
            int dataSizeY = viewHeight - 1;
            int nDataCount = viewWidth * viewHeight;
            // Two triangles per cell. For example, a 3 x 3 point grid has 2 x 2 cells, so
            // nMeshCount is 8 and nDataCount is 9.
            int nMeshCount = dataSizeX * dataSizeY * 2;

            // A grid with a single row or column has no cells; the page is marked refreshed with
            // nothing to draw.
            if (nMeshCount == 0)
            {
                RFB[sweepPageIndex] = false;
                return;
            }

            // Modes that show each source point's own color need those colors copied into the
            // rendering points; palette modes leave coloring to the renderer.
            bool bDirtyPalette = (m_wireframeType == SurfaceWireframeType.DotsSourcePointColored
                                        || m_wireframeType == SurfaceWireframeType.WireframeSourcePointColored
                                        || m_fillStyle == IntensityFillStyle.FromSurfacePoints);
            // The view projects m_data into the rendering point cache. The wireframe, contour and
            // color steps below all read this cache.
            m_renderingPoints = O.m_viewXY.ZMD(this, sweepPageIndex, m_data, graphSegmentTop, graphSegmentHeight, xAxisMin, xAxisMax, DP, EP, iTmpSizeX, iTmpSizeY);

            if (bDirtyPalette)
            {
                // Columns are filled in parallel; each task writes only its own column of
                // rendering points, so tasks do not overlap.
                Parallel.For(0, iTmpSizeX, global::A.NE.I, i =>
                {
                    for (int j = 0; j < iTmpSizeY; j++)
                    {
                        m_renderingPoints[i][j].Color = m_data[i, j].Color.ToArgb();
                    }
                });
            }
            else if (m_bShowNodes)
            {
                // Set all colors to plain white if bShowNodes = true and no specific color mode used.
                int clWhite = Color.White.ToArgb();

                // Runs only when no source-color mode applies and nodes are shown.
                for (int i = 0; i < iTmpSizeX; i++)
                {
                    for (int j = 0; j < iTmpSizeY; j++)
                    {
                        m_renderingPoints[i][j].Color = clWhite;
                    }
                }
            }

            object pBuffer;
            object pMesh;
            object pOctagonMesh;

            pBuffer = null;
            pMesh = null;
            pOctagonMesh = null;

            // The renderer gets every display setting and returns up to three draw objects. It
            // also updates the static buffers for both pages by ref, the draw data type and the
            // too-big flag.
            O.m_rd.MakeIntensityDrawData(
                xAxisMin,
                xAxisMax,
                DP.m_bReversed,
                sweepPageIndex,
                graphSegmentTop,
                graphSegmentHeight,
                viewWidth,
                viewHeight,
                out pBuffer,
                out pMesh,
                out pOctagonMesh,
                dataSizeX,
                dataSizeY,
                nDataCount,
                nMeshCount,
                out JGB,
                m_bMouseInteraction,
                m_optimization,
                m_fillStyle,
                m_contourLineType,
                m_wireframeType,
                QGB == IntensityGridValuesDataOrder.ColumnsRows,
                m_bUseCrossTriangulating,
                m_bShowNodes,
                m_toneColor.ToArgb(),
                m_renderingPoints,
                ref CGB, ref EGB, ref DGB, ref FGB, ref GGB,
                ref HGB,
                ref m_staticSurfaceDrawDataType,
                ref m_intensityGridIsTooBig
                );

            // j1 stays -1 for page 1; it is used only on the page 0 branches below.
            int j1 = -1;
            // Page 0 keeps its results in the HE lists at the slot FZD finds or appends. Page 1
            // simply replaces its single fields.
            if (sweepPageIndex == 0)
            {
                var index = FZD();
                j1 = index;

                if (pBuffer != null)
                {
                    SFB[index].H(pBuffer);
                }
                if (pMesh != null)
                {
                    UFB[index].H(pMesh);
                }
                if (pOctagonMesh != null)
                {
                    AGB[index].H(pOctagonMesh);
                }
            }
            else
            {
                // Page 1 fields are overwritten here without disposing; QEC and LZD are the places
                // that dispose them.
                TFB = pBuffer;
                VFB = pMesh;
                BGB = pOctagonMesh;
            }

            // Uses the rendering points just built, so it must run after ZMD.
            object pTopologyBufferOrGridLinesMesh = BuildWireframeDrawData(viewWidth, viewHeight);
            if (pTopologyBufferOrGridLinesMesh != null)
            {
                if (sweepPageIndex == 0)
                {
                    WFB[j1].H(pTopologyBufferOrGridLinesMesh);
                }
                else
                {
                    XFB = pTopologyBufferOrGridLinesMesh;
                }
            }

            // Returns null unless the contour line type is PalettedLine or ColorLine. When it
            // returns data, IGB has been filled, which BuildContourLabelItems relies on.
            object[] pContourLinesMesh = BuildContourLineDrawData(xAxisMin, xAxisMax, graphSegmentTop, graphSegmentHeight);
            if (pContourLinesMesh != null)
            {
                if (sweepPageIndex == 0)
                {
                    YFB[j1].H(pContourLinesMesh);
                }
                else
                {
                    ZFB = pContourLinesMesh;
                }
            }

            // Labels are built only for visible label settings and existing contour draw data, and
            // are placed in the page's own label list.
            if (m_contourLabelsOptions.m_bVisible && pContourLinesMesh != null)
            {
                var list = BuildContourLabelItems(pContourLinesMesh);
                if (sweepPageIndex == 0)
                {
                    RGB = list;
                }
                else
                {
                    SGB = list;
                }
            }

            // Cleared last, so an early return above leaves the page marked for refresh.
            RFB[sweepPageIndex] = false;
        }

        internal int FZD()
        {
            int index = -1;

            //Search from visible first
            if (0 < SFB.Count)
            {
                for (int i = 0; i < SFB.Count; i++)
                {
                    if (SFB[i].I(DP.VYB))
                    {
                        index = i;
                        break;
                    }
                }
            }

            //Search from all if visible was not found.
            if (index < 0 && 0 < UFB.Count)
            {
                for (int i = 0; i < UFB.Count; i++)
                {
                    if (UFB[i].I(DP.VYB))
                    {
                        index = i;
                        break;
                    }
                }
            }

            //Search from all if visible was not found.
            if (index < 0 && 0 < AGB.Count)
            {
                for (int i = 0; i < AGB.Count; i++)
                {
                    if (AGB[i].I(DP.VYB))
                    {
                        index = i;
                        break;
                    }
                }
            }

            //Search from all if visible was not found.
            if (index < 0 && 0 < WFB.Count)
            {
                for (int i = 0; i < WFB.Count; i++)
                {
                    if (WFB[i].I(DP.VYB))
                    {
                        index = i;
                        break;
                    }
                }
            }

            // When no entry matches, a new HE is appended to all five lists together, so the
            // returned index is valid in each of them.
            if (index < 0)
            {
                SFB.Add(new HE(DP.VYB));
                UFB.Add(new HE(DP.VYB));
                AGB.Add(new HE(DP.VYB));
                WFB.Add(new HE(DP.VYB));
                YFB.Add(new HE(DP.VYB));
                index = SFB.Count - 1;
            }

            return index;
        }

        /// <summary>
        /// Calculate drawing texts for the contour lines.
        /// </summary>
        /// <param name="contourLinesDrawData">Contour line draw data.</param>
        private List<BatchTextDrawItem> BuildContourLabelItems(object[] contourLinesDrawData)
        {
            // Returns null when the view or draw data is missing. Otherwise it reads every route
            // from IGB and places one label per route where space allows.
            if (O == null || O.m_viewXY == null)
                return null;

            if (contourLinesDrawData == null)
                return null;

            List<SortingItem> list = new List<SortingItem>(10);

            {
                // One SortingItem is made per route per contour level, remembering where in IGB
                // the route lives and how many points it has.
                int szHC = IGB.Count;
                for (int i = 0; i < szHC; i++)
                {
                    var item = IGB[i];

                    if (item.C != null)
                    {
                        for (int j = 0; j < item.C.Count; j++)
                        {
                            SortingItem tmp = new SortingItem();
                            tmp.LevelIndex = i;
                            tmp.LevelValue = item.A;
                            tmp.RouteIndex = j;
                            tmp.RouteLength = item.C[j].Length;
                            list.Add(tmp);
                        }
                    }
                }
            }

            // Shortest routes are labeled first. Later, longer routes must avoid the labels
            // already placed, since AddContourLabel checks against all earlier items.
            var order = list.OrderBy(i => i.RouteLength).ToList();
            var results = new List<BatchTextDrawItem>();

            {
                int szKC = order.Count;
                for (int i = 0; i < szKC; i++)
                {
                    double contourLevelValue = order[i].LevelValue;
                    SeriesPoint[] contourLine = new SeriesPoint[order[i].RouteLength];
                    // Route points keep data X in A and data Y in C; they are copied into
                    // SeriesPoint values for AddContourLabel.
                    var routes = IGB[order[i].LevelIndex].C[order[i].RouteIndex];
                    for (int k = 0; k < routes.Length; k++)
                    {
                        contourLine[k].X = routes[k].A;
                        contourLine[k].Y = routes[k].C;
                    }

                    AddContourLabel(contourLine, contourLevelValue, ref results);
                }
            }

            return results;
        }

        /// <summary>
        /// Picks the straightest stretch of a contour route for a label and places it there. It
        /// measures the direction at each point in screen space, then slides a window of about one
        /// label length along the route. The window whose directions agree best wins, subject to
        /// not overlapping labels already in labelTriangles.
        /// </summary>
        private void AddContourLabel(SeriesPoint[] contourLine, double value, ref List<BatchTextDrawItem> labelTriangles)
        {
            int samples = contourLine.Length;
            Font labelFont = m_contourLabelsOptions.m_font;
            SizeF labelSize = ((RectangleF)O.m_rd.MeasureStringTight(value.ToString(m_contourLabelsOptions.m_strLabelsNumberFormat), labelFont)).Size;
            int gouSi = 0;
            // The last point repeats the first on closed routes, so it is left out of the
            // direction and averaging loops.
            int gouSamples = contourLine.Length - 1;  //Last repeated point is pruned

            bool closedLine = false;
            // A route counts as closed when first and last points differ by less than 1e-15 in
            // summed absolute X and Y.
            if (Math.Abs(contourLine[0].X - contourLine[gouSamples].X) + Math.Abs(contourLine[0].Y - contourLine[gouSamples].Y) < 1e-15)
                closedLine = true;

            //Project the data coordinates to screen coordinates for computing directions
            double[] scrX = new double[contourLine.Length];
            double[] scrY = new double[contourLine.Length];
            // Only indices 0 to gouSamples are copied; for a route of n points both arrays have n
            // entries.
            for (int i = 0; i <= gouSamples; i++)
            {
                scrX[i] = contourLine[i].X;
                scrY[i] = contourLine[i].Y;
            }

            // Directions are measured after projecting to pixels, so label angles match what is
            // drawn, not data units.
            float[] screenX = DP.ValuesToCoords(scrX, false);
            float[] screenY = EP.ValuesToCoords(scrY, false);

            //Calculate direction vectors
            double[] diffAngel = new double[samples];    //Directions
            RectangleF graphRect = DP.VYB.J;
            // Only X is really tested by the Contains calls below: the Y used is the middle of the
            // graph rectangle, which is always inside it.
            float yMiddle = graphRect.Y + graphRect.Height / 2f;    //Use middle of the visible range, so that floating point inaccuracies do not cause side effects, such as the direction not being computed and labels are valid.
            for (int i = 0; i <= gouSamples; i++)
            {
                double dy;
                double dx;

                // Each direction is a central difference between neighbors. On closed routes the
                // neighbors wrap around the ends; on open routes the end points use a one-sided
                // difference.
                if (i == 0)
                {
                    if (closedLine)
                    {
                        // A point whose neighbors fall outside the graph horizontally is skipped
                        // and keeps direction 0.
                        if (!(graphRect.Contains(screenX[i + 1], yMiddle) && graphRect.Contains(screenX[gouSamples], yMiddle)))
                            continue;

                        dy = screenY[i + 1] - screenY[gouSamples];
                        dx = screenX[i + 1] - screenX[gouSamples];
                    }
                    else
                    {
                        if (!(graphRect.Contains(screenX[i + 1], yMiddle) && graphRect.Contains(screenX[0], yMiddle)))
                            continue;

                        dy = screenY[i + 1] - screenY[0];
                        dx = screenX[i + 1] - screenX[0];
                    }
                }
                else if (i == gouSamples)
                {
                    if (closedLine)
                    {
                        if (!(graphRect.Contains(screenX[0], yMiddle) && graphRect.Contains(screenX[i - 1], yMiddle)))
                            continue;

                        dy = screenY[0] - screenY[i - 1];
                        dx = screenX[0] - screenX[i - 1];
                    }
                    else
                    {
                        if (!(graphRect.Contains(screenX[gouSamples], yMiddle) && graphRect.Contains(screenX[i - 1], yMiddle)))
                            continue;

                        dy = screenY[gouSamples] - screenY[i - 1];
                        dx = screenX[gouSamples] - screenX[i - 1];
                    }
                }
                else
                {
                    // Interior point: the direction runs from the previous point to the next one.
                    if (!(graphRect.Contains(screenX[i + 1], yMiddle) && graphRect.Contains(screenX[i - 1], yMiddle)))
                        continue;

                    dy = screenY[i + 1] - screenY[i - 1];
                    dx = screenX[i + 1] - screenX[i - 1];
                }

                // Direction angle in radians, between -pi and pi, with screen Y growing downward.
                double angle = Math.Atan2(dy, dx);
                diffAngel[i] = angle;
            }

            // Sums squared segment lengths. Divided by gouSamples and square-rooted below, this
            // gives the root-mean-square segment length in pixels.
            double avrLen = 0;
            for (int i = 0; i < gouSamples; i++)
            {
                avrLen += (screenY[i + 1] - screenY[i]) * (screenY[i + 1] - screenY[i]) + (screenX[i + 1] - screenX[i]) * (screenX[i + 1] - screenX[i]);
            }

            var size = labelSize;

            //Number of points on the curve making up one 'mean' point
            int nPoints = (int)Math.Round((size.Width + size.Height) / Math.Sqrt(avrLen / gouSamples));
            // Window size is label width plus height over the mean segment length. For example, a
            // 40 x 12 label on 4-pixel segments gives nPoints 13. Math.Round rounds 6.5 to even,
            // so halfWindow is 6.
            int halfWindow = (int)Math.Round(nPoints * 0.5);

            // A route shorter than one label length gets no label.
            if (nPoints > gouSamples)
                return;

            // A window of at least two points is kept, so a mean direction always combines two
            // samples.
            if (nPoints <= 1)
            {
                nPoints = 2;
                halfWindow = 1;
            }

            // On a closed route the window must fit within half the route's points, or no label is
            // placed.
            if (closedLine && nPoints > gouSamples / 2)
            {
                return;
            }

            // First window: on closed routes it is centered on index 0 and wraps below 0 to the
            // end; on open routes it is simply indices 0 to nPoints - 1.
            int[] samplingWindow = new int[nPoints];
            for (int i = 0; i < nPoints; i++)
            {
                if (closedLine)
                {
                    int idx = (i - halfWindow + 1);
                    if (idx < 0)
                    {
                        samplingWindow[i] = gouSamples + idx + 1;
                    }
                    else if (idx > gouSamples)
                    {
                        samplingWindow[i] = idx - gouSamples - 1;
                    }
                    else
                        samplingWindow[i] = idx;
                }
                else
                {
                    samplingWindow[i] = i;
                }
            }

            // Ends equal to nPoints; it is the divisor for the mean and spread of every window.
            int actualSamples = 0;
            double[] variance = new double[gouSamples + 1];
            double[] mean = new double[gouSamples + 1];

            // Sums of sines and cosines give a circular mean, so angles near +pi and -pi average
            // correctly instead of canceling out.
            double sinTotal = 0;
            double cosTotal = 0;

            //Compute initial sum of sins and cosines for each range
            for (int i = 0; i < nPoints; i++)
            {
                actualSamples++;
                sinTotal += Math.Sin(diffAngel[samplingWindow[i]]);
                cosTotal += Math.Cos(diffAngel[samplingWindow[i]]);
            }

            int optimalAngleIdx;

            // The first window's result is stored at its center for open routes (halfWindow - 1)
            // and at index 0 for closed ones.
            if (closedLine)
                optimalAngleIdx = 0;    // all point are valid
            else
                optimalAngleIdx = halfWindow - 1;   //First valid anchor point

            mean[optimalAngleIdx] = Math.Atan2(sinTotal / actualSamples, cosTotal / actualSamples);
            // One minus the mean resultant length is 0 when all directions in the window agree and
            // approaches 1 when they cancel. The smallest value marks the straightest stretch.
            variance[optimalAngleIdx] = 1 - (Math.Sqrt(sinTotal * sinTotal + cosTotal * cosTotal) / actualSamples);

            double optimal = variance[optimalAngleIdx];

            // The outgoing sample is remembered so each step can update the sums in constant time
            // instead of summing the whole window again.
            double lastSin = Math.Sin(diffAngel[samplingWindow[0]]);
            double lastCos = Math.Cos(diffAngel[samplingWindow[0]]);
            int startIdx = 1;
            int endIdx = gouSamples;
            // Open routes only test centers whose window stays inside the route; closed routes
            // test every index, wrapping around.
            if (!closedLine)
            {
                startIdx = halfWindow;
                endIdx = gouSamples - nPoints + halfWindow;
            }

            // Each step rebuilds the window indices, with the same wrap rule as above, then slides
            // the sums by one sample.
            for (int i = startIdx; i <= endIdx; i++)
            {
                for (int j = 0; j < nPoints; j++)
                {
                    int idx = i + j - halfWindow + 1;
                    if (idx < 0)
                    {
                        samplingWindow[j] = gouSamples + idx + 1;
                    }
                    else if (idx > gouSamples)
                    {
                        samplingWindow[j] = idx - gouSamples - 1;
                    }
                    else
                        samplingWindow[j] = idx;
                }

                // Adds the newest sample and removes the one that left, then remembers the new
                // first sample for the next step.
                sinTotal = sinTotal - lastSin + Math.Sin(diffAngel[samplingWindow[nPoints - 1]]);
                cosTotal = cosTotal - lastCos + Math.Cos(diffAngel[samplingWindow[nPoints - 1]]);
                lastSin = Math.Sin(diffAngel[samplingWindow[0]]);
                lastCos = Math.Cos(diffAngel[samplingWindow[0]]);
                mean[i] = Math.Atan2(sinTotal / actualSamples, cosTotal / actualSamples);
                variance[i] = 1.0 - (Math.Sqrt(sinTotal * sinTotal + cosTotal * cosTotal) / actualSamples);
                // Strictly smaller values win, so among equal spreads the earliest center is kept.
                if (optimal > variance[i])
                {
                    optimal = variance[i];
                    optimalAngleIdx = i;
                }
            }

            // The best center is the first label anchor tried; later candidates come from the
            // sorted spreads below.
            gouSi = optimalAngleIdx;

            //Last, test if there are other labels too close to this one. If there are, try other position or drop completely.
            bool bFoundFreeAnchorPoint = false;
            // Sorting is done at most once, on the first collision; idxToVariance then maps each
            // sorted spread back to its point index.
            bool bSorted = false;
            int[] idxToVariance = Enumerable.Range(0, variance.Length).ToArray();
            int iOptVariance = 0;

            if (!bFoundFreeAnchorPoint)
            {
                int szMC = labelTriangles.Count;
                bool bNotDrawable;
                do
                {
                    // Labels are treated as circles with a radius of half the label diagonal.
                    double distanceMax = 0.5 * Math.Sqrt(labelSize.Width * labelSize.Width + labelSize.Height * labelSize.Height);
                    double cycleLabelWorldCoordinatesX = screenX[gouSi];
                    double cycleLabelWorldCoordinatesY = screenY[gouSi];
                    bNotDrawable = false;
                    for (int j = 0; j < szMC; j++)
                    {
                        var marker = labelTriangles[j].m_pnLocation;
                        double dr2 = (labelTriangles[j].m_dRadius + distanceMax);
                        double x0 = marker.X;
                        double y0 = marker.Y;
                        // Positive when the two circles overlap, that is, when the center distance
                        // is less than the sum of their radii.
                        double distance = dr2 * 1 - Math.Sqrt((x0 - cycleLabelWorldCoordinatesX) * (x0 - cycleLabelWorldCoordinatesX) + (y0 - cycleLabelWorldCoordinatesY) * (y0 - cycleLabelWorldCoordinatesY));
                        if (distance > 0)
                        {
                            bNotDrawable = true;
                            if (!bSorted)
                            {
                                // Sorts spreads in ascending order and carries the point indices
                                // along, giving the next-best anchors in order.
                                Array.Sort(variance, idxToVariance);

                                // Skips leading zero entries, which include every index the
                                // sliding loop never wrote (for example the ends of open routes),
                                // then moves on by one more below.
                                do
                                {
                                    iOptVariance++;
                                } while (iOptVariance < variance.Length && variance[iOptVariance] == 0);

                                bSorted = true;
                            }

                            // Moves to the next anchor by spread. When the candidates run out the
                            // flag is set, and no label is added for this route.
                            iOptVariance++;
                            if (iOptVariance < idxToVariance.Length)
                            {
                                gouSi = idxToVariance[iOptVariance];
                            }
                            else
                            {
                                bFoundFreeAnchorPoint = true;
                            }
                            break;
                        }
                    }
                } while (bNotDrawable && !bFoundFreeAnchorPoint);
            }

            // The label is centered on the anchor point. Its radius is stored so later labels can
            // test for overlap against it.
            if (!bFoundFreeAnchorPoint)
            {
                RectangleF rf = new RectangleF(screenX[gouSi] - labelSize.Width / 2f, screenY[gouSi] - labelSize.Height / 2f, labelSize.Width, labelSize.Height);
                PointFloat centerPointF = new PointFloat((int)Math.Round(screenX[gouSi]), (int)Math.Round(screenY[gouSi]));
                BatchTextDrawItem item = new BatchTextDrawItem(null, null, value.ToString(m_contourLabelsOptions.m_strLabelsNumberFormat), centerPointF, labelFont, m_contourLabelsOptions.m_color, Alignment.Center, Alignment.Center, 0, ref rf);
                item.m_dRadius = 0.5 * Math.Sqrt(labelSize.Width * labelSize.Width + labelSize.Height * labelSize.Height);
                // Converts the mean direction to degrees and folds it into a range no wider than
                // plus or minus 90, so text is not drawn upside down. For example, 135 becomes 45,
                // and 30 becomes -30.
                double angle = (mean[gouSi] / Math.PI) * 180.0;
                if (Math.Abs(angle) > 90)
                    item.m_dAngle = (180 - Math.Abs(angle)) * Math.Sign(angle);
                else
                    item.m_dAngle = angle * -1;

                labelTriangles.Add(item);
            }
        }

        #endregion

        #region public methods IntensitySeriesBase

        /// <summary>
        /// Invalidate the intensity series' color palette if different from series' default one. Call this after editing the color palette so that stencil colors are updated correctly.
        /// You do not need to call this method after editing the series color palette directly. Update happens automatically in that case.
        /// </summary>
        public void InvalidateStencil()
        {
            // Passes the request to the stencil through OZD; there is nothing to do when no
            // stencil exists.
            if (m_intensitySeriesStencil != null)
            {
                m_intensitySeriesStencil.OZD();
            }
        }

        /// <summary>
        /// Builds wireframe draw data from the cached rendering points with the current wireframe
        /// line settings. It returns null when there is no renderer.
        /// </summary>
        private object BuildWireframeDrawData(int columns, int rows)
        {
            if (O == null || O.m_rd == null)
                return null;

            return O.m_rd.RebuildWireframeInner(m_renderingPoints, columns, rows, m_wireframeType, m_lineStyleWireframe.m_color, m_lineStyleWireframe.m_fWidth, m_lineStyleWireframe.m_enumPattern, m_lineStyleWireframe.m_iPatternScale, m_lineStyleWireframe.m_enumAntiAliasing);
        }

        /// <summary>
        /// Turns the cached contour routes into projected, thinned line draw data, one object per
        /// route. It returns null for contour types other than PalettedLine and ColorLine, or when
        /// the view, DP or EP is missing.
        /// </summary>
        private object[] BuildContourLineDrawData(double xAxisMin, double xAxisMax, float graphSegmentTop, float graphSegmentHeight)
        {
            if (O == null || O.m_viewXY == null || DP == null || EP == null)
                return null;

            if (m_contourLineType == ContourLineTypeXY.PalettedLine || m_contourLineType == ContourLineTypeXY.ColorLine)
            {

                // Levels are computed once and reused until something sets IGB back to null.
                if (IGB == null)
                {
                    IGB = ComputeContourLines(false);
                }

                var temporaryContourLinesList = new List<object>();
                foreach (OI oi in IGB)
                {
                    if (oi != null && oi.C != null)
                    {
                        foreach (V[] temporaryContourLines in oi.C)
                        {
                            PointDouble2D[] temp = KE.O(temporaryContourLines);

                            if (temporaryContourLines.Length >= 2)
                            {
                                V p0 = temporaryContourLines[0];
                                V p1 = temporaryContourLines[temporaryContourLines.Length - 1];

                                // On a closed route the second point is appended after the end, so
                                // the line continues past its start and the drawn line joins there
                                // with a corner instead of two loose ends.
                                if (Math.Abs(p0.A - p1.A) + Math.Abs(p0.C - p1.C) < 1e-15)
                                {
                                    Array.Resize(ref temp, temporaryContourLines.Length + 1);
                                    temp[temporaryContourLines.Length] = temp[1];
                                }
                            }

                            // Route points are projected with the same segment top, height and X
                            // range as the rest of the page.
                            var projectedPoints = O.m_viewXY.BND(temp, graphSegmentTop, graphSegmentHeight, xAxisMin, xAxisMax, DP, EP);

                            // Each route takes its level color, or the single contour line color
                            // for ColorLine.
                            Color clToUse = oi.F;
                            if (m_contourLineType == ContourLineTypeXY.ColorLine)
                                clToUse = m_contourLineStyle.m_color;

                            PointFloat[] temp2 = new PointFloat[projectedPoints.Length];
                            temp2[0] = projectedPoints[0];
                            int iIndex = 1;
                            // The threshold is compared with squared lengths, so points closer
                            // than about 1.7 pixels to the last kept point are dropped.
                            double distanceMin = 3;
                            for (int n = 1; n < projectedPoints.Length; n++)
                            {
                                if (distanceMin <= (projectedPoints[n] - temp2[iIndex - 1]).LengthSquared())
                                    temp2[iIndex++] = projectedPoints[n];
                            }
                            // A route that thins down to one point is not drawn.
                            if (1 < iIndex)
                            {
                                if (iIndex != temp2.Length)
                                    Array.Resize(ref temp2, iIndex);

                                // If the thinned end lands within the threshold of the start, it
                                // is snapped onto the start so the loop closes exactly.
                                if ((temp2[0] - temp2[iIndex - 1]).LengthSquared() < distanceMin)
                                    temp2[iIndex - 1] = temp2[0];

                                object pLine1 = O.m_rd.MakeLineDrawData(temp2, false, m_contourLineStyle.m_fWidth, m_contourLineStyle.m_enumPattern, m_contourLineStyle.m_iPatternScale, m_contourLineStyle.m_enumAntiAliasing, clToUse.ToArgb(), LineJointMitering.Intersect, true, false);
                                if (pLine1 != null)
                                    temporaryContourLinesList.Add(pLine1);
                            }

                        }
                    }
                }
                // Every route becomes one draw object, so the array can hold more entries than
                // there are contour levels.
                return temporaryContourLinesList.ToArray();
            }
            return null;
        }

        /// <summary>
        /// Try to get internal contour route data.
        /// </summary>
        /// <param name="listContourRoutes">Contour routes of each contour level.</param>
        /// <param name="lContourLevelValues">Value of each contour level.</param>
        /// <param name="lContourLevelColors">Color of each contour level.</param>
        public void GetContourRoutes(out List<List<PointDouble2D[]>> listContourRoutes, out List<double> lContourLevelValues, out List<Color> lContourLevelColors)
        {
            // Computes fresh contour levels with palette colors and does not use or fill the IGB
            // cache. Levels without routes are left out, so the three output lists stay
            // index-aligned.
            List<OI> contourLines = null;

            listContourRoutes = new List<List<PointDouble2D[]>>();
            lContourLevelValues = new List<double>();
            lContourLevelColors = new List<Color>();

            // Needs the rendering point cache from a previous GHC; ComputeContourLines reads its
            // dimensions.
            contourLines = ComputeContourLines(true);

            for (int i = 0, l = contourLines.Count; i < l; i++)
            {
                OI contourLine = contourLines[i];

                List<V[]> contourRoutes = contourLine.C;

                if (contourRoutes != null)
                {
                    List<PointDouble2D[]> routes = new List<PointDouble2D[]>(contourRoutes.Count);
                    foreach (V[] route in contourRoutes)
                    {
                        PointDouble2D[] points = KE.O(route);
                        routes.Add(points);
                    }
                    listContourRoutes.Add(routes);
                    lContourLevelValues.Add(contourLine.A);
                    lContourLevelColors.Add(contourLine.F);
                }
            }
        }

        /// <summary>
        /// Computes one OI per palette step, tracing routes at each step's maximum value over cells
        /// built from m_data. It returns an empty list when the palette has no steps.
        /// </summary>
        private List<OI> ComputeContourLines(bool usePaletteColors = false)
        {
            // The cell grid takes its size from the rendering point cache, but its values come
            // from m_data, so both must describe the same grid.
            m_iRenderingColumns = m_renderingPoints.Length;
            m_iRenderingRows = m_renderingPoints[0].Length;

            var contourLines = new List<OI>();

            T[][] cells = new T[m_iRenderingColumns][];
            // Columns are built in parallel; each task allocates and fills only its own column of
            // cells.
            Parallel.For(0, m_iRenderingColumns, global::A.NE.I, i =>
            {
                cells[i] = new T[m_iRenderingRows];
                for (int j = 0; j < m_iRenderingRows; j++)
                {
                    cells[i][j] = new T(m_data[i, j]);
                }
            });

            var ls = m_palette.NQ;
            int szPalette = ls.Count;

            if (szPalette == 0)
            {
                return contourLines;
            }

            OI[] temporaryContourLines = new OI[szPalette];

            double valRange = (ls[szPalette - 1].m_dMaxValue - ls[0].m_dMaxValue);
            // The value range between first and last step maximums is divided into 2^24 parts. For
            // example, a range of 110 gives about 6.6e-6, which CB is constructed with.
            double colorStep = valRange / (Math.Pow(2, 24));

            for (int i = 0; i < szPalette; i++)
            {
                PaletteStep step = ls[i];

                OI contourLine = new OI();
                contourLine.F = step.m_color;

                // Only ColorLine switches to the single line color, and only for rendering;
                // GetContourRoutes asks for palette colors.
                if (m_contourLineType == ContourLineTypeXY.ColorLine && !usePaletteColors)
                {
                    contourLine.F = m_contourLineStyle.m_color;
                }

                contourLine.A = step.m_dMaxValue;

                // A new CB is made for each level, and its K method returns that level's routes.
                var triangleMesh = new CB(cells, colorStep);
                contourLine.C = triangleMesh.K(step.m_dMaxValue);
                temporaryContourLines[i] = contourLine;
            }

            contourLines.AddRange(temporaryContourLines);

            return contourLines;
        }

        #endregion

        #region Notifications

        /// <summary>
        /// Mark as dirty and notify the view that this shape has been modified.
        /// </summary>
        /// <param name="dirtySource">Object that became dirty.</param>
        /// <param name="sender">Sender of the notification.</param>
        /// <param name="dirtyFlags">Dirty flags.</param>
        /// <param name="message">Notification text.</param>
        internal override void WEC(object dirtySource, object sender, uint dirtyFlags, string message)
        {
            // A change coming from the palette also changes contour levels, so the series data is
            // invalidated.
            if (dirtySource == m_palette)
                InvalidateData();

            // DirtyPalette makes the palette run RFD before the view hears of the change.
            if ((dirtyFlags & DirtyPalette) == DirtyPalette)
                m_palette.RFD();

            // DirtyViewXY and DirtyData are always added, and this series is reported as the dirty
            // source whatever object was passed in.
            dirtyFlags |= DirtyViewXY;
            dirtyFlags |= DirtyData;
            base.WEC(this, sender, dirtyFlags, message);
        }
        #endregion

        #region Automatic Layout for Series

        /// <summary>
        /// Check if coordinates have been changed.
        /// </summary>
        /// <param name="owner">Owner node.</param>
        /// <returns>True if something was changed.</returns>
        internal override bool YEC(A.JE owner)
        {
            // Results from each owned object are OR-ed in, so any one change marks the series
            // dirty.
            bool bDirty = base.YEC(owner);

            if (m_palette != null)
                bDirty |= m_palette.YEC(this);

            if (m_title != null)
                bDirty |= m_title.YEC(this);

            if (m_contourLineStyle != null)
                bDirty |= m_contourLineStyle.YEC(this);

            if (m_lineStyleWireframe != null)
                bDirty |= m_lineStyleWireframe.YEC(this);

            if (m_intensitySeriesStencil != null)
                bDirty |= m_intensitySeriesStencil.YEC(this);

            // DP and EP are looked up only while still null, and only with a valid index into the
            // view's X and Y axis lists.
            if (DP == null && ExtensionsClass.SB(O, false) && O.m_viewXY != null && O.m_viewXY.m_listXAxes != null && 0 <= m_iAssignXAxisIndex && m_iAssignXAxisIndex < O.m_viewXY.m_listXAxes.Count)
                DP = O.m_viewXY.m_listXAxes[m_iAssignXAxisIndex];

            if (EP == null && ExtensionsClass.SB(O, false) && O.m_viewXY != null && O.m_viewXY.m_listYAxes != null && 0 <= m_iAssignYAxisIndex && m_iAssignYAxisIndex < O.m_viewXY.m_listYAxes.Count)
                EP = O.m_viewXY.m_listYAxes[m_iAssignYAxisIndex];

            // A missing label settings object is created here instead of being attached.
            if (m_contourLabelsOptions == null)
            {
                CreateContourLabels();
            }
            else
                bDirty |= m_contourLabelsOptions.YEC(this);

            return bDirty;
        }

        #endregion

        #region Methods IntensitySeriesBase

        /// <summary>
        /// Check if surface size is acceptable for GPU. If the Index buffer size is exceeded then optimization is needed to show complete surface.
        /// </summary>
        /// <param name="gridSizeX">Grid size in X dimension.</param>
        /// <param name="gridSizeZ">Grid size in Z dimension.</param>
        /// <returns>True if size is OK.</returns>
        public bool CheckSurfaceSizeForGPU(int gridSizeX, int gridSizeZ)
        {
            // Each cell needs two triangles of three indices. For example, a 1001 x 1001 grid
            // needs 1000 * 1000 * 6 = 6000000 indices, compared with the renderer's maximum. It
            // returns false when there is no renderer.
            int nMeshCount = 2 * (gridSizeX - 1) * (gridSizeZ - 1) * 3;

            if (O == null || O.m_rd == null)
                return false;

            int iMaxSize = O.m_rd.IndexBufferMaxSize();

            if (iMaxSize >= nMeshCount)
                return true;

            return false;
        }
        #endregion

        #region Mouse IntensitySeriesBase

        /// <summary>
        /// Check whether the given coordinate is over the series.
        /// </summary>
        /// <param name="x">Test x-coordinate.</param>
        /// <param name="y">Test y-coordinate.</param>
        /// <param name="useDIP">If true, the coordinates are in DIP, otherwise in pixels.</param>
        /// <returns>True if the coordinate is over the series.</returns>
        public override bool IsMouseOver(int x, int y, bool useDIP = false)
        {
            //!+0 Is base class mouse over:
            if (!base.IsMouseOver(x, y, useDIP))
                return false;

            // Later tests work in pixels, so DIP input is converted first.
            if (useDIP)
                MouseItemBase.SDD(ref x, ref y);

            //!+0 Surface Intensity Grid Series
            if (this is IntensityGridSeries)
            {
                var typedThis = this as IntensityGridSeries;

                // For grid series the point must lie in one of the rectangles of DP.RYB.A. Its
                // index selects which MFB rectangle is tested.
                int dataAxisView = -1;
                for (int i = 0; i < DP.RYB.A.Count; i++)
                {
                    if (DP.RYB.A[i].J.Contains(x, y))
                    {
                        dataAxisView = i;
                        break;
                    }
                }

                if (dataAxisView < 0)
                    return false;

                // Inside the chosen MFB rectangle, or else inside NFB, counts as over the series,
                // without testing triangles.
                if (typedThis.m_data != null || typedThis.OFB != null)
                {
                    if (typedThis.MFB[dataAxisView] != RectangleF.Empty &&
                        typedThis.MFB[dataAxisView].Left <= x &&
                        x <= typedThis.MFB[dataAxisView].Left + typedThis.MFB[dataAxisView].Width &&
                        typedThis.MFB[dataAxisView].Top <= y &&
                        y <= typedThis.MFB[dataAxisView].Top + typedThis.MFB[dataAxisView].Height)
                        return true;
                    else if (typedThis.NFB != RectangleF.Empty &&
                            typedThis.NFB.Left <= x &&
                            x <= typedThis.NFB.Left + typedThis.NFB.Width &&
                            typedThis.NFB.Top <= y &&
                            y <= typedThis.NFB.Top + typedThis.NFB.Height)
                        return true;
                }
            }

            //!+0 Check if inside the draw data.
            int hitTriangleNbr;
            int hitTriangleNbr2;
            // Otherwise the point must hit page 0 draw data (with a 1 pixel margin) or the page 1
            // triangle buffer.
            foreach (var data in SFB)
            {
                if (data.K(x, y, O.m_rd, 1, out hitTriangleNbr))
                    return true;
            }
            if (TFB != null && O.m_rd.IsMouseOverTriangleDrawData(TFB, x, y, 1, out hitTriangleNbr2))  //only for GPU rendering
                return true;

            return false;
        }
        #endregion

        #region Mouse for Intensity Series
        /// <summary>
        /// Releases one page: its static GPU buffers first, then its draw data, with the same split
        /// as HHC.
        /// </summary>
        internal void LZD(int sweepPageIndex)
        {
            DisposeStaticBuffers(sweepPageIndex);
            if (sweepPageIndex == 0)
            {
                ExtensionsClass.FB(SFB);
                ExtensionsClass.FB(UFB);
                ExtensionsClass.FB(AGB);
                ExtensionsClass.FB(WFB);
                ExtensionsClass.FB(YFB);
            }
            else
            {
                DrawData.DisposeAndNull(ref TFB);
                DrawData.DisposeAndNull(ref VFB);
                DrawData.DisposeAndNull(ref BGB);
                DrawData.DisposeAndNull(ref XFB);

                DrawData.Dispose(ZFB);
                ZFB = null;
            }
        }

        /// <summary>
        /// Method for handling mouse events.
        /// </summary>
        internal override bool ProcessMouseEvent(MouseEventArgs e, MouseEventType eventType, MouseActionSorce mouseInfo, bool cursorHandled, bool covered, bool option)
        {
            // The base class handles the event first; its result is OR-ed with the cell change
            // flag on return.
            bool bBaseChanged = base.ProcessMouseEvent(e, eventType, mouseInfo, cursorHandled, covered, option);
            bool bCellChanged = false;

            // Previous traced cell and corner are saved, because the fields are overwritten while
            // tracing.
            int lastCellColumn = KGB;
            int lastCellRow = LGB;

            int lastCellNearestCornerColumn = MGB;
            int lastCellNearestCornerRow = NGB;

            float nearestCellCornerCoordX = 0;
            float nearestCellCornerCoordY = 0;
            IntensityPoint nearestCellCorner = default(IntensityPoint);

            // The series only counts as hovered inside the graph (covered: the views pass whether the pointer is outside it).
            ZO = IsMouseOver(m_iMouseX, m_iMouseY, false) && !covered;

            bool isLMBDown = e.Button == MouseButtons.Left;
            bool isRMBDown = e.Button == MouseButtons.Right;

            // Cell tracing runs only while the series is hovered. The traced cell is reset to -1
            // first, so a miss also counts as a change.
            if (m_bTraceMouseCell && ZO)
            {
                int alt = 0;
                bool dualTriangle = false;
                bool bHit = false;
                KGB = -1;
                LGB = -1;
                if (m_bMouseInteraction)
                    bHit = MZD(m_iMouseX, m_iMouseY, out KGB, out LGB, out alt, out dualTriangle);

                if (bHit && ExtensionsClass.SB(O, false) && DP != null && EP != null)
                {
                    // MZD reports pixel rendering through this flag. In that mode no corner lookup
                    // is done, so MGB and NGB keep their old values and the event gets a default
                    // corner.
                    if (!dualTriangle)
                    {
                        PointDouble2D[] cellCorners = new PointDouble2D[4];
                        cellCorners[0].X = m_data[KGB, LGB].X;
                        cellCorners[0].Y = m_data[KGB, LGB].Y;
                        cellCorners[1].X = m_data[KGB + 1, LGB].X;
                        cellCorners[1].Y = m_data[KGB + 1, LGB].Y;
                        cellCorners[2].X = m_data[KGB, LGB + 1].X;
                        cellCorners[2].Y = m_data[KGB, LGB + 1].Y;
                        cellCorners[3].X = m_data[KGB + 1, LGB + 1].X;
                        cellCorners[3].Y = m_data[KGB + 1, LGB + 1].Y;

                        double axMinimum = DP.m_dMinimum;
                        double axMaximum = DP.m_dMaximum;
                        double range = axMaximum - axMinimum;

                        // A hit on page 1 shifts the X range by one full range width, so the
                        // corners are projected where that page is drawn.
                        if (alt == 1)
                        {
                            axMinimum += range;
                            axMaximum += range;
                        }

                        float graphTopY = 0;
                        float graphHeightY = 0;

                        EP.GetGraphSegmentTopAndHeight(out graphTopY, out graphHeightY);

                        PointFloat[] points = null;
                        O.m_viewXY.AND(0, cellCorners, graphTopY, graphHeightY, axMinimum, axMaximum, DP, EP, ref points);

                        float findMX = m_iMouseX;
                        float findMY = m_iMouseY;
                        float distFind;
                        float mdFind = float.MaxValue;

                        int n = 0;
                        // Picks the corner with the smallest squared pixel distance to the mouse;
                        // on ties the earlier corner is kept.
                        for (int i = 0; i < 4; i++)
                        {
                            distFind = (findMX - points[i].X) * (findMX - points[i].X) + (findMY - points[i].Y) * (findMY - points[i].Y);
                            if (distFind < mdFind)
                            {
                                mdFind = distFind;
                                n = i;
                                nearestCellCornerCoordX = points[i].X;
                                nearestCellCornerCoordY = points[i].Y;
                            }
                        }

                        // Corner order is (column, row), (column + 1, row), (column, row + 1),
                        // (column + 1, row + 1), matching how cellCorners was filled.
                        if (n == 0)
                        {
                            MGB = KGB;
                            NGB = LGB;
                        }
                        else if (n == 1)
                        {
                            MGB = KGB + 1;
                            NGB = LGB;
                        }
                        else if (n == 2)
                        {
                            MGB = KGB;
                            NGB = LGB + 1;
                        }
                        else if (n == 3)
                        {
                            MGB = KGB + 1;
                            NGB = LGB + 1;
                        }

                        nearestCellCorner = m_data[MGB, NGB];
                    }

                    // Hovering promotes Idle to IdleMouseOver but leaves Drag unchanged.
                    if (LO == MouseItemBase.ObjectMouseState.Idle)
                        LO = MouseItemBase.ObjectMouseState.IdleMouseOver;
                }
            }
            else if (ZO)
            {
                if (LO == MouseItemBase.ObjectMouseState.Idle)
                    LO = MouseItemBase.ObjectMouseState.IdleMouseOver;

            }
            else if (!isLMBDown && !isRMBDown || LO != MouseItemBase.ObjectMouseState.Drag)
                LO = MouseItemBase.ObjectMouseState.Idle;

            //!+1 Check mouse state and invalidate if changed.
            if (LO != MouseItemBase.ObjectMouseState.Idle)
            {
                //Check if the mouse state has changed.
                if (eventType == MouseEventType.Down && isLMBDown && !m_bDisableDragging)
                {
                    // A left button press on a hovered series starts a drag unless dragging is
                    // disabled.
                    LO = MouseItemBase.ObjectMouseState.Drag;

                    if (!cursorHandled && ExtensionsClass.SB(O, false))
                        SetChartCursor(Cursors.No);
                }

                if (m_bTraceMouseCell)
                {
                    // A change in either the cell or its nearest corner counts; NO is then
                    // refreshed through TDD.
                    if (KGB != lastCellColumn || LGB != lastCellRow || MGB != lastCellNearestCornerColumn || NGB != lastCellNearestCornerRow)
                    {
                        bCellChanged = true;
                        NO = TDD();
                    }
                }
            }

            // The event is raised through O.QNC with the same arguments, in the same order, as the
            // delegate declares.
            if (bCellChanged && MouseTraceCellChanged != null && ExtensionsClass.SB(O, false))
                O.QNC(MouseTraceCellChanged, new object[] { this, m_iMouseX, m_iMouseY, KGB, LGB, MGB, NGB, nearestCellCorner, nearestCellCornerCoordX, nearestCellCornerCoordY });

            return bBaseChanged | bCellChanged;
        }

        /// <summary>
        /// Test if client coordinates are over any surface cell.
        /// </summary>
        /// <param name="x">X to test.</param>
        /// <param name="y">Y to test.</param>
        /// <param name="hitColumn">Output: x index of the data array.</param>
        /// <param name="hitRow">Output: y index of the data array.</param>
        /// <param name="useDIP">Specifies if coordinate space is DIP. If false then pixels.</param>
        /// <returns>If the coordinate is over any surface.</returns>
        public bool IsCoordinateOverCell(int x, int y, out int hitColumn, out int hitRow, bool useDIP = true)
        {
            int alt;
            bool dualTriangle;

            // Unlike IsMouseOver, coordinates are taken as DIP by default.
            if (useDIP)
                MouseItemBase.SDD(ref x, ref y);

            return MZD(x, y, out hitColumn, out hitRow, out alt, out dualTriangle);
        }

        /// <summary>
        /// Maps a client point to a data cell. Pixel-rendered grids use straight division of the
        /// image extent. Otherwise the hit triangle index from the page 1 buffer or the page 0 draw
        /// data gives the row and column. hitPage and the pixel-rendering flag tell the caller
        /// which case applied.
        /// </summary>
        internal bool MZD(int x, int y, out int hitColumn, out int hitRow, out int hitPage, out bool pixelRendering)
        {
            pixelRendering = false;
            hitColumn = -1;
            hitRow = -1;
            hitPage = 0;

            if (O == null || DP == null || EP == null)
                return false;

            int szDataX = 0;
            int szDataY = 0;
            int szTriangles = 0;
            int szFace = 0;

            // szDataX and szDataY count cells. szFace is the number of indices in one row of
            // cells: six per cell, two triangles of three.
            if (m_data != null)
            {
                szDataX = m_data.GetLength(0) - 1;
                szDataY = m_data.GetLength(1) - 1;
                szTriangles = 2 * szDataX;
                szFace = 3 * szTriangles;
            }
            else if (OFB != null)
            {
                szDataX = m_iSizeX - 1;
                szDataY = m_iSizeY - 1;
                szTriangles = 2 * szDataX;
                szFace = 3 * szTriangles;
            }
            else if (PFB != null)
            {
                szDataX = m_iSizeX - 1;
                szDataY = m_iSizeY - 1;
                szTriangles = 2 * szDataX;
                szFace = 3 * szTriangles;
            }

            IntensityGridSeries gridSeries = null;

            if (this is IntensityGridSeries)
            {
                gridSeries = (IntensityGridSeries)this;

                if (gridSeries.m_bPixelRendering)
                    pixelRendering = true;
            }

            // Pixel rendering maps the point linearly between the grid's X and Y extents projected
            // on the axes.
            if (pixelRendering && gridSeries != null)
            {
                double axMinimum = DP.m_dMinimum;
                double axMximum = DP.m_dMaximum;

                float x1 = DP.XMD(gridSeries.m_dXMin, axMinimum, axMximum);
                float x2 = DP.XMD(gridSeries.m_dXMax, axMinimum, axMximum);
                float y1 = EP.XMD(gridSeries.m_dYMin);
                float y2 = EP.XMD(gridSeries.m_dYMax);

                // Steps divide by point counts, not cell counts. For example, a span of 300 pixels
                // over 3 cells (4 points) gives dx = 75.
                float dx = (x2 - x1) / (szDataX + 1);
                float dy = (y2 - y1) / (szDataY + 1);

                float imageX = x;
                float imageY = y;

                // Truncation toward zero is used, so points less than one step before the start
                // still give index 0.
                hitColumn = (int)((imageX - x1) / dx);
                hitRow = (int)((imageY - y1) / dy);

                // Indices up to szDataX and szDataY, that is up to the last point, are accepted.
                if (hitColumn >= 0 && hitColumn <= szDataX && hitRow >= 0 && hitRow <= szDataY)
                    return true;

                return false;
            }

            float pixelMargin = 0.1f;
            int hitTriangleNbr;
            if (TFB != null && O.m_rd.IsMouseOverTriangleDrawData(TFB, x, y, pixelMargin, out hitTriangleNbr))
            {
                // Row and column come from the index position. For example, with 4 cells per row
                // szFace is 24, so triangle 11 gives index 33: row 33 / 24 = 1, remainder 9,
                // column 9 / 6 = 1.
                int indexSize = hitTriangleNbr * 3;

                //Calculate the row:
                hitRow = indexSize / szFace;
                int found = indexSize - hitRow * szFace;

                //Calculate the column:
                hitColumn = found / 6;

                return true;
            }

            //Search from Visible first
            if (0 < SFB.Count)
            {
                // The page 0 slot is found the same way GHC chose it, and the point must also lie
                // inside the matching DP.SYB rectangle.
                int hitIndex = FZD();
                if (0 <= hitIndex)
                {
                    RectangleF axis = DP.SYB[hitIndex];

                    int hitTriangleIndex;
                    if (axis.Contains(x, y) && 0 < SFB[hitIndex].L.Count &&
                        O.m_rd.IsMouseOverTriangleDrawData(SFB[hitIndex].L[0], x, y, pixelMargin, out hitTriangleIndex))
                    {
                        int indexSize = hitTriangleIndex * 3;

                        //Calculate the row:
                        hitRow = indexSize / szFace;
                        int found = indexSize - hitRow * szFace;

                        //Calculate the column:
                        hitColumn = found / 6;
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion

        #region XML and Disk IO IntensitySeriesBase

        /// <summary>
        /// Load this series from a csv-file. The first line has to contain 'X width', 'Y height' and 'Intensity width' labels. Each line after that must contain 'X value'(R), 'Y value'(G), 'Intensity value'(B) and 'Intensity color'(A). Intensity color is ARGB color integer value and is optional for each row data.
        /// </summary>
        public override bool LoadFromCSV(string fileName, SeparatorCSV separator)
        {
            // Returns false for a missing file, a header without four fields, any row without four
            // fields, any parse error, or a row count that does not equal width times height.
            if (!File.Exists(fileName))
                return false;

            bool bOK = true;

            char charSeparator;
            char charDecimalSeparator;

            List<IntensityPoint> listPoints = new List<IntensityPoint>();

            int iSizeX = 0;
            int iSizeY = 0;

            try
            {
                using (StreamReader file = new StreamReader(fileName))
                {
                    // Gets the field and decimal separators for the chosen separator setting; they
                    // are used when splitting lines and parsing numbers.
                    ChartTools.O(separator, out charSeparator, out charDecimalSeparator);

                    string line = file.ReadLine();
                    string[] fields = line.Split(new char[] { charSeparator });
                    if (fields.Length != 4)
                        return false;

                    // The first two characters and the last character of each size field are
                    // removed before the integer is parsed.
                    string szdata = fields[0].Substring(2);
                    iSizeX = Int32.Parse(szdata.Remove(szdata.Length - 1));

                    szdata = fields[1].Substring(2);
                    iSizeY = Int32.Parse(szdata.Remove(szdata.Length - 1));

                    line = file.ReadLine();

                    while (line != null)
                    {
                        fields = line.Split(new char[] { charSeparator });

                        // A malformed row ends reading, and the method returns false.
                        if (fields.Length != 4)
                        {
                            bOK = false;
                            break;
                        }

                        // The color field is required for parsing here; an empty or missing value
                        // makes Int32.Parse throw, which the catch turns into false.
                        int argb = Int32.Parse(fields[3]);

                        IntensityPoint point;

                        point = new IntensityPoint();
                        point.X = UAE(fields[0]);
                        point.Y = UAE(fields[1]);
                        point.Value = UAE(fields[2]);
                        // Alpha is taken from the top byte, then red, green and blue, so a
                        // negative integer still yields a valid alpha.
                        point.Color = Color.FromArgb((Byte)((argb >> 24) & 0xff), (Byte)((argb >> 16) & 0xff), (Byte)((argb >> 8) & 0xff), (Byte)((argb >> 0) & 0xff));

                        listPoints.Add(point);

                        line = file.ReadLine();
                    }
                }
            }
            catch
            {
                // Any exception while opening, reading or parsing makes the load fail without
                // changing the series.
                bOK = false;
            }

            if (bOK)
            {
                if (iSizeX * iSizeY != listPoints.Count)
                    return false;

                int nIndex = 0;
                IntensityPoint[,] GridValueArray = new IntensityPoint[iSizeX, iSizeY];

                // Rows are read one after another, so point n goes to column n mod width and row n
                // / width. For example, with width 3, point 4 goes to [1, 1].
                for (int j = 0; j < iSizeY; j++)
                {
                    for (int i = 0; i < iSizeX; i++)
                    {
                        GridValueArray[i, j] = listPoints[nIndex];
                        nIndex++;
                    }
                }
                // Assigning through Data drops OFB and PFB, updates sizes, invalidates and
                // notifies.
                Data = GridValueArray;
            }
            return bOK;
        }

        /// <summary>
        /// Load intensity series values from a two-dimensional array.
        /// </summary>
        /// <param name="data">Two-dimensional data array.</param>
        /// <param name="order">Data order specification.</param>
        /// <returns>True if successful.</returns>
        public bool SetValuesData(double[][] data, IntensityGridValuesDataOrder order)
        {
            // Sizes are reset first, so a failed call leaves them at 0. With ColumnsRows the outer
            // array holds columns, otherwise rows, and the inner length is read from the first
            // entry only.
            m_iSizeX = 0;
            m_iSizeY = 0;
            this.QGB = order;

            if (data != null)
            {
                if (order == IntensityGridValuesDataOrder.ColumnsRows)
                {
                    m_iSizeX = data.Length;
                    if (m_iSizeX == 0)
                        return false;

                    m_iSizeY = data[0].Length;
                }
                else
                {
                    m_iSizeY = data.Length;
                    if (m_iSizeY == 0)
                        return false;

                    m_iSizeX = data[0].Length;
                }
            }
            else
                return false;

            // The array is kept by reference, so later changes to it are what
            // InvalidateValuesDataOnly reads.
            OFB = data;

            InvalidateData();
            return true;
        }

        /// <summary>
        /// Invalidates the series and updates the visual intensity values. Not needed in most cases, this method is to be called from >1 seconds even handler.
        /// </summary>
        public void InvalidateValuesDataOnly()
        {
            // Fast path: it writes current m_data values into existing vertex buffers and rebuilds
            // only the contours. It falls back to InvalidateData when the optimization mode is not
            // DynamicValuesData or no static vertex buffer exists yet.
            if (O == null || O.m_viewXY == null || DP == null || EP == null)
                return;

            // Cannot avoid invalidating if values data is not available
            if (m_optimization != IntensitySeriesOptimization.DynamicValuesData)
            {
                InvalidateData();
                return;
            }

            // Cannot avoid invalidating if stream or command buffer are not available (programming is in progress)
            if (CGB == null && DGB == null)
            {
                InvalidateData();
                return;
            }

            // Contour levels are recomputed from the new values.
            IGB = null;

            if (CGB != null)
            {
                // Values are copied from m_data as floats for the buffer update, with the grid
                // size from m_iSizeX and m_iSizeY.
                float[,] values = new float[m_iSizeX, m_iSizeY];

                for (int i = 0; i < m_iSizeX; i++)
                    for (int j = 0; j < m_iSizeY; j++)
                    {
                        values[i, j] = (float)m_data[i, j].Value;
                    }

                O.m_rd.UpdateValueFieldsInVertexBuffer(CGB, m_iSizeX, m_iSizeY, QGB == IntensityGridValuesDataOrder.ColumnsRows, ref OFB, ref values);

                float graphTopY, graphHeightY;

                EP.GetGraphSegmentTopAndHeight(out graphTopY, out graphHeightY);
                var temporaryContourLines = BuildContourLineDrawData(DP.m_dMinimum, DP.m_dMaximum, graphTopY, graphHeightY);

                if (temporaryContourLines != null)
                {
                    // Page 0 contour draw data at the current slot is cleared with F before the
                    // new data is stored there.
                    var index = FZD();
                    YFB[index].F();
                    YFB[index].H(temporaryContourLines);

                    if (m_contourLabelsOptions.m_bVisible)
                    {
                        var list = BuildContourLabelItems(temporaryContourLines);
                        RGB = list;
                    }
                }
            }

            if (DGB != null)
            {
                float[,] values = new float[m_iSizeX, m_iSizeY];

                for (int i = 0; i < m_iSizeX; i++)
                    for (int j = 0; j < m_iSizeY; j++)
                    {
                        values[i, j] = (float)m_data[i, j].Value;
                    }

                O.m_rd.UpdateValueFieldsInVertexBuffer(DGB, m_iSizeX, m_iSizeY, QGB == IntensityGridValuesDataOrder.ColumnsRows, ref OFB, ref values);

                float graphTopY, graphHeightY;

                EP.GetGraphSegmentTopAndHeight(out graphTopY, out graphHeightY);

                // Page 1 is drawn one X range to the right, so its contours are projected with the
                // shifted range.
                var range = (DP.m_dMaximum - DP.m_dMinimum);
                var temporaryContourLines = BuildContourLineDrawData(DP.m_dMinimum + range, DP.m_dMaximum + range, graphTopY, graphHeightY);

                if (temporaryContourLines != null)
                {
                    DrawData.Dispose(ZFB);
                    ZFB = temporaryContourLines;

                    if (m_contourLabelsOptions.m_bVisible)
                    {
                        var list = BuildContourLabelItems(temporaryContourLines);
                        SGB = list;
                    }
                }
            }

            // Both pages now match the data, so no full GHC rebuild is requested; O.VLC then asks
            // for a redraw.
            RFB[0] = false;
            RFB[1] = false;

            O.VLC();
        }

        /// <summary>
        /// Save series data to a CSV file.
        /// </summary>
        /// <param name="fileName">File name.</param>
        /// <param name="separator">Separator specification.</param>
        /// <returns>True if successful.</returns>
        public override bool SaveToCSV(string fileName, SeparatorCSV separator)
        {
            // Any existing file is deleted before writing. Rows are written one after another: all
            // columns of row 0, then row 1, and so on.
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }

            bool bOK = false;

            using (StreamWriter file = File.CreateText(fileName))
            {
                // With no data at all, the file holds nothing and the method still returns true.
                if (m_data != null || OFB != null)
                {
                    int iSizeX = m_iSizeX;
                    int iSizeY = m_iSizeY;

                    IntensityPoint point;
                    point = new IntensityPoint();

                    char charSeparator;
                    char charDecimalSeparator;

                    ChartTools.O(separator, out charSeparator, out charDecimalSeparator);

                    // Header line with the two grid sizes and the column labels.
                    file.WriteLine(HM.C(54549) + iSizeX + HM.C(44305) + charSeparator + HM.C(54554) + iSizeY + HM.C(44305) + charSeparator + HM.C(54559) + charSeparator + HM.C(54570));

                    string text;

                    var black = Color.Black;

                    for (int j = 0; j < iSizeY; j++)
                    {
                        for (int i = 0; i < iSizeX; i++)
                        {
                            // With a value grid present, values come from OFB in QGB order.
                            // Coordinates and colors come from m_data when it exists, or 0, 0 and
                            // black otherwise.
                            if (OFB != null)
                            {
                                if (QGB == IntensityGridValuesDataOrder.ColumnsRows)
                                    point.Value = OFB[i][j];
                                else if (QGB == IntensityGridValuesDataOrder.RowsColumns)
                                    point.Value = OFB[j][i];
                                if (m_data != null)
                                {
                                    IntensityPoint src = m_data[i, j];
                                    point.X = src.X;
                                    point.Y = src.Y;
                                    point.Color = src.Color;
                                }
                                else
                                {
                                    point.X = 0;
                                    point.Y = 0;
                                    point.Color = black;
                                }
                            }
                            else
                                point = m_data[i, j];

                            // A color grid, when present, overrides whatever color was chosen
                            // above.
                            if (PFB != null)
                            {
                                if (QGB == IntensityGridValuesDataOrder.ColumnsRows)
                                    point.Color = Color.FromArgb(PFB[i][j]);
                                else if (QGB == IntensityGridValuesDataOrder.RowsColumns)
                                    point.Color = Color.FromArgb(PFB[j][i]);
                            }

                            // Numbers are written with the chosen decimal separator and the color
                            // in the form ConversionRoutines.F produces.
                            text = string.Format(HM.C(53344) + charSeparator + HM.C(53351) + charSeparator + HM.C(53376) + charSeparator + HM.C(54324),
                                    ChartTools.P(point.X, charDecimalSeparator),
                                    ChartTools.P(point.Y, charDecimalSeparator),
                                    ChartTools.P(point.Value, charDecimalSeparator),
                                    ConversionRoutines.F(point.Color));

                            file.WriteLine(text);
                        }
                    }
                }

                // Set only when the writer closes normally; exceptions are not caught here.
                bOK = true;
            }
            return bOK;
        }
        #endregion

        #region Public methods IntensitySeriesBase
        /// <summary>
        /// Resize the Data array or create one with specified size. Grid size and elevation are changed.
        /// </summary>
        /// <param name="sizeX">Grid size in X dimension - number of Data array columns.</param>
        /// <param name="sizeY">Grid size in Y dimension - number of Data array rows.</param>
        public void SetSize(int sizeX, int sizeY)
        {
            // Negative sizes are clamped to 0. A new array is created when none exists; otherwise
            // overlapping content is kept by ResizeDataArray.
            if (sizeX < 0)
                sizeX = 0;

            if (sizeY < 0)
                sizeY = 0;

            int iTmpSizeX = m_iSizeX;
            int iTmpSizeY = m_iSizeY;

            if (m_data == null)
                CreateNewDataArray(sizeX, sizeY);
            else
                ResizeDataArray(sizeX, sizeY);

            if (m_data != null)
            {
                m_iSizeX = m_data.GetLength(0);
                m_iSizeY = m_data.GetLength(1);
            }

            // Notifies only when the size actually changed. It does not call InvalidateData.
            if (m_iSizeX != iTmpSizeX || m_iSizeY != iTmpSizeY)
                WEC(this, this, DirtyViewXY, "");
        }

        /// <summary>
        /// Set Intensity Grid values data from a Bitmap. Value is the average RGB brightness of each pixel.
        /// </summary>
        /// <param name="xMin">Minimum X value for the resulting intensity grid.</param>
        /// <param name="xMax">Maximum X value for the resulting intensity grid.</param>
        /// <param name="yMin">Minimum Y value for the resulting intensity grid.</param>
        /// <param name="yMax">Maximum Y value for the resulting intensity grid.</param>
        /// <param name="intensityMin">Minimum intensity value for the resulting intensity grid.</param>
        /// <param name="intensityMax">Maximum intensity value for the resulting intensity grid.</param>
        /// <param name="bitmapIn">Image source data.</param>
        /// <param name="options">Anti-alias the bitmap.</param>
        /// <returns>True if successful.</returns>
        public unsafe bool SetHeightDataFromBitmap(double xMin, double xMax, double yMin, double yMax, double
        intensityMin, double intensityMax, Bitmap bitmapIn, BitmapAntialiasOptions options)
        {
            // Converts the bitmap to 32-bit ARGB when needed and applies optional anti-aliasing.
            // It then fills a new grid with one point per pixel, with value taken from the pixel's
            // RGB brightness. It returns false for a null bitmap or one smaller than 2 x 2.
            if (bitmapIn == null)
                return false;

            Bitmap bitmap = bitmapIn;

            // If this is not the correct pixel format, then make a new bitmap with it.
            if (bitmapIn.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb)
                bitmap = (Bitmap)ChartTools.ConvertImageToFormat32bppArgb(bitmapIn);

            // Apply anti-aliasing if defined.
            if (options != null)
                bitmap = ChartTools.AntiAliasBitmap(bitmap, options);

            // At least two pixels per direction are needed, because the coordinate formulas divide
            // by width - 1 and height - 1.
            int bW = bitmap.Width;
            int bH = bitmap.Height;
            if (bW < 2 || bH < 2)
                return false;

            // Grid series also get their X and Y ranges set to the requested extents.
            if (this is IntensityGridSeries)
                ((IntensityGridSeries)this).SetRangesXY(xMin, xMax, yMin, yMax);

            // The grid and its sizes are replaced under m_lockData; InvalidateData runs after the
            // lock is released.
            lock (m_lockData)
            {
                m_data = new IntensityPoint[bW, bH];

                // Lock bitmap data for fastest pixel access.
                BitmapData bmpData = bitmap.LockBits(new Rectangle(0, 0, bW, bH), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                // Rows start stride bytes apart, and each pixel is four bytes in blue, green, red,
                // alpha order, as Format32bppArgb is laid out in memory.
                byte* scan0 = (byte*)(void*)bmpData.Scan0;
                int stride = bmpData.Stride;
                int x, y;
                byte b, g, r, a;
                // Bitmap rows run top to bottom, so the top row goes to the last data row, giving
                // it the highest Y.
                int yInv = bH - 1;
                double nXValue = 0;
                double nIntensity = 0;
                double nYValue = 0;
                for (y = 0; y < bH; y++)
                {
                    // For example, with 3 rows and Y from 0 to 10, the top pixel row gets Y 10,
                    // the middle 5 and the bottom 0.
                    nYValue = yMin + (yMax - yMin) * yInv / (bH - 1);
                    for (x = 0; x < bW; x++)
                    {
                        nXValue = xMin + (xMax - xMin) * x / (bW - 1);
                        b = scan0[(y * stride) + (x * 4) + 0];
                        g = scan0[(y * stride) + (x * 4) + 1];
                        r = scan0[(y * stride) + (x * 4) + 2];
                        a = scan0[(y * stride) + (x * 4) + 3];

                        // 765 is 3 x 255, so black maps to intensityMin and white to intensityMax.
                        nIntensity = intensityMin + (intensityMax - intensityMin) * (r + b + g) / 765.0;

                        // Create new IntensityPoint.
                        m_data[x, yInv] = new IntensityPoint(nXValue, nYValue, nIntensity, Color.FromArgb(a, r, g, b));
                    }
                    yInv--;
                }

                // Unlock the bitmap.
                bitmap.UnlockBits(bmpData);

                m_iSizeX = bW;
                m_iSizeY = bH;
            }
            // The new grid takes effect through InvalidateData. OFB and PFB are not cleared here.
            InvalidateData();

            return true;
        }

        /// <summary>
        /// Load colors from a two-dimensional jagged array. Resizes the intensity grid and invalidates the chart.
        /// </summary>
        /// <param name="colorsArgb">Color values in integer format.</param>
        /// <param name="order">Data order specification.</param>
        /// <returns>True if successful.</returns>
        public bool SetColorsData(int[][] colorsArgb, IntensityGridValuesDataOrder order)
        {
            // Mirrors SetValuesData for colors: sizes reset, order stored, and sizes read from the
            // outer array and its first entry.
            m_iSizeX = 0;
            m_iSizeY = 0;
            this.QGB = order;

            if (colorsArgb != null)
            {
                if (order == IntensityGridValuesDataOrder.ColumnsRows)
                {
                    m_iSizeX = colorsArgb.Length;
                    if (m_iSizeX == 0)
                        return false;

                    m_iSizeY = colorsArgb[0].Length;
                }
                else
                {
                    m_iSizeY = colorsArgb.Length;
                    if (m_iSizeY == 0)
                        return false;

                    m_iSizeX = colorsArgb[0].Length;
                }
            }
            else
                return false;

            // Kept by reference; InvalidateColorsOnly passes it to the color buffer update.
            PFB = colorsArgb;

            InvalidateData();
            return true;
        }

        /// <summary>
        /// Update intensity colors only. Faster than the full invalidation. Requires that the intensity series has been optimized for this case.
        /// </summary>
        public void InvalidateColorsOnly()
        {
            // Fast path: it writes current m_data colors into existing vertex buffers. It has the
            // same fallbacks to InvalidateData as InvalidateValuesDataOnly.
            if (O == null || O.m_viewXY == null || DP == null || EP == null)
                return;

            // Cannot avoid invalidating if values data is not available
            if (m_optimization != IntensitySeriesOptimization.DynamicValuesData)
            {
                InvalidateData();
                return;
            }

            // Cannot avoid invalidating if stream or command buffer are not available (programming is in progress)
            if (CGB == null && DGB == null)
            {
                InvalidateData();
                return;
            }

            IGB = null;

            // Colors are read from m_data for every cell within m_iSizeX by m_iSizeY.
            int[,] colors = new int[m_iSizeX, m_iSizeY];

            for (int i = 0; i < m_iSizeX; i++)
            {
                for (int j = 0; j < m_iSizeY; j++)
                {
                    colors[i, j] = ChartTools.ColorToInt(m_data[i, j].Color);
                }
            }

            if (CGB != null)
            {
                // Both pages' vertex buffers get the same colors when they exist, then both pages
                // are marked current and the view is asked to redraw.
                O.m_rd.UpdateColorFieldsInVertexBuffer(CGB, PFB, m_iSizeX, m_iSizeY, QGB == IntensityGridValuesDataOrder.ColumnsRows, colors);
            }
            if (DGB != null)
            {
                O.m_rd.UpdateColorFieldsInVertexBuffer(DGB, PFB, m_iSizeX, m_iSizeY, QGB == IntensityGridValuesDataOrder.ColumnsRows, colors);
            }

            RFB[0] = false;
            RFB[1] = false;

            O.VLC();
        }

        /// <summary>
        /// Create new empty intensity data array.
        /// </summary>
        /// <param name="sizeX">Size in X dimension.</param>
        /// <param name="sizeY">Size in Y dimension.</param>
        public virtual void CreateNewDataArray(int sizeX, int sizeY)
        {
            // Every cell gets the InitialValue in Y and the tone color. X and Value keep the
            // default 0, and the tracked sizes follow the new array.
            m_data = new IntensityPoint[sizeX, sizeY];

            Color initialized = ConversionRoutines.A(m_toneColor);
            for (int j = 0; j < sizeY; j++)
            {
                for (int i = 0; i < sizeX; i++)
                {
                    m_data[i, j].Y = m_dInitialValue;
                    m_data[i, j].Color = initialized;
                }
            }
            m_iSizeX = sizeX;
            m_iSizeY = sizeY;
        }
        #endregion

        #region Serialization IntensitySeriesBase
        /// <summary>
        /// Assigns data after deserialization.
        /// </summary>
        /// <param name="context">Streaming context.</param>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            // Non-serialized fields come back as defaults after deserialization, so lists, flags
            // and the lock are recreated and the traced indices reset to -1.
            RFB = new bool[2];
            SFB = new List<HE>();
            UFB = new List<HE>();
            WFB = new List<HE>();
            YFB = new List<HE>();
            AGB = new List<HE>();
            m_lockData = new object();
            KGB = -1;
            LGB = -1;
            MGB = -1;
            NGB = -1;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Change the Data array size - resizes grid.
        /// </summary>
        /// <param name="gridSizeX">Grid size in X dimension in columns.</param>
        private void SetSizeXInternal(int gridSizeX)
        {
            // Creates or resizes the grid keeping the current row count, then reads the new column
            // count from the array.
            if (m_data == null)
                CreateNewDataArray(gridSizeX, m_iSizeY);
            else
                ResizeDataArray(gridSizeX, m_iSizeY);

            m_iSizeX = m_data.GetLength(0);

            // Grid series also get FFB set, as in InvalidateData.
            if (this is IntensityGridSeries)
                ((IntensityGridSeries)this).FFB = true;
        }

        /// <summary>
        /// Change the Data array size - resizes grid.
        /// </summary>
        /// <param name="gridSizeY">Grid size in Y dimension in rows.</param>
        private void SetSizeYInternal(int gridSizeY)
        {
            if (m_data == null)
                CreateNewDataArray(m_iSizeX, gridSizeY);
            else
                ResizeDataArray(m_iSizeX, gridSizeY);

            // Reset before reading so that a null grid leaves the row size at 0.
            m_iSizeY = 0;

            if (m_data != null)
                m_iSizeY = m_data.GetLength(1);

            if (this is IntensityGridSeries)
                ((IntensityGridSeries)this).FFB = true;
        }

        /// <summary>
        /// Change the Data array size - resizes grid.
        /// </summary>
        /// <param name="sizeX">Grid size in X dimension.</param>
        /// <param name="sizeY">Grid size in Y dimension.</param>
        private void ResizeDataArray(int sizeX, int sizeY)
        {
            // Returns at once when the size is unchanged. Otherwise it copies the overlapping
            // region, recreates the grid with initial values, and restores Y for every series but
            // X and Value only for IntensityMeshSeries. Colors are not restored.
            int szCurrentX = 0;
            int szCurrentY = 0;

            if (m_data != null)
            {
                szCurrentX = m_data.GetLength(0);
                szCurrentY = m_data.GetLength(1);
            }

            // Already same size?
            if (sizeX == szCurrentX && sizeY == szCurrentY)
                return;

            // Save current array.
            IntensityPoint[,] old = new IntensityPoint[szCurrentX, szCurrentY];

            // The overlap is the smaller of old and new size in each direction. For example,
            // shrinking 5 x 4 to 3 x 6 copies 3 x 4 cells.
            int szY = sizeY;
            if (szCurrentY < szY)
                szY = szCurrentY;

            int szX = sizeX;
            if (szCurrentX < szX)
                szX = szCurrentX;

            for (int j = 0; j < szY; j++)
            {
                for (int i = 0; i < szX; i++)
                {
                    old[i, j].X = m_data[i, j].X;
                    old[i, j].Y = m_data[i, j].Y;
                    old[i, j].Value = m_data[i, j].Value;
                }
            }

            // Create new grid.
            CreateNewDataArray(sizeX, sizeY);

            // Copy old values.
            for (int j = 0; j < szY; j++)
            {
                for (int i = 0; i < szX; i++)
                {
                    // Only Y is restored here; for other series, X and Value remain as
                    // CreateNewDataArray left them.
                    m_data[i, j].Y = old[i, j].Y;
                }
            }

            if (this is IntensityMeshSeries)
            {
                for (int j = 0; j < szY; j++)
                {
                    for (int i = 0; i < szX; i++)
                    {
                        m_data[i, j].X = old[i, j].X;
                        m_data[i, j].Value = old[i, j].Value;
                    }
                }
            }
        }

        /// <summary>
        /// True when the fill, contour or wireframe mode is any of the listed ones; otherwise
        /// false.
        /// </summary>
        internal bool NZD()
        {
            if (m_fillStyle == IntensityFillStyle.Paletted ||
                m_fillStyle == IntensityFillStyle.Toned ||
                m_contourLineType == ContourLineTypeXY.FastColorZones ||
                m_contourLineType == ContourLineTypeXY.FastPalettedZones ||
                m_wireframeType == SurfaceWireframeType.WireframePalettedByValue ||
                m_wireframeType == SurfaceWireframeType.DotsPaletted)
                return true;

            return false;
        }
        #endregion

        /// <summary>
        /// One contour route for label ordering: where it sits in IGB (level and route index), the
        /// level value used as label text, and its point count used as the sort key.
        /// </summary>
        internal class SortingItem
        {
            internal int LevelIndex;
            internal double LevelValue;
            internal int RouteIndex;
            internal int RouteLength;
        }

        /// <summary>
        /// One contour level as ComputeContourLines builds it: A holds the level value, C its
        /// routes, and F the color used to draw them.
        /// </summary>
        internal class OI
        {
            internal double A;
            internal List<V[]> C;
            internal Color F;
        }
    }
}
