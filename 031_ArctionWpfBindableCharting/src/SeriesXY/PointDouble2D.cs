using System;

namespace Arction.Wpf.BindableCharting.SeriesXY
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): a point of two doubles, a data
    /// point of an XY series.
    /// </summary>
    [Serializable]
    public struct PointDouble2D
    {
        public double X;
        public double Y;

        public PointDouble2D(double x, double y)
        {
            X = x;
            Y = y;
        }
    }
}
