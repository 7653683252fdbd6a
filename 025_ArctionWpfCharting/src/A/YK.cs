// Written from its callers (025's 3D pie drawing): a pie slice's place in the drawing order.
using SharpDX;

namespace A
{
    internal class YK
    {
        /// <summary>The slice's draw data.</summary>
        internal Arction.RenderingEngine.DrawData A;

        /// <summary>The slice's middle point and outer rim point (world coordinates).</summary>
        internal Vector3 F;
        internal Vector3 H;

        /// <summary>How many of the two points lie on the camera's side (0..2), set by L.</summary>
        internal int I;

        /// <summary>The slice.</summary>
        internal Arction.Wpf.Charting.Views.ViewPie3D.PieSlice J;

        /// <summary>Updates I for the camera's viewing vector.</summary>
        internal void L(Vector3 cameraVector)
        {
            I = (Vector3.Dot(F, cameraVector) > 0 ? 1 : 0) + (Vector3.Dot(H, cameraVector) > 0 ? 1 : 0);
        }
    }
}
