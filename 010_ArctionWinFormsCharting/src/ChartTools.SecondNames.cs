namespace Arction.WinForms.Charting
{
    /// <summary>
    /// The tools above under the names the chart's exception and message records, axes and legend boxes call them by (written for this
    /// build from those callers).
    /// </summary>
    public partial class ChartTools
    {
        /// <summary>The point at the fraction t of the way from a to b.</summary>
        internal static Arction.RenderingDefinitions.PointFloat Interpolate(Arction.RenderingDefinitions.PointFloat a, Arction.RenderingDefinitions.PointFloat b, float t)
        {
            return new Arction.RenderingDefinitions.PointFloat(a.X + (b.X - a.X) * t, a.Y + (b.Y - a.Y) * t);
        }

        /// <summary>The info record's text: the header and the record's public properties (GatherClassInfo).</summary>
        internal static string KB(string header, object dataClass)
        {
            return GatherClassInfo(header, dataClass);
        }

        /// <summary>Fills the exception record with the requested system and chart info (GatherInternalData).</summary>
        internal static ExceptionInfo JB(ExceptionInfo exceptionInfo, GatherDataOptions options, LightningChartUltimate chart)
        {
            return GatherInternalData(exceptionInfo, options, chart);
        }

        /// <summary>The highlight colour of a colour (CalculateInvertedGradientColor).</summary>
        internal static System.Drawing.Color I(System.Drawing.Color color)
        {
            return CalculateInvertedGradientColor(color);
        }

        /// <summary>Parses a number written with the decimal character (ParseDouble, ParseFloat).</summary>
        internal static bool Q(string value, char decimalChar, out double result)
        {
            return ParseDouble(value, decimalChar, out result);
        }

        internal static bool Q(string value, char decimalChar, out float result)
        {
            return ParseFloat(value, decimalChar, out result);
        }

        /// <summary>The point at the distance from point1 toward point2 (SolvePointBetweenPoints); false when the
        /// points coincide.</summary>
        internal static bool M(Arction.RenderingDefinitions.PointFloat point1, Arction.RenderingDefinitions.PointFloat point2, float distanceFromP1, out Arction.RenderingDefinitions.PointFloat result)
        {
            return SolvePointBetweenPoints(point1, point2, distanceFromP1, out result);
        }
    }
}
