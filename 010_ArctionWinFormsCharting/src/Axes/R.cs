namespace Arction.WinForms.Charting.Axes
{
    /// <summary>
    /// Written from its callers: the resource texts the Y axis reads (default label format, default units
    /// text). The resource table is not part of the source, so each text is null.
    /// </summary>
    internal static class R
    {
        internal static string AxisBase_YAxis_Labels_NumberFormat
        {
            get { return null; }
        }

        internal static string AxisYUnitText
        {
            get { return null; }
        }
    }
}
