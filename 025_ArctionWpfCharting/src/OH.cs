// Written from its callers (025's legend box layout, LegendBoxLayouting and the main control's legend drawing): the
// layout of one XY legend box, made afresh for each layout pass and filled by it (sizes, counts, places, flags).
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views.ViewXY;

namespace Arction.Wpf.Charting
{
    internal class OH
    {
        // Sizes, counts and places the layout pass works out, the series and intensity scales listed, the fonts.
        internal int F;
        internal int A;
        internal int C;
        internal int H;
        internal int I;
        internal int J;
        internal int K;
        internal int L;
        internal int M;
        internal int O;
        internal int P;
        internal int T;
        internal PointInt KB;
        internal PointInt LB;
        internal PointInt MB;
        internal IList<SeriesBaseXY> PB;
        internal List<object> QB;
        internal Font GB;
        internal Font HB;

        // Series kinds present in the box (a category title each when the box is categorised by series type).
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
        internal bool DC;
        internal bool FC;

        internal OH(LegendBoxXY box, LightningChart.BD measureText, float dpiScaling)
        {
        }
    }
}
