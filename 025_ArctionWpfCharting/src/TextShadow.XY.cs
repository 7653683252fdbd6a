// Written from its callers (the chart's text drawing in 011 and 025): the text items that draw a text's shadow, and the
// shadow's colours under the names those callers use.
using System.Collections.Generic;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    public partial class TextShadow
    {
        internal ColorRD cjkkl
        {
            get { return m_color; }
            set { m_color = value; }
        }

        /// <summary>Colour of the high-contrast outline.</summary>
        internal ColorRD cjkmx
        {
            get { return m_contrastColor; }
            set { m_contrastColor = value; }
        }

        /// <summary>
        /// The items drawn before a text for its shadow: none when off, one copy moved by the offset in the shadow
        /// colour for a drop shadow, four copies moved one pixel each way in the contrast colour for high contrast.
        /// </summary>
        internal List<BatchTextDrawItem> FXD(BatchTextDrawItem item)
        {
            List<BatchTextDrawItem> items = new List<BatchTextDrawItem>();
            if (item == null || m_style == TextShadowStyle.Off)
                return items;
            if (m_style == TextShadowStyle.DropShadow)
            {
                int dx = m_offset != null ? m_offset.m_iX : 1;
                int dy = m_offset != null ? m_offset.m_iY : 1;
                items.Add(MovedCopy(item, dx, dy, m_color));
            }
            else
            {
                items.Add(MovedCopy(item, -1, 0, m_contrastColor));
                items.Add(MovedCopy(item, 1, 0, m_contrastColor));
                items.Add(MovedCopy(item, 0, -1, m_contrastColor));
                items.Add(MovedCopy(item, 0, 1, m_contrastColor));
            }
            return items;
        }

        internal List<BatchTextDrawItem> gwxpa(BatchTextDrawItem item)
        {
            return FXD(item);
        }

        internal List<BatchTextDrawItem> MakeShadowItems(BatchTextDrawItem item)
        {
            return FXD(item);
        }

        internal List<BatchTextDrawItem> CalcShadowTask(BatchTextDrawItem item)
        {
            return FXD(item);
        }

        static BatchTextDrawItem MovedCopy(BatchTextDrawItem item, int dx, int dy, ColorRD color)
        {
            RectangleRD measured = item.m_rectFTextMeasured;
            PointFloat location = new PointFloat(item.m_pnLocation.X + dx, item.m_pnLocation.Y + dy);
            return new BatchTextDrawItem(item.m_objectRelated, item.m_titleRelated, item.m_strText, location, item.m_font, color,
                item.m_enumHorizontalAlign, item.m_enumVerticalAlign, item.m_dAngle, ref measured);
        }
    }
}
