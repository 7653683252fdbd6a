// Written from its callers: the GDI shape of an annotation part for the vector output, held as its outline
// points.
using System.Collections.Generic;

namespace A
{
    internal partial class XG
    {
        /// <summary>Outline points.</summary>
        internal List<System.Drawing.PointF> A = new List<System.Drawing.PointF>();
    }
}
