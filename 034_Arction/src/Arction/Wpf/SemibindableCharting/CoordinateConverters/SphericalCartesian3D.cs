using System;

namespace Arction.Wpf.SemibindableCharting.CoordinateConverters
{
    public static class SphericalCartesian3D
    {

        /// <summary>
        /// Converts spherical point to cartesian point.
        /// </summary>
        /// <param name="sphericalPoint">spherical coordinate to convert.</param>
        /// <returns>cartesian point.</returns>
        public static PointDouble3D ToCartesian(this SphericalPoint sphericalPoint)
        {
            PointDouble3D cartesianPoint = new PointDouble3D();
            // HeadingAngle is measured in the X-Z plane from +X towards +Z. ElevationAngle is
            // measured up from that plane towards +Y.
            double horizontalRadians = Math.PI * sphericalPoint.HeadingAngle / 180.0;
            // This turns elevation into the angle from the +Y axis. For example, elevation 90
            // gives 0, so the point lies on +Y.
            double verticalRadians = Math.PI / 2 - Math.PI * sphericalPoint.ElevationAngle / 180.0;
            // R is the share of Distance that projects onto the X-Z plane.
            double R = Math.Sin(verticalRadians);
            cartesianPoint.X = sphericalPoint.Distance * R * Math.Cos(horizontalRadians);
            cartesianPoint.Z = sphericalPoint.Distance * R * Math.Sin(horizontalRadians);
            cartesianPoint.Y = sphericalPoint.Distance * Math.Cos(verticalRadians);
            return cartesianPoint;
        }

        /// <summary>
        /// Converts 2D array of spherical coordinates to 2D array of cartesian coordinates.
        /// </summary>
        /// <param name="sphericalPoints">2D array of spherical coordinate to convert.</param>
        /// <returns>2D array of cartesian points.</returns>
        public static SurfacePoint[,] ToCartesian(this SphericalPoint[,] sphericalPoints)
        {
            // The output keeps the input's row and column order.
            int rows = sphericalPoints.GetLength(0);
            int cols = sphericalPoints.GetLength(1);
            SurfacePoint[,] cartesianPoints = new SurfacePoint[rows, cols];
            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < cols; c++)
                {
                    SurfacePoint cartesianPoint = new SurfacePoint();
                    SphericalPoint sphericalPoint = sphericalPoints[r, c];
                    PointDouble3D xyz = ToCartesian(sphericalPoint);
                    cartesianPoint.X = xyz.X;
                    cartesianPoint.Y = xyz.Y;
                    cartesianPoint.Z = xyz.Z;
                    cartesianPoints[r, c] = cartesianPoint;
                }
            }
            return cartesianPoints;
        }


        /// <summary>
        /// Converts array of spherical coordinates to array of cartesian coordinates.
        /// </summary>
        /// <param name="sphericalPoints">array of spherical coordinate to convert.</param>
        /// <returns>array of cartesian points.</returns>
        public static SeriesPoint3D[] ToCartesian(this SphericalPoint[] sphericalPoints)
        {
            // An empty array gives an empty result. A null array throws.
            int cols = sphericalPoints.Length;
            SeriesPoint3D[] cartesianPoints = new SeriesPoint3D[cols];
            for (int c = 0; c < cols; c++)
            {
                SeriesPoint3D cartesianPoint = new SeriesPoint3D();
                SphericalPoint sphericalPoint = sphericalPoints[c];
                PointDouble3D xyz = ToCartesian(sphericalPoint);
                cartesianPoint.X = xyz.X;
                cartesianPoint.Y = xyz.Y;
                cartesianPoint.Z = xyz.Z;
                cartesianPoints[c] = cartesianPoint;
            }
            return cartesianPoints;
        }

        /// <summary>
        /// Converts cartesian point to spherical point.
        /// </summary>
        /// <param name="xyz">Cartesian point to convert.</param>
        /// <returns>spherical point.</returns>
        public static SphericalPoint ToSpherical(this PointDouble3D xyz)
        {
            SphericalPoint sphericalPoint = new SphericalPoint();
            sphericalPoint.Distance = Math.Sqrt(xyz.X * xyz.X + xyz.Y * xyz.Y + xyz.Z * xyz.Z);
            // At the origin Distance is 0, so this becomes Acos(NaN). ElevationAngle then comes
            // out as NaN, while HeadingAngle falls back to 0.
            double verticalRadians = Math.Acos(xyz.Y / sphericalPoint.Distance);    //between 0 and pi
            // This converts the angle from +Y back to elevation. For example, Y equal to Distance
            // gives 0 from the axis, which is elevation 90.
            double horizontalRadians = Math.PI / 2 - verticalRadians;                                //Latitude so between -pi/2 to pi/2
            sphericalPoint.ElevationAngle = 180 * horizontalRadians / Math.PI;
            // The heading quadrant is recovered from the sign of X, as in the cylindrical
            // conversion. For points straight up or down, heading becomes 0.
            double headingRadians = Math.Atan(xyz.Z / xyz.X);      //-pi/2 to pi/2
            if (double.IsNaN(headingRadians))
            {
                headingRadians = 0;
            }
            else if (headingRadians == 0 && xyz.X < 0)
            {
                headingRadians = Math.PI;
            }
            else if (xyz.X < 0)
            {
                // For example, (-1, 1) gives Atan of -pi/4, and adding pi gives 3pi/4, or 135
                // degrees.
                headingRadians = headingRadians + Math.PI;
            }
            if (headingRadians < 0)
            {
                headingRadians = (headingRadians + 2 * Math.PI);          //0 to 2 pi
            }
            sphericalPoint.HeadingAngle = (180 * headingRadians / Math.PI) % 360;   //convert to degrees
            return sphericalPoint;
        }
    }
}
