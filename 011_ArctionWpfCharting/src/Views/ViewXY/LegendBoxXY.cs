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
        internal new LegendBoxPositionXY m_position = LegendBoxPositionXY.TopRight;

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

        /// <summary>
        /// Layout of the box made by the last layout pass (011's drawing: cjkpo and vigmd; 025's: TBC).
        /// </summary>
        internal fxplq cjkpo = new fxplq();
        internal nhvds vigmd;
        internal OH TBC;

        /// <summary>
        /// Ranges of positions the layout tests with (positions in the top margin, and in the bottom margin).
        /// </summary>
        internal static class EnumChartLocation_0_13
        {
            internal const LegendBoxPositionXY TopHorizontal = LegendBoxPositionXY.TopLeft;
            internal const LegendBoxPositionXY TopVertical = LegendBoxPositionXY.TopRight;
            internal const LegendBoxPositionXY BottomHorizontal = LegendBoxPositionXY.BottomLeft;
            internal const LegendBoxPositionXY BottomVertical = LegendBoxPositionXY.BottomRight;
        }

        public LegendBoxXY()
            : this(null)
        {
        }

        public LegendBoxXY(IChartNode owner)
            : base(owner)
        {
            m_legendBoxIntensityScale = new LegendBoxSurfaces(this);
        }

        protected override Freezable CreateInstanceCore()
        {
            return new LegendBoxXY();
        }

        /// <summary>
        /// Position of the box.
        /// </summary>
        public new LegendBoxPositionXY Position
        {
            get { return m_position; }
            set
            {
                m_position = value;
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

        public LegendBoxSurfaces IntensityScales
        {
            get { return m_legendBoxIntensityScale; }
        }
    }
}
