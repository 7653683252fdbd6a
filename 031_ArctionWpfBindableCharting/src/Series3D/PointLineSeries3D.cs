using System;

namespace Arction.Wpf.BindableCharting.Series3D
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): a point-line series of a 3D
    /// view; its point collections keep PointCount up to date.
    /// </summary>
    [Serializable]
    public class PointLineSeries3D : ChartNode
    {
        public PointLineSeries3D()
        {
        }

        /// <summary>
        /// How many points the series' point collection holds.
        /// </summary>
        public int PointCount { get; internal set; }
    }
}
