// Written for this build from its callers (the polar axis's grid circles, the Smith axis's grid arcs): the arc
// sector call with the bounds as RectangleF and the draw data kept as object, passed on to 006's IRenderingEngine.
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.WinForms.Charting
{
    internal static partial class RenderingEngineExtensions
    {
        internal static void MakeArcSectorDrawData(this IRenderingEngine rd, PointFloat center, double beginAngle, double endAngle, double angleIncInner, double angleIncOuter, double radius, ColorRD colorInner, ColorRD colorOuter, double thickness, bool separateLines, LinePattern linePattern, int linePatternScale, ref PointFloat[] borderLinePoints, ref RectangleF drawArea, ref object drawData)
        {
            RectangleRD area = drawArea;
            DrawData typed = drawData as DrawData;
            rd.MakeArcSectorDrawData(center, beginAngle, endAngle, angleIncInner, angleIncOuter, radius, colorInner, colorOuter, thickness, separateLines, linePattern, linePatternScale, ref borderLinePoints, ref area, ref typed);
            drawArea = area;
            drawData = typed;
        }
    }
}
