using System.Drawing;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// A title of a legend box entry as the legend layout keeps it, written for this build from its callers
    /// (LightningChartUltimate.LegendBoxOrganizer.cs): its text, the rectangle its text takes (the draw item measures into it), and
    /// whether it is a category title.
    /// </summary>
    internal class TitleItem
    {
        internal string m_strText;
        internal RectangleRD m_textRenderingPolygon;
        internal bool m_bIsCategoryTitle;

        internal TitleItem(string text, RectangleF textRectangle, bool isCategoryTitle)
        {
            m_strText = text;
            m_textRenderingPolygon = textRectangle;
            m_bIsCategoryTitle = isCategoryTitle;
        }
    }
}
