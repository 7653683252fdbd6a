// Written for this build from its callers (the round event markers keep one shape information object and have
// it refreshed from the point style on each read).
using A;

namespace Arction.WinForms.Charting
{
    public partial class PointShapeStyle
    {
        internal void SC(ref IE shapeInfo)
        {
            shapeInfo = this.ToShapeInfo();
        }
    }
}
