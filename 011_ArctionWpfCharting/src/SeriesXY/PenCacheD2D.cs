// Written from its callers (HighLowSeriesBase): pens of a series' Direct2D drawing kept between frames.
using System;

namespace Arction.Wpf.Charting.SeriesXY
{
    internal class PenCacheD2D : IDisposable
    {
        public void Dispose()
        {
            // Nothing to free: this build has no Direct2D device, so no pen is ever put in the cache.
        }
    }
}
