using A;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Media;
using Color = System.Windows.Media.Color;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.SeriesXY
{
    [Serializable]
    [Description("Intensity series base.")]
    public partial class IntensitySeriesBase : SeriesBaseXY
    {

        #region Definitions
        /// <summary>
        /// Title object whose text and color the legend box reads through VOB and WOB; SetTitle
        /// replaces it with a fresh default when the property is set to null, so code here reads it
        /// without null checks.
        /// </summary>
        internal Titles.SeriesTitle m_title;
        /// <summary>
        /// Grid mirrored from the Data property, indexed [x, y], so GetLength(0) is the column
        /// count and GetLength(1) the row count. DataChanged, CreateNewDataArray, ResizeDataArray,
        /// SetHeightDataFromBitmap and the CSV loader all replace it.
        /// </summary>
        internal IntensityPoint[,] m_data;

        /// <summary>
        /// Backs FullInterpolation; when true, EPB also builds an index list that splits every cell
        /// along its other diagonal and stores it in OG/PG, plus the AH/BH buffers when uploading.
        /// </summary>
        internal bool m_bUseCrossTriangulating;
        /// <summary>
        /// StaticData and DynamicValuesData let EPB upload GPU buffers when the grid fits; only
        /// DynamicValuesData lets the two fast invalidation methods patch those buffers instead of
        /// calling InvalidateData.
        /// </summary>
        internal IntensitySeriesOptimization m_optimization;
        internal ValueRangePalette m_palette;

        internal SurfaceWireframeType m_wireframeType;
        internal LineStyle m_lineStyleWireframe;
        /// <summary>
        /// Applied by CreateNewDataArray to each point's Y and by Clear to each point's Value;
        /// changing it through InitialValue clears the whole grid.
        /// </summary>
        internal double m_dInitialValue;
        internal IntensitySeriesStencil m_intensitySeriesStencil;

        /// <summary>
        /// Usually equal to the m_data dimensions, but SetValuesData and SetColorsData set them
        /// from the jagged arrays without resizing m_data. The buffer update loops, the bounds
        /// checks and SaveToCSV use these counts, not the array lengths.
        /// </summary>
        internal int m_iSizeX;
        internal int m_iSizeY;
        internal bool m_bShowNodes;

        internal ContourLineTypeXY m_contourLineType;
        internal LineStyle m_contourLineStyle;


        #region Graphics
        /// <summary>
        /// Each pair holds the CPU-side graphic for sweep page 0 and page 1. EPB fills them, WWB
        /// sets them to null, and when EPB uploads GPU buffers it leaves MG and NG null.
        /// </summary>
        [NonSerialized]
        internal XI MG; //Surface fill, sweep page 0.
        [NonSerialized]
        internal XI NG; //Surface fill, sweep page 1.

        [NonSerialized]
        internal XI OG;   //Cross-triangulated surface, sweep page 0.
        [NonSerialized]
        internal XI PG;   //Cross-triangulated surface, sweep page 1.
        [NonSerialized]
        internal XI QG;    //Wireframe, sweep page 0.
        [NonSerialized]
        internal XI RG;    //Wireframe, sweep page 1.


        /// <summary>
        /// One graphic per traced contour polyline, built by CreateContourLines; null unless the
        /// contour line type is PalettedLine or ColorLine.
        /// </summary>
        [NonSerialized]
        internal XI[] SG; //Contour lines, sweep page 0.
        [NonSerialized]
        internal XI[] TG; //Contour lines, sweep page 1.

        [NonSerialized]
        internal XI UG;	   //Nodes, sweep page 0.
        [NonSerialized]
        internal XI VG;  //Nodes, sweep page 1.

        #endregion


        /// <summary>
        /// Created by EPB only when the surface is uploaded to the GPU and released by
        /// DisposeStaticBuffers; whether WG or XG exists decides if the fast invalidations can
        /// patch in place or must fall back to InvalidateData.
        /// </summary>
        [NonSerialized] internal PD WG; //Surface vertex buffer, sweep page 0.
        [NonSerialized] internal PD XG; //Surface vertex buffer, sweep page 1.
        [NonSerialized] internal QD YG;   //Surface index buffer, sweep page 0.
        [NonSerialized] internal QD ZG;   //Surface index buffer, sweep page 1.
        [NonSerialized] internal QD AH;    //Cross-triangulated index buffer, sweep page 0.
        [NonSerialized] internal QD BH;    //Cross-triangulated index buffer, sweep page 1.

        [NonSerialized] internal XI CH;

        /// <summary>
        /// Built lazily by CreateContourLines through CalculateContourLevels and kept until
        /// InvalidateData or one of the fast invalidation methods sets it to null, so contour
        /// tracing runs once per data change.
        /// </summary>
        [NonSerialized] internal List<J> DH;    //Surface contour line info.										
        /// <summary>
        /// Receives the out value of the JK call when EPB uploads a vertex buffer.
        /// </summary>
        [NonSerialized] internal int DG;



        [NonSerialized] private int m_iContourSizeY;   //Data row count at contour creation.
        [NonSerialized] private int m_iContourSizeX;   //Data column count at contour creation.


        /// <summary>
        /// Jagged value array stored by SetValuesData; when non-null it supplies each vertex's
        /// value in EPB, UpdateVertexBufferValues and SaveToCSV instead of m_data[x, y].Value.
        /// DataChanged drops it when a non-null grid arrives, and so does Clear.
        /// </summary>
        [NonSerialized] internal double[][] KH;
        /// <summary>
        /// Jagged ARGB color array stored by SetColorsData; when non-null it supplies the per-point
        /// colors in EPB, UpdateVertexBufferColors and SaveToCSV instead of m_data[x, y].Color.
        /// </summary>
        [NonSerialized] internal int[][] LH;

        /// <summary>
        /// Element order shared by KH and LH: with ColumnsRows an element is read as [x][y],
        /// otherwise as [y][x].
        /// </summary>
        [NonSerialized] internal IntensityGridValuesDataOrder MH;

        internal string m_strUnitsText = DK.B(3134);
        internal string m_strLegendBoxValuesFormat = DK.B(2122);
        internal AxisValueType m_valueType = AxisValueType.Number;
        internal IntensityFillStyle m_fillStyle = IntensityFillStyle.Paletted;
        internal System.Drawing.Color m_toneColor = System.Drawing.Color.Black;
        internal bool m_bTraceMouseCell = true;
        internal double m_dFastContourZoneRange = 1d;

        /// <summary>
        /// Indexed by sweep page. XOB sets both entries, EPB clears only the page it rebuilt, and
        /// the fast invalidation methods clear both; OnDeserialized recreates the array because it
        /// is not serialized.
        /// </summary>
        [NonSerialized] internal bool[] LG = new bool[2];   //New data was given, true.

        internal int m_staticSurfaceDrawDataType = (int)DI.H;
        /// <summary>
        /// Held by SetHeightDataFromBitmap while it replaces m_data and the size properties.
        /// </summary>
        protected object m_lockData = new object();
        /// <summary>
        /// All four start at -1. LOB passes EH and FH straight to XWB as out parameters and sets GH
        /// and HH from the nearest corner, then compares all four with their earlier values to
        /// decide whether the traced cell changed.
        /// </summary>
        [NonSerialized] internal int EH = -1;   //MouseOver column index.
        [NonSerialized] internal int FH = -1;   //MouseOver row index.
        [NonSerialized] internal int GH = -1;   //Nearest point column index.
        [NonSerialized] internal int HH = -1;   //Nearest point row index.

        #endregion
        #region Constructors

        public IntensitySeriesBase()
        {
        }

        public IntensitySeriesBase(IChartNode owner)
            : base(owner)
        {
        }

        #endregion

        #region Properties
        #region DependencyProperty definitions
        #region Title


        /// <summary>
        /// Hides the base class Title property; the default is null, and Construct supplies the
        /// real title object through SetCurrentValue.
        /// </summary>
        public new static readonly DependencyProperty TitleProperty =
           DependencyProperty.Register(
               DK.B(1015),
               typeof(Titles.SeriesTitle),
               typeof(IntensitySeriesBase),
               new PropertyMetadata(null, TitleChanged)
               );

        #endregion
        #region LegendBoxUnits


        /// <summary>
        /// The default text matches the initializer of m_strUnitsText, so field and property agree
        /// before any change callback runs.
        /// </summary>
        public static readonly DependencyProperty LegendBoxUnitsProperty =
           DependencyProperty.Register(
               DK.B(5648),
               typeof(string),
               typeof(IntensitySeriesBase),
               new PropertyMetadata(DK.B(3134), LegendBoxUnitsChanged)
               );

        #endregion
        #region LegendBoxValuesFormat


        /// <summary>
        /// The default format matches the initializer of m_strLegendBoxValuesFormat for the same
        /// reason.
        /// </summary>
        public static readonly DependencyProperty LegendBoxValuesFormatProperty =
           DependencyProperty.Register(
               DK.B(5677),
               typeof(string),
               typeof(IntensitySeriesBase),
               new PropertyMetadata(DK.B(2122), LegendBoxValuesFormatChanged)
               );

        #endregion
        #region LegendBoxValueType

        public static readonly DependencyProperty LegendBoxValueTypeProperty =
           DependencyProperty.Register(
               DK.B(5720),
               typeof(AxisValueType),
               typeof(IntensitySeriesBase),
               new PropertyMetadata(AxisValueType.Number, LegendBoxValueTypeChanged)
               );

        #endregion

        #region Data

        /// <summary>
        /// Default null; DataChanged copies the new array into m_data and pushes its dimensions
        /// into SizeX and SizeY.
        /// </summary>
        public static readonly DependencyProperty DataProperty =
           DependencyProperty.Register(
               DK.B(5757),
               typeof(IntensityPoint[,]),
               typeof(IntensitySeriesBase),
               new PropertyMetadata(null, DataChanged)
               );

        #endregion
        #region Fill

        public static readonly DependencyProperty FillProperty =
           DependencyProperty.Register(
               DK.B(449),
               typeof(IntensityFillStyle),
               typeof(IntensitySeriesBase),
               new PropertyMetadata(IntensityFillStyle.Paletted, FillChanged)
               );

        #endregion
        #region ToneColor


        /// <summary>
        /// The property holds a WPF Color while the field m_toneColor holds a System.Drawing color;
        /// ToneColorChanged converts between them.
        /// </summary>
        public static readonly DependencyProperty ToneColorProperty =
           DependencyProperty.Register(
               DK.B(5766),
               typeof(Color),
               typeof(IntensitySeriesBase),
               new PropertyMetadata(Colors.Black, ToneColorChanged)
               );

        #endregion
        #region FullInterpolation


        /// <summary>
        /// Stored in m_bUseCrossTriangulating, which controls whether the cross-diagonal index list
        /// is built.
        /// </summary>
        public static readonly DependencyProperty FullInterpolationProperty =
           DependencyProperty.Register(
               DK.B(5785),
               typeof(bool),
               typeof(IntensitySeriesBase),
               new PropertyMetadata(false, FullInterpolationChanged)
               );

        #endregion
        #region TraceMouseCell


        public static readonly DependencyProperty TraceMouseCellProperty =
           DependencyProperty.Register(
               DK.B(5820),
               typeof(bool),
               typeof(IntensitySeriesBase),
               new PropertyMetadata(true, TraceMouseCellChanged)
               );

        #endregion
        #region Optimization


        /// <summary>
        /// The default, DynamicData, is neither StaticData nor DynamicValuesData, so by default EPB
        /// keeps CPU graphics and the fast invalidations fall back to InvalidateData.
        /// </summary>
        public static readonly DependencyProperty OptimizationProperty =
           DependencyProperty.Register(
               DK.B(5849),
               typeof(IntensitySeriesOptimization),
               typeof(IntensitySeriesBase),
               new PropertyMetadata(IntensitySeriesOptimization.DynamicData, OptimizationChanged)
               );

        #endregion
        #region ValueRangePalette

        public static readonly DependencyProperty ValueRangePaletteProperty =
           DependencyProperty.Register(
               DK.B(5253),
               typeof(ValueRangePalette),
               typeof(IntensitySeriesBase),
               new PropertyMetadata(null, ValueRangePaletteChanged)
               );

        #endregion
        #region FastContourZoneRange


        /// <summary>
        /// YWB coerces negative values to 0.0 before FastContourZoneRangeChanged sees them.
        /// </summary>
        public static readonly DependencyProperty FastContourZoneRangeProperty =
           DependencyProperty.Register(
               DK.B(5874),
               typeof(double),
               typeof(IntensitySeriesBase),
               new PropertyMetadata(0.0, FastContourZoneRangeChanged, YWB)
               );

        #endregion
        #region WireframeType


        public static readonly DependencyProperty WireframeTypeProperty =
           DependencyProperty.Register(
               DK.B(5915),
               typeof(SurfaceWireframeType),
               typeof(IntensitySeriesBase),
               new PropertyMetadata(SurfaceWireframeType.None, WireframeTypeChanged)
               );

        #endregion
        #region WireframeLineStyle


        public static readonly DependencyProperty WireframeLineStyleProperty =
           DependencyProperty.Register(
               DK.B(5942),
               typeof(LineStyle),
               typeof(IntensitySeriesBase),
               new PropertyMetadata(null, WireframeLineStyleChanged)
               );

        #endregion
        #region InitialValue


        /// <summary>
        /// Any change runs Clear, which resets every point's value and color.
        /// </summary>
        public static readonly DependencyProperty InitialValueProperty =
           DependencyProperty.Register(
               DK.B(5979),
               typeof(double),
               typeof(IntensitySeriesBase),
               new PropertyMetadata(0.0, InitialValueChanged)
               );

        #endregion
        #region Stencil

        public static readonly DependencyProperty StencilProperty =
           DependencyProperty.Register(
               DK.B(6004),
               typeof(IntensitySeriesStencil),
               typeof(IntensitySeriesBase),
               new PropertyMetadata(null, StencilChanged)
               );

        #endregion
        #region SizeX


        /// <summary>
        /// ZWB coerces negative sizes to 0, so ApplySizeX never receives a negative dimension from
        /// this property.
        /// </summary>
        public static readonly DependencyProperty SizeXProperty =
           DependencyProperty.Register(
               DK.B(6019),
               typeof(int),
               typeof(IntensitySeriesBase),
               new PropertyMetadata(0, SizeXChanged, ZWB)
               );

        #endregion
        #region SizeY


        /// <summary>
        /// Coerced by ZWB in the same way as SizeX.
        /// </summary>
        public static readonly DependencyProperty SizeYProperty =
           DependencyProperty.Register(
               DK.B(6030),
               typeof(int),
               typeof(IntensitySeriesBase),
               new PropertyMetadata(0, SizeYChanged, ZWB)
               );

        #endregion
        #region ShowNodes


        public static readonly DependencyProperty ShowNodesProperty =
           DependencyProperty.Register(
               DK.B(6041),
               typeof(bool),
               typeof(IntensitySeriesBase),
               new PropertyMetadata(false, ShowNodesChanged)
               );

        #endregion
        #region ContourLineType


        /// <summary>
        /// Registered with the public ContourLineType enum, while the field stores
        /// ContourLineTypeXY; ContourLineTypeChanged converts between them by numeric cast.
        /// </summary>
        public static readonly DependencyProperty ContourLineTypeProperty =
           DependencyProperty.Register(
               DK.B(6060),
               typeof(ContourLineType),
               typeof(IntensitySeriesBase),
               new PropertyMetadata(ContourLineType.None, ContourLineTypeChanged)
               );

        #endregion

        #region ContourLineStyle


        public static readonly DependencyProperty ContourLineStyleProperty =
           DependencyProperty.Register(
               DK.B(6091),
               typeof(LineStyle),
               typeof(IntensitySeriesBase),
               new PropertyMetadata(null, ContourLineStyleChanged)
               );


        #endregion





        #endregion

        #region CLR Accessors

        #region Title

        [Description("Gets or sets series title. This is a dependency property.")]
        public Titles.SeriesTitle Title
        {
            get
            {
                return (Titles.SeriesTitle)GetValue(TitleProperty);
            }
            set
            {
                SetValue(TitleProperty, value);
            }
        }

        #endregion
        #region LegendBoxUnits

        [DefaultValue("Units")]
        [Description("Gets or sets intensity series units, shown in legend box. Use this for intensity data units, not Y axis units. This is a dependency property.")]

        public string LegendBoxUnits
        {
            get
            {
                return (string)GetValue(LegendBoxUnitsProperty);
            }
            set
            {
                SetValue(LegendBoxUnitsProperty, value);
            }
        }

        #endregion
        #region LegendBoxValuesFormat

        [DefaultValue("0.0")]
        [Description("Gets or sets numeric format for showing legend box value labels. This is a dependency property.")]

        public string LegendBoxValuesFormat
        {
            get
            {
                return (string)GetValue(LegendBoxValuesFormatProperty);
            }
            set
            {
                SetValue(LegendBoxValuesFormatProperty, value);
            }
        }
        #endregion
        #region LegendBoxValueType

        [DefaultValue(AxisValueType.Number)]
        [Description("Gets or sets value type: time, numeric or coordinates. Affects legend box value formatting. This is a dependency property.")]

        public AxisValueType LegendBoxValueType
        {
            get
            {
                return (AxisValueType)GetValue(LegendBoxValueTypeProperty);
            }
            set
            {
                SetValue(LegendBoxValueTypeProperty, value);
            }
        }

        #endregion


        #region Data


        [Description("Gets or sets intensity point data. This is a dependency property.")]
        public IntensityPoint[,] Data
        {
            get
            {
                // Returns the live array; writing its elements does not go through SetValue, so
                // DataChanged does not run, which is why SetDataValue re-sets the property after
                // every write.
                return (IntensityPoint[,])GetValue(DataProperty);
            }
            set
            {
                SetValue(DataProperty, value);
            }
        }

        #endregion

        #region Fill


        /// <summary>
        /// Gets or sets fill style.
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets fill style. This is a dependency property.")]
        [DefaultValue(IntensityFillStyle.Paletted)]
        public IntensityFillStyle Fill
        {
            get
            {
                return (IntensityFillStyle)GetValue(FillProperty);
            }
            set
            {
                SetValue(FillProperty, value);
            }
        }

        #endregion
        #region ToneColor

        [Description("Gets or sets surface tone color. This is a dependency property.")]

        [DefaultValue(typeof(Color), "Black")]
        public Color ToneColor
        {
            get
            {
                return (Color)GetValue(ToneColorProperty);
            }
            set
            {
                SetValue(ToneColorProperty, value);
            }
        }

        #endregion
        #region FullInterpolation

        [DefaultValue(false)]
        [Description("Gets or sets if render with full interpolation. If only half interpolation is used, it can give performance increment with large instensity series. This is a dependency property.")]

        public bool FullInterpolation
        {
            get
            {
                return (bool)GetValue(FullInterpolationProperty);
            }
            set
            {
                SetValue(FullInterpolationProperty, value);
            }
        }

        #endregion
        #region TraceMouseCell

        [DefaultValue(true)]
        [Description("Gets or sets if trace the surface cell mouse is over. This is a dependency property.")]

        public bool TraceMouseCell
        {
            get
            {
                return (bool)GetValue(TraceMouseCellProperty);
            }
            set
            {
                SetValue(TraceMouseCellProperty, value);
            }
        }


        #endregion
        #region Optimization

        [Description("Gets or sets optimization selection for the series usage. This is a dependency property.")]
        [DefaultValue(IntensitySeriesOptimization.DynamicData)]

        public IntensitySeriesOptimization Optimization
        {
            get
            {
                return (IntensitySeriesOptimization)GetValue(OptimizationProperty);
            }
            set
            {
                SetValue(OptimizationProperty, value);
            }
        }

        #endregion
        #region ValueRangePalette

        [Description("Gets or sets color palette for Y value information. This is a dependency property.")]

        public ValueRangePalette ValueRangePalette
        {
            get
            {
                return (ValueRangePalette)GetValue(ValueRangePaletteProperty);
            }
            set
            {
                SetValue(ValueRangePaletteProperty, value);
            }
        }

        #endregion
        #region FastContourZoneRange

        [Description("Gets or sets data value range for fast contour zones. The fast contour zone is a contour line equivalent. This is a dependency property.")]
        [DefaultValue(typeof(double), "1")]

        public double FastContourZoneRange
        {
            get
            {
                return (double)GetValue(FastContourZoneRangeProperty);
            }
            set
            {
                SetValue(FastContourZoneRangeProperty, value);
            }
        }

        #endregion
        #region WireframeType

        [DefaultValue(SurfaceWireframeType.None)]
        [Description("Gets or sets wireframe type. This is a dependency property.")]

        public SurfaceWireframeType WireframeType
        {
            get
            {
                return (SurfaceWireframeType)GetValue(WireframeTypeProperty);
            }
            set
            {
                SetValue(WireframeTypeProperty, value);
            }
        }

        #endregion
        #region WireframeLineStyle

        [Description("Gets or sets wireframe line style. This is a dependency property.")]

        public LineStyle WireframeLineStyle
        {
            get
            {
                return (LineStyle)GetValue(WireframeLineStyleProperty);
            }
            set
            {
                SetValue(WireframeLineStyleProperty, value);
            }
        }

        #endregion
        #region InitialValue


        [DefaultValue(typeof(double), "0")]
        [Description("Gets or sets initial value for data Y. Clears the series. It is applied when creating or resizing Data array. This is a dependency property.")]

        public double InitialValue
        {
            get
            {
                return (double)GetValue(InitialValueProperty);
            }
            set
            {
                SetValue(InitialValueProperty, value);
            }
        }

        #endregion
        #region Stencil


        [Description("Gets or sets stencil. This is a dependency property.")]

        public IntensitySeriesStencil Stencil
        {
            get
            {
                return (IntensitySeriesStencil)GetValue(StencilProperty);
            }
            set
            {
                SetValue(StencilProperty, value);
            }
        }

        #endregion
        #region SizeX

        [Description("Gets or sets grid size in X dimension (Data array columns). This is a dependency property.")]
        [DefaultValue(0)]

        public int SizeX
        {
            get
            {
                return (int)GetValue(SizeXProperty);
            }
            set
            {
                SetValue(SizeXProperty, value);
            }
        }

        #endregion
        #region SizeY

        [DefaultValue(0)]
        [Description("Gets or sets grid size in Y dimension (Data array rows). This is a dependency property.")]

        public int SizeY
        {
            get
            {
                return (int)GetValue(SizeYProperty);
            }
            set
            {
                SetValue(SizeYProperty, value);
            }
        }

        #endregion
        #region ShowNodes

        [DefaultValue(false)]
        [Description("Gets or sets if nodes are shown. This is a dependency property.")]

        public bool ShowNodes
        {
            get
            {
                return (bool)GetValue(ShowNodesProperty);
            }
            set
            {
                SetValue(ShowNodesProperty, value);
            }
        }

        #endregion

        #region ContourLineType

        [Description("Gets or sets contour line type. This is a dependency property.")]
        [DefaultValue(ContourLineType.None)]

        public Arction.Wpf.Charting.ContourLineType ContourLineType
        {
            get
            {
                return (Arction.Wpf.Charting.ContourLineType)GetValue(ContourLineTypeProperty);
            }
            set
            {
                SetValue(ContourLineTypeProperty, value);
            }
        }

        #endregion

        #region ContourLineStyle

        [Description("Gets or sets contour line style. This is a dependency property.")]

        public virtual LineStyle ContourLineStyle
        {
            get
            {
                return (LineStyle)GetValue(ContourLineStyleProperty);
            }
            set
            {
                SetValue(ContourLineStyleProperty, value);
            }
        }

        #endregion
        #endregion
        #endregion
        #region Methods

        /// <summary>
        /// Dropping DH forces the contour levels to be traced again from the current data; the grid
        /// subclass also gets its VKB flag set before the base invalidation runs.
        /// </summary>
        public override void InvalidateData()
        {
            //Reset contour line calculation data.
            DH = null;
            if (((this is IntensityGridSeries)))
            {
                (((IntensityGridSeries)(this))).VKB = true;
            }
            base.InvalidateData();
        }


        /// <summary>
        /// Invalidate only Y values as X, Z ranges, surface color gradients and graph size have remained constant.
        /// </summary>
        public void InvalidateValuesDataOnly()
        {
            // Returns without doing anything when there is no chart, view or assigned axis;
            // otherwise it either falls back to a full InvalidateData or rewrites only the value
            // field of each vertex in the existing GPU buffers, so geometry and index buffers are
            // reused.
            if (B == null || 
                (B != null && B.m_viewXY == null) ||
                (IB == null) ||
                (JB == null)
                ) return;

            //Do full invalidation.
            if (m_optimization != IntensitySeriesOptimization.DynamicValuesData)
            {
                InvalidateData();
                return;
            }

            //Check if nothing to do.
            if (WG == null && XG == null)
            {
                InvalidateData();
                return;
            }

            //Reset contour line calculation data.
            DH = null;

            //Fill.
            if (WG != null)
            {
                // Only the per-vertex values change here; positions and indices in the buffer stay
                // as EPB wrote them.
                UpdateVertexBufferValues(WG.Buffer);

                //Update contour lines.
                float graphSegmentTop;
                float graphSegmentHeight;
                // The Y axis segment bounds are needed to map contour polylines and wireframe
                // points to screen space.
                JB.GetGraphSegmentTopAndHeight(out graphSegmentTop, out graphSegmentHeight);
                // Page 0 maps contour lines with the X axis range as it is; a null result leaves
                // the earlier SG untouched.
                XI[] contourLines = CreateContourLines(IB.m_dMinimum, IB.m_dMaximum, graphSegmentTop, graphSegmentHeight);
                if (contourLines != null) SG = contourLines;

                //Update wireframe.
                if ((m_wireframeType == SurfaceWireframeType.WireframePalettedByValue) || (m_wireframeType == SurfaceWireframeType.DotsPaletted))
                {
                    // Only the paletted-by-value wireframe and dots are rebuilt, because they are
                    // the wireframe types that carry data values per vertex; the other types keep
                    // their earlier graphic.
                    PointFloat[,] surfacePointsScreenSpace = B.m_viewXY.ZFC(m_data, graphSegmentTop, graphSegmentHeight, IB.m_dMinimum, IB.m_dMaximum, IB, JB);
                    QG = CreateWireframe(surfacePointsScreenSpace, m_data.GetLength(0), m_data.GetLength(1), null);
                }
            }

            //Second sweep page.
            if (XG != null)
            {
                UpdateVertexBufferValues(XG.Buffer);
                float graphSegmentTop;
                float graphSegmentHeight;
                JB.GetGraphSegmentTopAndHeight(out graphSegmentTop, out graphSegmentHeight);
                double range = IB.m_dMaximum - IB.m_dMinimum;
                // Page 1 shifts the IB range while page 0 uses the IB range unshifted.
                XI[] contourLines = CreateContourLines(IB.m_dMinimum + range, IB.m_dMaximum + range, graphSegmentTop, graphSegmentHeight);
                if (contourLines != null) TG = contourLines;

                //Update wireframe.
                if ((m_wireframeType == SurfaceWireframeType.WireframePalettedByValue) || (m_wireframeType == SurfaceWireframeType.DotsPaletted))
                {
                    PointFloat[,] surfacePointsScreenSpace = B.m_viewXY.ZFC(m_data, graphSegmentTop, graphSegmentHeight, IB.m_dMinimum + range, IB.m_dMaximum + range, IB, JB);
                    RG = CreateWireframe(surfacePointsScreenSpace, m_data.GetLength(0), m_data.GetLength(1), null);
                }
            }

            // Both pages are marked current, since their buffers were patched here rather than
            // rebuilt by EPB.
            LG[0] = false;
            LG[1] = false;

            //Add render command.
            B.OWC();
        }


        /// <summary>
        /// Invalidate only color data, as Y maximum and minimum values and surface color gradients and graph size have remained constant.
        /// </summary>
        public void InvalidateColorsOnly()
        {
            // Same guards and fallbacks as InvalidateValuesDataOnly, but it rewrites only the
            // color field of each vertex in the existing buffers; contour and wireframe graphics
            // are left as they are.
            if (B == null ||
                (B != null && B.m_viewXY == null) ||
                (IB == null) ||
                (JB == null)
                ) return;

            //Do full invalidation.
            if (m_optimization != IntensitySeriesOptimization.DynamicValuesData)
            {
                InvalidateData();
                return;
            }

            //Check if nothing to do.
            if (WG == null && XG == null)
            {
                InvalidateData();
                return;
            }

            //Reset contour line calculation data.
            DH = null;

            //Fill.
            if (WG != null) UpdateVertexBufferColors(WG.Buffer);

            //Second sweep page.
            if (XG != null) UpdateVertexBufferColors(XG.Buffer);

            LG[0] = false;
            LG[1] = false;

            //Add render command.
            B.OWC();
            
        }

        //Write the data values into the specified vertex buffer.
        private void UpdateVertexBufferValues(SharpDX.Direct3D9.VertexBuffer buffer)
        {
            if (buffer == null)
                return;
            // A buffer whose tag's B field is below m_iSizeX * m_iSizeY was built for a smaller
            // grid, so it is left alone rather than written past its end.
            if (((CJ)buffer.Tag).B < (m_iSizeX * m_iSizeY))
                return;

            // The tag's A field is used as the byte length to lock.
            int bufferSize = ((CJ)buffer.Tag).A;
            using (SharpDX.DataStream dataStream = buffer.Lock(0, bufferSize, SharpDX.Direct3D9.LockFlags.None))
            {
                // The value sits 24 bytes into each vertex and vertices are LE.K bytes apart, so
                // vertex n's value is at 24 + n * LE.K.
                int vertexTotalByteSize = LE.K;
                float Y;
                int byteOffset = 24;
                // Row-outer, column-inner order matches the vertex order EPB writes, so vertex n
                // is iY * m_iSizeX + iX; for m_iSizeX = 4, column 1 of row 2 is vertex 9.
                for (int iY = 0; iY < m_iSizeY; iY++)
                    for (int iX = 0; iX < m_iSizeX; iX++)
                    {
                        // Values from KH take precedence over the grid whenever SetValuesData has
                        // supplied them.
                        if ((KH != null))
                        {
                            if (MH == IntensityGridValuesDataOrder.ColumnsRows)
                                Y = (float)KH[iX][iY];
                            else
                                Y = (float)KH[iY][iX];
                        }
                        else Y = (float)m_data[iX, iY].Value;

                        //Jump to Y value byte offset.
                        dataStream.Seek(byteOffset, System.IO.SeekOrigin.Begin);
                        dataStream.Write(Y);

                        //Next vertex.
                        byteOffset += vertexTotalByteSize;
                    }

                // Unlock runs before the using block disposes the stream, releasing the buffer for
                // rendering.
                buffer.Unlock();
            }
        }

        //Write the point colors into the specified vertex buffer.
        private void UpdateVertexBufferColors(SharpDX.Direct3D9.VertexBuffer buffer)
        {
            if (buffer == null)
                return;
            if (((CJ)buffer.Tag).B < (m_iSizeX * m_iSizeY))
                return;

            int bufferSize = ((CJ)buffer.Tag).A;
            using (SharpDX.DataStream dataStream = buffer.Lock(0, bufferSize, SharpDX.Direct3D9.LockFlags.None))
            {
                // Colors sit 16 bytes into each vertex, with the same LE.K stride and the same
                // vertex order as the value update.
                int vertexTotalByteSize = LE.K;
                int C;
                int byteOffset = 16;
                for (int iY = 0; iY < m_iSizeY; iY++)
                    for (int iX = 0; iX < m_iSizeX; iX++)
                    {
                        // ARGB values from LH take precedence over each point's Color whenever
                        // SetColorsData has supplied them.
                        if ((LH != null))
                        {
                            if (MH == IntensityGridValuesDataOrder.ColumnsRows)
                                C = LH[iX][iY];
                            else
                                C = LH[iY][iX];
                        }
                        else C = ConversionRoutines.C(m_data[iX, iY].Color).ToArgb();

                        //Jump to color byte offset.
                        dataStream.Seek(byteOffset, System.IO.SeekOrigin.Begin);
                        dataStream.Write(C);

                        //Next vertex.
                        byteOffset += vertexTotalByteSize;
                    }

                buffer.Unlock();
            }
        }

        /// <summary>
        /// Public entry point to EPB: it rebuilds the graphics of one sweep page for the given X
        /// axis range and Y segment.
        /// </summary>
        public void RefreshRenderingData(double xAxisMin, double xAxisMax, int sweepPageIndex, float graphSegmentTop, float graphSegmentHeight)
        {
            EPB(xAxisMin, xAxisMax, sweepPageIndex, graphSegmentTop, graphSegmentHeight);
        }


        /// <summary>
        /// Construct this object on creation.
        /// </summary>
        protected override void Construct()
        {
            // The line styles and the default palette must exist before SHD runs on the palette;
            // the title and stencil follow. MouseHighlight is set through SetCurrentValue so the
            // field and the dependency property agree.
            base.Construct();

            CreateContourLineStyle();
            CreateWireframeLineStyle();
            CreateDefaultPalette();

            m_palette.SHD();
            m_mouseHighlight = MouseOverHighlight.None;
            SetCurrentValue(MouseHighlightProperty, m_mouseHighlight);
            CreateTitle();
            CreateStencil();
        }

        /// <summary>
        /// SetCurrentValue triggers StencilChanged, which returns early because the field already
        /// holds this non-null object.
        /// </summary>
        private void CreateStencil()
        {
            m_intensitySeriesStencil = new IntensitySeriesStencil(this);
            SetCurrentValue(StencilProperty, m_intensitySeriesStencil);
        }

        /// <summary>
        /// TitleChanged has no equality check, so the SetCurrentValue call re-runs SetTitle on this
        /// same object and then FQB(0).
        /// </summary>
        private void CreateTitle()
        {
            m_title = new Titles.SeriesTitle(this);
            SetCurrentValue(TitleProperty, m_title);
        }

        /// <summary>
        /// The default palette of a series made for a view (none without one: the grid and mesh series' name).
        /// </summary>
        internal void ConfigureDefaultPalette(Views.ViewXY.ViewXY owner)
        {
            // The palette is replaced with the default only when an owner view is given; a null
            // owner leaves the current palette as it is.
            if (owner != null)
                CreateDefaultPalette();
        }

        /// <summary>
        /// Builds six steps over a minimum of -50: blue at -10, teal at 10, green at 20, gold at
        /// 30, red at 50 and white at 100, all fully opaque.
        /// </summary>
        private void CreateDefaultPalette()
        {
            m_palette = new ValueRangePalette(this);
            m_palette.m_listSteps.Clear();
            m_palette.m_dMinValue = -50;
            int alpha = 255;
            // List-changed notifications are suppressed while the steps are added and turned back
            // on afterwards.
            m_palette.m_listSteps.RaiseListChangedEvents = false;
            m_palette.m_listSteps.Add(new PaletteStep(m_palette, ConversionRoutines.A(System.Drawing.Color.FromArgb(alpha, System.Drawing.Color.Blue)), -10));
            m_palette.m_listSteps.Add(new PaletteStep(m_palette, ConversionRoutines.A(System.Drawing.Color.FromArgb(alpha, System.Drawing.Color.Teal)), 10));
            m_palette.m_listSteps.Add(new PaletteStep(m_palette, ConversionRoutines.A(System.Drawing.Color.FromArgb(alpha, System.Drawing.Color.Green)), 20));
            m_palette.m_listSteps.Add(new PaletteStep(m_palette, ConversionRoutines.A(System.Drawing.Color.FromArgb(alpha, System.Drawing.Color.Gold)), 30));
            m_palette.m_listSteps.Add(new PaletteStep(m_palette, ConversionRoutines.A(System.Drawing.Color.FromArgb(alpha, System.Drawing.Color.Red)), 50));
            m_palette.m_listSteps.Add(new PaletteStep(m_palette, ConversionRoutines.A(System.Drawing.Color.FromArgb(alpha, System.Drawing.Color.White)), 100));
            m_palette.m_listSteps.RaiseListChangedEvents = true;
            // ValueRangePaletteChanged returns early here because m_palette already references
            // this palette.
            SetCurrentValue(ValueRangePaletteProperty, m_palette);
        }

        /// <summary>
        /// Black, one pixel wide, normal anti-aliasing; ContourLineType.ColorLine takes its color
        /// from this style, and every contour line copies its width, pattern and anti-aliasing.
        /// </summary>
        private void CreateContourLineStyle()
        {
            m_contourLineStyle = new LineStyle(this);
            m_contourLineStyle.m_color = System.Drawing.Color.Black;
            m_contourLineStyle.m_enumAntiAliasing = LineAntialias.Normal;
            m_contourLineStyle.m_fWidth = 1.0f;

            SetCurrentValue(ContourLineStyleProperty, m_contourLineStyle);
        }

        /// <summary>
        /// A width of 1 keeps CreateWireframe on its per-vertex line path as long as the pattern is
        /// Solid; wider or patterned styles switch it to the line-style path.
        /// </summary>
        private void CreateWireframeLineStyle()
        {
            m_lineStyleWireframe = new LineStyle(this);
            m_lineStyleWireframe.m_color = System.Drawing.Color.Black;
            m_lineStyleWireframe.m_enumAntiAliasing = LineAntialias.Normal;
            m_lineStyleWireframe.m_fWidth = 1.0f;

            SetCurrentValue(WireframeLineStyleProperty, m_lineStyleWireframe);
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~IntensitySeriesBase()
        {
            // The finalizer runs the same release as an explicit Dispose; DisposeStaticBuffers
            // nulls each buffer field it disposes, so a second run finds nothing left there.
            Dispose();
        }

        /// <summary>
        /// Release resources.
        /// </summary>
        public override void Dispose()
        {
            // Both sweep pages' GPU buffers are released after the base class cleanup.
            base.Dispose();

            DisposeStaticBuffers(0);
            DisposeStaticBuffers(1);
        }
        #region SetSubNodeOwners

        /// <summary>
        /// A non-null title is re-owned by this series; null is replaced by a fresh default, so
        /// m_title is never left null.
        /// </summary>
        private void SetTitle(Arction.Wpf.Charting.Titles.SeriesTitle value)
        {
            m_title = value;
            if (m_title != null) m_title.SetSubNodeOwners(this);
            else CreateTitle();
        }

        /// <summary>
        /// A null palette is replaced by the default one, and SHD runs on whichever palette
        /// results.
        /// </summary>
        private void SetPalette(ValueRangePalette value)
        {
            m_palette = value;
            if (m_palette != null) m_palette.SetSubNodeOwners(this);
            else CreateDefaultPalette();

            m_palette.SHD();
        }

        /// <summary>
        /// A null wireframe style is replaced by a new default style, so CreateWireframe can read
        /// it without null checks.
        /// </summary>
        private void SetWireframeLineStyle(LineStyle value)
        {
            m_lineStyleWireframe = value;
            if (m_lineStyleWireframe != null) m_lineStyleWireframe.SetSubNodeOwners(this);
            else CreateWireframeLineStyle();
        }

        /// <summary>
        /// A null stencil is replaced by a fresh one owned by this series.
        /// </summary>
        private void SetStencil(IntensitySeriesStencil value)
        {
            m_intensitySeriesStencil = value;
            if (m_intensitySeriesStencil != null) m_intensitySeriesStencil.SetSubNodeOwners(this);
            else CreateStencil();
        }

        #endregion

        #region SizeX/Y sets
        /// <summary>
        /// Eventhandler for data array X size.
        /// </summary>
        private void ApplySizeX(int value)
        {
            // Keeps the current row count while changing the column count, then re-publishes the
            // array under m_lockPointsChanged with m_bAddingPoints set, and finally sets the grid
            // subclass's VKB flag.
            if (m_data == null)
                CreateNewDataArray(value, m_iSizeY);
            else
                ResizeDataArray(value, m_iSizeY);

            m_iSizeX = m_data.GetLength(0);
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(m_lockPointsChanged, ref lockTaken);
                m_bAddingPoints = true;
                SetCurrentValue(DataProperty, m_data);
            }
            finally
            {
                if (lockTaken) System.Threading.Monitor.Exit(m_lockPointsChanged);
            }

            if ((this is IntensityGridSeries))
                (((IntensityGridSeries)(this))).VKB = true;
        }

        /// <summary>
        /// Eventhandler for data array Y size.
        /// </summary>
        private void ApplySizeY(int value)
        {
            // Counterpart of ApplySizeX for the row count; m_iSizeY falls back to 0 when no array
            // exists.
            if (m_data == null)
                CreateNewDataArray(m_iSizeX, value);
            else
                ResizeDataArray(m_iSizeX, value);

            m_iSizeY = 0;
            if (m_data != null) m_iSizeY = m_data.GetLength(1);

            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(m_lockPointsChanged, ref lockTaken);
                m_bAddingPoints = true;
                SetCurrentValue(DataProperty, m_data);
            }
            finally
            {
                if (lockTaken) System.Threading.Monitor.Exit(m_lockPointsChanged);
            }

            if ((this is IntensityGridSeries))
                (((IntensityGridSeries)(this))).VKB = true;
        }
        #endregion

        /// <summary>
        /// A null contour style is replaced by a new default one, so CreateContourLines can read
        /// its width and pattern.
        /// </summary>
        private void SetContourLineStyle(LineStyle value)
        {
            m_contourLineStyle = value;
            if (m_contourLineStyle != null) m_contourLineStyle.SetSubNodeOwners(this);
            else CreateContourLineStyle();
        }


        /// <summary>
        /// Hands the title text to the legend box and returns whether the series is shown there.
        /// </summary>
        internal override bool VOB(out string desc)
        {
            desc = m_title.m_strTitleText;
            return m_bShowInLegendBox;
        }


        internal override System.Drawing.Color WOB()
        {
            return m_title.m_color;
        }

        /// <summary>
        /// Derives the sizes from the outer array and the length of its first inner array:
        /// RowsColumns with 3 arrays of 5 values gives SizeY = 3 and SizeX = 5. The sizes are reset
        /// to 0 first, so a null or empty input leaves them at 0 and returns false; m_data itself
        /// is not resized.
        /// </summary>
        public bool SetValuesData(double[][] data, IntensityGridValuesDataOrder order)
        {
            m_iSizeX = 0;
            m_iSizeY = 0;
            MH = order;
            if (data != null)
            {
                if (order == IntensityGridValuesDataOrder.ColumnsRows)
                {
                    m_iSizeX = data.Length;
                    if (m_iSizeX == 0)
                        return false;
                    else
                        m_iSizeY = data[0].Length;
                }
                else
                {
                    m_iSizeY = data.Length;
                    if (m_iSizeY == 0)
                        return false;
                    else
                        m_iSizeX = data[0].Length;
                }
            }
            else
                return false;

            // The array is kept by reference and read during every later rebuild or buffer update.
            KH = data;
            InvalidateData();
            return true;
        }

        /// <summary>
        /// Same size rules and failure cases as SetValuesData, but the array holds ARGB colors and
        /// is stored in LH.
        /// </summary>
        public bool SetColorsData(int[][] colorsArgb, IntensityGridValuesDataOrder order)
        {
            m_iSizeX = 0;
            m_iSizeY = 0;
            MH = order;
            if (colorsArgb != null)
            {
                if (order == IntensityGridValuesDataOrder.ColumnsRows)
                {
                    m_iSizeX = colorsArgb.Length;
                    if (m_iSizeX == 0)
                        return false;
                    else
                        m_iSizeY = colorsArgb[0].Length;
                }
                else
                {
                    m_iSizeY = colorsArgb.Length;
                    if (m_iSizeY == 0)
                        return false;
                    else
                        m_iSizeX = colorsArgb[0].Length;
                }
            }
            else
                return false;

            LH = colorsArgb;
            InvalidateData();
            return true;
        }


        /// <summary>
        /// Set grid cell position, value and color.
        /// </summary>
        /// <returns>True, if set was succesfull.</returns>
        public bool SetDataValue(int columnIndex, int rowIndex, double x, double y, double value, Color color)
        {
            // Bounds are checked against m_iSizeX and m_iSizeY; an index outside them returns
            // false and writes nothing.
            if (columnIndex < 0 || columnIndex >= m_iSizeX || rowIndex < 0 || rowIndex >= m_iSizeY) return false;
            m_data[columnIndex, rowIndex].X = x;
            m_data[columnIndex, rowIndex].Y = y;
            m_data[columnIndex, rowIndex].Value = value;
            m_data[columnIndex, rowIndex].Color = color;
            bool lockTaken = false;
            try
            {
                // The array is re-published under m_lockPointsChanged with m_bAddingPoints set,
                // the same sequence ApplySizeX and SetSize use.
                System.Threading.Monitor.Enter(m_lockPointsChanged, ref lockTaken);
                m_bAddingPoints = true;
                SetCurrentValue(DataProperty, m_data);
            }
            finally
            {
                if (lockTaken) System.Threading.Monitor.Exit(m_lockPointsChanged);
            }
            return true;
        }

        /// <summary>
        /// Out-of-range indices return 0.0, which a caller cannot tell apart from a stored zero.
        /// </summary>
        public double GetDataXValue(int columnIndex, int rowIndex)
        {
            if (columnIndex < 0 || columnIndex >= m_iSizeX || rowIndex < 0 || rowIndex >= m_iSizeY) return 0.0;
            return m_data[columnIndex, rowIndex].X;

        }

        public double GetDataYValue(int columnIndex, int rowIndex)
        {
            if (columnIndex < 0 || columnIndex >= m_iSizeX || rowIndex < 0 || rowIndex >= m_iSizeY) return 0.0;
            return m_data[columnIndex, rowIndex].Y;
        }

        public double GetDataValue(int columnIndex, int rowIndex)
        {
            if (columnIndex < 0 || columnIndex >= m_iSizeX || rowIndex < 0 || rowIndex >= m_iSizeY) return 0.0;
            return m_data[columnIndex, rowIndex].Value;

        }

        /// <summary>
        /// Out-of-range indices return opaque black.
        /// </summary>
        public Color GetDataColor(int columnIndex, int rowIndex)
        {
            if (columnIndex < 0 || columnIndex >= m_iSizeX || rowIndex < 0 || rowIndex >= m_iSizeY) return Color.FromArgb(0xFF, 0x00, 0x00, 0x00);
            return m_data[columnIndex, rowIndex].Color;
        }



        /// <summary>
        /// Resets every point's Value to the initial value and its Color to the tone color, keeping
        /// X and Y, then drops KH and marks both pages for a rebuild.
        /// </summary>
        public override void Clear()
        {
            if (m_data != null)
            {
                int columns = 0;
                // Here 'rows' holds the first dimension and 'columns' the second, and the loops
                // index m_data[columnIndex, rowIndex] with those bounds, so every cell is visited.
                int rows = m_data.GetLength(0);
                if (rows > 0)
                    columns = m_data.GetLength(1);
                Color colorTone = ConversionRoutines.A(m_toneColor);

                for (int rowIndex = 0; rowIndex < columns; rowIndex++)
                {
                    for (int columnIndex = 0; columnIndex < rows; columnIndex++)
                    {
                        m_data[columnIndex, rowIndex].Value = m_dInitialValue;
                        m_data[columnIndex, rowIndex].Color = colorTone;
                    }
                }

                // Without KH, rendering reads the freshly reset values in m_data.
                KH = null;
                SetCurrentValue(SizeXProperty, rows);
                SetCurrentValue(SizeYProperty, columns);
            }

            // ChildPropertyChanged is passed flags 0, but the override below adds 32 and 64 before
            // relaying.
            XOB();
            ChildPropertyChanged(this, this, 0u, "");
        }

        /// <summary>
        /// Marks both sweep pages as needing a rebuild and releases their GPU buffers; CPU graphics
        /// stay until EPB clears them through WWB.
        /// </summary>
        internal override void XOB()
        {
            // LG is not serialized, so it can be null when this runs before OnDeserialized has
            // recreated it.
            if (LG == null) LG = new bool[2];

            LG[0] = true;
            LG[1] = true;

            //Release buffers.
            DisposeStaticBuffers(0);
            DisposeStaticBuffers(1);
        }

        /// <summary>
        /// Adds the reset of CH to the base class behavior.
        /// </summary>
        internal override void YOB()
        {
            base.YOB();
            CH = null;
        }

        /// <summary>
        /// Runs SHD on the palette when one is set.
        /// </summary>
        internal void PWB()
        {
            if (m_palette != null) m_palette.SHD();
        }


        internal static void TitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var series = (IntensitySeriesBase)d;
            series.SetTitle((Titles.SeriesTitle)(e.NewValue));
            series.FQB(0);
        }

        internal static void LegendBoxUnitsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IntensitySeriesBase series = (IntensitySeriesBase)d;
            series.m_strUnitsText = (string)e.NewValue;
            series.FQB(0);
        }

        internal static void LegendBoxValuesFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IntensitySeriesBase series = (IntensitySeriesBase)d;
            series.m_strLegendBoxValuesFormat = (string)e.NewValue;
            series.FQB(0);
        }

        internal static void LegendBoxValueTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IntensitySeriesBase series = (IntensitySeriesBase)d;
            series.m_valueType = (AxisValueType)e.NewValue;
            series.FQB(0);
        }

        /// <summary>
        /// A non-null grid drops KH so its own values are used; a null grid keeps KH but zeroes the
        /// sizes. Either way the size properties are synced, the data is invalidated and FQB
        /// receives 32.
        /// </summary>
        internal static void DataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IntensitySeriesBase series = (IntensitySeriesBase)d;

            IntensityPoint[,] arrayValues = (IntensityPoint[,])e.NewValue;

            if (arrayValues != null)
                series.KH = null;

            series.m_data = arrayValues;
            if (series.m_data != null)
            {
                series.m_iSizeX = series.m_data.GetLength(0);
                series.m_iSizeY = series.m_data.GetLength(1);
                series.SetCurrentValue(SizeXProperty, series.m_iSizeX);
                series.SetCurrentValue(SizeYProperty, series.m_iSizeY);
            }
            else
            {
                series.m_iSizeX = 0;
                series.m_iSizeY = 0;
                series.SetCurrentValue(SizeXProperty, 0);
                series.SetCurrentValue(SizeYProperty, 0);
            }
            series.InvalidateData();
            series.FQB(32u);
        }

        internal static void FillChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IntensitySeriesBase series = (IntensitySeriesBase)d;

            IntensityFillStyle value = (IntensityFillStyle)e.NewValue;
            // The field comparison skips FQB when the field already holds this style.
            if (series.m_fillStyle == value) return;

            series.m_fillStyle = value;

            // 96 is 32 and 64 combined, the same mask ToneColorChanged and
            // WireframeLineStyleChanged (written as 0x60) send.
            series.FQB(96u);
        }

        internal static void ToneColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IntensitySeriesBase series = (IntensitySeriesBase)d;
            // Converted to System.Drawing form, because EPB, Clear and CreateNewDataArray read the
            // tone color from this field.
            var value = ConversionRoutines.B((Color)e.NewValue);
            if (series.m_toneColor == value) return;

            series.m_toneColor = value;

            series.FQB(96u);
        }

        internal static void FullInterpolationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IntensitySeriesBase series = (IntensitySeriesBase)d;
            var value = (bool)e.NewValue;
            // The field change only takes effect at the next EPB rebuild, when the cross index
            // list is built or skipped.
            if (series.m_bUseCrossTriangulating == value) return;
            series.m_bUseCrossTriangulating = value;
            series.FQB(32u);
        }

        internal static void TraceMouseCellChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IntensitySeriesBase series = (IntensitySeriesBase)d;
            bool value = (bool)e.NewValue;
            if (series.m_bTraceMouseCell == value) return;
            series.m_bTraceMouseCell = value;
            series.FQB(32u);
        }

        internal static void OptimizationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IntensitySeriesBase series = (IntensitySeriesBase)d;

            IntensitySeriesOptimization value = (IntensitySeriesOptimization)e.NewValue;

            if (series.m_optimization == value) return;

            series.m_optimization = value;
            series.FQB(32u);
        }

        internal static void ValueRangePaletteChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IntensitySeriesBase series = (IntensitySeriesBase)d;
            ValueRangePalette value = (ValueRangePalette)e.NewValue;
            // The same non-null palette returns early; null passes through so SetPalette can
            // substitute the default.
            if ((series.m_palette == value) && (value != null)) return;
            series.SetPalette(value);
            series.FQB(32u);
        }

        internal static void FastContourZoneRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IntensitySeriesBase series = (IntensitySeriesBase)d;

            double value = (double)e.NewValue;
            if (series.m_dFastContourZoneRange == value) return;
            series.m_dFastContourZoneRange = value;
            series.FQB(0);
        }

        internal static void WireframeTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IntensitySeriesBase series = (IntensitySeriesBase)d;
            SurfaceWireframeType value = (SurfaceWireframeType)e.NewValue;
            if (series.m_wireframeType == value) return;
            series.m_wireframeType = value;
            series.FQB(64u);
        }

        internal static void WireframeLineStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IntensitySeriesBase series = (IntensitySeriesBase)d;

            LineStyle value = (LineStyle)e.NewValue;
            // As with the palette, only a repeat of the same non-null style is skipped; null is
            // replaced by SetWireframeLineStyle.
            if ((series.m_lineStyleWireframe == value) && (value != null)) return;

            series.SetWireframeLineStyle(value);

            series.FQB(0x60u);
        }

        internal static void InitialValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IntensitySeriesBase series = (IntensitySeriesBase)d;
            double value = (double)e.NewValue;
            if (series.m_dInitialValue == value) return;
            series.m_dInitialValue = value;
            // Clear overwrites every value and color, so changing InitialValue discards the
            // current data.
            series.Clear();
            series.FQB(0);
        }

        internal static void StencilChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IntensitySeriesBase series = (IntensitySeriesBase)d;

            IntensitySeriesStencil value = (IntensitySeriesStencil)e.NewValue;
            if ((series.m_intensitySeriesStencil == value) && (value != null)) return;
            
            series.SetStencil(value);
            
            // This callback is the only one here that sends the 16384 flag.
            series.FQB(16384u);
        }

        internal static void SizeXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IntensitySeriesBase series = (IntensitySeriesBase)d;

            // FQB runs only when the resulting column count differs from the one before the
            // resize.
            int curValue = series.m_iSizeX;
            series.ApplySizeX((int)e.NewValue);
            if (series.m_iSizeX != curValue)
                series.FQB(32u);
        }

        internal static void SizeYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IntensitySeriesBase series = (IntensitySeriesBase)d;

            int curValue = series.m_iSizeY;
            series.ApplySizeY((int)e.NewValue);
            if (series.m_iSizeY != curValue)
                series.FQB(32u);
        }

        internal static void ShowNodesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IntensitySeriesBase series = (IntensitySeriesBase)d;
            bool value = (bool)e.NewValue;
            if (series.m_bShowNodes == value) return;
            series.m_bShowNodes = value;
            series.FQB(64u);
        }

        internal static void ContourLineTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IntensitySeriesBase series = (IntensitySeriesBase)d;

            ContourLineType value = (ContourLineType)e.NewValue;

            // The public enum value is cast numerically to ContourLineTypeXY for both the
            // comparison and the stored field.
            if (series.m_contourLineType == (ContourLineTypeXY)value) return;

            series.m_contourLineType = (ContourLineTypeXY)value;
            // InvalidateData drops the contour cache, so a switch between PalettedLine and
            // ColorLine retraces levels with the new color source.
            series.InvalidateData();
            series.FQB(64u);
        }

        internal static void ContourLineStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IntensitySeriesBase series = (IntensitySeriesBase)d;

            LineStyle value = (LineStyle)e.NewValue;
            if ((series.m_contourLineStyle == value) && (value != null)) return;

            series.SetContourLineStyle(value);

            series.FQB(64u);
        }

        /// <summary>
        /// Coercion for FastContourZoneRange: for example -2.5 becomes 0.0, while 0.0 and positive
        /// values pass unchanged.
        /// </summary>
        internal static object YWB(DependencyObject d, object value)
        {
            var coerced = (double)value;

            if (coerced < 0.0) coerced = 0.0;
            return coerced;
        }

        /// <summary>
        /// Coercion for SizeX and SizeY: negative sizes become 0, which CreateNewDataArray accepts
        /// as an empty dimension.
        /// </summary>
        internal static object ZWB(DependencyObject d, object value)
        {
            var coerced = (int)value;

            if (coerced < 0) coerced = 0;
            return coerced;
        }

        /// <summary>
        /// Mouse has been moved to over different intensity series cell.
        /// </summary>
        [Description("Mouse has been moved to over different intensity series cell.")]
        public virtual event MouseTraceCellChangedHandler MouseTraceCellChanged;
        /// <summary>
        /// Delegate for MouseTraceCellChanged event.
        /// </summary>
        [Description("Delegate for MouseTraceCellChanged event.")]
        public delegate void MouseTraceCellChangedHandler(IntensitySeriesBase sender, int mouseX, int mouseY, int newCellColumn, int newCellRow, int nearestDataColumnIndex, int nearestDataRowIndex, IntensityPoint nearestCellCorner, float nearestCellCornerCoordX, float nearestCellCornerCoordY);


        /// <summary>
        /// Replaces m_data with a new sizeX by sizeY grid; each point's Y is set to the initial
        /// value and its Color to the tone color, while X and Value stay 0. For 3 by 2 that is six
        /// points. The size fields follow the new dimensions.
        /// </summary>
        public virtual void CreateNewDataArray(int sizeX, int sizeY)
        {
            m_data = new IntensityPoint[sizeX, sizeY];
            Color colorTone = ConversionRoutines.A(m_toneColor);

            for (int y = 0; y < sizeY; ++y)
                for (int x = 0; x < sizeX; ++x)
                {
                    m_data[x, y].Y = m_dInitialValue;
                    m_data[x, y].Color = colorTone;
                }
            m_iSizeX = sizeX;
            m_iSizeY = sizeY;
        }


        /// <summary>
        /// Get minimum and maximum values. Is overriden in subclasses.
        /// </summary>
        public virtual bool GetMinimumsAndMaximums(out double minX, out double maxX, out double minY, out double maxY, out double minValue, out double maxValue)
        {
            // The base class reports no range: all outputs are 0 and the result is false.
            minX = 0.0;
            maxX = 0.0;
            minY = 0.0;
            maxY = 0.0;
            minValue = 0.0;
            maxValue = 0.0;
            return false;
        }

        /// <summary>
        /// Enlargen or shorten the array.
        /// </summary>
        private void ResizeDataArray(int sizeX, int sizeY)
        {
            //No data is set.
            int sizeXCurrent = 0;
            // Copies the overlapping block into a temporary array, reallocates through
            // CreateNewDataArray, then restores it. Growing 3 by 2 to 5 by 4 keeps the 3 by 2
            // block; the new cells get the initial Y and the tone color, and every old cell's
            // color is reset to the tone color too.
            int sizeYCurrent = 0;
            if (m_data != null)
            {
                sizeXCurrent = m_data.GetLength(0);
                sizeYCurrent = m_data.GetLength(1);
            }

            if (sizeX == sizeXCurrent && sizeY == sizeYCurrent)
                return;   //Nothing to do.

            // The temporary array has the old dimensions, which always cover the overlap copied
            // into it.
            IntensityPoint[,] arrayCopy = new IntensityPoint[sizeXCurrent, sizeYCurrent];
            int maxY = sizeY;
            if (sizeYCurrent < maxY)
                maxY = sizeYCurrent;
            int maxX = sizeX;
            if (sizeXCurrent < maxX)
                maxX = sizeXCurrent;


            // The overlap is the smaller size in each dimension, so both shrinking and growing
            // stay in bounds.
            for (int y = 0; y < maxY; ++y)
                for (int x = 0; x < maxX; ++x)
                {
                    arrayCopy[x, y].X = m_data[x, y].X;
                    arrayCopy[x, y].Y = m_data[x, y].Y;
                    arrayCopy[x, y].Value = m_data[x, y].Value;
                }

            //Allocate new buffer.
            CreateNewDataArray(sizeX, sizeY);

            //Copy back old values.
            for (int y = 0; y < maxY; ++y)
                for (int x = 0; x < maxX; ++x)
                {
                    // Every series keeps its old Y values.
                    m_data[x, y].Y = arrayCopy[x, y].Y;
                }

            // Only a mesh series also keeps its old X and Value; for other series those fields
            // restart at 0.
            if (this is IntensityMeshSeries)
            {
                //Also X and Value.
                for (int y = 0; y < maxY; ++y)
                    for (int x = 0; x < maxX; ++x)
                    {
                        m_data[x, y].X = arrayCopy[x, y].X;
                        m_data[x, y].Value = arrayCopy[x, y].Value;
                    }
            }
        }

        /// <summary>
        /// Negative sizes are clamped to 0; the array is created or resized, and the Data property
        /// and the change notification with flag 32 fire only when a dimension actually changes.
        /// </summary>
        public void SetSize(int sizeX, int sizeY)
        {
            if (sizeX < 0) sizeX = 0;
            if (sizeY < 0) sizeY = 0;


            int curX = m_iSizeX;
            int curY = m_iSizeY;

            if (m_data == null)
                CreateNewDataArray(sizeX, sizeY);
            else
                ResizeDataArray(sizeX, sizeY);

            if (m_data != null)
            {
                m_iSizeX = m_data.GetLength(0);
                m_iSizeY = m_data.GetLength(1);
            }


            // Comparing with the sizes taken before the resize skips notification when the call
            // asked for the current size.
            if (m_iSizeX != curX || m_iSizeY != curY)
            {
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(m_lockPointsChanged, ref lockTaken);
                    m_bAddingPoints = true;
                    SetCurrentValue(DataProperty, m_data);
                }
                finally
                {
                    if (lockTaken) System.Threading.Monitor.Exit(m_lockPointsChanged);
                }
                ChildPropertyChanged(this, this, 32u, "");
            }
        }

        #region Dispose

        /// <summary>
        /// Release dynamic rendering GPU resources created at static buffers update routine.
        /// </summary>
        protected void DisposeStaticBuffers(int sweepPageIndex)
        {
            //Dispose only specified sweep page.
            if (sweepPageIndex == 0)
            {
                #region Dispose buffers.

                //Surface vertex buffer.
                if (WG != null) { WG.Dispose(); WG = null; }
                //Surface index buffer.
                if (YG != null) { YG.Dispose(); YG = null; }
                //Cross-triangulated index buffer.
                if (AH != null) { AH.Dispose(); AH = null; }
                #endregion
            }
            else
            {
                #region Dispose buffers.

                //Surface vertex buffer.
                if (XG != null) { XG.Dispose(); XG = null; }
                //Surface index buffer.
                if (ZG != null) { ZG.Dispose(); ZG = null; }
                //Cross-triangulated index buffer.
                if (BH != null) { BH.Dispose(); BH = null; }
                #endregion
            }
        }
        #endregion



        /// <summary>
        /// Scales value against range onto a 2^31 scale: 0.25 with range 1 gives 536870912. Results
        /// above 2^31 are capped at 2^31 before the conversion to int.
        /// </summary>
        internal static int RWB(double value, double range)
        {
            double scaled = (value * 2147483648) / range;
            if (scaled > 2147483648) scaled = 2147483648;
            return (int)scaled;
        }


        /// <summary>
        /// Builds the graphics of one sweep page from m_data. Vertices are the screen positions of
        /// the points in row-major order carrying the point's value and, for some fill styles, a
        /// color; two triangles per cell form the surface. Whether it is uploaded to GPU buffers or
        /// kept as CPU graphics in MG/NG depends on the optimization, the GPU index limit and mouse
        /// interaction. Wireframe and contour lines are built from the same screen points, and the
        /// page's LG flag is cleared at the end.
        /// </summary>
        internal virtual void EPB(double xAxisMin, double xAxisMax, int sweepPageIndex, float graphSegmentTop, float graphSegmentHeight)
        {
            int sizeX = 0, sizeZ = 0;

            //Clear buffers.
            WWB(sweepPageIndex);

            XI graphic = null;
            XI illuminationGraphic = null;
            XI indicatorGraphic = null;

            // Leaving after WWB means a missing chart, renderer, view, axis or Y axis index leaves
            // this page empty.
            if (m_iAssignYAxisIndex < 0 || B == null || B.m_rd == null || B.m_viewXY == null || IB == null || JB == null)
                return;

            if (m_data == null)
                return;

            sizeX = m_data.GetLength(0);
            sizeZ = m_data.GetLength(1);

            int pointCount = sizeX * sizeZ;
            uint[] polygonIndices;

            // A 4 by 3 grid gives 3 * 2 * 2 = 12 triangles. A single column or row gives 0, and
            // the page is marked current with nothing built.
            int indexValue = (sizeX - 1) * (sizeZ - 1) * 2;		//Triangle count.
            if (indexValue == 0)
            {
                graphic = null;
                LG[sweepPageIndex] = false;
                return;
            }

            // The GPU limit is the value returned by B.m_rd.OE(), checked in
            // CheckSurfaceSizeForGPU against three indices per triangle.
            bool gpuSupportsIndexCount = CheckSurfaceSizeForGPU(sizeX, sizeZ);
            bool dynamicDataOptimization = (m_optimization == IntensitySeriesOptimization.StaticData || m_optimization == IntensitySeriesOptimization.DynamicValuesData) ? gpuSupportsIndexCount : false;
            // Hit-testing in IsMouseOver and XWB reads MG and NG, which stay null after an upload,
            // so mouse interaction keeps the CPU graphics.
            if (m_bMouseInteraction)
                dynamicDataOptimization = false; //Use cpu rendering.

            #region Generate point colors from source points.

            int[] barsSourcePointColors = null;
            // The fast color and fast paletted zone contour types need the filled surface, so they
            // force it to be built even when the fill style is None.
            bool nodeColoringNeeded = (m_contourLineType == ContourLineTypeXY.FastColorZones || m_contourLineType == ContourLineTypeXY.FastPalettedZones);
            // Per-point colors are collected only when the fill or the wireframe is colored from
            // the source points; the index z * sizeX + x matches the vertex order used below.
            if ((m_fillStyle == IntensityFillStyle.FromSurfacePoints) || (m_wireframeType == SurfaceWireframeType.WireframeSourcePointColored || m_wireframeType == SurfaceWireframeType.DotsSourcePointColored))
            {
                barsSourcePointColors = new int[pointCount];
                //Get point colors.
                int pointIndex = 0;
                for (int z = 0; z < sizeZ; z++)
                    for (int x = 0; x < sizeX; x++)
                    {
                        IntensityPoint sp = m_data[x, z];
                        if ((LH != null))
                        {
                            if (MH == IntensityGridValuesDataOrder.ColumnsRows)
                                barsSourcePointColors[pointIndex] = LH[x][z];
                            else
                                barsSourcePointColors[pointIndex] = LH[z][x];
                        }
                        else barsSourcePointColors[pointIndex] = ConversionRoutines.C(sp.Color).ToArgb();
                        pointIndex++;
                    }
            }
            #endregion



            #region Surface vertex buffer

            // Mouse interaction also forces the surface, because it is what the hit-tests run
            // against.
            bool createSurface = (m_fillStyle != IntensityFillStyle.None) || nodeColoringNeeded || m_bMouseInteraction;

            //Convert data points to screen coordinates.
            PointFloat[,] surfacePointsScreenSpace = B.m_viewXY.ZFC(m_data, graphSegmentTop, graphSegmentHeight, xAxisMin, xAxisMax, IB, JB);
            if (createSurface)
            {
                //Create surface polygon.
                graphic = new XI();
                // One vertex per grid point, in the same row-major order as the color array and
                // the vertex buffers.
                graphic.H = new LE[pointCount];
                graphic.A = DI.H;

                //Color.
                if (m_fillStyle == 0 || m_fillStyle == IntensityFillStyle.Toned)
                {
                    // Fill value 0 or Toned paints every vertex with the tone color;
                    // FromSurfacePoints sets the color per vertex below, and other styles leave it
                    // at its default here.
                    int toneColor = m_toneColor.ToArgb();
                    for (int vertexIndex = 0; vertexIndex < pointCount; vertexIndex++)
                    {
                        graphic.H[vertexIndex].H = toneColor;
                    }
                }

                //Geometry.
                bool useSurfaceColors = m_fillStyle == IntensityFillStyle.FromSurfacePoints;
                int vertexIndex2 = 0;
                for (int z = 0; z < sizeZ; z++)
                    for (int x = 0; x < sizeX; x++)
                    {
                        // Screen position comes from the converted point, and the value field
                        // comes from KH when present, in the order MH selects, or else from the
                        // point's Value.
                        IntensityPoint sp = m_data[x, z];
                        graphic.H[vertexIndex2].B = surfacePointsScreenSpace[x, z].X;
                        graphic.H[vertexIndex2].C = surfacePointsScreenSpace[x, z].Y;
                        graphic.H[vertexIndex2].G = 1;

                        //Set values for data point.
                        if ((KH != null))
                        {
                            if (MH == IntensityGridValuesDataOrder.ColumnsRows)
                                graphic.H[vertexIndex2].J = (float)KH[x][z];
                            else
                                graphic.H[vertexIndex2].J = (float)KH[z][x];
                        }
                        else graphic.H[vertexIndex2].J = (float)sp.Value;

                        if (useSurfaceColors && barsSourcePointColors != null) graphic.H[vertexIndex2].H = barsSourcePointColors[vertexIndex2];

                        vertexIndex2++;
                    }


                //Setup triangle indices.
                int polygonIndex = 0;
                // Three indices per triangle: the 4 by 3 example needs 36.
                int indexValue2 = indexValue * 3;
                polygonIndices = new uint[indexValue2];

                // The cross list is built only with cross-triangulation. When the optimization
                // allows GPU upload and the index count exceeds the value of B.m_rd.OE(), a
                // performance warning is reported but the build goes on.
                uint[] crossIndices = null;
                if ((m_optimization == IntensitySeriesOptimization.StaticData || m_optimization == IntensitySeriesOptimization.DynamicValuesData))
                { if (indexValue2 > B.m_rd.OE()) B.ZYC(ErrorType.PerformanceWarning, this, string.Format(DK.B(5330), indexValue2, B.m_rd.OE()), "", false); }
                //Create index data.


                bool xReversed = IB.m_bReversed; // X axis reversed, use the other triangle orientation.


                // For cell (0, 0) of a grid 4 wide, the non-reversed triangles are (0, 1, 4) and
                // (4, 1, 5), splitting along the diagonal from vertex 1 to vertex 4.
                for (int z = 0; z < sizeZ - 1; z++)
                    for (int x = 0; x < sizeX - 1; x++)
                    {
                        polygonIndices[polygonIndex] = (uint)(z * sizeX + x);
                        polygonIndices[polygonIndex + 3] = (uint)((z + 1) * sizeX + x);

                        // A reversed X axis mirrors the screen positions, so the second and third
                        // index of each triangle swap to keep the winding consistent: (0, 4, 1)
                        // and (4, 5, 1).
                        if (xReversed)
                        {
                            polygonIndices[polygonIndex + 2] = (uint)(z * sizeX + x + 1);
                            polygonIndices[polygonIndex + 1] = (uint)((z + 1) * sizeX + x);

                            polygonIndices[polygonIndex + 5] = (uint)(z * sizeX + x + 1);
                            polygonIndices[polygonIndex + 4] = (uint)((z + 1) * sizeX + x + 1);
                        }
                        else
                        {
                            polygonIndices[polygonIndex + 1] = (uint)(z * sizeX + x + 1);
                            polygonIndices[polygonIndex + 2] = (uint)((z + 1) * sizeX + x);

                            polygonIndices[polygonIndex + 4] = (uint)(z * sizeX + x + 1);
                            polygonIndices[polygonIndex + 5] = (uint)((z + 1) * sizeX + x + 1);
                        }
                        polygonIndex += 6;
                    }

                int crossIndex = 0;
                if (m_bUseCrossTriangulating)
                {
                    //Create cross-triangulated version of polygon.
                    crossIndices = new uint[indexValue2];
                    // The cross version splits each cell along the other diagonal: for cell (0, 0)
                    // of a grid 4 wide it gives (0, 1, 5) and (0, 5, 4), swapped in the same way
                    // when X is reversed.
                    for (int z = 0; z < sizeZ - 1; z++)
                        for (int x = 0; x < sizeX - 1; x++)
                        {
                            crossIndices[crossIndex] = (uint)(z * sizeX + x);
                            crossIndices[crossIndex + 3] = (uint)(z * sizeX + x);

                            if (xReversed)
                            {
                                crossIndices[crossIndex + 2] = (uint)(z * sizeX + x + 1);
                                crossIndices[crossIndex + 1] = (uint)((z + 1) * sizeX + x + 1);

                                crossIndices[crossIndex + 5] = (uint)((z + 1) * sizeX + x + 1);
                                crossIndices[crossIndex + 4] = (uint)((z + 1) * sizeX + x);
                            }
                            else
                            {
                                crossIndices[crossIndex + 1] = (uint)(z * sizeX + x + 1);
                                crossIndices[crossIndex + 2] = (uint)((z + 1) * sizeX + x + 1);

                                crossIndices[crossIndex + 4] = (uint)((z + 1) * sizeX + x + 1);
                                crossIndices[crossIndex + 5] = (uint)((z + 1) * sizeX + x);
                            }
                            crossIndex += 6;
                        }
                }


                // The renderer kind returned by B.m_rd.NE() decides whether the indices are stored
                // as they are in K or converted by XF.T into J.
                if (B.m_rd.NE() == WI.B)
                    graphic.K = polygonIndices;
                else
                    graphic.J = XF.T(polygonIndices);

                LE[] immutableGraphicVertexData = graphic.H;   //Keep vertex data before the graphic is split.

                // When the grid exceeds the GPU index limit, XF.G breaks the graphic into smaller
                // ones, which also rules out GPU upload, since dynamicDataOptimization then stays
                // false.
                if (!gpuSupportsIndexCount)
                    graphic = XF.G(graphic, false); //Break polygon into smaller sub polygons.



                if (m_bUseCrossTriangulating)
                {
                    //Create cross-triangulated version of polygon.
                    illuminationGraphic = new XI();
                    // The cross graphic shares the unsplit vertex array, since its indices refer
                    // to the original vertex numbering.
                    illuminationGraphic.H = immutableGraphicVertexData;
                    illuminationGraphic.A = DI.H;

                    if (B.m_rd.NE() == WI.B)
                        illuminationGraphic.K = crossIndices;
                    else
                        illuminationGraphic.J = XF.T(crossIndices);

                    if (!gpuSupportsIndexCount)
                        illuminationGraphic = XF.G(illuminationGraphic, false); //Break polygon into smaller sub polygons.
                }

                // On upload, the vertex buffer and index buffers of this page are created from the
                // graphic and the graphic is then dropped, so MG or NG stays null for this page.
                if (dynamicDataOptimization)
                {
                    if (sweepPageIndex == 0)
                    {
                        WG = B.m_rd.JK(WG, graphic, false, out DG);
                        YG = B.m_rd.RK(YG, graphic, false);

                        if (m_bUseCrossTriangulating)
                            AH = B.m_rd.RK(AH, illuminationGraphic, false);
                    }
                    else
                    {
                        XG = B.m_rd.JK(XG, graphic, false, out DG);
                        ZG = B.m_rd.RK(ZG, graphic, false);

                        if (m_bUseCrossTriangulating)
                            BH = B.m_rd.RK(BH, illuminationGraphic, false);
                    }

                    m_staticSurfaceDrawDataType = (int)DI.H;
                    graphic = null;
                }


                // Node markers are fixed 5-pixel rectangles at every grid point, built from the
                // same screen points as the surface.
                if (m_bShowNodes)
                {
                    PointShapeStyle pointShapeStyle = new PointShapeStyle(null, Shape.Rectangle, System.Drawing.Color.White, System.Drawing.Color.Black, System.Drawing.Color.Gray, System.Drawing.Color.Black, 5, 5, 0, 45, GradientFillPoint.Edge, Direction.Down, null);

                    PointFloat[] pointsIndicator = ChartTools.Convert2DArrayTo1D(surfacePointsScreenSpace);
                    // Without source colors, every node gets white; the filled array is also what
                    // CreateWireframe receives below.
                    if (barsSourcePointColors == null)
                    {
                        barsSourcePointColors = new int[pointCount];
                        int whiteColor = System.Drawing.Color.White.ToArgb();
                        for (int i = 0; i < pointCount; i++) { barsSourcePointColors[i] = whiteColor; }
                    }

                    indicatorGraphic = B.m_rd.QI(pointsIndicator, pointShapeStyle, barsSourcePointColors);
                }
            }
            #endregion

            // Null entries here mean that part was not built, either because the surface was
            // uploaded or because that feature is off.
            if (sweepPageIndex == 0)
            {
                MG = graphic;
                OG = illuminationGraphic;
                UG = indicatorGraphic;
            }
            else
            {
                NG = graphic;
                PG = illuminationGraphic;
                VG = indicatorGraphic;
            }



            #region Wireframe


            // The wireframe is built even when no surface was needed, from the same screen points
            // and colors.
            XI wireframe = CreateWireframe(surfacePointsScreenSpace, sizeX, sizeZ, barsSourcePointColors);
            if (wireframe != null)
            {
                if (sweepPageIndex == 0) QG = wireframe;
                else RG = wireframe;
            }
            #endregion

            //Update contour line.
            XI[] contourPolylineGraphic = CreateContourLines(xAxisMin, xAxisMax, graphSegmentTop, graphSegmentHeight);
            // WWB cleared this page's contour graphics at the start, so a null result leaves the
            // page without contour lines.
            if (contourPolylineGraphic != null)
            {
                if (sweepPageIndex == 0) SG = contourPolylineGraphic;
                else TG = contourPolylineGraphic;
            }


            // Only this page is marked current; the other page keeps its own flag.
            LG[sweepPageIndex] = false;
        }

        internal System.Drawing.Drawing2D.DashStyle SWB(LinePattern pattern)
        {
            if (pattern == LinePattern.Dash)
                return System.Drawing.Drawing2D.DashStyle.Dash;
            else if (m_lineStyleWireframe.m_enumPattern == LinePattern.DashDot)
                return System.Drawing.Drawing2D.DashStyle.DashDot;
            else if (m_lineStyleWireframe.m_enumPattern == LinePattern.Dot)
                return System.Drawing.Drawing2D.DashStyle.Dot;
            else
                return System.Drawing.Drawing2D.DashStyle.Solid;
        }

        /// <summary>
        /// Asks the stencil to release its buffer data, if a stencil is set.
        /// </summary>
        public void InvalidateStencil()
        {
            if (m_intensitySeriesStencil != null) m_intensitySeriesStencil.UnallocateDrawYasBufferData();
        }

        /// <summary>
        /// Update wireframe.
        /// </summary>
        /// <param name="screenPoints">Data points in screen coordinates.</param>
        /// <param name="sizeX">Column count.</param>
        /// <param name="sizeZ">Row count.</param>
        /// <param name="pointColors">Source point colors.</param>
        private XI CreateWireframe(PointFloat[,] screenPoints, int sizeX, int sizeZ, int[] pointColors)
        {
            // Returns the wireframe graphic for the current type from the screen points, or null
            // when there is no renderer or the type is None. Line types join horizontal neighbors
            // within each row and vertical neighbors within each column; dot types put one vertex
            // at every grid point. pointColors is read only for the source-point-colored types,
            // which EPB always supplies; InvalidateValuesDataOnly passes null and only for the
            // paletted types.
            if (this.B == null || this.B.m_rd == null)
                return null;
            bool contourLineByPointColor = m_wireframeType == SurfaceWireframeType.WireframeSourcePointColored || m_wireframeType == SurfaceWireframeType.DotsSourcePointColored;

            XI graphicW = null;

            if ((m_wireframeType == SurfaceWireframeType.Wireframe) || (m_wireframeType == SurfaceWireframeType.WireframePalettedByValue) || (m_wireframeType == SurfaceWireframeType.WireframeSourcePointColored))
            {
                int lineColor = m_lineStyleWireframe.m_color.ToArgb();
                // A width above 1 or any pattern other than Solid sends every line type here,
                // which carries only positions and the line style, so no per-vertex color or value
                // reaches the wireframe.
                if ((m_lineStyleWireframe.m_fWidth > 1.0f) || (m_lineStyleWireframe.m_enumPattern != LinePattern.Solid))
                {
                    //Create wireframe lines.
                    graphicW = new XI();
                    graphicW.A = DI.C;
                    graphicW.G = m_lineStyleWireframe;

                    // A 4 by 3 grid has 3 * 3 horizontal and 4 * 2 vertical segments, 17 in all,
                    // so 34 points.
                    int count = ((sizeZ * (sizeX - 1)) + (sizeX * (sizeZ - 1))) * 2;        //Two points per line.
                    graphicW.F = new SharpDX.Vector2[count];


                    int pointCount3 = 0;

                    // Horizontal segments, row by row: each pairs point x - 1 with point x.
                    for (int z = 0; z < sizeZ; z++)
                        for (int x = 1; x < sizeX; x++)
                        {
                            graphicW.F[pointCount3].X = screenPoints[x - 1, z].X;
                            graphicW.F[pointCount3].Y = screenPoints[x - 1, z].Y;

                            graphicW.F[pointCount3 + 1].X = screenPoints[x, z].X;
                            graphicW.F[pointCount3 + 1].Y = screenPoints[x, z].Y;
                            pointCount3 += 2;
                        }

                    // Vertical segments, column by column: each pairs row z - 1 with row z.
                    for (int x = 0; x < sizeX; x++)
                        for (int z = 1; z < sizeZ; z++)
                        {
                            graphicW.F[pointCount3].X = screenPoints[x, z - 1].X;
                            graphicW.F[pointCount3].Y = screenPoints[x, z - 1].Y;

                            graphicW.F[pointCount3 + 1].X = screenPoints[x, z].X;
                            graphicW.F[pointCount3 + 1].Y = screenPoints[x, z].Y;
                            pointCount3 += 2;
                        }
                }
                else if ((m_wireframeType == SurfaceWireframeType.WireframePalettedByValue))
                {
                    //Create wireframe lines.
                    graphicW = new XI();
                    // Vertices here carry the data value from m_data instead of a color, one pair
                    // per segment, in the same segment order as above.
                    graphicW.A = DI.A;

                    int count = ((sizeZ * (sizeX - 1)) + (sizeX * (sizeZ - 1))) * 2;        //Two points per line.
                    LE[] wireframeVerticesPaletted = new LE[count];

                    int pointCount3 = 0;

                    for (int z = 0; z < sizeZ; z++)
                        for (int x = 1; x < sizeX; x++)
                        {
                            wireframeVerticesPaletted[pointCount3].B = screenPoints[x - 1, z].X;
                            wireframeVerticesPaletted[pointCount3].C = screenPoints[x - 1, z].Y;
                            wireframeVerticesPaletted[pointCount3].G = 1;
                            wireframeVerticesPaletted[pointCount3].J = (float)m_data[x - 1, z].Value;

                            wireframeVerticesPaletted[pointCount3 + 1].B = screenPoints[x, z].X;
                            wireframeVerticesPaletted[pointCount3 + 1].C = screenPoints[x, z].Y;
                            wireframeVerticesPaletted[pointCount3 + 1].G = 1;
                            wireframeVerticesPaletted[pointCount3 + 1].J = (float)m_data[x, z].Value;
                            pointCount3 += 2;
                        }

                    for (int x = 0; x < sizeX; x++)
                        for (int z = 1; z < sizeZ; z++)
                        {
                            wireframeVerticesPaletted[pointCount3].B = screenPoints[x, z - 1].X;
                            wireframeVerticesPaletted[pointCount3].C = screenPoints[x, z - 1].Y;
                            wireframeVerticesPaletted[pointCount3].G = 1;
                            wireframeVerticesPaletted[pointCount3].J = (float)m_data[x, z - 1].Value;

                            wireframeVerticesPaletted[pointCount3 + 1].B = screenPoints[x, z].X;
                            wireframeVerticesPaletted[pointCount3 + 1].C = screenPoints[x, z].Y;
                            wireframeVerticesPaletted[pointCount3 + 1].G = 1;
                            wireframeVerticesPaletted[pointCount3 + 1].J = (float)m_data[x, z].Value;
                            pointCount3 += 2;
                        }
                    graphicW.H = wireframeVerticesPaletted;
                }
                else
                {
                    //Create wireframe lines.
                    graphicW = new XI();
                    // Vertices here carry a color each: the source point's color for the
                    // point-colored type, otherwise the wireframe line color.
                    graphicW.A = DI.A;

                    int count = ((sizeZ * (sizeX - 1)) + (sizeX * (sizeZ - 1))) * 2;        //Two points per line.
                    YI[] wireframeVertices = new YI[count];


                    int pointCount3 = 0;

                    for (int z = 0; z < sizeZ; z++)
                        for (int x = 1; x < sizeX; x++)
                        {
                            wireframeVertices[pointCount3].B = screenPoints[x - 1, z].X;
                            wireframeVertices[pointCount3].C = screenPoints[x - 1, z].Y;
                            // z * sizeX + x is the row-major index EPB used when collecting the
                            // point colors.
                            if (contourLineByPointColor)
                                wireframeVertices[pointCount3].F = pointColors[z * sizeX + (x - 1)];
                            else
                                wireframeVertices[pointCount3].F = lineColor;

                            wireframeVertices[pointCount3 + 1].B = screenPoints[x, z].X;
                            wireframeVertices[pointCount3 + 1].C = screenPoints[x, z].Y;
                            if (contourLineByPointColor)
                                wireframeVertices[pointCount3 + 1].F = pointColors[z * sizeX + x];
                            else
                                wireframeVertices[pointCount3 + 1].F = lineColor;

                            pointCount3 += 2;
                        }

                    for (int x = 0; x < sizeX; x++)
                        for (int z = 1; z < sizeZ; z++)
                        {
                            wireframeVertices[pointCount3].B = screenPoints[x, z - 1].X;
                            wireframeVertices[pointCount3].C = screenPoints[x, z - 1].Y;
                            if (contourLineByPointColor)
                                wireframeVertices[pointCount3].F = pointColors[(z - 1) * sizeX + x];
                            else
                                wireframeVertices[pointCount3].F = lineColor;

                            wireframeVertices[pointCount3 + 1].B = screenPoints[x, z].X;
                            wireframeVertices[pointCount3 + 1].C = screenPoints[x, z].Y;
                            if (contourLineByPointColor)
                                wireframeVertices[pointCount3 + 1].F = pointColors[z * sizeX + x];
                            else
                                wireframeVertices[pointCount3 + 1].F = lineColor;

                            pointCount3 += 2;
                        }

                    // The renderer check B.m_rd.M() decides whether the vertices are stored as
                    // they are in C or converted by LF.H into B.
                    if (this.B.m_rd.M())
                        graphicW.C = wireframeVertices;
                    else
                        graphicW.B = LF.H(wireframeVertices);
                }
            }

            if (m_wireframeType == SurfaceWireframeType.Dots || m_wireframeType == SurfaceWireframeType.DotsPaletted || m_wireframeType == SurfaceWireframeType.DotsSourcePointColored)
            {
                // Paletted dots carry each point's value from m_data; the other two dot types
                // carry a color, as the line branch does.
                if (m_wireframeType == SurfaceWireframeType.DotsPaletted)
                {
                    //Create dots.
                    graphicW = new XI();
                    graphicW.A = DI.I;

                    // One dot per grid point: 12 for a 4 by 3 grid.
                    int count = sizeZ * sizeX;
                    LE[] wireframeVerticesPaletted = new LE[count];

                    int pointCount3 = 0;

                    for (int z = 0; z < sizeZ; z++)
                        for (int x = 0; x < sizeX; x++)
                        {
                            wireframeVerticesPaletted[pointCount3].B = screenPoints[x, z].X;
                            wireframeVerticesPaletted[pointCount3].C = screenPoints[x, z].Y;
                            wireframeVerticesPaletted[pointCount3].G = 1;
                            wireframeVerticesPaletted[pointCount3].J = (float)m_data[x, z].Value;

                            pointCount3 += 1;
                        }
                    graphicW.H = wireframeVerticesPaletted;
                }
                else
                {
                    int lineColor = m_lineStyleWireframe.m_color.ToArgb();
                    //Create dots.
                    graphicW = new XI();
                    graphicW.A = DI.I;

                    int count = sizeZ * sizeX;
                    YI[] wireframeVertices = new YI[count];

                    int pointCount3 = 0;


                    for (int z = 0; z < sizeZ; z++)
                        for (int x = 0; x < sizeX; x++)
                        {
                            wireframeVertices[pointCount3].B = screenPoints[x, z].X;
                            wireframeVertices[pointCount3].C = screenPoints[x, z].Y;

                            if (contourLineByPointColor)
                                wireframeVertices[pointCount3].F = pointColors[z * sizeX + x];
                            else
                                wireframeVertices[pointCount3].F = lineColor;

                            pointCount3++;
                        }

                    if (this.B.m_rd.M())
                        graphicW.C = wireframeVertices;
                    else
                        graphicW.B = LF.H(wireframeVertices);
                }
            }
            // The line and dot branches test disjoint wireframe types, so at most one of them
            // builds the result.
            return graphicW;
        }

        /// <summary>
        /// Update contour line.
        /// </summary>
        /// <param name="axisMin">X axis minimum.</param>
        /// <param name="axisMax">X axis maximum.</param>
        /// <param name="graphSegmentTop">Y axis top coordinate.</param>
        /// <param name="graphSegmentHeight">Y axis height.</param>
        private XI[] CreateContourLines(double axisMin, double axisMax, float graphSegmentTop, float graphSegmentHeight)
        {
            // Builds one polyline graphic per traced contour line for the PalettedLine and
            // ColorLine types and returns null for any other type, so callers that only store
            // non-null results keep their earlier graphics.
            if (B == null || B.m_viewXY == null || IB == null || JB == null)
                return null;


            if (m_contourLineType == ContourLineTypeXY.PalettedLine || m_contourLineType == ContourLineTypeXY.ColorLine)
            {
                // Levels are traced once and reused until DH is set to null; only the screen
                // mapping is redone for the given axis range.
                if (DH == null) DH = CalculateContourLevels();


                List<XI> graphics = new List<XI>();
                foreach (J level in DH)
                {
                    foreach (PointDouble2D[] polyline in level.B)
                    {
                        PointFloat[] screenPoints = B.m_viewXY.ZFC(polyline, graphSegmentTop, graphSegmentHeight, axisMin, axisMax, IB, JB).ToChartPoints();
                        // Each polyline gets its own unowned style taking the level's color and
                        // the width, pattern, pattern scale and anti-aliasing of the contour
                        // style.
                        LineStyle lineStyle = new LineStyle(null);
                        lineStyle.m_color = level.C;
                        lineStyle.m_fWidth = this.m_contourLineStyle.m_fWidth;
                        lineStyle.m_iPatternScale = this.m_contourLineStyle.m_iPatternScale;
                        lineStyle.m_enumPattern = this.m_contourLineStyle.m_enumPattern;
                        lineStyle.m_enumAntiAliasing = this.m_contourLineStyle.m_enumAntiAliasing;
                        XI graphicPolylines = B.m_rd.ZG(screenPoints, false, lineStyle, true, false);
                        // A null from the renderer skips that polyline, so the returned array can
                        // hold fewer graphics than there are polylines.
                        if (graphicPolylines != null) graphics.Add(graphicPolylines);
                    }
                }
                return graphics.ToArray();
            }
            return null;
        }

        /// <summary>
        /// One contour level: A holds the palette step value it was traced at, B the polylines
        /// traced at that value, and C the line color.
        /// </summary>
        internal class J
        {
            internal double A;

            internal List<PointDouble2D[]> B;

            internal System.Drawing.Color C;

            public J() { }
        }

        /// <summary>
        /// Records the grid size used, wraps every m_data point into a PJ grid, and traces one
        /// level per palette step; values from KH are not used here.
        /// </summary>
        private List<J> CalculateContourLevels()
        {
            m_iContourSizeX = m_data.GetLength(0);
            m_iContourSizeY = m_data.GetLength(1);

            List<J> levels = new List<J>();
            PJ[,] gridPoints = new PJ[m_iContourSizeX, m_iContourSizeY];

            for (int i = 0; i < m_iContourSizeX; i++)
                for (int j = 0; j < m_iContourSizeY; j++)
                {
                    gridPoints[i, j] = new PJ(m_data[i, j]);
                }


            // A palette with n steps yields n levels, traced at each step's m_dMaxValue in the
            // palette's order.
            foreach (PaletteStep paletteStep in m_palette.BJB)
            {
                J level = new J();
                //Define color of the contour line.
                level.C = paletteStep.m_color;

                //Alternative color.
                if (m_contourLineType == ContourLineTypeXY.ColorLine)
                    level.C = m_contourLineStyle.m_color;

                double paletteStepValue = paletteStep.m_dMaxValue;
                level.A = paletteStepValue;								//Set step value.
                RJ contourTracer = new RJ();
                // A fresh tracer is used for each level, each time with the same wrapped grid.
                level.B = contourTracer.L(paletteStepValue, gridPoints);
                levels.Add(level);
            }
            return levels;
        }

        #endregion


        #region IChartNode Members
        /// <summary>
        /// A change relayed by the palette invalidates the data. Flag 4096 also runs SHD on the
        /// palette. Flags 32 and 64 are always added before the change is passed on with this
        /// series as relayer.
        /// </summary>
        public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
        {
            if (relayer == m_palette) InvalidateData();
            if ((flags & 4096u) == 4096u)
            {
                m_palette.SHD();
            }
            flags = flags | 32u;
            flags = flags | 64u;

            base.ChildPropertyChanged(this, source, flags, param);
        }

        /// <summary>
        /// Re-owns all property objects and resolves the X and Y axis references from their
        /// assigned indices. A missing contour style is taken to mean the defaults were never
        /// built, so Construct creates all of them.
        /// </summary>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool consumed = base.SetSubNodeOwners(ownerNode);

            //Create missing property objects.
            if (m_contourLineStyle == null)
            {
                // Construct also creates the title, palette, wireframe style and stencil, so the
                // branch below is not needed here.
                Construct();
                consumed = true;
            }
            else
            {
                consumed |= m_palette.SetSubNodeOwners(this);
                consumed |= m_title.SetSubNodeOwners(this);
                consumed |= m_contourLineStyle.SetSubNodeOwners(this);
                consumed |= m_lineStyleWireframe.SetSubNodeOwners(this);
            }

            if (m_intensitySeriesStencil != null)
                consumed |= m_intensitySeriesStencil.SetSubNodeOwners(this);

            // The axis is resolved only when none is set yet and the assigned index is within the
            // view's axis list; otherwise IB stays null and EPB, XWB and the fast invalidations do
            // nothing.
            if ((IB == null) && (B != null && B.m_viewXY != null) && (B.m_viewXY.m_listXAxes != null) && (0 <= m_iAssignXAxisIndex && m_iAssignXAxisIndex < B.m_viewXY.m_listXAxes.Count))
                IB = B.m_viewXY.m_listXAxes[m_iAssignXAxisIndex];

            if ((JB == null) && (B != null && B.m_viewXY != null) && (B.m_viewXY.m_listYAxes != null) && (0 <= m_iAssignYAxisIndex && m_iAssignYAxisIndex < B.m_viewXY.m_listYAxes.Count))
                JB = B.m_viewXY.m_listYAxes[m_iAssignYAxisIndex];
            return consumed;
        }
        #endregion

        /// <summary>
        /// Check if surface is too large for rendering with given GPU card.
        /// </summary>
        /// <param name="gridSizeX">Grid column count.</param>
        /// <param name="gridSizeZ">Grid row count.</param>
        /// <returns>True, if the GPU supports the required index count.</returns>
        public bool CheckSurfaceSizeForGPU(int gridSizeX, int gridSizeZ)
        {
            // A 100 by 100 grid needs 2 * 99 * 99 = 19602 triangles, 58806 indices. Without a
            // chart or renderer the answer is false.
            int trianglesCount = ((2 * (gridSizeX - 1) * (gridSizeZ - 1)));
            int indexCount = trianglesCount * 3;
            if (B == null || B.m_rd == null) return false;
            if (B.m_rd.OE() < indexCount) return false;
            return true;
        }

        /// <summary>
        /// After the base test passes, a grid series first checks its CLB and DLB rectangles, edges
        /// inclusive; otherwise a hit-test with tolerance 1 runs against the page 0 and page 1
        /// surface graphics, which are null when the surface was uploaded to the GPU.
        /// </summary>
        public override bool IsMouseOver(int x, int y)
        {
            //Test that the container (polygon) is mouseovered, if not, skip test for individual cells.
            if (!base.IsMouseOver(x, y)) return false;

            if ((this is IntensityGridSeries))
            {
                IntensityGridSeries intensityGridSeries = ((IntensityGridSeries)(this));

                if ((intensityGridSeries.m_data != null || intensityGridSeries.KH != null))
                {
                    if (intensityGridSeries.CLB != System.Drawing.RectangleF.Empty)
                    {
                        if ((intensityGridSeries.CLB.Left <= x && x <= intensityGridSeries.CLB.Left + intensityGridSeries.CLB.Width) &&
                            (intensityGridSeries.CLB.Top <= y && y <= intensityGridSeries.CLB.Top + intensityGridSeries.CLB.Height)
                            )
                        {
                            return true;
                        }
                    }
                    if (intensityGridSeries.DLB != System.Drawing.RectangleF.Empty)
                    {
                        if ((intensityGridSeries.DLB.Left <= x && x <= intensityGridSeries.DLB.Left + intensityGridSeries.DLB.Width) &&
                            (intensityGridSeries.DLB.Top <= y && y <= intensityGridSeries.DLB.Top + intensityGridSeries.DLB.Height)
                            )
                        {
                            return true;
                        }
                    }
                }
            }

            int pointIndex;
            if (MG != null)
                if (LF.Q(MG, x, y, 1, out pointIndex)) return true;
            if (NG != null)
                if (LF.Q(NG, x, y, 1, out pointIndex)) return true;

            return false;
        }

        /// <summary>
        /// Always reports no hit, with distance, row and column set to -1.
        /// </summary>
        internal bool FPB(int screenX, int screenY, SharpDX.Ray ray, out float distance, out int rowIndex, out int columnIndex)
        {
            distance = -1;
            rowIndex = -1;
            columnIndex = -1;
            return false;
        }

        /// <summary>
        /// Fills the grid with one point per pixel, X and Y spread evenly over the given ranges and
        /// the value taken from the pixel brightness. It returns false for a null bitmap or one
        /// smaller than 2 pixels in either direction, since the spacing divides by width - 1 and
        /// height - 1.
        /// </summary>
        public unsafe bool SetHeightDataFromBitmap(double xMin, double xMax, double yMin, double yMax, double intensityMin, double intensityMax, Bitmap bitmapIn, BitmapAntialiasOptions options)
        {
            if (bitmapIn == null) return false;
            Bitmap bitmap = bitmapIn;

            // Conversion to 32-bit ARGB gives every pixel the fixed four-byte layout that the
            // pointer reads below depend on.
            if (bitmapIn.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb)
                bitmap = (Bitmap)ChartTools.ConvertImageToFormat32bppArgb(bitmapIn);

            if (options != null)
                bitmap = ChartTools.AntiAliasBitmap(bitmap, options);

            int iWidth = bitmap.Width;
            int iHeight = bitmap.Height;
            if (iWidth < 2 || iHeight < 2)
                return false;

            // A grid series also gets its X and Y ranges from the same bounds.
            if (this is IntensityGridSeries)
                ((IntensityGridSeries)this).SetRangesXY(xMin, xMax, yMin, yMax);

            bool lockTaken = false;
            try
            {
                // m_lockData is held while m_data is replaced and the properties updated.
                System.Threading.Monitor.Enter(m_lockData, ref lockTaken);

                m_data = new IntensityPoint[iWidth, iHeight];


                BitmapData data = bitmap.LockBits(new Rectangle(0, 0, iWidth, iHeight), ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                byte* pBase = (byte*)data.Scan0;
                int stride = data.Stride;

                //We must start from top rows, for Y axes coordinates work correctly.
                int rowIndex = iHeight - 1;

                double xValue = 0.0;
                double yValue = 0.0;
                double zValue = 0.0;

                for (int y = 0; y < iHeight; y++)
                {
                    // With height 3 over Y 0 to 10, the top bitmap row gets rowIndex 2 and Y = 10,
                    // the bottom row rowIndex 0 and Y = 0.
                    yValue = yMin + (yMax - yMin) * rowIndex / (iHeight - 1);

                    for (int x = 0; x < iWidth; x++)
                    {
                        xValue = xMin + (xMax - xMin) * x / (iWidth - 1);

                        // A 32-bit ARGB pixel is stored in memory as blue, green, red, alpha.
                        byte b = *(pBase + y * stride + x * 4 + 0);
                        byte g = *(pBase + y * stride + x * 4 + 1);
                        byte r = *(pBase + y * stride + x * 4 + 2);
                        byte alpha = *(pBase + y * stride + x * 4 + 3);
                        // 765 is 3 * 255, the largest channel sum: a pure red pixel over an
                        // intensity range of 0 to 300 gives 0 + 300 * 255 / 765 = 100.
                        zValue = intensityMin + (intensityMax - intensityMin) * (r + b + g) / 765.0;

                        // The pixel's own color, alpha included, is kept as the point color.
                        m_data[x, rowIndex] = new IntensityPoint(xValue, yValue, zValue, Color.FromArgb(alpha, r, g, b));

                    }

                    rowIndex--;
                }

                bitmap.UnlockBits(data);

                m_iSizeX = iWidth;
                m_iSizeY = iHeight;

                // Setting Data runs DataChanged, which clears KH and invalidates; the size
                // properties are then set explicitly as well.
                SetCurrentValue(DataProperty, m_data);


                SetCurrentValue(SizeXProperty, m_iSizeX);
                SetCurrentValue(SizeYProperty, m_iSizeY);
            }
            finally
            {
                if (lockTaken) System.Threading.Monitor.Exit(m_lockData);
            }
            InvalidateData();
            return true;
        }


        /// <summary>
        /// Releases the page's GPU buffers and drops all its CPU graphics, giving EPB an empty page
        /// to rebuild.
        /// </summary>
        internal void WWB(int sweepPageIndex)
        {
            DisposeStaticBuffers(sweepPageIndex);

            if (sweepPageIndex == 0)
            {
                MG = null;
                OG = null;
                SG = null;
                UG = null;
                QG = null;
            }
            else
            {
                NG = null;
                PG = null;
                TG = null;
                VG = null;
                RG = null;
            }
        }

        /// <summary>
        /// Runs the base mouse handling, then updates mouse-over state, the traced cell, the
        /// nearest corner and the drag state. It raises MouseTraceCellChanged when any of the four
        /// traced indices differ from their earlier values while the state is not Idle.
        /// </summary>
        internal override bool LOB(System.Windows.Input.MouseEventArgs e, MouseEventType eventType, HI hitInfo, bool cursorSet, bool mouseOverBlocked)
        {
            //Base implementation.
            bool regularMouseOver = base.LOB(e, eventType, hitInfo, cursorSet, mouseOverBlocked);
            bool bHandleCellChanged = false;

            // Earlier indices are saved because XWB overwrites EH and FH through its out
            // parameters.
            int iCellIndexXPre = EH;
            int iCellIndexYPre = FH;

            int iPointIndexXPre = GH;
            int iPointIndexYPre = HH;


            float iCellCoordX = 0;
            float iCellCoordY = 0;

            // A default point is reported when no cell corner was found, as happens on the
            // pixel-rendering path.
            IntensityPoint nearestPoint = new IntensityPoint();

            // A blocked mouse-over counts as not over, even when the geometry hit-test succeeds.
            m_bMouseOver = IsMouseOver(m_iMouseX, m_iMouseY) && !mouseOverBlocked;

            bool leftPressed = e.LeftButton == System.Windows.Input.MouseButtonState.Pressed;
            bool rightPressed = e.RightButton == System.Windows.Input.MouseButtonState.Pressed;

            if (m_bTraceMouseCell && m_bMouseOver)
            {
                int shapeindex = 0;
                bool extended;
                // On failure XWB leaves EH and FH at -1, or at 0 when the chart or an axis is
                // missing.
                bool handlingMouse = XWB(m_iMouseX, m_iMouseY, out EH, out FH, out shapeindex, out extended);
                if (handlingMouse && B != null && IB != null && JB != null)
                {
                    // On the triangle path the four corners of the hit cell are compared; the
                    // pixel-rendering path sets only the cell and keeps the earlier GH and HH.
                    if (!extended)
                    {
                        //We decide what point of four points is nearest to mouse coordinates and report that one.
                        PointDouble2D[] pointsSelected = new PointDouble2D[4];
                        // Corner order: 0 is (EH, FH), 1 is (EH + 1, FH), 2 is (EH, FH + 1), 3 is
                        // (EH + 1, FH + 1); the branches below map the winning index back to these
                        // grid indices.
                        pointsSelected[0].X = m_data[EH, FH].X;
                        pointsSelected[0].Y = m_data[EH, FH].Y;
                        pointsSelected[1].X = m_data[EH + 1, FH].X;
                        pointsSelected[1].Y = m_data[EH + 1, FH].Y;
                        pointsSelected[2].X = m_data[EH, FH + 1].X;
                        pointsSelected[2].Y = m_data[EH, FH + 1].Y;
                        pointsSelected[3].X = m_data[EH + 1, FH + 1].X;
                        pointsSelected[3].Y = m_data[EH + 1, FH + 1].Y;

                        double minRelativeX = IB.m_dMinimum;
                        double maxRelativeX = IB.m_dMaximum;
                        double twoDataSets = maxRelativeX - minRelativeX;
                        // A hit on page 1 maps the corners with the X range moved one full span to
                        // the right, the same shift the page 1 graphics use.
                        if (shapeindex == 1)
                        {
                            minRelativeX += twoDataSets;
                            maxRelativeX += twoDataSets;
                        }

                        float topYCoordinate = 0;
                        float heightGraphSegment = 0;
                        JB.GetGraphSegmentTopAndHeight(out topYCoordinate, out heightGraphSegment);

                        PointFloat[] screenSpaceCoordinates = B.m_viewXY.ZFC(pointsSelected, topYCoordinate, heightGraphSegment, minRelativeX, maxRelativeX, IB, JB).ToChartPoints();

                        Single xTest = m_iMouseX;
                        Single yTest = m_iMouseY;

                        Single dist;
                        float distMin = float.MaxValue;
                        int nearestIndex = 0;
                        // Squared screen distances are enough to rank the corners; the strict
                        // comparison keeps the lower index on a tie.
                        for (int i = 0; i < 4; ++i)
                        {
                            dist = (xTest - screenSpaceCoordinates[i].X) * (xTest - screenSpaceCoordinates[i].X) +
                                    (yTest - screenSpaceCoordinates[i].Y) * (yTest - screenSpaceCoordinates[i].Y);
                            if (dist < distMin)
                            {
                                distMin = dist;
                                nearestIndex = i;

                                iCellCoordX = screenSpaceCoordinates[i].X;
                                iCellCoordY = screenSpaceCoordinates[i].Y;
                            }
                        }

                        if (nearestIndex == 0)
                        {
                            GH = EH;
                            HH = FH;

                        }
                        else if (nearestIndex == 1)
                        {
                            GH = EH + 1;
                            HH = FH;
                        }
                        else if (nearestIndex == 2)
                        {
                            GH = EH;
                            HH = FH + 1;
                        }
                        else if (nearestIndex == 3)
                        {
                            GH = EH + 1;
                            HH = FH + 1;
                        }
                        nearestPoint = m_data[GH, HH];
                    }
                    // Entering the series from Idle moves it to IdleMouseOver; other states such
                    // as Drag are kept.
                    if (K == ObjectMouseState.Idle) K = ObjectMouseState.IdleMouseOver;
                }
            }
            else if (m_bMouseOver)
            {
                if (K == ObjectMouseState.Idle) K = ObjectMouseState.IdleMouseOver;
            }
            else
            {
                // Leaving the series returns it to Idle unless it is being dragged with a button
                // held.
                if ((!leftPressed && !rightPressed) || K != ObjectMouseState.Drag)
                    K = ObjectMouseState.Idle;
            }

            if (K != ObjectMouseState.Idle)
            {
                if (eventType == MouseEventType.Move)
                {
                    // Moving with the left button held starts a drag unless dragging is disabled,
                    // and shows the No cursor if no other handler set one.
                    if (leftPressed && !m_bDisableDragging)
                    {
                        K = ObjectMouseState.Drag;
                        if (!cursorSet && this.B != null)
                        {
                            SetChartCursor(System.Windows.Input.Cursors.No);
                        }
                    }
                }


                if (m_bTraceMouseCell)
                {
                    // Any change of cell or nearest point counts, so moving between corners of the
                    // same cell also raises the event.
                    if ((EH != iCellIndexXPre) || (FH != iCellIndexYPre) || (GH != iPointIndexXPre) || (HH != iPointIndexYPre))
                    {
                        bHandleCellChanged = true;
                        M = true;
                    }
                }
            }

            // The event is raised through the chart with the arguments in the delegate's parameter
            // order.
            if ((bHandleCellChanged) && (MouseTraceCellChanged != null) && (B != null))
                B.YXC(MouseTraceCellChanged, new object[] { this, m_iMouseX, m_iMouseY, EH, FH, GH, HH, nearestPoint, iCellCoordX, iCellCoordY });

            //Abort event chain if handled.
            if (regularMouseOver) return true;
            // A true result from the base handler wins; otherwise true means a cell change was
            // raised.
            return bHandleCellChanged;
        }

        /// <summary>
        /// Finds the grid cell under a screen point and the sweep page it lies on. The grid
        /// subclass in pixel-rendering mode divides the axis-mapped area into equal cells; every
        /// other case hit-tests the page 1 and page 0 surface graphics and converts the hit index
        /// back into a row and column.
        /// </summary>
        internal bool XWB(int screenX, int screenY, out int columnIndex, out int rowIndex, out int segmentIndex, out bool extended)
        {
            extended = false;
            // Without a chart or axes, every output is 0 and the result is false.
            if (this.B == null || IB == null || JB == null)
            {
                columnIndex = (rowIndex = (segmentIndex = 0));
                return false;
            }
            columnIndex = -1;
            rowIndex = -1;
            segmentIndex = 0;

            //Mouse interaction is not allowed.
            if (!m_bMouseInteraction)
                return false;

            // Cell counts are one less than the point counts, taken from m_data or else from the
            // sizes set with KH or LH.
            int cellCountX = 0;
            int cellCountY = 0;

            int verticesPerRow = 0;
            int indicesPerRow = 0;
            int indexInRow = 0;

            if (m_data != null)
            {
                cellCountX = m_data.GetLength(0) - 1;
                cellCountY = m_data.GetLength(1) - 1;

                // Each cell has two triangles, so a row of cells spans 2 * cellCountX triangles
                // and three times that many indices.
                verticesPerRow = 2 * cellCountX;
                indicesPerRow = 3 * verticesPerRow;
            }
            else if (KH != null)
            {
                cellCountX = m_iSizeX - 1;
                cellCountY = m_iSizeY - 1;

                verticesPerRow = 2 * cellCountX;
                indicesPerRow = 3 * verticesPerRow;
            }
            else if (LH != null)
            {
                cellCountX = m_iSizeX - 1;
                cellCountY = m_iSizeY - 1;

                verticesPerRow = 2 * cellCountX;
                indicesPerRow = 3 * verticesPerRow;
            }

            IntensityGridSeries gridSeries = null;
            if (((this is IntensityGridSeries)))
            {
                gridSeries = ((IntensityGridSeries)(this));
                if (gridSeries.m_bPixelRendering)
                {
                    extended = true;

                    double xMin = IB.m_dMinimum;
                    double xMax = IB.m_dMaximum;

                    float xStart = IB.YFC(gridSeries.m_dXMin, xMin, xMax);
                    float xEnd = IB.YFC(gridSeries.m_dXMax, xMin, xMax);

                    float yStart = JB.ValueToCoord(gridSeries.m_dYMin);
                    float yEnd = JB.ValueToCoord(gridSeries.m_dYMax);

                    // Pixel cells cover the whole range with one cell per point: xStart 100 and
                    // xEnd 300 over 10 columns give width 20, and screen X 145 gives column 2.
                    float cellWidth = ((xEnd - xStart) / (cellCountX + 1));
                    float cellHeight = ((yEnd - yStart) / (cellCountY + 1));

                    float screenXf = screenX;								//Screen coordinates.
                    float screenYf = screenY;
                    columnIndex = (int)((screenXf - xStart) / cellWidth);
                    rowIndex = (int)((screenYf - yStart) / cellHeight);

                    // Indices up to cellCountX and cellCountY are accepted, since the pixel path
                    // has as many cells as points.
                    if (columnIndex >= 0 && columnIndex <= cellCountX && rowIndex >= 0 && rowIndex <= cellCountY)
                        return true;
                    return false;
                }
            }

            // Page 1 is tested before page 0; whichever graphic is hit also sets segmentIndex.
            List<XI> graphics = new List<XI>();
            if (NG != null)
                graphics.Add(NG);
            if (MG != null)
                graphics.Add(MG);
            int graphicCount = graphics.Count;
            float tolerance = 0.1f;//Screen measurement tolerance.

            for (int k = 0; k < graphicCount; k++)
            {
                XI graphic = graphics[k];
                if (graphic == MG)
                {
                    segmentIndex = 0;
                }
                else if (graphic == NG)
                {
                    segmentIndex = 1;
                }

                int pointIndex;
                if (LF.Q(graphic, screenX, screenY, tolerance, out pointIndex))
                {
                    //Decode point index to row and columns.
                    int pointIndex2 = pointIndex * 3;

                    // The hit index times three is treated as a position in the index list. A grid
                    // 4 wide has 18 indices per row, so hit index 7 gives position 21, row 1,
                    // offset 3 in the row, and column 3 / 6 = 0.
                    rowIndex = pointIndex2 / indicesPerRow;

                    indexInRow = pointIndex2 - (rowIndex * indicesPerRow);

                    columnIndex = indexInRow / 6;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// LG is not serialized, so it is recreated before the base deserialization logic runs.
        /// </summary>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            LG = new bool[2];
            base.OnDeserialized(context);
        }

        #region LoadFromFile
        /// <summary>
        /// Expects a header line and then one line per point with four separated fields: X, Y,
        /// value and an integer color. It returns false when the file is missing, any line has a
        /// field count other than four, parsing throws, or the point count is not header width
        /// times height.
        /// </summary>
        public override bool LoadFromCSV(string fileName, SeparatorCSV separator)
        {
            if (!File.Exists(fileName)) return false;

            bool result = true;

            List<IntensityPoint> points = new List<IntensityPoint>();
            int sizeX = 0, sizeY = 0;

            char column, decimalSep;
            try
            {
                using (StreamReader sr = new StreamReader(fileName))
                {
                    ChartTools.M(separator, out column, out decimalSep);
                    string line = sr.ReadLine();	//Header line with sizes.
                    // The header must also split into exactly four tokens; the first two carry the
                    // sizes.
                    string[] tokens = line.Split(column);
                    if (tokens.Length != 4)
                        return false;

                    // Each size token loses its first two characters and its last one, and the
                    // rest is parsed as an integer.
                    string textX = tokens[0].Substring(2);
                    textX = textX.Remove(textX.Length - 1);
                    sizeX = int.Parse(textX);

                    string textY = tokens[1].Substring(2);
                    textY = textY.Remove(textY.Length - 1);
                    sizeY = int.Parse(textY);

                    line = sr.ReadLine();
                    while (line != null)
                    {
                        tokens = line.Split(column);
                        if (tokens.Length != 4)
                        {
                            result = false;
                            break;
                        }

                        // The color field is parsed as a plain integer, while the three numeric
                        // fields go through TVB.
                        int argb = int.Parse(tokens[3]);
                        IntensityPoint point = new IntensityPoint();

                        point.X = TVB(tokens[0]);
                        point.Y = TVB(tokens[1]);
                        point.Value = TVB(tokens[2]);
                        // The stored integer is decoded in ARGB byte order, matching the ARGB int
                        // produced by ConversionRoutines.C when saving.
                        point.Color = Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)(argb));

                        points.Add(point);
                        line = sr.ReadLine();
                    }
                }
            }
            catch
            {
                // Any exception from the file or from parsing ends the load as a failure, and no
                // data is set.
                result = false;
            }

            //Set data for this series.
            if (result)
            {
                // The point count is checked only after reading, so a file with extra or missing
                // lines is rejected as a whole.
                if (sizeX * sizeY != points.Count)
                    return false;

                int doneItems = 0;
                IntensityPoint[,] ispArray = new IntensityPoint[sizeX, sizeY];

                // Points fill the grid row by row, the same order SaveToCSV writes them in.
                for (int row = 0; row < sizeY; row++)
                    for (int col = 0; col < sizeX; col++)
                    {
                        ispArray[col, row] = points[doneItems];
                        doneItems++;

                    }

                // Assigning through the Data property runs DataChanged, which clears KH, syncs the
                // sizes and invalidates.
                Data = ispArray;
            }

            return result;
        }




        #endregion


        #region SaveToFile

        /// <summary>
        /// Replaces the file with a header holding the sizes and field names, followed by one line
        /// per point in row-major order. It returns true whenever the file could be written,
        /// including when there is no data and only an empty file results.
        /// </summary>
        public override bool SaveToCSV(string fileName, SeparatorCSV separator)
        {
            if (File.Exists(fileName))
                File.Delete(fileName);

            bool result = false;
            using (StreamWriter sw = File.CreateText(fileName))
            {
                // Nothing is written when neither the grid nor the value array exists.
                if (m_data != null || KH != null)
                {
                    IntensityPoint point = new IntensityPoint();
                    char column, decimalSep;
                    ChartTools.M(separator, out column, out decimalSep);
                    // The header uses the same separator character the point lines use, so
                    // LoadFromCSV can split both with it.
                    sw.WriteLine(DK.B(5596) + m_iSizeX.ToString() + DK.B(5601) + column + DK.B(5604) + m_iSizeY.ToString() + DK.B(5601) + column + DK.B(5609) + column + DK.B(1062));

                    Color defaultColor = Colors.Black;

                    for (int iY = 0; iY < m_iSizeY; iY++)
                        for (int iX = 0; iX < m_iSizeX; iX++)
                        {
                            // With KH present the value comes from it in the order MH selects; X,
                            // Y and color come from the grid when one exists, or else 0, 0 and
                            // black.
                            if (KH != null)
                            {
                                if (MH == IntensityGridValuesDataOrder.ColumnsRows)
                                    point.Value = KH[iX][iY];
                                else if (MH == IntensityGridValuesDataOrder.RowsColumns)
                                    point.Value = (float)KH[iY][iX];

                                if (m_data != null)
                                {
                                    IntensityPoint pd = m_data[iX, iY];
                                    point.X = pd.X;
                                    point.Y = pd.Y;
                                    point.Color = pd.Color;
                                }
                                else
                                {
                                    point.X = 0;
                                    point.Y = 0;
                                    point.Color = defaultColor;
                                }
                            }
                            else
                                point = m_data[iX, iY];

                            // LH, when present, overrides the color chosen above, so the saved
                            // colors match what was rendered.
                            if (LH != null)
                            {
                                if (MH == IntensityGridValuesDataOrder.ColumnsRows)
                                {
                                    System.Drawing.Color colorTemp = System.Drawing.Color.FromArgb(LH[iX][iY]);
                                    point.Color = ConversionRoutines.A(colorTemp);
                                }
                                else if (MH == IntensityGridValuesDataOrder.RowsColumns)
                                {
                                    System.Drawing.Color colorTemp = System.Drawing.Color.FromArgb(LH[iY][iX]);
                                    point.Color = ConversionRoutines.A(colorTemp);
                                }
                            }

                            // Numbers are formatted with the separator's decimal character and the
                            // color is written as the ARGB integer from ConversionRoutines.C.
                            string s = string.Format(DK.B(5620) + column + DK.B(5627) + column + DK.B(5634) + column + DK.B(5641),
                                ChartTools.O(point.X, decimalSep), ChartTools.O(point.Y, decimalSep), ChartTools.O(point.Value, decimalSep), ConversionRoutines.C(point.Color));
                            sw.WriteLine(s);
                        }
                }

                // Reaching this point means the file was written, even if it holds no points.
                result = true;
            }


            return result;
        }

        #endregion

    }
}
