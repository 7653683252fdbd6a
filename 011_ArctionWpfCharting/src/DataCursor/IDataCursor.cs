// Written from its callers (the 3D and Smith data cursors ask the series that take part for their nearest point).

namespace Arction.Wpf.Charting.DataCursor
{
    using PointFloat = Arction.RenderingDefinitions.PointFloat;

    /// <summary>
    /// A series the data cursor can track.
    /// </summary>
    public interface IDataCursor<T>
    {
        /// <summary>
        /// The series' data point nearest to the screen point target: its values, its screen position and its
        /// distance in pixels. The position is NaN when the series has no point to offer.
        /// </summary>
        T GetNearestDataPoint(PointFloat target, DataCursor cursor, out PointFloat position, out float distance);
    }
}
