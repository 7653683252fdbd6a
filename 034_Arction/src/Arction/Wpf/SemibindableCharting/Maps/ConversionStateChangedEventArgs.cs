/*
 * Event data holding a conversion counter and a progress value that defaults to Done.
 */
using System;

namespace Arction.Wpf.SemibindableCharting.Maps
{
    public class ConversionStateChangedEventArgs : ChartEventArgs
    {
        public Int32 ConversionCounter;
        public MapConverter.ConversionProgress Progress = MapConverter.ConversionProgress.Done;
    }
}
