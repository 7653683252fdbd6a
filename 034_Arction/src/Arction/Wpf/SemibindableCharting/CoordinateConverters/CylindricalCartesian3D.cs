/*
 * Converts between cylindrical points and Cartesian points, where the degree angle sweeps the X–Z
 * plane and Y passes through unchanged as height. The single-point ToCartesian does the
 * trigonometry, and the array and grid overloads call it once per element, copying X, Y and Z into
 * new SeriesPoint3D or SurfacePoint items. ToCylindrical inverts the mapping and returns angles
 * from 0 up to below 360.
 */
using System;

namespace Arction.Wpf.SemibindableCharting.CoordinateConverters
{
    public static class CylindricalCartesian3D
    {
        public static PointDouble3D ToCartesian(this CylindricalPoint cylindricalPoint)
        {
            PointDouble3D cartesianPoint = new PointDouble3D();
            // Degrees become radians first; for example, Angle 90 with Distance 2 gives X near 0
            // (from rounding) and Z of 2.
            double radians = Math.PI * cylindricalPoint.Angle / 180.0;
            cartesianPoint.X = cylindricalPoint.Distance * Math.Cos(radians);
            cartesianPoint.Z = cylindricalPoint.Distance * Math.Sin(radians);
            cartesianPoint.Y = cylindricalPoint.Y;
            return cartesianPoint;
        }

        public static SurfacePoint[,] ToCartesian(this CylindricalPoint[,] cylindricalPoints)
        {
            int rows = cylindricalPoints.GetLength(0);
            int cols = cylindricalPoints.GetLength(1);
            // The output keeps the input's row and column layout, so an empty grid yields an empty
            // grid.
            SurfacePoint[,] cartesianPoints = new SurfacePoint[rows, cols];
            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < cols; c++)
                {
                    SurfacePoint cartesianPoint = new SurfacePoint();
                    CylindricalPoint cylindricalPoint = cylindricalPoints[r, c];
                    PointDouble3D xyz = ToCartesian(cylindricalPoint);
                    cartesianPoint.X = xyz.X;
                    cartesianPoint.Y = xyz.Y;
                    cartesianPoint.Z = xyz.Z;
                    cartesianPoints[r, c] = cartesianPoint;
                }
            }
            return cartesianPoints;
        }

        public static SeriesPoint3D[] ToCartesian(this CylindricalPoint[] cylindricalPoints)
        {
            int cols = cylindricalPoints.Length;
            SeriesPoint3D[] cartesianPoints = new SeriesPoint3D[cols];
            for (int c = 0; c < cols; c++)
            {
                SeriesPoint3D cartesianPoint = new SeriesPoint3D();
                CylindricalPoint cylindricalPoint = cylindricalPoints[c];
                PointDouble3D xyz = ToCartesian(cylindricalPoint);
                cartesianPoint.X = xyz.X;
                cartesianPoint.Y = xyz.Y;
                cartesianPoint.Z = xyz.Z;
                cartesianPoints[c] = cartesianPoint;
            }
            return cartesianPoints;
        }

        public static CylindricalPoint ToCylindrical(this PointDouble3D xyz)
        {
            CylindricalPoint cylindricalPoint;
            cylindricalPoint.Distance = Math.Sqrt(xyz.X * xyz.X + xyz.Z * xyz.Z);
            // Atan alone only covers the right half-plane, so the branches below recover the
            // quadrant from the sign of X; for X -1 and Z -1, atan(1) is pi/4, and adding pi gives
            // 225 degrees.
            double radians = Math.Atan(xyz.Z / xyz.X);      //-pi/2 to pi/2
            if (double.IsNaN(radians))
            {
                // When X and Z are both zero, 0/0 is NaN, so the angle defaults to 0.
                radians = 0;
            }
            else if (radians == 0 && xyz.X < 0)
            {
                radians = Math.PI;
            }
            else if (xyz.X < 0)
            {
                radians = radians + Math.PI;
            }
            if (radians < 0)
            {
                // Negative angles from the lower right quadrant wrap forward; X 1 and Z -1 give
                // -pi/4, which becomes 315 degrees.
                radians = (radians + 2 * Math.PI);          //0 to 2 pi
            }
            cylindricalPoint.Angle = (180 * radians / Math.PI) % 360;   //convert to degrees
            cylindricalPoint.Y = xyz.Y;
            return cylindricalPoint;
        }
    }
}
