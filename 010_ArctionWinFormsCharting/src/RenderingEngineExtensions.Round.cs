// Written for this build from its caller (the Smith series' points): the shape list call without dot forcing or
// per-point colours, passed on to 006's IRenderingEngine.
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
