// Written for this build from its callers: the squared length of a point's vector, with which the main control's
// round-view drawing (LightningChartUltimate.PolarSectorsMarkersAnnotations.cs, .SmithDrawing.cs) tests whether a place lies outside the unit circle, and
// the engine's warnings as the chart's (LightningChartUltimate.ScrollBarsMessagesAndDevice.cs), and the emptying of the views' text lists
// (ViewBase).
using System.Collections.Generic;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
    public static partial class ExtensionsClass
    {
        internal static float SqSum(this PointFloat point)
        {
            return point.X * point.X + point.Y * point.Y;
        }

        /// <summary>Disposes of the list's items and empties it (the views' text item lists).</summary>
        internal static void Clear_WithDispose<T>(this IList<T> list)
        {
            FB(list);
        }

        internal static List<EngineWarning> PC(this List<RenderingDefinitions.EngineWarning> warnings)
        {
            return warnings == null ? new List<EngineWarning>() : warnings.ConvertAll(warning => (EngineWarning)warning);
        }
    }
}
