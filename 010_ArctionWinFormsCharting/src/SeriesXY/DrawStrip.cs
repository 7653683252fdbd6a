using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.WinForms.Charting.SeriesXY
{
    /// <summary>
    /// Written from its callers: a drawn strip of a high-low series (its screen points and their draw data),
    /// which DrawStripHelper clips at a coordinate and hit-tests.
    /// </summary>
    internal class DrawStrip
    {
        internal List<PointFloat> Points = new List<PointFloat>();
        internal DrawData DrawData;
    }
}
