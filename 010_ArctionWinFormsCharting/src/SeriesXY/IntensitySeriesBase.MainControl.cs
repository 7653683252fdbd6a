// Written for this build from its callers: the draw data, buffers, labels and axes of an intensity series under
// the names the main control's intensity drawing (LightningChartUltimate.IntensitySeries.cs) reads them by. Page 0 keeps its
// draw data per X axis view (lists of HE), page 1 ("Z1") single objects, as GHC builds them.
using System.Collections.Generic;
using A;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views.ViewXY;

namespace Arction.WinForms.Charting.SeriesXY
{
    public partial class IntensitySeriesBase
    {
    }
}
