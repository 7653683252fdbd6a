/*
 * Carries the result of a mouse triangle trace: the mesh hit, the triangle's corners in world and
 * model space, the index of the nearest corner and the intersection point in axis values.
 */
using Arction.RenderingDefinitions;
namespace Arction.WinForms.Charting.Views.View3D
{
    public class MouseTriangleTracedEventArgs : ChartEventArgs
    {
        public MeshModel MeshModel;
        public int NearestCoordinateIndex;
        public PointFloat3D[] WorldSpaceTriangleCoordinates;
        public PointFloat3D[] ModelSpaceTriangleCoordinates;
        public PointDouble3D IntersectionPointAxisValues;

        public MouseTriangleTracedEventArgs()
        {
            MeshModel = null;
            // -1 stands for "no nearest corner" until the code raising the event fills it in.
            NearestCoordinateIndex = -1;
            WorldSpaceTriangleCoordinates = null;
            ModelSpaceTriangleCoordinates = null;
        }
    }
}
