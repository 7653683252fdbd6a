// Written from its callers (the chart's 3D pie drawing sorts the slices' draw infos by depth and draws them): a pie
// slice's engine draw data, its middle and rim points, its index and the slice.
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Views.ViewPie3D;
using SharpDX;

namespace A
{
    internal class YK
    {
        /// <summary>The slice's draw data.</summary>
        internal DrawData A;

        /// <summary>The slice's middle point (world, explode offset included), as seen from the camera.</summary>
        internal Vector3 F;

        /// <summary>The slice's outer rim point at its middle angle (world, explode offset included).</summary>
        internal Vector3 H;

        /// <summary>The slice's index in the pie (the tie-breaker of the depth order).</summary>
        internal int I;

        /// <summary>The slice.</summary>
        internal PieSlice J;

        /// <summary>The middle and rim points without the camera (set when the slice's geometry is built).</summary>
        internal Vector3 m_middle;
        internal Vector3 m_rim;

        internal YK(PieSlice slice)
        {
            J = slice;
        }

        /// <summary>Takes the camera location: the points the depth order compares are made relative to it.</summary>
        internal void L(Vector3 cameraLocation)
        {
            Vector3 offset = J != null && J.m_bExplode ? J.m_exVector : Vector3.Zero;
            F = m_middle + offset;
            H = m_rim + offset;
        }
    }
}
