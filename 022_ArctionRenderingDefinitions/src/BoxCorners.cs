/*
 * Groups eight SharpDX Vector3 points in one plain struct, with no logic or checks.
 */
using SharpDX;

namespace Arction.RenderingDefinitions
{
    /// <summary>
    /// As a struct it is copied on assignment, so changing a copy leaves the original unchanged.
    /// </summary>
    internal struct BoxCorners
    {
        internal Vector3 FTL;
        internal Vector3 FTR;
        internal Vector3 FBL;
        internal Vector3 FBR;
        internal Vector3 BTL;
        internal Vector3 BTR;
        internal Vector3 BBL;
        internal Vector3 BBR;
    }
}
