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

        /// <summary>The item the mouse acts on in the view (the legend boxes' mouse objects name it so).</summary>
        internal MouseItemHandle m_eMouseObjectStatus
        {
            get { return FS; }
        }

        /// <summary>
        /// With auto-sized margins, reserves the margin a docked legend box needs: the box's width (plus gap) in the
        /// left or right margin, its height in the top or bottom margin. Boxes inside the graph or placed by hand
        /// reserve nothing.
        /// </summary>
        internal void LHD(int width, int height, LegendBoxBase legendBox)
        {
            if (legendBox == null)
                return;
            switch (legendBox.m_position)
            {
                case LegendBoxPosition.TopLeft:
                case LegendBoxPosition.TopCenter:
                case LegendBoxPosition.TopRight:
                    m_iMarginTop = Math.Max(m_iMarginTop, height);
                    break;
                case LegendBoxPosition.BottomLeft:
                case LegendBoxPosition.BottomCenter:
                case LegendBoxPosition.BottomRight:
                    m_iMarginBottom = Math.Max(m_iMarginBottom, height);
                    break;
                case LegendBoxPosition.LeftCenter:
                case LegendBoxPosition.GraphLeftMarginCenter:
                    m_iMarginLeft = Math.Max(m_iMarginLeft, width);
                    break;
                case LegendBoxPosition.RightCenter:
                case LegendBoxPosition.GraphRightMarginCenter:
                    m_iMarginRight = Math.Max(m_iMarginRight, width);
                    break;
            }
        }

        /// <summary>The view's layout is to be computed again (a legend box changed its size or place).</summary>
        internal void SetDirty_Layout()
        {
            Invalidate();
        }

        /// <summary>SetDirty_Layout under the name the legend layouts and the chart's views call it by.</summary>
        internal void TFC()
        {
            SetDirty_Layout();
        }

        /// <summary>The chart's Smith view (the Smith annotations find their axis through it).</summary>
        internal ViewSmith.ViewSmith m_viewSmith
        {
            get { return O != null ? O.m_viewSmith : null; }
        }

        /// <summary>The chart, under the name the view's code of another build reads it by (there the view's owner
        /// is the chart).</summary>
        internal new LightningChartUltimate m_owner
        {
            get { return O; }
        }

        internal LightningChartUltimate OwnerNode
        {
            get { return O; }
        }
    }
}
