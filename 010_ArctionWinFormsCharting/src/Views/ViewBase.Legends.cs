// Written for this build from its callers: the legend measuring steps the views' EPD methods and the XY legend
// layout share (one entry, one category heading).
using System;
using System.Drawing;

namespace Arction.WinForms.Charting.Views
{
    public abstract partial class ViewBase
    {
        /// <summary>
        /// Measures one legend entry: a gap of 4, the icon and a gap of 4 when icons are shown, the title and a
        /// trailing gap of 4. The widest entry is kept in layout.CB; a title taller than a row raises the row height.
        /// Check boxes are added by the callers.
        /// </summary>
        internal static void JHD(LightningChartUltimate.CC measureText, LegendBoxBase legendBox, global::A.XD layout, string text)
        {
            if (layout == null || measureText == null)
                return;
            Rectangle rect = measureText(text ?? string.Empty, layout.HB);
            int width = 4;
            if (legendBox != null && legendBox.m_bShowIcons)
                width += legendBox.SQ + 4;
            width += rect.Width + 4;
            layout.CB = Math.Max(layout.CB, width);
            layout.DB = Math.Max(layout.DB, rect.Height);
            layout.K = Math.Max(layout.K, rect.Height + 8);
        }

        /// <summary>
        /// Counts one category heading: sets its flag, adds a column (row) to the count and keeps the widest heading
        /// in layout.FB.
        /// </summary>
        internal static void KHD(LightningChartUltimate.CC measureText, string heading, global::A.XD layout, ref bool present, ref int count)
        {
            present = true;
            count++;
            if (layout == null || measureText == null)
                return;
            Rectangle rect = measureText(heading ?? string.Empty, layout.GB ?? layout.HB);
            layout.FB = Math.Max(layout.FB, rect.Width + 8);
        }
    }
}
