// Written from its callers (012's intensity series): the node indicator under the name of 012's device (see
// IntensityEngineExtensions.cs).
using Arction.RenderingEngine;
using A;

namespace Arction.Wpf.Charting
{
    internal static partial class IntensityEngineExtensions
    {
        /// <summary>Node markers at the points, one colour (ARGB) per point.</summary>
        internal static XI QI(this IRenderingEngine engine, PointFloat[] points, PointShapeStyle style, int[] colors)
        {
            XI primitive = engine.AI(points, style, false, false);
            if (colors != null && primitive.C != null)
            {
                for (int i = 0; i < primitive.C.Length && i < colors.Length; i++)
                    primitive.C[i].F = colors[i];
            }
            return primitive;
        }
    }
}
