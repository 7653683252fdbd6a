namespace Arction.WinForms.Charting
{
    /// <summary>
    /// The tools above under the names the chart's exception and message records call them by (written for this
    /// build from those callers).
    /// </summary>
    public partial class ChartTools
    {
        /// <summary>The point at the fraction t of the way from a to b.</summary>
        internal static Arction.RenderingDefinitions.PointFloat Interpolate(Arction.RenderingDefinitions.PointFloat a, Arction.RenderingDefinitions.PointFloat b, float t)
        {
            return new Arction.RenderingDefinitions.PointFloat(a.X + (b.X - a.X) * t, a.Y + (b.Y - a.Y) * t);
        }

    }
}
