using System.Drawing;
using Arction.RenderingDefinitions;

namespace Arction.RenderingEngineGDI
{
    /// <summary>
    /// Conversions from the engine's types to the chart's and System.Drawing's that the GDI engine calls (ToPointF as
    /// an extension of 022's PointFloat), written for this build from its calls. The chart and the engines share
    /// 022's PointFloat, so points pass unchanged; the two BorderType enums have the same members in the same order.
    /// </summary>
    internal static class Conversions
    {
        internal static PointFloat ToChart(PointFloat point)
        {
            return point;
        }

        internal static PointFloat[] ToChart(PointFloat[] points)
        {
            return points;
        }

#if WPF_CHART
        internal static BorderType ToChart(BorderType borderType)
        {
            return borderType;
        }

        internal static System.Windows.Media.Color ToChartColor(int argb)
        {
            Color color = Color.FromArgb(argb);
            return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        internal static Color ToColor(System.Windows.Media.Color color)
        {
            return Color.FromArgb(color.A, color.R, color.G, color.B);
        }
#else
        internal static Arction.WinForms.Charting.BorderType ToChart(BorderType borderType)
        {
            return (Arction.WinForms.Charting.BorderType)borderType;
        }
#endif

        internal static PointF ToPointF(this PointFloat point)
        {
            return new PointF(point.X, point.Y);
        }

        internal static Color ToColor(int argb)
        {
            return Color.FromArgb(argb);
        }
    }
}
