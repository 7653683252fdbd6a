using System.Collections.Generic;
using Arction.Wpf.BindableCharting.SeriesXY;

namespace Arction.Wpf.BindableCharting.Maps
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): turns polygons into the
    /// triangles they are filled with.
    /// </summary>
    public class MapConverter
    {
        /// <summary>
        /// How far a conversion has got.
        /// </summary>
        public enum ConversionProgress
        {
            Running,
            Done,
        }

        internal bool m_bClockwise;

        internal MapConverter(bool clockwise)
        {
            m_bClockwise = clockwise;
        }

        /// <summary>
        /// Appends the triangles of contour to triangles, three points each (success: whether it could be
        /// triangulated). A contour that crosses itself is triangulated the same way; intersectionsAllowed only
        /// tells that the caller accepts the result.
        /// </summary>
        internal void NB(PointDouble2D[] contour, List<PointDouble2D> triangles, out bool success, bool intersectionsAllowed)
        {
            bool clockwise = m_bClockwise;
            success = contour != null && PolygonSeries.UZD(contour, triangles, ref clockwise);
        }
    }
}
