// Written from its callers (the XY, polar and Smith legend box layouts): measuring a legend box's category titles and
// entries into its layout, and the room a box takes in a view with automatic margins.
using System.Drawing;
using A;

namespace Arction.Wpf.Charting.Views
{
    public partial class ViewBase
    {
        /// <summary>
        /// Measures a category title in the layout's category font into <paramref name="item"/>, counts it as an
        /// entry, and widens the layout's widest category title.
        /// </summary>
        internal static void FZD(LightningChart.BD from, string title, global::A.OH layout, ref Rectangle item, ref int count)
        {
            item = from != null && title != null ? from(title, layout.GB ?? layout.HB) : Rectangle.Empty;
            count++;
            if (layout.FB < item.Width)
                layout.FB = item.Width;
        }

        /// <summary>Measures an entry's text into the layout: the widest entry and an entry's height.</summary>
        internal static void EZD(LightningChart.BD from, LegendBoxBase box, global::A.OH layout, string text)
        {
            Rectangle bounds = from != null && text != null ? from(text, layout.HB) : Rectangle.Empty;
            layout.CB = System.Math.Max(layout.CB, EntryWidth(box, bounds.Width));
            layout.K = System.Math.Max(layout.K, System.Math.Max(bounds.Height, box.MTB) + 2 * layout.I);
        }

        internal static void EZD(LightningChart.BD from, LegendBoxBase box, NH layout, string text)
        {
            Rectangle bounds = from != null && text != null ? from(text, layout.HB) : Rectangle.Empty;
            layout.CB = System.Math.Max(layout.CB, EntryWidth(box, bounds.Width));
            layout.K = System.Math.Max(layout.K, System.Math.Max(bounds.Height, box.MTB) + 2 * layout.I);
        }

        /// <summary>Width of an entry: its check box and icon when shown, and its text, 4 pixels apart.</summary>
        private static int EntryWidth(LegendBoxBase box, int textWidth)
        {
            int width = 4;
            if (box.m_bShowCheckboxes)
                width += box.MTB + 4;
            if (box.m_bShowIcons)
                width += box.NTB + 4;
            return width + textWidth + 4;
        }

        /// <summary>
        /// Room a legend box of the size takes in the view's automatic margins. The views lay their margins out from
        /// their legend boxes' sizes themselves, so nothing is kept here.
        /// </summary>
        internal void GZD(int width, int height, LegendBoxBase box)
        {
            // Never reached: its callers run it only for a view with m_bAutoSizeMargins set, which nothing in this build sets.
        }

        internal void pckfm(int width, int height, LegendBoxBase box)
        {
            GZD(width, height, box);
        }
    }
}
