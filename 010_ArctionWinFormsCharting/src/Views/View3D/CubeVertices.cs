// Written for this build from its caller (View3DBase.GetWorldCubeVertices): the eight corners of the 3D scene box.
using Vector3 = SharpDX.Vector3;

namespace Arction.WinForms.Charting.Views.View3D
{
    /// <summary>
    /// The corners of a box: X1 to X4 on its -Z face, X5 to X8 on its +Z face (as GetWorldCubeVertices fills them).
    /// </summary>
    internal struct CubeVertices
    {
        internal Vector3 X1;
        internal Vector3 X2;
        internal Vector3 X3;
        internal Vector3 X4;
        internal Vector3 X5;
        internal Vector3 X6;
        internal Vector3 X7;
        internal Vector3 X8;
    }
}
