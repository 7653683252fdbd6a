using System;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// The area of a map line's part, for Line (written for this build from that caller).
    /// </summary>
    public partial class MathRoutines
    {
        /// <summary>
        /// The area enclosed by the points taken as a closed polygon (the shoelace formula): positive for a
        /// counter-clockwise ring, negative for a clockwise one, or its absolute value when absolute is true.
        /// </summary>
        internal static double CalcAreaPFArray(PointFloat[] points, bool absolute)
        {
            if (points == null || points.Length < 3)
                return 0.0;
            double sum = 0.0;
            for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
                sum += (double)points[j].X * points[i].Y - (double)points[i].X * points[j].Y;
            double area = sum / 2.0;
            return absolute ? Math.Abs(area) : area;
        }
    }
}
