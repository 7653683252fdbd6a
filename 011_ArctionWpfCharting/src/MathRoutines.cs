// Written from the callers in this assembly: the geometry routines that 011 and 025 call on 012's MathRoutines
// (rotation, angles, segment intersection, rectangle overlap, the 3D camera angles), under the names the callers use.
using System;
using SharpDX;
using RDPointFloat = Arction.RenderingDefinitions.PointFloat;

namespace Arction.Wpf.Charting
{
    public partial class MathRoutines
    {
        #region Rotation and angles

        /// <summary>Rotates a point around the origin by an angle in radians.</summary>
        public static PointFloat Rotate(PointFloat point, double angle)
        {
            double cos = Math.Cos(angle);
            double sin = Math.Sin(angle);
            return new PointFloat((float)(point.X * cos - point.Y * sin), (float)(point.X * sin + point.Y * cos));
        }

        public static PointFloat RotatePoint(PointFloat point, double angle)
        {
            return Rotate(point, angle);
        }

        public static RDPointFloat RotatePoint(RDPointFloat point, double angle)
        {
            PointFloat p = Rotate(new PointFloat(point.X, point.Y), angle);
            return new RDPointFloat(p.X, p.Y);
        }

        internal static RDPointFloat edwke(RDPointFloat point, double angle)
        {
            return RotatePoint(point, angle);
        }

        /// <summary>Angle of the line from p1 to p2 in radians.</summary>
        public static double CalculateAngle(PointFloat p1, PointFloat p2)
        {
            return Math.Atan2(p2.Y - p1.Y, p2.X - p1.X);
        }

        internal static double EB(PointFloat p1, PointFloat p2)
        {
            return CalculateAngle(p1, p2);
        }

        public static float GetLineAngle(RDPointFloat source, RDPointFloat target)
        {
            return (float)Math.Atan2(target.Y - source.Y, target.X - source.X);
        }

        public static double CalcAngleOfLineVectorDouble(PointFloat p1, PointFloat p2)
        {
            return CalculateAngle(p1, p2);
        }

        /// <summary>The angle brought into [0, 2π).</summary>
        public static double AngleRadInFirstFullCircle(double angle)
        {
            double full = 2 * Math.PI;
            angle %= full;
            if (angle < 0)
                angle += full;
            return angle;
        }

        /// <summary>Sweep from the start angle to the end angle, in [0, 2π).</summary>
        public static double AngleDiffRad(double angleStart, double angleEnd)
        {
            return AngleRadInFirstFullCircle(angleEnd - angleStart);
        }

        #endregion

        #region Distances

        public static float DistanceOfPoints(PointFloat p1, PointFloat p2)
        {
            double dx = p2.X - p1.X, dy = p2.Y - p1.Y;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        public static float distanceFromTwoPoints(RDPointFloat p1, RDPointFloat p2)
        {
            double dx = p2.X - p1.X, dy = p2.Y - p1.Y;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        internal static float edwjv(RDPointFloat p1, RDPointFloat p2)
        {
            return distanceFromTwoPoints(p1, p2);
        }

        public static float DistanceFast(Vector3 v1, Vector3 v2)
        {
            return Vector3.Distance(v1, v2);
        }

        #endregion

        #region Intersections and containment

        /// <summary>Intersection of the segments a1-a2 and b1-b2; false when they do not cross (or are parallel).</summary>
        public static bool LineSegmentsIntersection(RDPointFloat a1, RDPointFloat a2, RDPointFloat b1, RDPointFloat b2, out RDPointFloat intersection)
        {
            intersection = new RDPointFloat();
            double rX = a2.X - a1.X, rY = a2.Y - a1.Y;
            double sX = b2.X - b1.X, sY = b2.Y - b1.Y;
            double denominator = rX * sY - rY * sX;
            if (denominator == 0)
                return false;
            double qpX = b1.X - a1.X, qpY = b1.Y - a1.Y;
            double t = (qpX * sY - qpY * sX) / denominator;
            double u = (qpX * rY - qpY * rX) / denominator;
            if (t < 0 || t > 1 || u < 0 || u > 1)
                return false;
            intersection = new RDPointFloat((float)(a1.X + t * rX), (float)(a1.Y + t * rY));
            return true;
        }

        public static bool LineSegmentsIntersect(PointFloat a1, PointFloat a2, PointFloat b1, PointFloat b2, out PointFloat intersection)
        {
            RDPointFloat result;
            bool crossing = LineSegmentsIntersection(new RDPointFloat(a1.X, a1.Y), new RDPointFloat(a2.X, a2.Y), new RDPointFloat(b1.X, b1.Y), new RDPointFloat(b2.X, b2.Y), out result);
            intersection = new PointFloat(result.X, result.Y);
            return crossing;
        }

        public static bool CalcTwoLinesIntersection(PointFloat a1, PointFloat a2, PointFloat b1, PointFloat b2, out PointFloat intersection)
        {
            return LineSegmentsIntersect(a1, a2, b1, b2, out intersection);
        }

        public static bool CalcTwoLinesIntersection(RDPointFloat a1, RDPointFloat a2, RDPointFloat b1, RDPointFloat b2, out RDPointFloat intersection)
        {
            return LineSegmentsIntersection(a1, a2, b1, b2, out intersection);
        }

        internal static bool edwjh(RDPointFloat a1, RDPointFloat a2, RDPointFloat b1, RDPointFloat b2, out RDPointFloat intersection)
        {
            return LineSegmentsIntersection(a1, a2, b1, b2, out intersection);
        }

        /// <summary>Even-odd test of a point against a closed polygon.</summary>
        public static bool IsPointInPolygon(PointFloat point, PointFloat[] polygon)
        {
            if (polygon == null || polygon.Length < 3)
                return false;
            bool inside = false;
            for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++)
            {
                if ((polygon[i].Y > point.Y) != (polygon[j].Y > point.Y) &&
                    point.X < (polygon[j].X - polygon[i].X) * (point.Y - polygon[i].Y) / (polygon[j].Y - polygon[i].Y) + polygon[i].X)
                    inside = !inside;
            }
            return inside;
        }

        /// <summary>True when every point lies inside the circle.</summary>
        public static bool ArePointsInsideCircle(PointFloat[] points, PointFloat center, float radius)
        {
            foreach (PointFloat p in points)
            {
                if (DistanceOfPoints(p, center) > radius)
                    return false;
            }
            return true;
        }

        internal static bool edwit(PointFloat[] points, PointFloat center, float radius)
        {
            return ArePointsInsideCircle(points, center, radius);
        }

        /// <summary>
        /// The point on the edge of a rectangle centred at the origin (half sizes halfWidth, halfHeight) in the
        /// direction (-slope, 1), that is on the side of positive Y.
        /// </summary>
        internal static RDPointFloat OB(float halfWidth, float halfHeight, float slope)
        {
            double dx = -slope;
            if (double.IsNaN(dx))
                return new RDPointFloat(0, halfHeight);
            if (double.IsInfinity(dx))
                return new RDPointFloat(dx > 0 ? halfWidth : -halfWidth, 0);
            double scale = halfHeight;
            if (Math.Abs(dx) * scale > halfWidth)
                scale = halfWidth / Math.Abs(dx);
            return new RDPointFloat((float)(dx * scale), (float)scale);
        }

        /// <summary>
        /// True when two rectangles, each turned by its angle (degrees) around its centre, overlap
        /// (separating axis test).
        /// </summary>
        public static bool Overlap(Arction.RenderingDefinitions.RectangleRD rect1, double angle1, Arction.RenderingDefinitions.RectangleRD rect2, double angle2)
        {
            return RotatedRectanglesOverlap(rect1.X, rect1.Y, rect1.Width, rect1.Height, angle1, rect2.X, rect2.Y, rect2.Width, rect2.Height, angle2);
        }

        public static bool IsOverlapping(Arction.RenderingDefinitions.RectangleRD rect1, double angle1, Arction.RenderingDefinitions.RectangleRD rect2, double angle2)
        {
            return Overlap(rect1, angle1, rect2, angle2);
        }

        internal static bool HB(System.Drawing.RectangleF rect1, double angle1, System.Drawing.RectangleF rect2, double angle2)
        {
            return RotatedRectanglesOverlap(rect1.X, rect1.Y, rect1.Width, rect1.Height, angle1, rect2.X, rect2.Y, rect2.Width, rect2.Height, angle2);
        }

        private static double[,] RotatedCorners(double x, double y, double width, double height, double angleDeg)
        {
            double cx = x + width / 2, cy = y + height / 2;
            double a = DegreesAsRadians(angleDeg);
            double cos = Math.Cos(a), sin = Math.Sin(a);
            double[,] corners = new double[4, 2];
            double[] dx = { -width / 2, width / 2, width / 2, -width / 2 };
            double[] dy = { -height / 2, -height / 2, height / 2, height / 2 };
            for (int i = 0; i < 4; i++)
            {
                corners[i, 0] = cx + dx[i] * cos - dy[i] * sin;
                corners[i, 1] = cy + dx[i] * sin + dy[i] * cos;
            }
            return corners;
        }

        private static bool RotatedRectanglesOverlap(double x1, double y1, double w1, double h1, double angle1,
            double x2, double y2, double w2, double h2, double angle2)
        {
            double[,] c1 = RotatedCorners(x1, y1, w1, h1, angle1);
            double[,] c2 = RotatedCorners(x2, y2, w2, h2, angle2);
            foreach (double[,] shape in new[] { c1, c2 })
            {
                for (int e = 0; e < 2; e++)
                {
                    double axisX = shape[e + 1, 1] - shape[e, 1];
                    double axisY = shape[e, 0] - shape[e + 1, 0];
                    double min1 = double.MaxValue, max1 = double.MinValue, min2 = double.MaxValue, max2 = double.MinValue;
                    for (int i = 0; i < 4; i++)
                    {
                        double p1 = c1[i, 0] * axisX + c1[i, 1] * axisY;
                        double p2 = c2[i, 0] * axisX + c2[i, 1] * axisY;
                        min1 = Math.Min(min1, p1); max1 = Math.Max(max1, p1);
                        min2 = Math.Min(min2, p2); max2 = Math.Max(max2, p2);
                    }
                    if (max1 < min2 || max2 < min1)
                        return false;
                }
            }
            return true;
        }

        #endregion

        #region 3D camera

        /// <summary>
        /// Look and up vectors of a camera turned by the angles (radians, X, Y, Z): the unit Z and Y vectors turned
        /// first around Z, then X, then Y.
        /// </summary>
        public static void camExtractLookVectors(OrientationModes mode, double[] angles, out Vector3 lookTo, out Vector3 up)
        {
            Matrix rotation = Matrix.RotationZ((float)angles[2]) * Matrix.RotationX((float)angles[0]) * Matrix.RotationY((float)angles[1]);
            lookTo = Vector3.Normalize(Vector3.TransformNormal(Vector3.UnitZ, rotation));
            up = Vector3.Normalize(Vector3.TransformNormal(Vector3.UnitY, rotation));
        }

        /// <summary>
        /// The angles (radians, X, Y, Z) that camExtractLookVectors turns into a camera looking along the vector (from
        /// the camera towards its target, as the camera's tryLookToCamera passes it) with the up vector.
        /// </summary>
        public static double[] camLocationToAnglesYXZ(OrientationModes mode, Vector3 location, Vector3 up)
        {
            Vector3 look = location;
            if (look.IsZero)
                return new double[] { 0, 0, 0 };
            look.Normalize();
            double angleX = Math.Asin(Math.Max(-1, Math.Min(1, -look.Y)));
            double angleY = Math.Atan2(look.X, look.Z);
            Matrix rotation = Matrix.RotationX((float)angleX) * Matrix.RotationY((float)angleY);
            Vector3 up0 = Vector3.TransformNormal(Vector3.UnitY, rotation);
            Vector3 right0 = Vector3.TransformNormal(Vector3.UnitX, rotation);
            double angleZ = up.IsZero ? 0 : Math.Atan2(-Vector3.Dot(up, right0), Vector3.Dot(up, up0));
            return new double[] { angleX, angleY, angleZ };
        }

        /// <summary>The axis a sideways drag turns the camera about (the camera's LockPointerDeviceHorizRotationAxis), from
        /// the up column of its view matrix: that column normalized, as 010's twin camera locks it (vm.Column2).</summary>
        public static Vector3 calcRightHandPerpendicular(Vector3 up)
        {
            return Vector3.Normalize(up);
        }

        #endregion
    }
}
