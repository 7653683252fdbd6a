using System.Windows.Media.Media3D;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Views.View3D
{
    /// <summary>
    ///   Class for providing information about <see cref="View3DBase.MouseTriangleTraced"/> event.
    /// </summary>
    public class MouseTriangleTracedEventArgs : ChartEventArgs
    {
        #region public fields

        /// <summary>
        /// Mesh Model.
        /// </summary>
        public MeshModel MeshModel = null;

        /// <summary>
        ///   Nearest triangle's coordinate index.
        /// </summary>
        public int NearestCoordinateIndex = -1;

        /// <summary>
        /// Triangle's vertex coordinates in world space.
        /// </summary>
        public PointFloat3D[] WorldSpaceTriangleCoordinates = null;

        /// <summary>
        /// Triangle's vertex coordinates in model space.
        /// </summary>
        public PointFloat3D[] ModelSpaceTriangleCoordinates = null;

        /// <summary>
        /// Intersection point coordinates in units of the chart.
        /// </summary>
        public PointDouble3D IntersectionPointAxisValues;

        #endregion
    }
}
