namespace Arction.Wpf.BindableCharting
{
    // Written for this build from their callers (the types are in no part of the tree): the chart's enumerations,
    // with the members the code names.

    /// <summary>
    /// How an axis maps its values: evenly, or by their logarithm.
    /// </summary>
    public enum ScaleType
    {
        Linear,
        Logarithmic,
    }

    /// <summary>
    /// How the Y axes of an XY view share its height: on top of each other (Layered), one segment each (Stacked), or
    /// in segments of their own sizes (Segmented).
    /// </summary>
    public enum YAxesLayout
    {
        Layered,
        Stacked,
        Segmented,
    }
}

namespace Arction.Wpf.BindableCharting
{
    /// <summary>
    /// How a series shows that the mouse is over it (None: it doesn't).
    /// </summary>
    public enum MouseOverHighlight
    {
        None,
        Simple,
        Blink,
    }

    /// <summary>
    /// The number type a sample data series keeps its samples in.
    /// </summary>
    public enum SampleFormat
    {
        DoubleFloat,
        SingleFloat,
    }

    /// <summary>
    /// What fills a rectangle: nothing, a colour (or gradient), or a bitmap.
    /// </summary>
    public enum RectFillStyle
    {
        None,
        ColorOnly,
        Bitmap,
    }

    /// <summary>
    /// The horizontal and vertical alignment of a title in its area.
    /// </summary>
    public enum AlignmentHorizontal
    {
        Left,
        Center,
        Right,
    }

    public enum AlignmentVertical
    {
        Top,
        Center,
        Bottom,
    }

    /// <summary>
    /// How a title's text shows that the mouse is over it (None: it doesn't).
    /// </summary>
    public enum TitleTextMouseHighLightStyle
    {
        None,
        HighlightColor,
    }

    /// <summary>
    /// The names part of the chart's code gives TitleTextMouseHighLightStyle's values.
    /// </summary>
    internal static class MouseType
    {
        internal const TitleTextMouseHighLightStyle None = TitleTextMouseHighLightStyle.None;
    }

    /// <summary>
    /// How a line series cursor tracks the series: with a horizontal hair line at the series' value, or with a
    /// point on it.
    /// </summary>
    public enum CursorStyle
    {
        HairCrossTracking,
        PointTracking,
    }

    /// <summary>
    /// How a series title's position is decided in a frame.
    /// </summary>
    internal enum LockedSeriesTitlePositionType
    {
        None,
        LockedByUserOrAPIPosition,
        LockedTitlePlacedWithAutoPlacementBySn,
        TitleToMove,
        PositionedByAlignment,
    }

    /// <summary>
    /// Whether an XY view keeps the ratio of its axes' scales (Off: it doesn't).
    /// </summary>
    public enum ViewAspectRatio
    {
        Off,
        Manual,
    }

    /// <summary>
    /// Whether the grid is drawn behind the series or in front of them.
    /// </summary>
    public enum GridVisibilityOrder
    {
        BehindSeries,
        FrontOfSeries,
    }

    /// <summary>
    /// The names part of the chart's code gives RectFillStyle's values.
    /// </summary>
    internal static class FillStyle
    {
        internal const RectFillStyle NoFill = RectFillStyle.None;
    }

    /// <summary>
    /// Whether bars stand up from the X axis or lie along it.
    /// </summary>
    public enum BarsOrientation
    {
        Vertical,
        Horizontal,
    }
}

namespace Arction.Wpf.BindableCharting
{
    /// <summary>
    /// The shape of an event marker's symbol.
    /// </summary>
    public enum SeriesMarkerPointShape
    {
        Rectangle,
        Bitmap,
    }

    /// <summary>
    /// Whether a line series' coordinates at a cursor were solved (use the result only on Success).
    /// </summary>
    public enum LineSeriesCoordinateSolveStatus
    {
        Success,
        NoPoints,
    }
}

namespace Arction.Wpf.BindableCharting
{
    /// <summary>
    /// How a fill's colour runs: one colour (Solid) or a gradient.
    /// </summary>
    public enum GradientFill
    {
        Solid,
        Linear,
    }
}

namespace Arction.Wpf.BindableCharting
{
    /// <summary>
    /// The character that separates the values of a CSV file's lines.
    /// </summary>
    public enum SeparatorCSV
    {
        Comma,
        Semicolon,
        Tab,
    }

    /// <summary>
    /// What the mouse did.
    /// </summary>
    public enum MouseEventType
    {
        Move,
        Down,
        Up,
    }
}

namespace Arction.Wpf.BindableCharting
{
    /// <summary>
    /// Where a polygon's title sits across the polygon: at its centre of gravity, or aligned in the graph.
    /// </summary>
    public enum PolygonTitleAlignmentHorizontal
    {
        CenterOfGravity,
        Left,
        Center,
        Right,
    }

    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): the chart's default colours.
    /// </summary>
    internal static class DefaultColors
    {
        /// <summary>
        /// The colour a simple highlight blends a series' line towards.
        /// </summary>
        internal static readonly System.Drawing.Color K = System.Drawing.Color.White;

        /// <summary>
        /// The colour of the border around the graph area (SB; GraphBorderWpf as a WPF colour).
        /// </summary>
        internal static readonly System.Drawing.Color SB = System.Drawing.Color.Gray;
        internal static readonly System.Windows.Media.Color GraphBorderWpf = System.Windows.Media.Color.FromArgb(SB.A, SB.R, SB.G, SB.B);
    }
}
