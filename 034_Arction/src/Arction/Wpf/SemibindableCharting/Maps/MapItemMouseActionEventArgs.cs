/*
 * Event data naming a MapItem and a layer index, which default to null and -1.
 */
using System;

namespace Arction.Wpf.SemibindableCharting.Maps
{
    public class MapItemMouseActionEventArgs : ChartEventArgs
    {
        public MapItem MapItem = null;
        public Int32 Layer = -1;
    }
}
