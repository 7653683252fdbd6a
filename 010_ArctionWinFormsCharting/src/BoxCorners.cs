// Written for this build from its callers: the eight corners of a 3D view's dimension box, as the main control's 3D
// axis placement (LightningChartUltimate.Axis3DDrawData.cs) reads them.
using SharpDX;

namespace Arction.WinForms.Charting
{
    internal struct BoxCorners
    {
        internal Vector3 TopFrontLeft;
        internal Vector3 TopFrontRight;
        internal Vector3 BottomFrontLeft;
        internal Vector3 BottomFrontRight;
        internal Vector3 TopBackLeft;
        internal Vector3 TopBackRight;
        internal Vector3 BottomBackLeft;
        internal Vector3 BottomBackRight;
    }
}
