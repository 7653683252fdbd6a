using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Runtime.InteropServices;
using System.Windows.Input;

namespace Arction.Wpf.SemibindableCharting
{
    #region Definitions -> Structs
    /// <summary>
    /// Structure for storing blockable 3D box data
    /// </summary>
    struct BoxCorners
    {
        /// <summary>
        /// Front Top Left
        /// </summary>
        internal SharpDX.Mathematics.Vector3 FTL;
        /// <summary>
        /// Front Top Right
        /// </summary>
        internal SharpDX.Mathematics.Vector3 FTR;
        /// <summary>
        /// Front Bottom Left
        /// </summary>
        internal SharpDX.Mathematics.Vector3 FBL;
        /// <summary>
        /// Front Bottom Right
        /// </summary>
        internal SharpDX.Mathematics.Vector3 FBR;
        /// <summary>
        /// Back Top Left
        /// </summary>
        internal SharpDX.Mathematics.Vector3 BTL;
        /// <summary>
        /// Back Top Right
        /// </summary>
        internal SharpDX.Mathematics.Vector3 BTR;
        /// <summary>
        /// Back Bottom Left
        /// </summary>
        internal SharpDX.Mathematics.Vector3 BBL;
        /// <summary>
        /// Back Bottom Right
        /// </summary>
        internal SharpDX.Mathematics.Vector3 BBR;
    }
    /// <summary>
    /// Structure for storing 3D mouse hit information
    /// </summary>
    [Description("Mouse hit info for 3D.")]
    struct MouseHitInfo3D
    {
        /// <summary>
        /// Object attached to mouse operation.
        /// </summary>
        [Description("Object attached to mouse operation.")]
        public object MousedObject;

        /// <summary>
        /// Hit distance.
        /// </summary>
        [Description("Hit distance.")]
        public float HitDistance;
        
        /// <summary>
        /// Button states
        /// </summary>
        [Description("The mouse button which was pressed.")]
        public System.Windows.Input.MouseButton Button;

        /// <summary>
        /// If button is active or not.
        /// </summary>
        [Description("Button state was changed.")]
        public bool ButtonActive;
    }
    #region DirectX9 Draw Primitive structures (only used inside of LightningChartUltimate)

    /// <summary>
    /// Structure describing line DrawData information.
    /// </summary>
    [Description("Line style draw data info.")]
    struct LineStyleDrawDataInfo
    {
        /// <summary>
        /// Primitive (lines) count for line.
        /// </summary>
        [Description("Primitive count for line.")]
        public int PrimitiveCountForLine;

        /// <summary>
        /// Primitive (lines) count for joints(circles or triangles).
        /// </summary>
        [Description("Primitive count for joint.")]
        public int PrimitiveCountForJoint;
    }

    /// <summary>
    /// Structure describing columnar line style.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct DrawColumn
    {
        internal int iX;            // Column number
        internal int iPointsInColumn;  // Count of points in the column

        internal float fMaxY;        // Maximum Y-coordinate of column points
        internal float fMinY;        // Minimum Y-coordinate of column points

        internal float fFirstY;      // Y-coordinate of the first column point
        internal float fLastY;       // Y-coordinate of the last column point

        internal int iMinIndex;            // Index of the point with minimum Y
    }

    /// <summary>
    /// Structure describing columnar area style.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct DrawColumnForArea
    {
        internal int iX;            // Column number
        internal int iPointsInColumn;  // Count of points in the column

        internal float fHighMaxY;     // Maximum Y-coordinate of the high strip of column points
        internal float fHighMinY;     // Minimum Y-coordinate of the high strip of column points
        internal float fLowMaxY;      // Maximum Y-coordinate of the low strip of column points
        internal float fLowMinY;      // Minimum Y-coordinate of the low strip of column points

        internal float fFirstLowY;    // Y-coordinate of the first low strip point
        internal float fLastLowY;     // Y-coordinate of the last low strip point

        internal float fFirstHighY;   // Y-coordinate of the first high strip point
        internal float fLastHighY;    // Y-coordinate of the last high strip point

        /// <summary>
        /// Points are reversed so the low strip can close the area polygon back to its start.
        /// </summary>
        internal int iReverseCount; // Count of points reversed in order to point closing

        internal int iMinIndex;            // Index of the high strip point with minimum Y
    }

    #endregion
    #endregion
    #region Definitons -> Enums
    [Description("Polyline joints drawing style.")]
    enum LineJointMitering
    {
        /// <summary>
        /// Polyline joints are connected with circles
        /// </summary>
        [Description("Polyline joints are connected with circles")]
        Rounded,

        /// <summary>
        /// Polyline joints are connected with simple triangles
        /// </summary>
        [Description("Polyline joints are connected with simple triangles")]
        Mitered,
    }

    /// <summary>
    /// Surface/Color map series contour related definitions.
    /// </summary>
    [Description("Surface/Color map series contour line type")]
    public enum ContourLineType
    {
        /// <summary>
        /// No contour line.
        /// </summary>
        [Description("No contour line.")]
        None,

        /// <summary>
        ///  Performance optimized thin zone at palette step edge.
        /// </summary>
        [Description("Performance optimized thin zone at palette step edge.")]
        FastColorZones,

        /// <summary>
        ///  Performance optimized thin zone at palette step edge, various colors set by the palette.
        /// </summary>
        [Description("Performance optimized thin zone at palette step edge, various colors set by the palette.")]
        FastPalettedZones,

        /// <summary>
        ///  Single color.
        /// </summary>
        [Description("Single color.")]
        ColorLine,

        /// <summary>
        ///  Paletted, various colors set by the palette.
        /// </summary>
        [Description("Paletted, various colors set by the palette.")]
        PalettedLine,
    }

    /// <summary>
    /// Polar grid mark location
    /// </summary>
    [Description("Polar grid mark location in relation to circle.")]
    public enum PolarGridTickmarkLocation
    {
        /// <summary>
        /// Position is outside circle
        /// </summary>
        [Description("Tick mark is outside circle")]
        Outside,

        /// <summary>
        /// Position is inside circle
        /// </summary>
        [Description("Tick mark is inside circle")]
        Inside,
    }

    /// <summary>
    /// Enum holding different generic order filters for series drawing order 
    /// </summary>
    [Description("Series drawing filter/order options.")]
    enum SeriesDrawingOrderFilter
    {
        /// <summary>
        /// Filter for drawing series that are behind the data series
        /// </summary>
        [Description("Draw series that are behind the data series")]
        Behind,

        /// <summary>
        /// Filter for drawing series that are on front of the data series
        /// </summary>
        [Description("Draw series that are on front of the data series")]
        OnFront
    }
    #endregion
    #region Interfaces
    /// <summary>
    /// Interface for holding combined dd and VBO free methods
    /// </summary>
    [Description("Interface for combined DrawData handling operations.")]
    interface IDDContainer
    {
        /// <summary>
        /// Frees the drawdata and VBOs
        /// </summary>
        void FreeDrawData();
    }
    #endregion
    #region Declarations
    #region Delegates

    /// <summary>
    /// Draw image event handler for GDI highperformance drawer
    /// </summary>
    delegate void ImageDrawnHandler();

    /// <summary>
    /// Values are powers of two so modifiers can be combined, e.g. Control | Shift is 6.
    /// </summary>
    [Flags]
    enum ModKeys
    {
        None = 0,
        Alt = 1,
        Control = 2,
        Shift = 4,
        Windows = 8
    };
    [Description("Keyboard event types.")]
    enum KeyEventType
    {
        /// <summary>
        /// Key has been pressed down
        /// </summary>
        [Description("Key has been pressed down")]
        Down,

        /// <summary>
        /// Key has been released
        /// </summary>
        [Description("Key has been released")]
        Up,

        /// <summary>
        /// Key has been pressed
        /// </summary>
        [Description("Key has been pressed")]
        Press
    }
    #endregion
    /// <summary>
    /// Explicit values fix the numbers stored for each status.
    /// </summary>
    enum MouseOverStatus{ IsOver = 0, NotOver = 1, Unknown = 2 }

    enum FontUsage
    {
        ChartTitle,
        ChartHint,
        RenderingDebugInfo,
        TrialNag,
        EventMarkerTitle,
        EventMarkerCommonBaseLabel,
        AxisRoundBaseTitle,
        AnnotationBase,
        AnnotationTextStyle,
        Axis3DBaseTitle,
        Axis3DBaseUnits,
        AxisBaseLabels,
        AxisPolarBaseLabels,
        AxisRoundBaseUnits,
        AxisSmithBaseLabels,
        AxisXTitle,
        AxisXUnits,
        AxisYTitle,
        AxisYUnits,
        BarLabels,
        SeriesTitle,
        PolarSectorTitle,
        SeriesBaseRoundTitle,
        BandTitle,
        ConstantLineTitle,
        HighLowSeriesTitle,
        HighLowSeriesBaseTitle,
        OverlayElement,
        BarSeries3DLabels,
        BarSeries3DTitle,
        PolygonSeriesTitle,
        PointLineSeries3DTitle,
        SurfaceSeries3DTitle,
        TitleBase,
        PieSliceTitle,
        MiniScaleLabel,
        AnnotationMapPowered,
        AnnotationMapPoweredFenteTo,
        LegendBoxItemTitle,
        LegendBoxBaseSeriesTitle,
        LegendBoxBaseUnits,
        LegendBoxBaseValues,
        LegendBox3DCategory,
        LegendBoxPolarCategory,
        LegendBoxXYCategory,
        MapPopulationCategory1,
        MapPopulationCategory2,
        MapPopulationCategory3,
        MapPopulationCategory4,
        MapPopulationCategory5,
        MapPopulationCategory6,
        MapLandOptions,
        MapLakeOptions,
        MapRiverOptions,
        MapRoadOptions,
        MapOtherOptions,
        MapFenteToLegendValue,
        MapFenteToLegendTitle,
        MapFenteToLegendUnits,
        MapCityTitle
    }

    /// <summary>
    /// Layout matches the native gesture structures field for field, so field order and types must
    /// not change.
    /// </summary>
    struct POINTS
    {
        public short x;
        public short y;
    }
    struct GESTURECONFIG
    {
        public int dwID;
        public int dwWant;
        public int dwBlock;
    }

    struct GESTUREINFO
    {
        public uint cbSize;
        public uint dwFlags;
        public uint dwID;
        public IntPtr hwndTarget;

        public POINTS ptsLocation;

        public uint dwInstanceID;
        public uint dwSequenceID;
        /// <summary>
        /// Gesture-specific data; its meaning depends on dwID.
        /// </summary>
        public ulong ullArguments;
        public uint cbExtraArgs;
    }

    #endregion
}
