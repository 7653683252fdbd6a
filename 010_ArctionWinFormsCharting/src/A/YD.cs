// Written for this build from its callers: the XY legend box's layout record (LegendBoxXY.QS), filled by the XY
// legend layout (LegendBoxLayoutXY) and read by the main control's XY legend drawing.
using System;
using System.Collections.Generic;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views.ViewXY;

namespace A
{
    /// <summary>
    /// XY legend layout: the base record plus the series and palette items the box lists and, for series-type
    /// categorization, a flag per series kind that has a heading.
    /// </summary>
    internal class YD : XD
    {
        /// <summary>The series the box lists.</summary>
        internal IList<SeriesBaseXY> PB;
        /// <summary>The palette items (intensity series, then persistent intensity layers).</summary>
        internal List<object> QB;

        /// <summary>Headings present: freeform point line, point line, sample data, high-low, area, bar, stock,
        /// band, intensity grid, intensity mesh, polygon, digital line, sweeping point line, persistent layers.</summary>
        internal bool RB;
        internal bool SB;
        internal bool TB;
        internal bool UB;
        internal bool VB;
        internal bool WB;
        internal bool XB;
        internal bool YB;
        internal bool ZB;
        internal bool AC;
        internal bool BC;
        internal bool CC;
        internal bool FC;
        internal bool DC;

        internal YD(LegendBoxXY legendBox, LightningChartUltimate.CC measureText, float scale)
            : base(legendBox, measureText, scale)
        {
            GB = legendBox.m_fontCategory;
            if (legendBox.m_enumCategorization != LegendBoxCategorization.None)
            {
                K = Math.Max(K, PC(GB, measureText));
            }
        }
    }
}
