// Written from its callers (the view's legend-box list, the chart's layout and legend drawing, and the programs
// that place the legend box): no source of this class is in the tree.
using System.ComponentModel;
using System.Windows;

namespace Arction.Wpf.Charting.Views.ViewXY
{
    /// <summary>
    /// Legend box of the XY view: lists the series titles, and the intensity series' value scales.
    /// </summary>
    [Description("Legend box of the XY view.")]
    public partial class LegendBoxXY : LegendBoxBase
    {
        /// <summary>
        /// Scale settings of the intensity series' palettes shown in the box.
        /// </summary>
        internal LegendBoxSurfaces m_legendBoxIntensityScale;

        /// <summary>
        /// Set while the mouse is over a series entry of the box.
        /// </summary>
        internal bool m_bMouseOverSeries;

        /// <summary>
        /// Index of the Y axis segment the box is placed in (for the Segment* positions).
        /// </summary>
        internal int m_iSegmentIndex;

        internal WpfFont m_fontCategory = DefaultFonts.LegendBoxCategoryFont;
        internal System.Drawing.Color m_colorCategory = DefaultColors.LegendBoxCategoryColor;
        internal System.Windows.Media.Color m_colorCategoryUI;

        /// <summary>Where a box in a vertical margin aligns, and a box between segments.</summary>
        internal AlignmentInVerticalMargin m_alignmentInVerticalMargin;
        internal AlignmentInSegmentGap m_alignmentInSegmentGap;

        /// <summary>The box's measured layout (025's layout, TBC; the layout 011's drawing reads, cjkpo).</summary>
        internal global::A.OH TBC;
        internal fxplq cjkpo = new fxplq();

        /// <summary>Draw areas the placement measured against; cleared before each hit test.</summary>
        internal object m_rectDrawAreaReference;
        internal object m_drawArea2D;

        /// <summary>Highlights a series' entry (or ends it).</summary>
        internal void ToggleSeriesHighlight(bool highlight, SeriesXY.SeriesBaseXY series)
        {
            m_bMouseOverSeries = highlight;
            m_mouseSeriesOwner = highlight ? series : null;
        }

        internal nhvds vigmd;
        /// <summary>
        /// Ranges of positions the layout tests with (positions in the top margin, and in the bottom margin).
        /// </summary>
        internal static class EnumChartLocation_0_13
        {
            internal const LegendBoxPosition TopHorizontal = LegendBoxPosition.TopLeft;
            internal const LegendBoxPosition TopVertical = LegendBoxPosition.TopRight;
            internal const LegendBoxPosition BottomHorizontal = LegendBoxPosition.BottomLeft;
            internal const LegendBoxPosition BottomVertical = LegendBoxPosition.BottomRight;
        }

        public LegendBoxXY()
            : this(null)
        {
        }

        public LegendBoxXY(IChartNode owner)
            : base(owner)
        {
            m_legendBoxIntensityScale = new LegendBoxSurfaces(this);
            m_position = LegendBoxPosition.TopRight;
        }

        protected override Freezable CreateInstanceCore()
        {
            // A Freezable's clone starts from a new instance of its own type.
            return new LegendBoxXY();
        }

        /// <summary>
        /// Position of the box. The layout and drawing read it as the base's position (m_position): a segment
        /// position is the graph-area position of the box's segment.
        /// </summary>
        public new LegendBoxPositionXY Position
        {
            get { return ToPositionXY(m_position); }
            set
            {
                m_position = ToPosition(value);
                SDC(this, this, 0, "");
            }
        }

        /// <summary>
        /// Index of the Y axis segment the box is placed in (for the Segment* positions).
        /// </summary>
        public int SegmentIndex
        {
            get { return m_iSegmentIndex; }
            set
            {
                m_iSegmentIndex = value;
                SDC(this, this, 0, "");
            }
        }

        /// <summary>The base's position of an XY position.</summary>
        internal static LegendBoxPosition ToPosition(LegendBoxPositionXY position)
        {
            switch (position)
            {
                case LegendBoxPositionXY.RightCenter: return LegendBoxPosition.RightCenter;
                case LegendBoxPositionXY.SegmentTopLeft: return LegendBoxPosition.GraphTopLeft;
                case LegendBoxPositionXY.SegmentTopCenter: return LegendBoxPosition.GraphTopCenter;
                case LegendBoxPositionXY.SegmentTopRight: return LegendBoxPosition.GraphTopRight;
                case LegendBoxPositionXY.SegmentBottomLeft: return LegendBoxPosition.GraphBottomLeft;
                case LegendBoxPositionXY.SegmentBottomCenter: return LegendBoxPosition.GraphBottomCenter;
                case LegendBoxPositionXY.SegmentBottomRight: return LegendBoxPosition.GraphBottomRight;
                case LegendBoxPositionXY.SegmentLeftMarginCenter: return LegendBoxPosition.GraphLeftMarginCenter;
                case LegendBoxPositionXY.SegmentRightMarginCenter: return LegendBoxPosition.GraphRightMarginCenter;
                case LegendBoxPositionXY.Manual: return LegendBoxPosition.Manual;
                default: return (LegendBoxPosition)(int)position;
            }
        }

        /// <summary>The XY position of a base's position.</summary>
        internal static LegendBoxPositionXY ToPositionXY(LegendBoxPosition position)
        {
            foreach (LegendBoxPositionXY xy in System.Enum.GetValues(typeof(LegendBoxPositionXY)))
                if (ToPosition(xy) == position)
                    return xy;
            return LegendBoxPositionXY.TopRight;
        }

        public LegendBoxSurfaces IntensityScales
        {
            get { return m_legendBoxIntensityScale; }
        }
    }
}
