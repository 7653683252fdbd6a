// Written for this build from its callers (004's PieSlice.CalculatePie): the mesh of a 3D pie or donut slice. The
// slice's cross-section (radius outwards, height up: a rectangle from the axis or the inner radius to the outer radius,
// its outer corners, and a donut's inner ones, rounded with the rounding radius) is swept around the Y axis from one
// angle to the other in spokeCount steps, and closed with the cross-section at both ends. A point at angle a and
// radius r lies at (r cos a, y, -r sin a), as Matrix.RotationY(a) turns (r, y, 0).
using System;
using System.Collections.Generic;
using Color = System.Drawing.Color;
using SharpDX;

namespace Arction.WinForms.Charting.Resources.Buffers_ViewPie
{
    internal static class YieldableClass_PieSegments
    {
        internal static PieSegmentBuffer CreatePieSegment(float radius, float height, float roundRadius, int spokeCount, int verticalStepCount,
            double radianFrom, double radianTo, Vector3 offset, Color color, out Vector3 center, out Vector3 cornerA, out Vector3 cornerB)
        {
            return CreateSegment(0, radius, height, roundRadius, spokeCount, verticalStepCount, radianFrom, radianTo, offset, color, out center, out cornerA, out cornerB);
        }

        internal static PieSegmentBuffer CreateDonutSegment(float radius, float innerRadius, float height, float roundRadius, int spokeCount, int verticalStepCount,
            double radianFrom, double radianTo, Vector3 offset, Color color, out Vector3 center, out Vector3 cornerA, out Vector3 cornerB)
        {
            return CreateSegment(innerRadius, radius, height, roundRadius, spokeCount, verticalStepCount, radianFrom, radianTo, offset, color, out center, out cornerA, out cornerB);
        }

        /// <summary>A cross-section point: radius, height and the outward normal in that plane.</summary>
        private struct ProfilePoint
        {
            internal float R, Y, NR, NY;
            internal ProfilePoint(float r, float y, float nr, float ny) { R = r; Y = y; NR = nr; NY = ny; }
        }

        private static PieSegmentBuffer CreateSegment(float innerRadius, float radius, float height, float roundRadius, int spokeCount, int verticalStepCount,
            double radianFrom, double radianTo, Vector3 offset, Color color, out Vector3 center, out Vector3 cornerA, out Vector3 cornerB)
        {
            spokeCount = Math.Max(1, spokeCount);
            float half = height / 2f;
            float rr = Math.Max(0f, Math.Min(roundRadius, Math.Min(half, innerRadius > 0 ? (radius - innerRadius) / 2f : radius)));
            int arcSteps = Math.Max(1, verticalStepCount / 2);

            // The cross-section as segments (pairs of points), going round: top, outer edge, bottom, a donut's inner edge.
            List<ProfilePoint[]> segments = new List<ProfilePoint[]>();
            float rIn = innerRadius > 0 ? innerRadius + rr : 0;
            AddLine(segments, new ProfilePoint(rIn, half, 0, 1), new ProfilePoint(radius - rr, half, 0, 1));
            AddArc(segments, radius - rr, half - rr, rr, 90, 0, arcSteps);
            AddLine(segments, new ProfilePoint(radius, half - rr, 1, 0), new ProfilePoint(radius, -half + rr, 1, 0));
            AddArc(segments, radius - rr, -half + rr, rr, 0, -90, arcSteps);
            AddLine(segments, new ProfilePoint(radius - rr, -half, 0, -1), new ProfilePoint(rIn, -half, 0, -1));
            if (innerRadius > 0)
            {
                AddArc(segments, innerRadius + rr, -half + rr, rr, -90, -180, arcSteps);
                AddLine(segments, new ProfilePoint(innerRadius, -half + rr, -1, 0), new ProfilePoint(innerRadius, half - rr, -1, 0));
                AddArc(segments, innerRadius + rr, half - rr, rr, 180, 90, arcSteps);
            }

            List<PieSegmentVertex> vertices = new List<PieSegmentVertex>();
            List<int> triangles = new List<int>();
            foreach (ProfilePoint[] segment in segments)
            {
                int first = vertices.Count;
                for (int spoke = 0; spoke <= spokeCount; spoke++)
                {
                    double angle = radianFrom + (radianTo - radianFrom) * spoke / spokeCount;
                    vertices.Add(MakeVertex(segment[0], angle, offset));
                    vertices.Add(MakeVertex(segment[1], angle, offset));
                    if (spoke > 0)
                    {
                        int a = first + 2 * (spoke - 1);
                        triangles.AddRange(new[] { a, a + 1, a + 3, a, a + 3, a + 2 });
                    }
                }
            }

            // The two ends: the cross-section's corners fanned from their middle.
            List<ProfilePoint> outline = new List<ProfilePoint>();
            foreach (ProfilePoint[] segment in segments)
                outline.Add(segment[0]);
            if (innerRadius <= 0)
                outline.Add(segments[segments.Count - 1][1]);
            AddCap(vertices, triangles, outline, radianFrom, -1, offset);
            AddCap(vertices, triangles, outline, radianTo, 1, offset);

            double middle = (radianFrom + radianTo) / 2;
            center = Place((innerRadius + radius) / 2f, 0, middle) + offset;
            cornerA = Place(radius, 0, radianFrom) + offset;
            cornerB = Place(radius, 0, radianTo) + offset;

            return new PieSegmentBuffer { vertex = vertices.ToArray(), drawIndicesTri = triangles.ToArray(), color = color };
        }

        private static void AddLine(List<ProfilePoint[]> segments, ProfilePoint from, ProfilePoint to)
        {
            if (from.R != to.R || from.Y != to.Y)
                segments.Add(new[] { from, to });
        }

        /// <summary>A rounded corner about (r, y) from one angle to the other (degrees), its normals pointing out.</summary>
        private static void AddArc(List<ProfilePoint[]> segments, float r, float y, float radius, double fromDeg, double toDeg, int steps)
        {
            if (radius <= 0)
                return;
            for (int step = 0; step < steps; step++)
            {
                double a0 = (fromDeg + (toDeg - fromDeg) * step / steps) * Math.PI / 180.0;
                double a1 = (fromDeg + (toDeg - fromDeg) * (step + 1) / steps) * Math.PI / 180.0;
                segments.Add(new[]
                {
                    new ProfilePoint(r + radius * (float)Math.Cos(a0), y + radius * (float)Math.Sin(a0), (float)Math.Cos(a0), (float)Math.Sin(a0)),
                    new ProfilePoint(r + radius * (float)Math.Cos(a1), y + radius * (float)Math.Sin(a1), (float)Math.Cos(a1), (float)Math.Sin(a1))
                });
            }
        }

        /// <summary>The cross-section at an end angle; side -1 faces back (the start), 1 forward (the end).</summary>
        private static void AddCap(List<PieSegmentVertex> vertices, List<int> triangles, List<ProfilePoint> outline, double angle, int side, Vector3 offset)
        {
            Vector3 normal = new Vector3((float)-Math.Sin(angle), 0, (float)-Math.Cos(angle)) * side;
            float r = 0, y = 0;
            foreach (ProfilePoint point in outline)
            {
                r += point.R / outline.Count;
                y += point.Y / outline.Count;
            }
            int middle = vertices.Count;
            vertices.Add(new PieSegmentVertex { position = Place(r, y, angle) + offset, normal = normal });
            for (int i = 0; i < outline.Count; i++)
                vertices.Add(new PieSegmentVertex { position = Place(outline[i].R, outline[i].Y, angle) + offset, normal = normal });
            for (int i = 0; i < outline.Count; i++)
                triangles.AddRange(new[] { middle, middle + 1 + i, middle + 1 + (i + 1) % outline.Count });
        }

        private static PieSegmentVertex MakeVertex(ProfilePoint point, double angle, Vector3 offset)
        {
            return new PieSegmentVertex
            {
                position = Place(point.R, point.Y, angle) + offset,
                normal = new Vector3(point.NR * (float)Math.Cos(angle), point.NY, -point.NR * (float)Math.Sin(angle))
            };
        }

        private static Vector3 Place(float r, float y, double angle)
        {
            return new Vector3(r * (float)Math.Cos(angle), y, -r * (float)Math.Sin(angle));
        }
    }
}
