using Arction.RenderingDefinitions;

namespace A
{
    /// <summary>
    /// Where the chart's title is drawn (GetChartTitleDrawData works it out), written for this build from the
    /// chart's uses: the location (F), the horizontal (C) and vertical (A) alignment of the text at it. The map
    /// drawing reads the same under other names (m_pnRenderTo, m_eAlignmentHorizontal, m_eAlignmentVertical).
    /// </summary>
    internal class QD
    {
        internal PointFloat F;
        internal Alignment C;
        internal Alignment A;

        internal PointFloat m_pnRenderTo
        {
            get { return F; }
            set { F = value; }
        }

        internal Alignment m_eAlignmentHorizontal
        {
            get { return C; }
            set { C = value; }
        }

        internal Alignment m_eAlignmentVertical
        {
            get { return A; }
            set { A = value; }
        }
    }
}
