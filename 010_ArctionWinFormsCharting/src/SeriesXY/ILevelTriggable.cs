namespace Arction.WinForms.Charting.SeriesXY
{
    /// <summary>
    /// Written from its callers: a series the triggering seeks a level crossing in.
    /// </summary>
    public interface ILevelTriggable
    {
        bool SeekTriggerPos(out double trigPosX, double trigLevel, double seekStartX, double seekEndX, TriggeringEdge edge);
    }
}
