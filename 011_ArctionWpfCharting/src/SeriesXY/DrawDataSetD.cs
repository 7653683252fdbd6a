// Written from its callers (011's line collection drawing): the draw data of a series for one fill level of its X
// axis; the drawing takes the first set whose level matches the axis' level.
using System.Collections.Generic;
using Arction.RenderingEngine;

namespace Arction.Wpf.Charting.SeriesXY
{
    internal class DrawDataSetD
    {
        internal object fillLevel;
        internal List<DrawData> dataArray = new List<DrawData>();

        internal bool MatchesFillLevel(object level)
        {
            return Equals(fillLevel, level);
        }
    }
}
