/*
 * Event data with error, description and map name strings, each empty by default.
 */
using System;

namespace Arction.Wpf.SemibindableCharting.Maps
{
    public class LoadErrorEventArgs : ChartEventArgs
    {
        public String ShortError = "";
		public String Description = "";
		public String MapName = "";
    }
}
