namespace Arction.WinForms.Charting.Maps
{
    /// <summary>
    /// Map coordinates as the region keeps them for drawing (written for this build from Region's fields, which
    /// hold them and drop them when the region is disposed).
    /// </summary>
    internal static class MapAPI
    {
        internal class Point2D
        {
            internal double X;
            internal double Y;
        }
    }
}
