using System;

namespace Arction.Wpf.BindableCharting.SeriesXY
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): a point of an intensity
    /// series, its position and the value it shows.
    /// </summary>
    [Serializable]
    public struct IntensityPoint
    {
        public double X;
        public double Y;
        public double Value;
    }
}
