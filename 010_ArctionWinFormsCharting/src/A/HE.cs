using System.Collections.Generic;
using Arction.RenderingEngine;

namespace A
{
    /// <summary>
    /// The draw data a series made for one stretch of its X axis (written for this build from its uses): I tells
    /// whether it is for the given stretch, H adds draw data, J and K hit-test its triangles, F releases them.
    /// </summary>
    internal class HE
    {
        internal FE A;
        internal List<DrawData> L = new List<DrawData>();

        internal HE(FE segment)
        {
            A = segment;
        }

        internal bool I(FE segment)
        {
            return ReferenceEquals(A, segment);
        }

        internal void H(DrawData drawData)
        {
            if (drawData != null)
                L.Add(drawData);
        }

        internal void H(object drawData)
        {
            H(drawData as DrawData);
        }

        internal void H(object[] drawData)
        {
            if (drawData != null)
                foreach (object item in drawData)
                    H(item as DrawData);
        }

        internal bool J(int x, int y, IRenderingEngine engine)
        {
            return K(x, y, engine, 0, 0);
        }

        /// <summary>Whether a triangle of the draw data is within the tolerance of the point.</summary>
        internal bool K(int x, int y, IRenderingEngine engine, int tolerance, int unused)
        {
            if (engine == null)
                return false;
            foreach (DrawData drawData in L)
            {
                int hit;
                if (drawData != null && engine.IsMouseOverTriangleDrawData(drawData, x, y, tolerance, out hit))
                    return true;
            }
            return false;
        }

        internal void F()
        {
            for (int i = 0; i < L.Count; i++)
            {
                DrawData drawData = L[i];
                DrawData.DisposeAndNull(ref drawData);
            }
            L.Clear();
        }
    }
}
