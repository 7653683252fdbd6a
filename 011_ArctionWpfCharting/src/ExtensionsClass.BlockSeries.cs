// Written from its callers (the main control's block series drawing takes the view's lists of each kind as one list
// of their base).
using System.Collections.Generic;
using Arction.Wpf.Charting.SeriesXY;

namespace Arction.Wpf.Charting
{
    internal static partial class ExtensionsClass
    {
        internal static List<BlockSeriesBase> SampleDataBlockSeriesAsBase(List<SampleDataBlockSeries> list)
        {
            return AsBlockSeriesBase(list);
        }

        internal static List<BlockSeriesBase> LiteLineSeriesAsBase(List<LiteLineSeries> list)
        {
            return AsBlockSeriesBase(list);
        }

        internal static List<BlockSeriesBase> LiteFreeformLineSeriesAsBase(List<LiteFreeformLineSeries> list)
        {
            return AsBlockSeriesBase(list);
        }

        private static List<BlockSeriesBase> AsBlockSeriesBase<T>(List<T> list) where T : BlockSeriesBase
        {
            return list == null ? new List<BlockSeriesBase>() : new List<BlockSeriesBase>(list);
        }
    }
}
