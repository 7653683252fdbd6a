// Written from its callers (the main control's digital line drawing takes the view's list as one list of the base).
using System.Collections.Generic;
using Arction.Wpf.Charting.SeriesXY;

namespace Arction.Wpf.Charting
{
    internal static partial class ExtensionsClass
    {
        internal static List<BlockSeriesBase> DigitalLineSeriesAsBase(List<DigitalLineSeries> list)
        {
            return AsBlockSeriesBase(list);
        }
    }
}
