namespace Arction.WinForms.Charting.SeriesXY
{
    /// <summary>
    /// Written from its callers: a series that the view shifts with a scrolling X axis (the callers only test for
    /// it).
    /// </summary>
    public interface IRealtimeShiftable
    {
    }
}
