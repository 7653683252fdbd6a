// Written for this build from its callers: the geometry the main control's drawing and touch handling
// (LightningChartUltimate.Axis3DDrawData.cs, .Bars3DAndPie3D.cs, .SmithFrameAndRoundLegend.cs, .Maps.cs, .ExportMapsTitleAndIntensity.cs, .TouchAndCapture.cs, LightningChartUltimate.SeriesPainting.cs) asks of MathRoutines:
// angles and distances of points, line intersection, a circle holding a polygon, the border point of a rectangle in
// a direction, and the overlap of rotated rectangles (labels).
using System;
using System.Drawing;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
    public partial class MathRoutines
    {
        /// <summary>Whether every point of the polygon lies within the circle.</summary>
        internal static bool L(PointFloat[] polygon, PointFloat center, double radius)
        {
            foreach (PointFloat point in polygon)
                if (DistanceOfPoints(point, center) > radius)
                    return false;
            return true;
        }

        /// <summary>The point where the line y = slope * x through the centre leaves a rectangle of the half
        /// width and half height (on the positive X side, or the positive Y side for steep lines).</summary>
        internal static PointFloat PerpendicularSlopeMethod(float halfWidth, float halfHeight, float slope)
        {
            if (float.IsInfinity(slope) || Math.Abs(slope * halfWidth) > halfHeight)
                return new PointFloat(float.IsInfinity(slope) ? 0 : halfHeight / slope, halfHeight);
            return new PointFloat(halfWidth, slope * halfWidth);
        }

        private static bool HasSeparatingAxis(PointF[] polygon, PointF[] other)
        {
            for (int i = 0; i < polygon.Length; i++)
            {
                PointF p = polygon[i], q = polygon[(i + 1) % polygon.Length];
                double nx = q.Y - p.Y, ny = p.X - q.X;
                double minA = double.MaxValue, maxA = double.MinValue, minB = double.MaxValue, maxB = double.MinValue;
                foreach (PointF v in polygon) { double d = v.X * nx + v.Y * ny; minA = Math.Min(minA, d); maxA = Math.Max(maxA, d); }
                foreach (PointF v in other) { double d = v.X * nx + v.Y * ny; minB = Math.Min(minB, d); maxB = Math.Max(maxB, d); }
                if (maxA < minB || maxB < minA)
                    return true;
            }
            return false;
        }
    }
}
