namespace Arction.Wpf.Charting.SeriesXY
{
    /// <summary>
    /// Series whose points a cursor or an event marker can track (line cursors, series event markers).
    /// </summary>
    public interface ITrackable
    {
    }

    /// <summary>
    /// Series that keep their drawing data when the real-time X axis shifts.
    /// </summary>
    public interface IRealtimeShiftable
    {
    }

    /// <summary>
    /// Series the X axis triggering can search for a level crossing.
    /// </summary>
    public interface ILevelTriggable
    {
        /// <summary>
        /// Finds the X position where the series crosses trigLevel with the given edge between seekStartX and
        /// seekEndX.
        /// </summary>
        bool SeekTriggerPos(out double trigPosX, double trigLevel, double seekStartX, double seekEndX, TriggeringEdge edge);
    }
}
