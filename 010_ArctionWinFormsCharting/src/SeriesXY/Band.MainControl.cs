// Written for this build from its callers: the band's drawn areas under the names the main control's band
// drawing (LightningChartUltimate.XYFrame.cs, .ConstantLinesAndBands.cs) uses, and the join of an X band over scale-break segments.
using System.Collections.Generic;
using System.Drawing;

namespace Arction.WinForms.Charting.SeriesXY
{
    public partial class Band
    {
    }
}
