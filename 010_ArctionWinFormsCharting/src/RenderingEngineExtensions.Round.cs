// Written for this build from its callers (the polar axis's grid circles, the Smith axis's grid arcs, the Smith
// series' points): the arc sector call with the bounds as RectangleF and the draw data kept as object, and the shape
// list call without dot forcing or per-point colours, passed on to 006's IRenderingEngine.
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.WinForms.Charting
{
    internal static partial class RenderingEngineExtensions
    {
        internal static void MakeShapeListDrawData(this IRenderingEngine rd, ref object drawData, PointFloat[] centerPoints, PointShapeData pointShape, bool allowDotData)
        {
            rd.MakeShapeListDrawData(ref drawData, centerPoints, pointShape, allowDotData, false);
        }
    }
}
