// Written from its callers (025's line collection drawing): the draw data of a series for one fill level of its X
// axis (L), and the test of a level against it (I).
using System.Collections.Generic;
using Arction.RenderingEngine;

namespace A
{
    internal class XH
    {
        internal object A;
        internal List<DrawData> L = new List<DrawData>();

        internal bool I(object fillLevel)
        {
            return Equals(A, fillLevel);
        }
    }
}
