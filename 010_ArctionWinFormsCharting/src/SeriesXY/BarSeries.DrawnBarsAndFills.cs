// Written for this build from its callers (the X axis' scrolling, the series base's fill update, the automatic
// title placement): the bar series' drawn bar rectangles, its per-bar fills and the redraw after old bars drop.
using System.Collections.Generic;
using System.Drawing;

namespace Arction.WinForms.Charting.SeriesXY
{
    public partial class BarSeries
    {
        /// <summary>Fills of single bars (made again when the series' fill changes); none until a bar needs one.</summary>
        [System.NonSerialized]
        internal List<Fill> m_listBarFills = new List<Fill>();

        /// <summary>The rectangles the bars were last drawn in (each value keeps its own, A).</summary>
        internal List<RectangleF> m_listBarRects
        {
            get
            {
                List<RectangleF> rects = new List<RectangleF>();
                if (m_aValues != null)
                    foreach (BarSeriesValue value in m_aValues)
                        if (value.A != RectangleF.Empty)
                            rects.Add(value.A);
                return rects;
            }
        }

        /// <summary>After old bars are dropped, the bars are drawn again from the new first one.</summary>
        internal void ConnectWithLine(double previousFirstX, double newFirstX)
        {
            QEC(false);
        }
    }
}
