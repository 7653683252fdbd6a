namespace Arction.WinForms.Charting
{
    /// <summary>
    /// A series point with a packed ARGB colour (written for this build from the points that implement it and the
    /// renderers that read it).
    /// </summary>
    public interface IColorArgbPoint
    {
        int ColorArgb { get; }
    }

    /// <summary>
    /// A coloured series point as the series read it: its colour is the packed ARGB value.
    /// </summary>
    public interface IColoredPoint : IColorArgbPoint
    {
    }
}
