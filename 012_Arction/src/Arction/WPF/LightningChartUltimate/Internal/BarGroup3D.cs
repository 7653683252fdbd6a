/*
 * Collects 3D bar values at one Location; Values starts empty, and MinValue and MaxValue stay zero
 * until callers set them.
 */
using System.Collections.Generic;
using Arction.Wpf.Charting;

namespace Arction.Wpf.Charting.Internal
{
    internal class BarGroup3D
    {
        internal double Location;

        internal List<BarSeriesValue3D> Values = new List<BarSeriesValue3D>();

        internal double MinValue;

        internal double MaxValue;

        public BarGroup3D()
        {
        }
    }
}
