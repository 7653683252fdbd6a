using System.Collections.Generic;
using Arction.RenderingEngine;

namespace A
{
    /// <summary>
    /// The draw data a series made for one stretch of its X axis (written for this build from its uses): I tells
    /// whether it is for the given stretch, H adds draw data, J and K hit-test its triangles, F releases them; the chart keeps
    /// a combined draw data in place of its parts (StoreCombinedDrawData).
    /// </summary>
    internal partial class HE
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
            int hit;
            return K(x, y, engine, 0, out hit);
        }

        /// <summary>Whether a triangle of the draw data is within the tolerance of the point (hit: its index).</summary>
        internal bool K(int x, int y, IRenderingEngine engine, int tolerance, out int hit)
        {
            hit = -1;
            if (engine == null)
                return false;
            foreach (DrawData drawData in L)
            {
                if (drawData != null && engine.IsMouseOverTriangleDrawData(drawData, x, y, tolerance, out hit))
                    return true;
            }
            return false;
        }

        /// <summary>The draw data list under the name the chart's stock and high-low drawing reads it by.</summary>
        internal List<DrawData> listDrawData
        {
            get { return L; }
        }

        /// <summary>The chart combined the list into one draw data (the engine released the parts): it takes their
        /// place.</summary>
        internal void StoreCombinedDrawData(object combined)
        {
            L.Clear();
            H(combined);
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
