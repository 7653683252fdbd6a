namespace Arction.Wpf.SemibindableCharting
{
    /// <summary>
    /// Provides position for the chart title.
    /// </summary>
    internal class ChartTitlePosition
    {
        internal Alignment TextVertAlign;
        internal Alignment TextHorizAlign;
        internal Arction.RenderingDefinitions.PointFloat Location;
    }
}
