// Enums of the chart that the tree uses and declares nowhere, written for this build from their uses: one member
// per name the code uses, in the order the code first uses them (None/Off first where used, the default).
namespace Arction.WinForms.Charting
{
    public enum ActiveMouseButtons
    {
        None,
        Left,
        Other,
    }

    public enum ActiveView
    {
        ViewXY,
        ViewPolar,
        ViewSmith,
        View3D,
        ViewPie3D,
    }

    // Valued as 022's Alignment (Left = Near, Center, Right = Far): ExtensionsClass casts it straight to Alignment.
    public enum AlignmentHorizontal
    {
        Right = 3,
        Center = 2,
        Left = 1,
    }

    public enum AlignmentInSegmentGap
    {
        Center,
        Near,
    }

    public enum AlignmentInVerticalMargin
    {
        Left,
        Center,
        Right,
    }

    public enum AlignmentPie3DTitle
    {
        Center,
        Outside,
    }

    public enum AlignmentVertical
    {
        Bottom,
        Center,
        Top,
    }

    public enum AngularUnits
    {
        Degrees,
        Gradians,
        Radians,
    }

    public enum Annotation3DSizing
    {
        Automatic,
        ScreenCoordinates,
    }

    public enum AnnotationRoundSizing
    {
        Automatic,
        ScreenCoordinates,
    }

    /// <summary>The zoom options' aspect ratio settings (ViewAspectRatio) under the names the XY view's zoom code
    /// uses: None is no fixed ratio (Off), Distance.Automatic the automatic one (AutoLatitude).</summary>
    internal static class AspectRatioSetting
    {
        internal const ViewAspectRatio None = ViewAspectRatio.Off;
    }

    internal static class Distance
    {
        internal const ViewAspectRatio Automatic = ViewAspectRatio.AutoLatitude;
    }

    public enum AxisDragMode
    {
        None,
        ScrollAxis,
        RotateAxis,
        ScaleMin,
        ScaleMax,
    }

    public enum AxisMouseOverState
    {
        None,
        ScaleNibMin,
        ScaleNibMax,
        AmplitudeAxis,
        AngularAxis,
    }

    public enum AxisOrientationPlane3D
    {
        XY,
        XZ,
        YZ,
    }

    public enum AxisStyle
    {
        Default,
    }

    public enum AxisTitleMouseHighlight
    {
        None,
    }

    public enum AxisValuesAssignment
    {
        Value,
    }

    public enum BarStacking
    {
        NonStacked,
    }

    public enum BarsStackingMode
    {
        None,
    }

    public enum BitmapLayout
    {
        RotateShow,
    }

    public enum ChangeAffects_Code_XY
    {
        ApplyValueToLayout_AxisX_Y,
        AddOrRemove_YAxisParams_ToConstraints,
    }

    public enum ChangeFlag
    {
        None = 0,
        CancelRendering = 0x40000000,
    }

    public enum ChangeFlagKind
    {
        ViewGraphics,
        ViewAreaAndGraphics,
    }

    public enum ChangeFlags
    {
        None,
        Visual,
        Geometry,
    }

    public enum ChartDataChanged
    {
        SeriesPropertyChanged,
        SeriesPointValuesChanged,
    }

    public enum ChartMouseButton
    {
        Left,
    }

    public enum ChartNodeType
    {
        FontAxisTitleY,
        FontBarTitle,
        FontGraphTitle,
        FontEventMarkerTitle,
        FontLegendBoxItemTitle,
        MiniScaleTitle,
        FontOverlayElementTitle,
        FontPolygonSeriesTitle,
    }

    public enum ChartType
    {
        ViewXY,
        Graph,
    }

    public enum ColorGradientFillType
    {
        LinearWithEndColor,
    }

    public enum ColorSliderType
    {
        None,
    }

    public enum ColorStyleTTVPolar
    {
        Series,
    }

    public enum ColorStyles
    {
        SingleColor,
    }

    public enum ContourLineStyle
    {
        None,
    }

    public enum CustomUsage
    {
        TitleReservedBarSeriesValue,
        TitleReservedBarSeriesTitle,
    }

    public enum DataArrayType
    {
        Grid,
        Cursor,
    }

    public enum DefaultFontType
    {
        LegendBoxSeriesTitle,
        LegendBoxUnits,
        LegendBoxValue,
    }

    public enum DipConversionMode
    {
        Default,
    }

    public enum DirtySourceType
    {
        Axis,
        Property,
        All,
    }

    public enum DrawingPath
    {
        ViewPath,
        SecondaryPath,
    }

    public enum EventArgsData
    {
        EmptyData,
        NoFullLegendBoxReinit,
        WidgetCausingFullLegendBoxReinit,
        PolygonSeriesEvent,
    }

    public enum FreeformPointLineSeriesPointsType
    {
        OnlyPoints,
    }

    public enum GPDestination
    {
        Screen,
    }

    public enum GraphicsType
    {
        Triangles,
    }

    public enum GridAxis
    {
        Primary,
        Secondary,
    }

    [System.Flags]
    public enum GridLineSource
    {
        Normal = 1,
        Custom = 2,
        Both = Normal | Custom,
    }

    public enum GridTypeSmith
    {
        Distance,
        /// <summary>The grid by distance (Distance, the axis' default), under the name the grid step reads: its lines
        /// spaced by GridDivSpacing.</summary>
        TickCount = Distance,
        DivCount,
    }

    public enum GridVisibilityOrder
    {
        FrontOfSeries,
        BehindSeries,
        BehindSeriesExceptScaleSweep,
        BackOfSeries,
    }

    /// <summary>The highlight kinds under the name the mesh model compares them by (MouseOverHighlight).</summary>
    public static class HighlightManner
    {
        public const MouseOverHighlight None = MouseOverHighlight.None;
    }

    public enum HighlightStateSource
    {
        UserSet,
        LegendBox,
        MouseHover,
    }

    public enum HintsVisible
    {
        Always,
        DesignTime,
    }

    public enum HorizontalScrollBarAlignment
    {
        BelowGraph,
        AboveGraph,
    }

    public enum ImageSmoothingFilter
    {
        None,
    }

    public enum IntensityGridValuesDataOrder
    {
        ColumnsRows,
        RowsColumns,
    }

    public enum IntensityRenderMode
    {
        Default,
        PixelUniform,
        PixelGradient,
        SurfacePoints,
        SurfacePointsColorZones,
        SurfacePointsPalettedZones,
        SurfacePointsCross,
        SurfacePointsCrossColorZones,
        SurfacePointsCrossPalettedZones,
        PalettedGradient,
        PalettedGradientColorZones,
        PalettedGradientPalettedZones,
        PalettedUniform,
        PalettedUniformColorZones,
        PalettedUniformPalettedZones,
        Toned,
        TonedColorZones,
        TonedPalettedZones,
        NoFill,
        NoFillColorZones,
        NoFillPalettedZones,
    }

    public enum InternalChangeEventMask
    {
        ChangeIntensitySeriesDataRange,
    }

    [System.Flags]
    public enum InvertAngleDirections
    {
        None = 0,
        AmplitudeAxisOrder = 1,
    }

    public enum ItemMouseCopy
    {
        Over,
        NotOver,
        Auto,
    }

    public enum JoinStyle
    {
        Mitered,
    }

    public enum KeyModifier
    {
        None,
    }

    public enum LatitudePostfix
    {
        N,
    }

    public enum LegendBox3DCategorization
    {
        None,
        SeriesType,
    }

    public enum LegendBoxCategorization
    {
        None,
        SeriesType,
        YAxes,
    }

    public enum LegendBoxLayout
    {
        HorizontalRowSpan,
        Horizontal,
        VerticalColumnSpan,
        Vertical,
        HorizontalRowWrap,
        HorizontalLine,
    }

    public enum LegendBoxPosition
    {
        TopLeft,
        TopCenter,
        TopRight,
        BottomLeft,
        BottomCenter,
        BottomRight,
        LeftCenter,
        GraphLeftMarginCenter,
        RightCenter,
        GraphRightMarginCenter,
        GraphTopLeft,
        GraphTopCenter,
        GraphTopRight,
        GraphBottomLeft,
        GraphBottomCenter,
        GraphBottomRight,
        Manual,
    }

    public enum LegendBoxPositionXY
    {
        BottomCenter,
        BottomLeft,
        BottomRight,
        SegmentBottomCenter,
        SegmentBottomLeft,
        SegmentBottomRight,
        SegmentLeftMarginCenter,
        SegmentRightMarginCenter,
        SegmentTopCenter,
        SegmentTopLeft,
        SegmentTopRight,
        LeftCenter,
        Manual,
        RightCenter,
        TopCenter,
        TopLeft,
        TopRight,
    }

    public enum LightedSide
    {
        Front,
        Back,
    }

    public enum LightedSurfaceSide
    {
        Top,
        Bottom,
    }

    public enum LightingScheme
    {
        Default,
        DarkPointOfLightAndDirectionalFromCamera,
        DirectionalFromCamera,
        DiscoCMY,
        DiscoRGB,
    }

    public enum LineAntiAliasingType
    {
        QLAA,
        ALAA,
    }

    public enum LineCapMode
    {
        Round,
        Flat,
    }

    public enum LineJoinStyle
    {
        Miter,
    }

    public enum LineSeriesCoordinateSolveStatus
    {
        Success,
    }

    public enum LineSeriesSolveStatus
    {
        NoPointsFound,
        OK,
    }

    public enum LineWidthScaling
    {
        None,
    }

    public enum LogLabelsType
    {
        Regular,
        Log10Exponential,
        LogE_MultiplesOfNeper,
    }

    public enum LongitudePostfix
    {
        E,
    }

    public enum MapTypes
    {
        None,
    }

    public enum MeshModelRenderingOrder
    {
        BeforeSeries,
        AfterSeries,
    }

    public enum MouseActionSorce
    {
        Control,
    }

    public enum MouseButtonAction
    {
        None,
        Zoom,
        Pan,
    }

    public enum MouseButtonAction3D
    {
        None,
        Rotate,
        Pan,
        PanPrimaryXY,
        PanPrimaryXZ,
        PanPrimaryYZ,
        ZoomXY,
        ZoomXZ,
        ZoomYZ,
        ZoomX,
        ZoomY,
        ZoomZ,
    }

    public enum MouseButtonAction3DPie
    {
        Rotate,
        Pan,
    }

    public enum MouseCoordinateSpace
    {
        Screen,
        World,
    }

    public enum MouseDetectionCircle
    {
        Off,
    }

    public enum MouseDownReasonX
    {
        RightButtonFlippedZooming,
        RectangleZooming,
    }

    public enum MouseEventOverlapCheck3D
    {
        IgnoreOverlap,
        CheckOverlappingItems,
        DoNotCheck,
    }

    public enum MouseEventType
    {
        None,
        Moved,
        Clicked,
        DoubleClicked,
        Up,
        WheelScrolled,
        Down,
        ButtonDown,
        Move,
        MouseDown,
        LeftDown,
        DragMouse,
        MouseMove,
    }

    public enum MouseHighlight
    {
        None,
    }

    public enum MouseHighlightStyle
    {
        None,
    }

    public enum MouseInteractionModePolar
    {
        None,
    }

    public enum MouseOverHighlight
    {
        None,
        Blink,
        Simple,
        NoHighlight,
        Series,
    }

    public enum MouseOverPointHighlight
    {
        None,
    }

    public enum MouseState
    {
        OutSide,
    }

    public enum MouseWheelZooming
    {
        None,
        HorizontalAndVertical,
        Horizontal,
        Vertical,
    }

    public enum MovementDimension
    {
        X,
        Y,
        Z,
    }

    public enum MultiTouchZoomDirection
    {
        Rails,
        XAxis,
        YAxis,
        Free,
    }

    public enum NotifyID
    {
        General,
    }

    public enum OrderChangeAction
    {
        BringToFront,
        MoveBack,
        MoveFront,
        SendToBack,
    }

    public enum OrientationModes
    {
        ZXY_Extrinsic,
        XYZ_Mixed,
    }

    public enum PaletteType
    {
        Gradient,
        FixedSteps,
        Uniform,
        Solid,
    }

    public enum PaletteWireframeType
    {
        None,
    }

    public enum PanDirection
    {
        Both,
        Horizontal,
        Vertical,
    }

    public enum PersistentRenderingResult
    {
        Ok,
        InvalidXAxis,
        InvalidOwnerView,
    }

    [System.Flags]
    public enum PieCustomizations
    {
        None = 0,
        LayoutingRelatedProperties = 1,
    }

    public enum PieStyle3D
    {
        Pie,
        Donut,
    }

    public enum PieTitleStyle
    {
        Values,
        Percents,
        Titles,
    }

    public enum PointsRenderOptimization
    {
        None,
        LotsOfPixels,
        Pixels,
    }

    public enum PointsRenderOptimization3D
    {
        None,
        Pixels,
    }

    public enum PointsType
    {
        Points,
        ErrorPoints,
        /// <summary>The plain points (Points), under the name the cursor's snap reads (it then reads m_points).</summary>
        Original = Points,
        /// <summary>The plain points (Points), under the name the nearest-point search reads (its SeriesPoint[] array).</summary>
        PointsArray = Points,
        /// <summary>The plain points (Points), under the name the solve's scale-break check reads (it then reads m_points).</summary>
        PointsOriginal = Points,
        /// <summary>The plain X-Y points (Points), under the name 004's old-data drop step reads.</summary>
        XY = Points,
    }

    public enum PointsType3D
    {
        Points,
        CompactPoints,
        CompactPointsColor,
    }

    public enum PolarAxisRotateAction
    {
        None,
        Rotate,
        RotateAll,
    }

    public enum PolarColorStyle
    {
        LineStyle,
        PalettedByAmplitude,
        PalettedByAngle,
        PalettedByValue,
    }

    public enum PolarLegendBoxCategorization
    {
        None,
        SeriesType,
        Axes,
    }

    public enum PolygonTitleAlignmentHorizontal
    {
        Left,
        Right,
        Center,
        CenterOfGravity,
    }

    public enum PolygonTitleAlignmentVertical
    {
        Top,
        Bottom,
        Center,
        CenterOfGravity,
    }

    public enum PredefinedCamera
    {
        Default,
        TopOrthographicXZ,
        TopOrthographicZX,
        UnderOrthographicXZ,
        UnderOrthographicZX,
        FrontOrthographic,
        BackOrthographic,
        LeftOrthographic,
        RightOrthographic,
        TopPerspectiveXZ,
        TopPerspectiveZX,
        UnderPerspectiveXZ,
        UnderPerspectiveZX,
        FrontPerspective,
        BackPerspective,
        LeftPerspective,
        RightPerspective,
        PiePerspective,
    }

    public enum ProjectionType
    {
        OrthographicLegacy,
        Orthographic,
        Perspective,
    }

    public enum PropertyFlags
    {
        ChartAppearance,
    }

    public enum PropertyTransferEventFlags
    {
        None,
        LayoutImpact,
        ToViewDirty,
    }

    public enum RectFillStyle
    {
        None,
        ColorOnly,
        Bitmap,
        NoFill,
        Transparent,
    }

    public enum RectangleZoomDirection
    {
        Both,
        Horizontal,
        Vertical,
    }

    public enum RectangleZoomMode
    {
        HorizontalAndVertical,
        Horizontal,
        Vertical,
        AboutXYZoomOrigin,
        AboutXAxisZoomOrigin,
        AboutYAxisZoomOrigin,
    }

    public enum Regression
    {
        None,
        LineFit,
        PolynomialFit,
    }

    public enum RenderDataInvalidation
    {
        Default,
        Release,
        Selection,
        Text,
    }

    public enum RenderDeviceChangeState
    {
        Inactive,
        Active,
    }

    public enum RenderOptionsState
    {
        Current,
    }

    public enum RenderingDeviceState
    {
        InvalidRendererDevice,
        RecreateRenderingDevice,
        ValidRenderingDevice,
    }

    public enum RightToLeftZoomAction3D
    {
        None,
        ZoomOut,
    }

    public enum RightToLeftZoomActionXY
    {
        None,
        ZoomToFit,
        PopFromZoomStack,
        RectangleZoomIn,
        ZoomOut,
        RevertAxisRanges,
    }

    public enum RoundGridTickmarkLocation
    {
        Outside,
        Inside,
    }

    public enum SampleFormat
    {
        DoubleFloat,
        Single,
    }

    public enum ScaleBreakStyle
    {
        Off,
        Hidden,
        NoVisibleStyle,
    }

    public enum ScaleMultipleFlags
    {
        Allow2,
        Allow5,
        Multiple1,
        Multiple2,
        AllMultiples,
    }

    public enum ScaleType
    {
        Linear,
        Logarithmic,
    }

    public enum ScalingContinuation
    {
        Default,
    }

    public enum ScrollBarAppearance
    {
        Hidden,
    }

    public enum ScrollBarScrollType
    {
        SmallDecrement,
        SmallIncrement,
        ScrollDrag,
        LargeDecrement,
        LargeIncrement,
        MouseWheelDecrement,
        MouseWheelIncrement,
    }

    public enum ScrollButtonStyle
    {
        Oval,
        Rectangle,
    }

    public enum SelectDirection
    {
        Undefined,
        Forward,
        Backward,
    }

    public enum SeparatorCSV
    {
        Semicolon,
        Comma,
        Auto,
    }

    /// <summary>The polar series' colour style under the name the polar view compares it by (the series' own line colour).</summary>
    public static class SeriesColorStyle
    {
        public const PolarColorStyle UseSerieColor = PolarColorStyle.LineStyle;
    }

    public enum SeriesEventMarkerHorizontalPosition
    {
        AtXValue,
        SnapToPoints,
    }

    public enum SeriesEventMarkerVerticalPosition
    {
        AtYValue,
        TrackSeries,
        ZeroLevel,
        YAxisTop,
        YAxisCenter,
        YAxisBottom,
    }

    public enum SeriesMarkerPointShape
    {
        Bitmap,
        Circle,
        Cross,
        CrossAim,
        Flag,
        FlagLightning,
        HollowActiveSideband,
        HollowBasic,
        HollowBasicActive,
        HollowHarmonic,
        HollowSideband,
        HollowTailed,
        HollowTailedActive,
        HollowYAxis,
        HollowYAxisActive,
        Rectangle,
        Triangle,
    }

    public enum SeriesPropertyFlags
    {
        ShadingStyle,
        WireframeStyle,
        FillStyle,
    }

    public enum SetDirtyFlagType
    {
        View,
    }

    public enum SmithCircleType
    {
        Circular,
        Linear,
    }

    public enum SolveResult
    {
        Ok,
    }

    public enum StockStyle
    {
        // The candlestick is the style a new series has (0); Default, Candlestick and Bar are the names the chart's
        // stock steps give it (Bar where the export draws candle bodies with their border), Bars the open-close ticks.
        Default = CandleStick,
        Bars = 2,
        CandleStick = 0,
        OptimizedCandleStick = 1,
        Candlestick = CandleStick,
        Bar = CandleStick,
    }

    public enum StretchMode
    {
        None,
    }

    public enum SurfaceShadeStyle
    {
        Waterfall,
        // The surfaces' own shading (the default; the 3D view lists these after the waterfall-shaded ones).
        Normal,
    }

    public enum SurfaceWireframeType3D
    {
        None,
        Dots,
        DotsPalettedByValue,
        DotsSourcePointColored,
        Wireframe,
        WireframePalettedByValue,
        WireframeSourcePointColored,
        WireframePalettedByY,
        DotsPalettedByY,
        Surface,
    }

    public enum TargetCrossHair
    {
        Off,
        Auto,
        On,
    }

    public enum TargetImageFormat
    {
        Bmp,
    }

    public enum TextBoxOverride
    {
        AutoSizePadding,
    }

    public enum TextHighlight
    {
        None,
    }

    public enum TextShadowStyle
    {
        Off,
        DropShadow,
        HighContrast,
        None,
    }

    public enum TextureWrapMode
    {
        Border,
    }

    public enum TitleAutoPlacement
    {
        None,
        Custom,
        AutoLocked,
        AutoUnlocked,
        Manual,
    }

    public enum TitleKind
    {
        AxisTitle,
        AxisUnits,
    }

    public enum TriggeringEdge
    {
        Rising,
        RisingEdge,
        Raising,
    }

    public enum TriggeringSeriesType
    {
        SampleDataSeries,
        PointLineSeries,
    }

    public enum UIElementMouseState
    {
        NormalNoMouse,
    }

    public enum UpdateMode
    {
        Normal,
    }

    public enum UpdateNotifications
    {
        FullUpdate,
    }

    public enum UserFriendlyScaleCalcCondition
    {
        GreaterThan,
        NearestSmaller,
        Nearest,
    }

    public enum VerticalDirection
    {
        Up,
        Center,
        Top,
    }

    public enum VerticalScrollBarAlignment
    {
        LeftToGraph,
        RightToGraph,
        GraphCenter,
    }

    public enum View3DDirtyFlags
    {
        Dimensions,
    }

    public enum ViewAspectRatio
    {
        Off,
        Manual,
        AutoLatitude,
        None = Off,
        Disabled = Off,
        Free = Off,
        Null = Off,
    }

    public enum ViewChange
    {
        VisualObjectSizeOrLocation,
        Render,
    }

    public enum ViewEventIDs
    {
        DataUpdated,
        PropertyChanged,
    }

    public enum WallGridStripYZ
    {
        Both,
    }

    public enum WallGridStripXY
    {
        Both,
    }

    public enum WallGridStripXZ
    {
        Both,
    }

    public enum WallGridStrips
    {
        True,
        XAxis,
        YAxis,
    }

    public enum WallType
    {
        Left,
        Right,
        Bottom,
        Top,
        Back,
        Front,
    }

    public enum WaterfallContourLineType
    {
        FastPalettedZones,
        FastColorZones,
        None,
    }

    public enum WireframeStyle
    {
        None,
    }

    public enum WireframeType
    {
        None,
    }

    public enum XAxisExplicitAutoPlacementSide
    {
        Bottom,
        Top,
    }

    public enum XAxisScrollMode
    {
        None,
        Scrolling,
        Triggering,
        Sweeping,
        Stepping,
    }

    public enum XAxisTitleAlignmentHorizontal
    {
        Center,
        Right,
        Left,
    }

    public enum XYAxisGridStrips
    {
        None,
        X,
        Both,
        Y,
    }

    public enum YAxesLayout
    {
        Layered,
        Segmented,
        Stacked,
    }

    public enum YAxisExplicitAutoPlacementSide
    {
        Right,
        Left,
    }

    // Valued as 022's Alignment (Left = Near, Center, Right = Far): ExtensionsClass casts it straight to Alignment.
    public enum YAxisTitleAlignmentHorizontal
    {
        Left = 1,
        Center = 2,
        Right = 3,
    }

    public enum YAxisTitleAlignmentVertical
    {
        Top,
        Center,
        Bottom,
    }

    public enum ZoomArea3D
    {
        DataAndLabelsArea,
    }

    public enum ZoomAreaRound
    {
        LabelsArea,
    }

    public enum MessageType
    {
        DrawingOfImageFailed,
        InvalidPropertySetting,
        SaveToFileFailed,
        InvalidOwnerViewForItem,
        InvalidAxisIndexForSeries,
        InvalidLogAxisOperation,
        DisposedObjectAction,
        ObjectDestructed,
        ArgumentInvalid,
        ParentSharingError,
        MissingImplementation,
        NullReference,
        LicensingError,
        CancelSVGRendering,
        RenderDeviceCreateFailed,
        ShaderLoadingFailed,
        MemoryAllocationError,
        EngineReinitialization,
        Unknown,
        EventSystemError,
        InvalidSegmentForYAxis,
        InvalidSeriesResolverDataWithSeriesEventMarker,
        SeriesIsNotTrackable,
        SampleFormatMismatch,
        DataPointTypeMismatch,
        VolumeModelNotFound,
        FrontBufferAvailable,
        FrontBufferNotAvailable,
        CopyToClipboardFailed,
        PerformanceWarning,
        ShaderModel3NotSupported,
        BeginUpdateEndUpdateCallCountMismatch,
        InvalidSaveFileFormat,
        AssemblyNotFound,
        DataBindingCollectionMisuse,
        VolumeModelError,
        RenderDeviceIsLost,
        RenderInvalidCall,
        TextureCreateError,
        SharpDXBufferCreationError,
        RequirementsNotMet,
        ResourceHandlingError,
        ImagePresentationTimeout,
        RenderingDeviceBlacklisted,
        MissingRenderDevice,
        EngineMessage,
        LoadingFromFileFailed,
        CantCompleteOperation,
        CameraPositioningFailed,
        ProblematicCameraOrientation,
    }

    /// <summary>
    /// Surface fill style of the chart's surface and intensity series: the members of the engine's
    /// RenderingEngineBase.SurfaceFillStyle in its order, so that a value passes to the engine by a cast.
    /// </summary>
    public enum SurfaceFillStyle
    {
        None,
        FromSurfacePoints,
        Toned,
        PalettedByY,
        PalettedByValue,
        Bitmap,
        Assigned,
        Texture_Coords,
        Photo,
        Solid,
        TopValue,
        Uniform
    }

    /// <summary>What a frame is drawn for (the print preview draws through GDI).</summary>
    internal enum DrawType
    {
        doGDIPreview
    }

    /// <summary>Blend factors of the engine's blend render states (the Direct3D numbering).</summary>
    internal enum Blend
    {
        SourceAlpha = 5,
        InverseSourceAlpha = 6
    }

    // The third parameter types of the mouse entry points of other builds (written for this build from those
    // signatures; the callers pass them on only).
    public enum MouseKeys
    {
        None,
    }


    public enum MouseHitType
    {
        None,
    }

    public enum Dirty
    {
        None,
    }
}
