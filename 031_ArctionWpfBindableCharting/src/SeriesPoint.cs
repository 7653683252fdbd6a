namespace Arction.Wpf.BindableCharting
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): one X, Y point of a
    /// point-line series.
    /// </summary>
    public struct SeriesPoint
    {
        public double X;
        public double Y;

        public SeriesPoint(double x, double y)
        {
            X = x;
            Y = y;
        }
    }
}
