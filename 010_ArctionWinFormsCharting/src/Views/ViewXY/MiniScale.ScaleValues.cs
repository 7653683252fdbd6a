using System;

namespace Arction.WinForms.Charting.Views.ViewXY
{
    /// <summary>
    /// Written from its callers: the scale values and labels the chart's layout computes for the miniature scale
    /// (the X and Y value spans of its preferred size, their rounded ranges and formats, and its origin values).
    /// </summary>
    public partial class MiniScale
    {
        [NonSerialized]
        internal double XS;
        [NonSerialized]
        internal double YS;
        [NonSerialized]
        internal double ZS;
        [NonSerialized]
        internal double AT;
        [NonSerialized]
        internal string BT;
        [NonSerialized]
        internal string CT;
        [NonSerialized]
        internal double DT;
        [NonSerialized]
        internal double ET;
    }
}
