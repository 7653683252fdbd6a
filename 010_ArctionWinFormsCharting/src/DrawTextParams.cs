using System.Drawing;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// A text of the 3D pie legend box with the rectangle it takes and whether it was wrapped, written for this
    /// build from its caller (LightningChartUltimate.Bars3DAndPie3D.cs, which keeps one per legend entry).
    /// </summary>
    internal class DrawTextParams
    {
        internal string m_strText;
        internal Rectangle m_rect;
        internal bool m_bWrapped;

        internal DrawTextParams(string text, Rectangle rect, bool wrapped)
        {
            m_strText = text;
            m_rect = rect;
            m_bWrapped = wrapped;
        }
    }
}
