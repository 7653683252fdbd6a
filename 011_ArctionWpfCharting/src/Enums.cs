// Enumerations of the chart, written from their uses in this assembly (and, for a few, from the programs that
// call the chart): only the members used. Where the older charts in the tree number an enumeration, its values
// are kept; a member that other code spells differently is kept as an alias of the same value.
using System;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Axis 3D binding.
    /// </summary>
    public enum Axis3DBinding
    {
        Primary = 0,
    }

    /// <summary>
    /// Mouse event type.
    /// </summary>
    public enum MouseEventType
    {
        Moved = 0,
        Down = 1,
        Up = 2,
        Clicked = 3,
        DoubleClicked = 4,
        WheelScrolled = 5,
        Normal = 6,
        MouseDown = Down,
        LeftMouseDown = Down,
        Move = Moved,
    }

    /// <summary>
    /// Surface wireframe type 3D.
    /// </summary>
    public enum SurfaceWireframeType3D
    {
        None = 0,
        DotsPalettedByY = 1,
        WireframePalettedByY = 2,
        DotsPalettedByValue = 3,
        WireframePalettedByValue = 4,
        Wireframe = 5,
        WireframeSourcePointColored = 6,
        Dots = 7,
        DotsSourcePointColored = 8,
    }

    /// <summary>
    /// Grid axis.
    /// </summary>
    public enum GridAxis
    {
        Primary = 0,
        Secondary = 1,
    }

    /// <summary>
    /// Mouse button action.
    /// </summary>
    public enum MouseButtonAction
    {
        None = 0,
        Zoom = 1,
        Pan = 2,
    }

    /// <summary>
    /// Legend box position.
    /// </summary>
    public enum LegendBoxPosition
    {
        TopLeft = 0,
        TopCenter = 1,
        TopRight = 2,
        BottomLeft = 3,
        BottomCenter = 4,
        BottomRight = 5,
        LeftCenter = 6,
        GraphLeftMarginCenter = 7,
        RightCenter = 8,
        GraphRightMarginCenter = 9,
        GraphTopLeft = 10,
        GraphTopCenter = 11,
        GraphTopRight = 12,
        GraphBottomLeft = 13,
        GraphBottomCenter = 14,
        GraphBottomRight = 15,
        Manual = 16,
    }

    /// <summary>
    /// Y axes layout.
    /// </summary>
    public enum YAxesLayout
    {
        Layered = 0,
        Stacked = 1,
        Segmented = 2,
    }

    /// <summary>
    /// Axis value type.
    /// </summary>
    public enum AxisValueType
    {
        Number = 1,
        Time = 2,
        DateTime = 3,
        MapCoordsDegrees = 4,
        MapCoordsDegNESW = 5,
        MapCoordsDegMinSecNESW = 6,
        MapCoordsDegPadMinSecNESW = 7,
    }

    /// <summary>
    /// Mouse button action 3D.
    /// </summary>
    public enum MouseButtonAction3D
    {
        None = 0,
        Pan = 1,
        PanPrimaryXY = 2,
        PanPrimaryXZ = 3,
        PanPrimaryYZ = 4,
        ZoomXY = 5,
        ZoomXZ = 6,
        ZoomYZ = 7,
        ZoomX = 8,
        ZoomY = 9,
        ZoomZ = 10,
        Rotate = 11,
    }

    /// <summary>
    /// Mouse button action 3D pie.
    /// </summary>
    public enum MouseButtonAction3DPie
    {
        Rotate = 0,
        Pan = 1,
    }

    /// <summary>
    /// Line anti aliasing type.
    /// </summary>
    public enum LineAntiAliasingType
    {
        QLAA = 0,
        ALAA = 1,
    }

    /// <summary>
    /// Chart update types.
    /// </summary>
    public enum ChartUpdateTypes
    {
        Sync = 0,
        Async = 1,
        LimitedFrameRate = 2,
        AutomaticRefresh = 3,
    }

    /// <summary>
    /// Wall type.
    /// </summary>
    public enum WallType
    {
        Bottom = 0,
        Top = 1,
        Left = 2,
        Right = 3,
        Back = 4,
        Front = 5,
    }

    /// <summary>
    /// Axis mouse wheel action.
    /// </summary>
    public enum AxisMouseWheelAction
    {
        None = 0,
        Zoom = 1,
        Pan = 2,
        ZoomAll = 3,
        PanAll = 4,
        Nothing = None,
    }

    /// <summary>
    /// Rect fill style.
    /// </summary>
    public enum RectFillStyle
    {
        None = 0,
        ColorOnly = 1,
        Bitmap = 2,
        ColorOverBitmap = 3,
        NoFill = None,
        Empty = None,
        Null = None,
        Transparent = None,
        DoesNotParticipate = None,
    }

    /// <summary>
    /// Y axis title alignment horizontal.
    /// </summary>
    public enum YAxisTitleAlignmentHorizontal
    {
        Left = 0,
        Center = 1,
        Right = 2,
    }

    /// <summary>
    /// Legend box layout.
    /// </summary>
    public enum LegendBoxLayout
    {
        Automatic = 0,
        HorizontalRowSpan = 1,
        Vertical = 2,
        VerticalColumnSpan = 3,
        // 011's code reads Automatic where 025's reads Horizontal: one layout, the default.
        Horizontal = 0,
        HorizontalBinary = 5,
        Arrange = 6,
    }

    /// <summary>
    /// Axis alignment 3D.
    /// </summary>
    public enum AxisAlignment3D
    {
        Inside = 0,
        Outside = 1,
        AtCorner = 2,
        BackFront = 3,
    }

    /// <summary>
    /// Clip direction.
    /// </summary>
    public enum ClipDirection
    {
        X = 1,
        Y = 2,
    }

    /// <summary>
    /// Points type.
    /// </summary>
    public enum PointsType
    {
        // Points is 0, the state a series' field starts in (PointLineSeries.m_pointsType has no initializer).
        ErrorPoints = 1,
        Points = 0,
        // 025's series event marker spells Points so (it then reads the series' Points, else the error points).
        WithoutErrors = Points,
        PointShadows = 3,
    }

    /// <summary>
    /// Triggering edge.
    /// </summary>
    public enum TriggeringEdge
    {
        Rising = 0,
        Raising = Rising,
    }

    /// <summary>
    /// Orientation modes.
    /// </summary>
    public enum OrientationModes
    {
        ZXY_Extrinsic = 0,
        XYZ_Mixed = 1,
    }

    /// <summary>
    /// Smith axis anchoring. The values index the Smith grid's line groups (resistance lines first).
    /// </summary>
    public enum SmithAxisAnchoring
    {
        Imaginary = 1,
        Real = 0,
    }

    /// <summary>
    /// Intensity grid values data order.
    /// </summary>
    public enum IntensityGridValuesDataOrder
    {
        ColumnsRows = 0,
        RowsColumns = 1,
    }

    /// <summary>
    /// Chart event marker vertical position.
    /// </summary>
    public enum ChartEventMarkerVerticalPosition
    {
        Top = 0,
        Bottom = 4,
        GraphCenter = 2,
        GraphTop = 1,
        GraphBottom = 3,
    }

    /// <summary>
    /// Axis binding.
    /// </summary>
    public enum AxisBinding
    {
        XAxis = 0,
        YAxis = 1,
        // The mouse-moved item's name of XAxis (SeriesXBindingType).
        X1 = XAxis,
    }

    /// <summary>
    /// Custom tick style.
    /// </summary>
    public enum CustomTickStyle
    {
        Tick = 1,
        Grid = 2,
        Both = 3,
        Label = 4,
    }

    /// <summary>
    /// Hints visible.
    /// </summary>
    public enum HintsVisible
    {
        Always = 0,
        DesignTime = 1,
    }

    /// <summary>
    /// Series event marker vertical position.
    /// </summary>
    public enum SeriesEventMarkerVerticalPosition
    {
        AtYValue = 0,
        TrackSeries = 1,
        ZeroLevel = 2,
        YAxisTop = 3,
        YAxisCenter = 4,
        YAxisBottom = 5,
    }

    /// <summary>
    /// Grid line source.
    /// </summary>
    public enum GridLineSource
    {
        Both = 0,
    }

    /// <summary>
    /// Target image format.
    /// </summary>
    public enum TargetImageFormat
    {
        Bmp = 0,
        Gif = 1,
        Jpg = 2,
        Png = 3,
        Tif = 4,
        Emf = 5,
        Svg = 6,
        Wmf = 7,
    }

    /// <summary>
    /// Clipboard image format.
    /// </summary>
    public enum ClipboardImageFormat
    {
        Bmp = 0,
        Png = 1,
        Jpg = 2,
        Tif = 3,
        Gif = 4,
        Emf = 5,
    }

    /// <summary>
    /// Projection type.
    /// </summary>
    public enum ProjectionType
    {
        Perspective = 0,
        OrthographicLegacy = 1,
        Orthographic = 2,
    }

    /// <summary>
    /// View aspect ratio.
    /// </summary>
    public enum ViewAspectRatio
    {
        Off = 0,
        Manual = 1,
        AutoLatitude = 2,
        Disabled = Off,
    }

    /// <summary>
    /// Persistent rendering result.
    /// </summary>
    public enum PersistentRenderingResult
    {
        Ok = 0,
        InvalidOwnerView = 1,
        InvalidXAxis = 2,
    }

    /// <summary>
    /// Bar draw item type 3D.
    /// </summary>
    public enum BarDrawItemType3D
    {
        Title = 0,
        Value = 1,
        Bar = 2,
    }

    /// <summary>
    /// Image type.
    /// </summary>
    public enum ImageType
    {
        Raster = 0,
    }

    /// <summary>
    /// Target cross hair.
    /// </summary>
    public enum TargetCrossHair
    {
        // Auto is 0, the state a 3D annotation's field starts in (Annotation3DBase.m_eTargetCrosshair has no initializer).
        Off = 2,
        On = 1,
        Auto = 0,
        // 025's 3D annotation frame spells Auto so (011's twin of the step, 010's and 034's test Auto there).
        TurnOffOn = Auto,
    }

    /// <summary>
    /// Coordinate system 3D pie.
    /// </summary>
    public enum CoordinateSystem3DPie
    {
        ScreenCoordinates = 0,
        RelativeCoordinatesToTarget = 1,
    }

    /// <summary>
    /// Coordinate system.
    /// </summary>
    public enum CoordinateSystem
    {
        ScreenCoordinates = 0,
        RelativeCoordinatesToTarget = 1,
        AxisValues = 2,
    }

    /// <summary>
    /// Annotation polar sizing.
    /// </summary>
    public enum AnnotationPolarSizing
    {
        Automatic = 0,
        ScreenCoordinates = 1,
    }

    /// <summary>
    /// Log labels type.
    /// </summary>
    public enum LogLabelsType
    {
        Regular = 0,
        Log10Exponential = 1,
        LogE_MultiplesOfNeper = 2,
    }

    /// <summary>
    /// Scale type.
    /// </summary>
    public enum ScaleType
    {
        Linear = 0,
        Logarithmic = 1,
    }

    /// <summary>
    /// X axis scroll mode.
    /// </summary>
    public enum XAxisScrollMode
    {
        None = 0,
        Scrolling = 1,
        Stepping = 2,
        Sweeping = 3,
        Triggering = 4,
        /// <summary>051's name of the sweeping mode (its "Sweeping" choice): the same mode, so the axis, the frame and the
        /// series draw it as two pages, the new data over the old page from the left.</summary>
        SweepingNew = Sweeping,
    }

    /// <summary>
    /// Points render optimization 3D.
    /// </summary>
    public enum PointsRenderOptimization3D
    {
        None = 0,
        Pixels = 1,
    }

    /// <summary>
    /// Lighted surface side.
    /// </summary>
    public enum LightedSurfaceSide
    {
        Top = 0,
    }

    /// <summary>
    /// Surface rendering order.
    /// </summary>
    public enum SurfaceRenderingOrder
    {
        BeforePointLineSeries = 0,
        AfterPointLineSeries = 1,
    }

    /// <summary>
    /// Waterfall contour line type.
    /// </summary>
    public enum WaterfallContourLineType
    {
        FastPalettedZones = 0,
        FastColorZones = 1,
    }

    /// <summary>
    /// Regression.
    /// </summary>
    public enum Regression
    {
        None = 0,
        LineFit = 1,
        PolynomialFit = 2,
    }

    /// <summary>
    /// Sample format.
    /// </summary>
    public enum SampleFormat
    {
        DoubleFloat = 0,
        SingleFloat = 1,
    }

    /// <summary>
    /// Stock style.
    /// </summary>
    public enum StockStyle
    {
        CandleStick = 0,
        OptimizedCandleStick = 1,
        Bars = 2,
        Candlestick = CandleStick,
        Bar = Bars,
    }

    /// <summary>
    /// Triggering series type.
    /// </summary>
    public enum TriggeringSeriesType
    {
        SampleDataSeries = 0,
        PointLineSeries = 1,
    }

    /// <summary>
    /// Bar view grouping 3D.
    /// </summary>
    public enum BarViewGrouping3D
    {
        StackedIndexed = 0,
        StackedByXValue = 1,
        StackedStretchedToSum = 2,
        GroupedIndexedFitWidth = 3,
        GroupedIndexed = 4,
        GroupedByXValue = 5,
        Manhattan = 6,
    }

    /// <summary>
    /// Fill layout.
    /// </summary>
    public enum FillLayout
    {
        Stretch = 0,
        Tile = 1,
        Independent = 2,
    }

    /// <summary>
    /// Y axis auto placement.
    /// </summary>
    public enum YAxisAutoPlacement
    {
        Off = 0,
        AllLeft = 1,
        AllRight = 2,
        LeftThenRight = 3,
        RightThenLeft = 4,
        Explicit = 5,
        None = Off,
    }

    /// <summary>
    /// XY axis grid strips.
    /// </summary>
    public enum XYAxisGridStrips
    {
        None = 0,
        X = 1,
        Both = 2,
        Y = 3,
    }

    /// <summary>
    /// Bars stacking.
    /// </summary>
    public enum BarsStacking
    {
        None = 0,
        Stack = 1,
        StackStretchToSum = 2,
        // The bar drawing of 011 and 025 names None (bars side by side) so.
        Default = None,
        Side2Side = None,
        Auto = None,
    }

    /// <summary>
    /// Bars orientation.
    /// </summary>
    public enum BarsOrientation
    {
        Horizontal = 0,
        Vertical = 1,
    }

    /// <summary>
    /// Bars grouping.
    /// </summary>
    public enum BarsGrouping
    {
        ByIndex = 0,
        ByIndexFitWidth = 1,
        ByLocation = 2,
    }

    /// <summary>
    /// Cursor style.
    /// </summary>
    public enum CursorStyle
    {
        HairCrossTracking = 1,
        PointTracking = 2,
    }

    /// <summary>
    /// Axis x location 3D.
    /// </summary>
    public enum AxisXLocation3D
    {
        BottomFront = 0,
        BottomBack = 1,
        TopFront = 2,
        TopBack = 3,
    }

    /// <summary>
    /// Plane x axis 3D.
    /// </summary>
    public enum PlaneXAxis3D
    {
        XY = 0,
    }

    /// <summary>
    /// Axis y location 3D.
    /// </summary>
    public enum AxisYLocation3D
    {
        FrontLeft = 0,
        FrontRight = 1,
        BackLeft = 2,
        BackRight = 3,
    }

    /// <summary>
    /// Plane y axis 3D.
    /// </summary>
    public enum PlaneYAxis3D
    {
        XY = 0,
    }

    /// <summary>
    /// Axis z location 3D.
    /// </summary>
    public enum AxisZLocation3D
    {
        BottomLeft = 0,
        BottomRight = 1,
        TopLeft = 2,
        TopRight = 3,
    }

    /// <summary>
    /// Plane z axis 3D.
    /// </summary>
    public enum PlaneZAxis3D
    {
        YZ = 0,
        XZ = 1,
    }

    /// <summary>
    /// Axis range gap style.
    /// </summary>
    public enum AxisRangeGapStyle
    {
        None = 0,
        Fill = 1,
        DiagonalLineDown = 2,
        DiagonalLineUp = 3,
        NoFill = 4,
    }

    /// <summary>
    /// Message type.
    /// </summary>
    public enum MessageType
    {
        DrawingOfImageFailed = 0,
        InvalidPropertySetting = 1,
        ShaderModel3NotSupported = 2,
        NullReference = 3,
        InvalidAxisIndexForSeries = 4,
        InvalidSeriesResolverDataWithSeriesEventMarker = 5,
        SeriesIsNotTrackable = 6,
        InvalidLogAxisOperation = 7,
        Unknown = 8,
        EventSystemError = 9,
        InvalidSegmentForYAxis = 10,
        DisposedObjectAction = 11,
        LicensingError = 12,
        CancelSVGRendering = 13,
        RenderDeviceCreateFailed = 14,
        ShaderLoadingFailed = 15,
        MemoryAllocationError = 16,
        EngineReinitialization = 17,
        CantCompleteOperation = 18,
        CopyToClipboardFailed = 19,
        SampleFormatMismatch = 20,
        DataPointTypeMismatch = 21,
        VolumeModelNotFound = 22,
        FrontBufferAvailable = 23,
        FrontBufferNotAvailable = 24,
        SaveToFileFailed = 25,
        PerformanceWarning = 26,
        BeginUpdateEndUpdateCallCountMismatch = 27,
        InvalidSaveFileFormat = 28,
        AssemblyNotFound = 29,
        DataBindingCollectionMisuse = 30,
        InvalidOwnerViewForItem = 31,
        VolumeModelError = 32,
        MissingImplementation = 33,
        RenderDeviceIsLost = 34,
        RenderInvalidCall = 35,
        TextureCreateError = 36,
        SharpDXBufferCreationError = 37,
        RequirementsNotMet = 38,
        ResourceHandlingError = 39,
        ImagePresentationTimeout = 40,
        RenderingDeviceBlacklisted = 41,
        AccessViolationError = 42,
        MissingRenderDevice = 43,
        EngineMessage = 44,
        CameraPositioningFailed = 45,
        ProblematicCameraOrientation = 46,
    }

    /// <summary>
    /// Series event marker horizontal position.
    /// </summary>
    public enum SeriesEventMarkerHorizontalPosition
    {
        // SnapToPoints is 0, the state a series marker's field starts in (SeriesEventMarker.m_enumHorizPosition has no initializer).
        AtXValue = 1,
        SnapToPoints = 0,
    }

    /// <summary>
    /// Horizontal scroll bar alignment.
    /// </summary>
    public enum HorizontalScrollBarAlignment
    {
        BelowGraph = 0,
        AboveGraph = 1,
        GraphCenter = 2,
    }

    /// <summary>
    /// Text shadow style.
    /// </summary>
    public enum TextShadowStyle
    {
        Off = 0,
        DropShadow = 1,
        HighContrast = 2,
    }

    /// <summary>
    /// Axis title alignment 3D.
    /// </summary>
    public enum AxisTitleAlignment3D
    {
        InsideBeginning = 1,
        InsideEnd = 2,
        OutsideCenter = 3,
        OutsideBeginning = 4,
        OutsideEnd = 5,
    }

    /// <summary>
    /// X axis title alignment horizontal.
    /// </summary>
    public enum XAxisTitleAlignmentHorizontal
    {
        Left = 0,
        Center = 1,
        Right = 2,
    }

    /// <summary>
    /// X axis title alignment vertical.
    /// </summary>
    public enum XAxisTitleAlignmentVertical
    {
        Bottom = 0,
        Center = 1,
        Top = 2,
    }

    /// <summary>
    /// Y axis title alignment vertical.
    /// </summary>
    public enum YAxisTitleAlignmentVertical
    {
        Top = 0,
        Center = 1,
        Bottom = 2,
    }

    /// <summary>
    /// Polygon title alignment vertical.
    /// </summary>
    public enum PolygonTitleAlignmentVertical
    {
        Top = 0,
        Bottom = 1,
        Center = 2,
        CenterOfGravity = 3,
    }

    /// <summary>
    /// Bars title vertical align.
    /// </summary>
    public enum BarsTitleVerticalAlign
    {
        BarTop = 0,
        BarCenter = 1,
        BarBottom = 2,
        StackSegmentTop = 3,
        StackSegmentBottom = 4,
        Default = 5,
        Auto = 6,
    }

    /// <summary>
    /// Bars title horizontal align.
    /// </summary>
    public enum BarsTitleHorizontalAlign
    {
        BarLeft = 1,
        BarCenter = 2,
        BarRight = 3,
    }

    /// <summary>
    /// Polygon title alignment horizontal.
    /// </summary>
    public enum PolygonTitleAlignmentHorizontal
    {
        Left = 0,
        Right = 1,
        Center = 2,
        CenterOfGravity = 3,
    }

    /// <summary>
    /// Chart title alignment.
    /// </summary>
    public enum ChartTitleAlignment
    {
        TopLeft = 0,
        TopLeftMargin = 1,
        TopCenter = 2,
        TopRightMargin = 3,
        TopRight = 4,
        LeftCenter = 5,
        RightCenter = 6,
        BottomLeft = 7,
        BottomLeftMargin = 8,
        BottomCenter = 9,
        BottomRightMargin = 10,
        BottomRight = 11,
    }

    /// <summary>
    /// Vertical scroll bar alignment.
    /// </summary>
    public enum VerticalScrollBarAlignment
    {
        LeftToGraph = 0,
        RightToGraph = 1,
        GraphCenter = 2,
    }

    /// <summary>
    /// Surface legend box title position.
    /// </summary>
    public enum SurfaceLegendBoxTitlePosition
    {
        Top = 0,
    }

    /// <summary>
    /// Legend box 3D categorization.
    /// </summary>
    public enum LegendBox3DCategorization
    {
        None = 0,
        SeriesType = 1,
    }

    /// <summary>
    /// Double click action 3D.
    /// </summary>
    public enum DoubleClickAction3D
    {
        ZoomToDataAndLabelsArea = 1,
    }

    /// <summary>
    /// Pie style 3D.
    /// </summary>
    public enum PieStyle3D
    {
        Pie = 0,
        Donut = 1,
    }

    /// <summary>
    /// Pie title style.
    /// </summary>
    public enum PieTitleStyle
    {
        // Titles is 0, the state a pie view's field starts in (ViewPie3D.m_titlesStyle has no initializer).
        Values = 2,
        Percents = 1,
        Titles = 0,
    }

    /// <summary>
    /// Polar legend box categorization.
    /// </summary>
    public enum PolarLegendBoxCategorization
    {
        None = 0,
        SeriesType = 1,
        Axes = 2,
    }

    /// <summary>
    /// Polar axis rotate action.
    /// </summary>
    public enum PolarAxisRotateAction
    {
        None = 0,
        Rotate = 1,
        RotateAll = 2,
    }

    /// <summary>
    /// Right to left zoom action round.
    /// </summary>
    public enum RightToLeftZoomActionRound
    {
        Off = 0,
        ZoomToLabelsArea = 3,
        // 011's spelling (its round view frame draws the zoom-out rectangle unless the action is none).
        None = Off,
    }

    /// <summary>
    /// Vertical direction.
    /// </summary>
    public enum VerticalDirection
    {
        Up = 0,
        Center = 1,
        Down = 2,
        Top = Up,
    }

    /// <summary>
    /// Enhanced anti aliasing.
    /// </summary>
    public enum EnhancedAntiAliasing
    {
        On = 0,
        IfNotSupportedByHardware = 1,
        Off = 2,
    }

    /// <summary>
    /// Rectangle zoom direction.
    /// </summary>
    public enum RectangleZoomDirection
    {
        Both = 0,
        Horizontal = 1,
        Vertical = 2,
        Horisontal = Horizontal,
    }

    /// <summary>
    /// Right to left zoom action XY.
    /// </summary>
    public enum RightToLeftZoomActionXY
    {
        PopFromZoomStack = 0,
        ZoomToFit = 1,
        RectangleZoomIn = 2,
        Disabled = 3,
        ZoomOut = 4,
        RevertAxisRanges = 5,
        PopFromPanStack = 6,
        // 011's spelling (its frame draws the zoom-in rectangle unless the action is none).
        None = Disabled,
    }

    /// <summary>
    /// Color theme.
    /// </summary>
    public enum ColorTheme
    {
        Dark = 0,
        LightGray = 1,
        SkyBlue = 2,
        CustomDynamicTheme = 3,
        Magma = 4,
        TurquoiseHexagon = 5,
        Paper = 6,
        Auroras = 7,
        BrushedMetal = 8,
        RedCarbon = 9,
        WorldCyberSpace = 10,
        LightGrayVignetting3D = 11,
        LightGrayVignetting2DWhite = 12,
        LightGrayVignetting2D = 13,
    }

    /// <summary>
    /// Axis dimension 3D.
    /// </summary>
    public enum AxisDimension3D
    {
        X = 0,
        Y = 1,
        Z = 2,
    }

    /// <summary>
    /// Line series solve status.
    /// </summary>
    public enum LineSeriesSolveStatus
    {
        NoPointsFound = 0,
        Success = 1,
        SolvedSingle = 2,
        OK = Success,
        // The cursor tracking's names (LineSeriesCoordSolveStatus, SolveStatus).
        Ok = Success,
        SUCCESS = Success,
    }

    /// <summary>
    /// Lighted side.
    /// </summary>
    public enum LightedSide
    {
        Front = 0,
    }

    /// <summary>
    /// Points render optimization.
    /// </summary>
    public enum PointsRenderOptimization
    {
        None = 0,
        LotsOfPixels = 1,
        Pixels = 2,
    }

    /// <summary>
    /// Grid strips.
    /// </summary>
    public enum GridStrips
    {
        Both = 0,
        Dimension1 = 1,
        Dimension2 = 2,
    }

    /// <summary>
    /// Whether a round axis' grid is drawn behind or in front of the series.
    /// </summary>
    public enum GridVisibilityOrder
    {
        BehindSeries = 0,
        FrontOfSeries = 1,
    }

    /// <summary>
    /// Where a round series is clipped near the center: at the center, or at the axis' inner circle.
    /// </summary>
    public enum CenterClipping
    {
        Center = 0,
        InnerCircle = 1,
    }

    /// <summary>
    /// Coloring of a polar series: by its line style, or from its palette by amplitude, angle or value.
    /// </summary>
    public enum PolarColorStyle
    {
        LineStyle = 0,
        PalettedByAmplitude = 1,
        PalettedByAngle = 2,
        PalettedByValue = 3,
        Default = LineStyle,
        // The polar series drawing's name of LineStyle (the colour from the line style property; SeriesColorStyle).
        Property = LineStyle,
    }

    /// <summary>
    /// Result of a sector's mouse hit test.
    /// </summary>
    internal enum eEvaluationAreaType
    {
        TypeOutside = 0,
        TypeInside = 1,
    }

    /// <summary>
    /// What a change of a polar series invalidates (flags of its change notices).
    /// </summary>
    [Flags]
    internal enum ChartModifications : uint
    {
        MChart = 1,
        MData = 2,
        MPositionAndSize = 4,
        MApplication = 8,
        MProperty = 256,
    }

    /// <summary>
    /// What a node change modifies (the render options' and legend scales' names of ChartModifications).
    /// </summary>
    internal enum ChartModificationFlags : uint
    {
        LayoutModified = ChartModifications.MPositionAndSize,
        PropertyModified = ChartModifications.MProperty,
    }

    /// <summary>
    /// Event a node change raises.
    /// </summary>
    internal enum FiredEvent
    {
        PropertyChanged = 0,
    }

    /// <summary>
    /// Flags of a polar sector's change notices: a visual change (32) makes the polar view rebuild that
    /// sector's geometry; the image flags tell a change of its bitmap fill from other changes.
    /// </summary>
    [Flags]
    public enum ChildPropertyChangedFlags
    {
        VisualProperty = 0x20,
        Image = 0x100000,
        ImagelessProperty = 0x200000,
    }

    /// <summary>
    /// Whether a polar sector is shown on its axis.
    /// </summary>
    public enum AxisPositionPolar
    {
        Default = 0,
        Hidden = 1,
    }

    /// <summary>
    /// An annotation's mouse state as the XY and Smith drawing compare it (AnnotationBase.I): normal is the idle state.
    /// </summary>
    internal enum AnnotationState
    {
        normal = 0,
    }

    /// <summary>
    /// How a node's check (ChartNode.Validate) is run; the callers pass it on and name no member.
    /// </summary>
    internal enum VerifyLogic
    {
    }

    /// <summary>
    /// Whether the mouse is over an item (025's FenteTo legend is drawn highlighted then).
    /// </summary>
    internal enum MouseOverObjectStatus
    {
        None = 0,
        MouseOver = 1,
    }

    /// <summary>
    /// Wall grid strip XY.
    /// </summary>
    public enum WallGridStripXY
    {
        Both = 0,
    }

    /// <summary>
    /// Wall grid strip XZ.
    /// </summary>
    public enum WallGridStripXZ
    {
        Both = 0,
    }

    /// <summary>
    /// Wall grid strip YZ.
    /// </summary>
    public enum WallGridStripYZ
    {
        Both = 0,
    }

    /// <summary>
    /// X axis auto placement.
    /// </summary>
    public enum XAxisAutoPlacement
    {
        Off = 0,
        AllBottom = 1,
        AllTop = 2,
        BottomThenTop = 3,
        TopThenBottom = 4,
        Explicit = 5,
    }

    /// <summary>
    /// Lines and bands.
    /// </summary>
    public enum LinesAndBands
    {
        LinesAndBandsBehindSeries = 0,
        LinesAndBandsInfrontOfSeries = 1,
    }

    /// <summary>
    /// Error type.
    /// </summary>
    public enum ErrorType
    {
        Warning = 1,
        MemoryAllocationError = 3,
        SampleFormatMismatch = 11,
        DataPointTypeMismatch = 12,
        PerformanceWarning = 16,
    }

    /// <summary>
    /// Predefined camera.
    /// </summary>
    public enum PredefinedCamera
    {
        TopOrthographicXZ = 0,
        TopOrthographicZX = 1,
        UnderOrthographicXZ = 2,
        UnderOrthographicZX = 3,
        FrontOrthographic = 4,
        BackOrthographic = 5,
        LeftOrthographic = 6,
        RightOrthographic = 7,
        TopPerspectiveXZ = 8,
        TopPerspectiveZX = 9,
        UnderPerspectiveXZ = 10,
        UnderPerspectiveZX = 11,
        FrontPerspective = 12,
        BackPerspective = 13,
        LeftPerspective = 14,
        RightPerspective = 15,
        PiePerspective = 16,
    }

    /// <summary>
    /// Lighting scheme.
    /// </summary>
    public enum LightingScheme
    {
        DirectionalFromCamera = 0,
    }

    /// <summary>
    /// Multi touch zoom direction.
    /// </summary>
    public enum MultiTouchZoomDirection
    {
        // Rails is 0, the state the zoom options' field starts in (ZoomPanOptions.m_multiTouchZoomDirection has no initializer).
        XAxis = 3,
        YAxis = 1,
        Free = 2,
        Rails = 0,
    }

    /// <summary>
    /// Pan direction.
    /// </summary>
    public enum PanDirection
    {
        Both = 0,
        Horizontal = 1,
        Vertical = 2,
        BothXAndY = Both,
    }

    /// <summary>
    /// Mouse wheel zooming.
    /// </summary>
    public enum MouseWheelZooming
    {
        Off = 0,
        HorizontalAndVertical = 1,
        Horizontal = 2,
        Vertical = 3,
    }

    /// <summary>
    /// Resource context.
    /// </summary>
    public enum ResourceContext
    {
        Renderer = 0,
    }

    /// <summary>
    /// Requested draw data type.
    /// </summary>
    public enum RequestedDrawDataType
    {
        Normal = 0,
    }

    /// <summary>
    /// Mesh model rendering order.
    /// </summary>
    public enum MeshModelRenderingOrder
    {
        BeforeSeries = 0,
        AfterSeries = 1,
    }

    /// <summary>
    /// Rendering implementation.
    /// </summary>
    public enum RenderingImplementation
    {
        None = 0,
        GDIPlus1_1 = 1,
    }

    /// <summary>
    /// Dynamic background image.
    /// </summary>
    public enum DynamicBackgroundImage
    {
        None = 0,
        BrickWall = 1,
        TurquoiseHexagon = 2,
        Magma = 3,
        Auroras = 4,
        BrushedMetal = 5,
        Paper = 6,
        RedCarbon = 7,
        WorldCyberSpace = 8,
        Custom = 9,
    }

    /// <summary>
    /// Render delay mode.
    /// </summary>
    public enum RenderDelayMode
    {
        ThreadIdleRenderDelay = 0,
        ThreadRenderDelay = 1,
    }

    /// <summary>
    /// Order change action.
    /// </summary>
    public enum OrderChangeAction
    {
        BringToFront = 0,
        MoveBack = 1,
        MoveFront = 2,
        SendToBack = 3,
    }

    /// <summary>
    /// Mouse interaction area.
    /// </summary>
    public enum MouseInteractionArea
    {
        View3D = 0,
    }

    /// <summary>
    /// Axis dimension.
    /// </summary>
    public enum AxisDimension
    {
        X = 0,
        Y = 1,
    }

    /// <summary>
    /// Scale multiple flags.
    /// </summary>
    [Flags]
    public enum ScaleMultipleFlags
    {
        Multiple2 = 1,
        Multiple5 = 2,
        PostPointOne = 4,
        PrePointPrePointOne = 8,
        Allow2 = 16,
        Allow5 = 32,
    }

    /// <summary>
    /// User friendly scale calc condition.
    /// </summary>
    public enum UserFriendlyScaleCalcCondition
    {
        Nearest = 0,
        Greater = 1,
        NearestSmaller = 2,
    }

    /// <summary>
    /// Over state.
    /// </summary>
    public enum OverState
    {
        Off = 0,
        MouseOver = 1,
        // Not known: the item tests the mouse position itself.
        Unknown = 2,
    }

    /// <summary>
    /// Mouse over mode.
    /// </summary>
    public enum MouseOverMode
    {
        Over = 0,
        NotOver = 1,
        HitTest = 2,
    }

    /// <summary>
    /// Enclosure v 2.
    /// </summary>
    public enum EnclosureV2
    {
        Inside = 0,
        Outside = 1,
        Unknown = 2,
    }

    /// <summary>
    /// Mouse hit test type.
    /// </summary>
    public enum MouseHitTestType
    {
        MouseDown = 0,
        MouseUp = 1,
        MouseMove = 2,
    }

    /// <summary>
    /// Device type flags.
    /// </summary>
    [Flags]
    public enum DeviceTypeFlags
    {
        None = 0,
        DX9 = 1,
        DX11 = 2,
    }

    /// <summary>
    /// Mouse event source.
    /// </summary>
    public enum MouseEventSource
    {
        View = 0,
        Default = 1,
    }

    /// <summary>
    /// Engine kind.
    /// </summary>
    public enum EngineKind
    {
        Direct3D9 = 0,
        Direct3D11 = 1,
    }

    /// <summary>
    /// LCU render request delay method.
    /// </summary>
    public enum LCURenderRequestDelayMethod
    {
        TestRenderingContinuing = 0,
        DispatcherTimerRenderer = 1,
    }

    /// <summary>
    /// Pipe line region.
    /// </summary>
    public enum PipeLineRegion
    {
        UnderGraph = 0,
    }

    /// <summary>
    /// Active rendering engine.
    /// </summary>
    public enum ActiveRenderingEngine
    {
        Direct3D9 = 0,
        Direct3D11 = 1,
    }

    /// <summary>
    /// Legend box position XY.
    /// </summary>
    public enum LegendBoxPositionXY
    {
        TopLeft = 0,
        TopCenter = 1,
        TopRight = 2,
        BottomLeft = 3,
        BottomCenter = 4,
        BottomRight = 5,
        LeftCenter = 6,
        RightCenter = 7,
        SegmentTopLeft = 8,
        SegmentTopCenter = 9,
        SegmentTopRight = 10,
        SegmentBottomLeft = 11,
        SegmentBottomCenter = 12,
        SegmentBottomRight = 13,
        SegmentLeftMarginCenter = 14,
        SegmentRightMarginCenter = 15,
        Manual = 16,
        // The positions in the chart's margins, outside the graph area.
        OutsideTopRight = TopRight,
    }

    /// <summary>
    /// Movement dimension.
    /// </summary>
    public enum MovementDimension
    {
        X = 0,
        Y = 1,
        Z = 2,
    }

    /// <summary>
    /// Mouse hit test handling.
    /// </summary>
    public enum MouseHitTestHandling
    {
        Normal = 0,
        AlreadyHitTested = 1,
    }

    /// <summary>
    /// GDI DESTINATION.
    /// </summary>
    public enum GDI_DESTINATION
    {
        GDI_PLUS = 0,
    }

    /// <summary>
    /// User interactive device button action.
    /// </summary>
    public enum UserInteractiveDeviceButtonAction
    {
        None = 0,
        Zoom = 1,
        Pan = 2,
    }

    /// <summary>
    /// Button of a pointing device.
    /// </summary>
    public enum UserInteractiveDeviceButton
    {
        None = 0,
        Primary = 1,
        Secondary = 2,
        Middle = 3,
    }

    /// <summary>
    /// State of a pointing device's button.
    /// </summary>
    public enum UserInteractiveDeviceButtonState
    {
        Released = 0,
        Pressed = 1,
    }

    /// <summary>
    /// What a pointing device did.
    /// </summary>
    public enum UserInteractiveDeviceEventType
    {
        Moved = 0,
        ButtonDown = 1,
        ButtonUp = 2,
        Wheel = 3,
    }

    /// <summary>
    /// Lightning chart status.
    /// </summary>
    public enum LightningChartStatus
    {
        Idle = 0,
        Drawing = 1,
        WaitRender = 2,
        Suspended = 3,
    }

    /// <summary>
    /// Engine state.
    /// </summary>
    public enum EngineState
    {
        Invalid = 0,
        PendingInitDelayed = 1,
        PendingWaitHealthy = 2,
        Ready = 3,
        Lost = 4,
        Disabled = 5,
    }

    /// <summary>
    /// Lcu render result.
    /// </summary>
    public enum LcuRenderResult
    {
        Ready = 0,
        Waiting = 1,
        Rendering = 2,
        Busy = 3,
    }

    /// <summary>
    /// Render device state.
    /// </summary>
    public enum RenderDeviceState
    {
        Unavailable = 0,
        RenderEngineNotTemporarilyInitialized = 1,
        Ready = 2,
        DeviceLost = 3,
        DeviceInLost = 4,
        Restored = 5,
    }

    /// <summary>
    /// Gui creation mode.
    /// </summary>
    public enum GuiCreationMode
    {
        Initializing = 0,
        Ready = 1,
    }

    /// <summary>
    /// Render engine type.
    /// </summary>
    public enum RenderEngineType
    {
        GDI = 0,
        D2D = 1,
        Vector = 2,
    }

    /// <summary>
    /// Surface fill style.
    /// </summary>
    public enum SurfaceFillStyle
    {
        None = 0,
        FromSurfacePoints = 1,
        Toned = 2,
        PalettedByY = 3,
        PalettedByValue = 4,
        Bitmap = 5,
        Paletted = PalettedByY,
        Plain = None,
    }

    /// <summary>
    /// Separator CSV.
    /// </summary>
    public enum SeparatorCSV
    {
        Comma = 0,
        Semicolon = 1,
        Tab = 2,
    }

    /// <summary>
    /// Mouse over highlight.
    /// </summary>
    public enum MouseOverHighlight
    {
        None = 0,
        Simple = 1,
        Blink = 2,
        Off = None,
        Default = None,
        // The round axis titles' name of None.
        DoesNotParticipate = None,
    }

    /// <summary>
    /// Palette type: Uniform gives each value its step's colour, Gradient runs the colours between the steps.
    /// </summary>
    public enum PaletteType
    {
        Uniform = 0,
        Gradient = 1,
        Steps = Uniform,
        Stepped = Uniform,
        Discrete = Uniform,
        Linear = Gradient,
        // 025's surface shader mode choice (011's twin tests Linear there).
        Contour = Gradient,
    }

    /// <summary>
    /// What a series change makes stale: its rendering, its picking (hit-test) data, or both.
    /// </summary>
    [Flags]
    public enum InvalidationFlags
    {
        CancelRendering = 0,
        RenderingIsRequired = 1,
        PickingIsRequired = 2,
        RenderingAndPickingAreRequired = RenderingIsRequired | PickingIsRequired,
    }

    /// <summary>
    /// Keyboard modifier keys held during a mouse action.
    /// </summary>
    [Flags]
    public enum KeyboardModifiers
    {
        None = 0,
        Alt = 1,
        Control = 2,
        Shift = 4,
    }

    /// <summary>
    /// How a block series keeps its Y values within its Y axis' segment: not at all, clipped at the segment, or clamped
    /// to its edges.
    /// </summary>
    public enum LimitYToSegment
    {
        None = 0,
        Clip = 1,
        ClampToSegment = 2,
    }

    /// <summary>
    /// How the colour of a theme palette step changes towards the next step: not at all, or gradually over a part of the
    /// step.
    /// </summary>
    public enum ColorStepIntensityMode
    {
        Uniform = 0,
        Gradual = 1,
    }

    /// <summary>
    /// The error page an XY view has shown (the frame pipeline clears it when the view is drawn).
    /// </summary>
    internal enum ErrorPage
    {
        None = 0,
    }

    /// <summary>
    /// When a mouse move repaints the chart: always, or only when an object is being moved.
    /// </summary>
    public enum ForceRepaintOnMouseMoveMode
    {
        Auto = 0,
        AlwaysRepaint = 1,
    }

    /// <summary>
    /// How the GDI output of a print is prepared (the printers' m_gTriggerDCRedir).
    /// </summary>
    internal enum GDIPreEnableStyle
    {
        None = 0,
        ForImagePrinting = 1,
    }

    /// <summary>
    /// What a right-to-left mouse drag does in the 3D view.
    /// </summary>
    public enum RightToLeftZoomAction3D
    {
        Default = 0,
        ZoomOut = 1,
    }
}
