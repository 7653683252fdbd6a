namespace Arction.WinForms.Charting.SeriesXY
{
    /// <summary>
    /// Written from its callers: a series that cursors and event markers can track (the callers only test for it).
    /// </summary>
    public interface ITrackable
    {
    }
}
