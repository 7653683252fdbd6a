using System.Drawing;
using Arction.RenderingDefinitions;

namespace Arction.RenderingEngineGDI
{
    /// <summary>
    /// Conversions from the engine's types to the device's and System.Drawing's that the GDI engine calls (ToPointF
    /// as an extension of 022's PointFloat), written for this build from its calls. The engine and its device share
    /// 022's PointFloat and BorderType, so points and border types pass unchanged.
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

        internal static BorderType ToChart(BorderType borderType)
        {
            return borderType;
        }

        internal static PointF ToPointF(this PointFloat point)
        {
            return new PointF(point.X, point.Y);
        }

        internal static Color ToColor(int argb)
        {
            return Color.FromArgb(argb);
        }

        /// <summary>
        /// The colour through its ARGB value: ColorRD's implicit conversions include WPF's colour, which Mono cannot
        /// load, so a call through them fails there.
        /// </summary>
        internal static Color ToColor(ColorRD color)
        {
            return Color.FromArgb(color.ToArgb());
        }
    }
}
