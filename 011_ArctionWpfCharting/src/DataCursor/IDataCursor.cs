// Written from its callers (the 3D and Smith data cursors ask each tracked object for its data point nearest to the
// mouse).
namespace Arction.Wpf.Charting
{
    /// <summary>
    /// An object a data cursor tracks.
    /// </summary>
    internal interface IDataCursor<TPoint>
    {
        /// <summary>
        /// The data point nearest to the screen point (pixels), its screen position and its distance in pixels; a NaN
        /// point when the object has none.
        /// </summary>
        TPoint GetNearestDataPoint(Arction.RenderingDefinitions.PointFloat screenPoint, object cursor, out Arction.RenderingDefinitions.PointFloat nearestScreenPoint, out float pixelDistance);
    }
}
