// Written for this build from its callers (the chart's touch zoom and 3D clipping, the round views, the pie and
// polar drawing, the 3D camera fit and orientation and the 3D line hit test). CalcTwoLinesIntersection, DistanceOfPoints,
// PointDistanceFromLine and CalcAngleOfLineVectorDouble are the project's own (004's WelveLio ChartTools, not in
// this build) taken over as they are.
using System;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
    public partial class MathRoutines
    {
        /// <summary>Calculates intersection point of two lines (not segments); false for two vertical lines.</summary>
        internal static bool CalcTwoLinesIntersection(PointFloat a1, PointFloat a2, PointFloat b1, PointFloat b2, out PointFloat intersection)
        {
            intersection = new PointFloat(float.MinValue, float.MinValue);

            try
            {
                // Two vertical lines are treated as having no single crossing. One vertical line fixes
                // X and the other line's slope gives Y.
                if (a2.X - a1.X == 0 && b2.X - b1.X == 0)
                {
                    return false;
                }

                float ka, kb;

                if (a2.X - a1.X == 0)
                {
                    intersection.X = a2.X;
                    kb = (b2.Y - b1.Y) / (b2.X - b1.X);
                    intersection.Y = kb * (intersection.X - b1.X) + b1.Y;
                }
                else if (b2.X - b1.X == 0)
                {
                    intersection.X = b2.X;
                    ka = (a2.Y - a1.Y) / (a2.X - a1.X);
                    intersection.Y = ka * (intersection.X - a1.X) + a1.Y;
                }
                else
                {
                    ka = (a2.Y - a1.Y) / (a2.X - a1.X);
                    kb = (b2.Y - b1.Y) / (b2.X - b1.X);
                    intersection.X = (b1.Y - kb * b1.X + ka * a1.X - a1.Y) / (ka - kb);
                    intersection.Y = ka * (intersection.X - a1.X) + a1.Y;
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>Calculates distance of two points.</summary>
        internal static float DistanceOfPoints(PointFloat point1, PointFloat point2)
        {
            return (float)Math.Sqrt((point2.X - point1.X) * (point2.X - point1.X) + (point2.Y - point1.Y) * (point2.Y - point1.Y));
        }

        /// <summary>
        /// Distance of a point from the segment p1-p2 and the nearest point on it (coeff 0 at p1, 1 at p2); NaN when
        /// the point projects outside the segment or the segment is shorter than 0.1.
        /// </summary>
        internal static float PointDistanceFromLine(PointFloat p1, PointFloat p2, PointFloat p3, out PointFloat linePoint, out float coeff)
        {
            linePoint = default(PointFloat);
            coeff = float.NaN;

            float dx = p2.X - p1.X, dy = p2.Y - p1.Y, len = (float)Math.Sqrt(dx * dx + dy * dy);
            if (len <= 0.1f)
                return float.NaN;

            float u = ((p3.X - p1.X) * (p2.X - p1.X) + (p3.Y - p1.Y) * (p2.Y - p1.Y)) / (len * len);

            if (u < 0 || 1 < u) return float.NaN;

            linePoint.X = p1.X + u * dx;
            linePoint.Y = p1.Y + u * dy;

            coeff = u;

            dx = p3.X - linePoint.X;
            dy = p3.Y - linePoint.Y;

            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>Angle of the line vector from pointFrom to pointTo in radians (from -pi/2 to 2*pi).</summary>
        internal static double CalcAngleOfLineVectorDouble(PointFloat pointFrom, PointFloat pointTo)
        {
            double result;
            double dx = pointTo.X - pointFrom.X;
            double dy = pointTo.Y - pointFrom.Y;
            if (dx == 0)
            {
                result = pointTo.Y > pointFrom.Y ? Math.PI / 2 : -Math.PI / 2;
            }
            else if (dy >= 0)
            {
                result = dx > 0 ? Math.Atan(dy / dx) : Math.PI + Math.Atan(dy / dx);
            }
            else if (dx < 0)
            {
                result = Math.PI + Math.Atan(dy / dx);
            }
            else
            {
                result = Math.PI * 2 + Math.Atan(dy / dx);
            }

            return result;
        }

        /// <summary>The angle in radians of the direction from a to b.</summary>
        internal static double AngleBetweenTwoPoints(PointFloat a, PointFloat b)
        {
            return Math.Atan2((double)b.Y - a.Y, (double)b.X - a.X);
        }

        /// <summary>The length of a vector of the length at the angle (radians) from an axis, along that axis.</summary>
        internal static double ProjectedLength(double length, double angleRad)
        {
            return length * Math.Cos(angleRad);
        }

        /// <summary>The angle in radians turned from angle to endAngle counter-clockwise, 0 to 2*pi.</summary>
        internal static double AngleDiffRad(double angle, double endAngle)
        {
            return AngleRadInFirstFullCircle(endAngle - angle);
        }

        /// <summary>The angle (radians) as the same direction between 0 and 2*pi.</summary>
        internal static double AngleRadInFirstFullCircle(double angleRad)
        {
            double angle = angleRad % (2 * Math.PI);
            return angle < 0 ? angle + 2 * Math.PI : angle;
        }

        /// <summary>
        /// Where the ray from origin along direction meets the plane through planePoint with the normal; distance is
        /// the ray's parameter there (NaN, and the origin returned, when the ray runs along the plane).
        /// </summary>
        internal static SharpDX.Vector3 IntersectRays(SharpDX.Vector3 direction, SharpDX.Vector3 origin, SharpDX.Vector3 planeNormal, SharpDX.Vector3 planePoint, out float distance)
        {
            float denominator = SharpDX.Vector3.Dot(planeNormal, direction);
            if (Math.Abs(denominator) < 1e-12f)
            {
                distance = float.NaN;
                return origin;
            }
            distance = SharpDX.Vector3.Dot(planeNormal, planePoint - origin) / denominator;
            return origin + direction * distance;
        }

        /// <summary>
        /// The camera's forward (from the camera to its target) and up vectors for the rotation angles (radians, X, Y,
        /// Z). Yaw (Y) and pitch (X) turn the forward vector from +Z as the older build's camera did. In the mixed mode
        /// the roll (Z) turns the up vector in the world's XY plane (Z = 0 gives +Y), as that camera did; in the
        /// extrinsic mode the roll turns about the forward axis first, then pitch about X and yaw about Y (world axes).
        /// </summary>
        internal static void OrientationToVectors(OrientationModes mode, double[] anglesRad, out SharpDX.Vector3 forward, out SharpDX.Vector3 up)
        {
            float pitch = (float)anglesRad[0], yaw = (float)anglesRad[1], roll = (float)anglesRad[2];
            if (mode == OrientationModes.ZXY_Extrinsic)
            {
                SharpDX.Matrix rotation = SharpDX.Matrix.RotationYawPitchRoll(yaw, pitch, roll);
                forward = SharpDX.Vector3.TransformNormal(SharpDX.Vector3.UnitZ, rotation);
                up = SharpDX.Vector3.TransformNormal(SharpDX.Vector3.UnitY, rotation);
            }
            else
            {
                forward = SharpDX.Vector3.TransformNormal(SharpDX.Vector3.UnitZ, SharpDX.Matrix.RotationYawPitchRoll(yaw, pitch, 0));
                up = new SharpDX.Vector3((float)-Math.Sin(anglesRad[2]), (float)Math.Cos(anglesRad[2]), 0);
            }
        }

        /// <summary>
        /// The rotation angles (radians, X, Y, Z) that OrientationToVectors turns into the forward vector (need not be
        /// of unit length) and the up vector: pitch and yaw from the forward vector, roll from the up vector's turn
        /// away from the up (and right) vector of no roll.
        /// </summary>
        internal static double[] VectorsToOrientation(OrientationModes mode, SharpDX.Vector3 forward, SharpDX.Vector3 up)
        {
            SharpDX.Vector3 f = forward;
            f.Normalize();
            double pitch = Math.Asin(Math.Max(-1.0, Math.Min(1.0, -f.Y)));
            double yaw = Math.Atan2(f.X, f.Z);
            SharpDX.Vector3 upNoRoll = SharpDX.Vector3.UnitY, rightNoRoll = SharpDX.Vector3.UnitX;
            if (mode == OrientationModes.ZXY_Extrinsic)
            {
                SharpDX.Matrix rotation = SharpDX.Matrix.RotationYawPitchRoll((float)yaw, (float)pitch, 0);
                upNoRoll = SharpDX.Vector3.TransformNormal(SharpDX.Vector3.UnitY, rotation);
                rightNoRoll = SharpDX.Vector3.TransformNormal(SharpDX.Vector3.UnitX, rotation);
            }
            double roll = Math.Atan2(-SharpDX.Vector3.Dot(up, rightNoRoll), SharpDX.Vector3.Dot(up, upNoRoll));
            return new double[] { pitch, yaw, roll };
        }

        /// <summary>The vector with the components that are only rounding noise (below 1e-6 in size) set to 0.</summary>
        internal static SharpDX.Vector3 CleanVector(SharpDX.Vector3 vector)
        {
            const float noise = 1e-6f;
            return new SharpDX.Vector3(Math.Abs(vector.X) < noise ? 0 : vector.X, Math.Abs(vector.Y) < noise ? 0 : vector.Y,
                Math.Abs(vector.Z) < noise ? 0 : vector.Z);
        }

        /// <summary>
        /// For each direction, how far the points reach along it from the origin (the largest dot product of a point
        /// with the direction): the 3D view fits the camera to its spaces' corners with the sides' directions.
        /// </summary>
        internal static float[] GetDirVectorsAndRemaindedDistToZAxis(SharpDX.Vector3[] directions, System.Collections.Generic.List<SharpDX.Vector3> points)
        {
            float[] distances = new float[directions.Length];
            for (int i = 0; i < directions.Length; i++)
            {
                float max = float.MinValue;
                foreach (SharpDX.Vector3 point in points)
                    max = Math.Max(max, SharpDX.Vector3.Dot(point, directions[i]));
                distances[i] = max;
            }
            return distances;
        }

        /// <summary>
        /// True when the two rectangles, each turned about its center by its angle (degrees), overlap (the
        /// separating axis test on their edges' normals); the map's city labels and the intensity labels use it.
        /// </summary>
        internal static bool IntersectTest(System.Drawing.RectangleF rectA, double angleA, System.Drawing.RectangleF rectB, double angleB)
        {
            PointFloat[] a = RotatedCorners(rectA, angleA);
            PointFloat[] b = RotatedCorners(rectB, angleB);
            foreach (PointFloat[] polygon in new[] { a, b })
            {
                for (int i = 0; i < 4; i++)
                {
                    PointFloat edgeStart = polygon[i];
                    PointFloat edgeEnd = polygon[(i + 1) % 4];
                    double normalX = -(edgeEnd.Y - edgeStart.Y);
                    double normalY = edgeEnd.X - edgeStart.X;
                    double minA, maxA, minB, maxB;
                    Project(a, normalX, normalY, out minA, out maxA);
                    Project(b, normalX, normalY, out minB, out maxB);
                    if (maxA < minB || maxB < minA)
                        return false;
                }
            }
            return true;
        }

        internal static bool HB(System.Drawing.RectangleF rectA, double angleA, System.Drawing.RectangleF rectB, double angleB)
        {
            return IntersectTest(rectA, angleA, rectB, angleB);
        }

        private static PointFloat[] RotatedCorners(System.Drawing.RectangleF rect, double angleDegrees)
        {
            double angle = angleDegrees * Math.PI / 180.0;
            double cos = Math.Cos(angle), sin = Math.Sin(angle);
            float centerX = rect.X + rect.Width / 2f, centerY = rect.Y + rect.Height / 2f;
            PointFloat[] corners = new PointFloat[4];
            float[] xs = { rect.Left, rect.Right, rect.Right, rect.Left };
            float[] ys = { rect.Top, rect.Top, rect.Bottom, rect.Bottom };
            for (int i = 0; i < 4; i++)
            {
                double dx = xs[i] - centerX, dy = ys[i] - centerY;
                corners[i] = new PointFloat((float)(centerX + dx * cos - dy * sin), (float)(centerY + dx * sin + dy * cos));
            }
            return corners;
        }

        private static void Project(PointFloat[] polygon, double axisX, double axisY, out double min, out double max)
        {
            min = double.MaxValue;
            max = double.MinValue;
            foreach (PointFloat point in polygon)
            {
                double value = point.X * axisX + point.Y * axisY;
                min = Math.Min(min, value);
                max = Math.Max(max, value);
            }
        }
    }
}
