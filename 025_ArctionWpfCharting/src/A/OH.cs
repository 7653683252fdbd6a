// Written from its callers (the XY legend box layout, LegendBoxLayouting, and the legend drawing; the polar and Smith
// layouts RH and NH share its measures): a legend box's measured layout.
using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views;

namespace A
{
    internal class OH
    {
        /// <summary>Place (A, C) and size (F, H) of the box (pixels).</summary>
        internal int A;
        internal int C;
        internal int F;
        internal int H;
        /// <summary>Space between the content and the border.</summary>
        internal int I;
        /// <summary>Rows (J) and columns (L), an entry's height (K) and a column's width (M).</summary>
        internal int J;
        internal int K;
        internal int L;
        internal int M;
        /// <summary>Height of an item's text line (O), the title's lines (P) and height (T), and the scale's title
        /// width (Q), units width (U) and height (V).</summary>
        internal int O;
        internal int P;
        internal int Q;
        internal int T;
        internal int U;
        internal int V;
        /// <summary>Widest item (CB), items' text height (DB), widest category title (FB).</summary>
        internal int CB;
        internal int DB;
        internal int FB;
        /// <summary>Fonts of the category titles (GB), the items (HB), the units (IB) and the values (JB).</summary>
        internal Font GB;
        internal Font HB;
        internal Font IB;
        internal Font JB;
        /// <summary>Places of the scale's title (KB), scale (LB) and units (MB).</summary>
        internal PointInt KB;
        internal PointInt LB;
        internal PointInt MB;
        /// <summary>The series listed (PB) and the intensity scales shown (QB).</summary>
        internal IList<SeriesBaseXY> PB;
        internal List<object> QB;
        /// <summary>Measured category titles by series kind.</summary>
        internal Rectangle RB, SB, TB, UB, VB, WB, XB, YB, ZB, AC, BC, CC, DC, FC;
        /// <summary>Measuring of texts and the display scaling the box is laid out with.</summary>
        internal readonly LightningChart.BD Measure;
        internal readonly float DpiScaling;

        internal OH(LegendBoxBase box, LightningChart.BD from, float dpiScaling)
        {
            Measure = from;
            DpiScaling = dpiScaling;
            I = (int)Math.Round(4 * (dpiScaling > 0 ? dpiScaling : 1f));
            if (box != null)
            {
                HB = FontOf(box.m_fontSeriesTitle);
                IB = FontOf(box.m_fontUnitsText);
                JB = FontOf(box.m_fontValueText);
                Arction.Wpf.Charting.Views.ViewXY.LegendBoxXY boxXY = box as Arction.Wpf.Charting.Views.ViewXY.LegendBoxXY;
                GB = (boxXY != null ? FontOf(boxXY.m_fontCategory) : null) ?? HB;
            }
        }

        /// <summary>The GDI font of a chart font (made when missing).</summary>
        internal static Font FontOf(WpfFont font)
        {
            if (font == null)
                return null;
            if (font.m_fontWinforms == null)
                font.CalculateWinformsFont();
            return font.m_fontWinforms;
        }
    }
}
