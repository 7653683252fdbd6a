using System.Collections.Generic;
using System.Drawing;

namespace A
{
    /// <summary>
    /// One cell of the tile server's metadata document (written for this build from QJ, which reads it): its number
    /// (A) and its boxes of geographic coordinates (C).
    /// </summary>
    internal class OJ
    {
        internal string A;
        internal List<RectangleF> C;
    }
}
