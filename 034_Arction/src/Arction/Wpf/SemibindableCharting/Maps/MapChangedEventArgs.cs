/*
 * Event data holding the old and new map names, both empty by default.
 */
using System;

namespace Arction.Wpf.SemibindableCharting.Maps
{
    public class MapChangedEventArgs : ChartEventArgs
    {
        public String OldMapName = "";
        public String NewMapName = "";
    }
}
