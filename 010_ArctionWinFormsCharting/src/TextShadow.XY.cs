// Written for this build from its caller (the automatic title placement): the shadow copies of a placed title, as
// HFD makes them for text draw items: DropShadow one copy moved by the offset in the shadow colour, HighContrast
// eight copies one pixel away in every direction in the contrast colour, other styles none.
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Views.ViewXY;

namespace Arction.WinForms.Charting
{
    public partial class TextShadow
    {
        internal List<SWINonMovableRectangleData> GetTotalBackgroundData(SWINonMovableRectangleData source)
        {
            List<SWINonMovableRectangleData> copies = new List<SWINonMovableRectangleData>();
            if (source == null)
                return copies;
            if (m_style == TextShadowStyle.DropShadow)
            {
                copies.Add(Copy(source, m_offset.m_iX, m_offset.m_iY, m_color));
            }
            else if (m_style == TextShadowStyle.HighContrast)
            {
                int[,] shifts = { { 1, 1 }, { -1, 1 }, { 1, -1 }, { -1, -1 }, { 1, 0 }, { -1, 0 }, { 0, 1 }, { 0, -1 } };
                for (int i = 0; i < shifts.GetLength(0); i++)
                    copies.Add(Copy(source, shifts[i, 0], shifts[i, 1], m_contrastColor));
            }
            return copies;
        }

        private static SWINonMovableRectangleData Copy(SWINonMovableRectangleData source, int dx, int dy, Color color)
        {
            RectangleF rect = new RectangleF(0, 0, source.m_size.Width, source.m_size.Height);
            return new SWINonMovableRectangleData(source.m_item, source.m_title, source.m_titleText,
                new PointFloat(source.m_pointCenterCoords.X + dx, source.m_pointCenterCoords.Y + dy), source.m_titleFont, color,
                source.m_alignmentX, source.m_alignmentY, source.m_rotationAngleDegrees, ref rect);
        }
    }
}
