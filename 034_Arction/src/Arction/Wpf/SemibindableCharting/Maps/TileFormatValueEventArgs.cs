/*
 * Event data holding a TileLayer, a value that defaults to NaN, and an empty string.
 */
using System;

namespace Arction.Wpf.SemibindableCharting.Maps
{
    public class TileFormatValueEventArgs : ChartEventArgs
    {
        public TileLayer Layer;
        public double Value = double.NaN;
        public String ValueAsString = "";
    }
}
