namespace Arction.WinForms.Charting.SeriesXY
{
    /// <summary>
    /// Written from its callers: a series whose samples are read by index (X and Y values).
    /// </summary>
    internal interface ISampleValueProvider
    {
        double GetSampleXValue(int i);

        double GetSampleYValue(int i);
    }
}
