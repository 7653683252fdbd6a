// Written for this build from its callers: the legend layout record that the views' EPD methods fill and the main
// control's legend drawing reads (Smith view, and the base of the XY, 3D, polar and pie layouts YD, ZD, BE, AE).
using System;
using System.Drawing;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Views;
using Arction.RenderingDefinitions;

namespace A
{
    /// <summary>
    /// The measured place and grid of one legend box: its place and size (A, C, F, H), the spacing around its content
    /// (I), its rows (J) of height K, its columns (L) of width M, the fonts it measures with and the sizes found while
    /// measuring the entries.
    /// </summary>
    internal class XD
    {
        /// <summary>Left of the box.</summary>
        internal int A;
        /// <summary>Top of the box.</summary>
        internal int C;
        /// <summary>Width of the box.</summary>
        internal int F;
        /// <summary>Height of the box.</summary>
        internal int H;
        /// <summary>Spacing between the box edge and its content: border width plus 5.</summary>
        internal int I;
        /// <summary>Row count.</summary>
        internal int J;
        /// <summary>Row height: the title text height plus 8, or the check box size plus 8 when that is taller.</summary>
        internal int K;
        /// <summary>Column count.</summary>
        internal int L;
        /// <summary>Column width.</summary>
        internal int M;
        /// <summary>Height of one line of title text.</summary>
        internal int O;
        /// <summary>Largest line count of a title.</summary>
        internal int P;
        /// <summary>Widths and heights of the palette scale part (title, scale, labels), set while measuring.</summary>
        internal int Q;
        internal int T;
        internal int U;
        internal int V;
        /// <summary>Widest entry (check box, icon and title with their gaps).</summary>
        internal int CB;
        /// <summary>Tallest entry title.</summary>
        internal int DB;
        /// <summary>Widest category heading.</summary>
        internal int FB;
        /// <summary>Category heading font.</summary>
        internal Font GB;
        /// <summary>Series title font.</summary>
        internal Font HB;
        /// <summary>Units text font.</summary>
        internal Font IB;
        /// <summary>Value text font.</summary>
        internal Font JB;
        /// <summary>Places of the palette title, scale and units inside an entry.</summary>
        internal PointInt KB;
        internal PointInt LB;
        internal PointInt MB;

        internal XD(LegendBoxBase legendBox, LightningChartUltimate.CC measureText, float scale)
        {
            HB = legendBox.m_fontSeriesTitle;
            IB = legendBox.m_fontUnitsText;
            JB = legendBox.m_fontValueText;
            O = PC(HB, measureText);
            K = O + 8;
            if (legendBox.m_bShowCheckboxes)
            {
                // The check box size of the previous layout decides; RQ is rescaled just below.
                K = Math.Max(K, legendBox.RQ + 8);
            }
            legendBox.RQ = (int)(legendBox.PQ * scale);
            I = legendBox.m_iBorderWidth + 5;
        }

        /// <summary>
        /// Height of one line of text in the font: a fixed sample string is measured, so every row in the font gets
        /// the same height.
        /// </summary>
        internal static int PC(Font font, LightningChartUltimate.CC measureText)
        {
            if (font == null || measureText == null)
                return 0;
            return measureText(HM.C(32445), font).Height;
        }

        /// <summary>Height of the text in the font, or of the sample string when the text is empty.</summary>
        internal static int PC(Font font, LightningChartUltimate.CC measureText, string text)
        {
            if (string.IsNullOrEmpty(text))
                return PC(font, measureText);
            return measureText(text, font).Height;
        }
    }
}
