namespace Arction.WinForms.Charting.SeriesXY
{
    /// <summary>
    /// Written from its callers: a line whose points are read by index (X and Y values).
    /// </summary>
    internal interface IComputableLineXY
    {
        double DPointX(int index);

        double DPointY(int index);
    }
}
