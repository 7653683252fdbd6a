// Written from its callers (View3D keeps one envelope of its 3D box, drawn with the frame box settings, and re-owns it
// with SetUtilityFields).
using System;
using System.Collections.Generic;
using SharpDX;

namespace Arction.Wpf.Charting.Views.View3D
{
    /// <summary>
    /// The envelope of a 3D view's box: its eight corners and twelve edges in world coordinates, drawn with the view's
    /// frame box style.
    /// </summary>
    internal class BoundBoxEnvelope : ChartNode
    {
        internal View3D m_view;
        internal FrameBox m_frameBox;

        internal BoundBoxEnvelope(View3D view, FrameBox frameBox)
            : base(view)
        {
            m_view = view;
            m_frameBox = frameBox;
        }

        /// <summary>The box's corners (world coordinates): the view's dimensions centred on the origin.</summary>
        internal Vector3[] GetCorners()
        {
            float w = 50f, h = 25f, d = 50f;
            if (m_view != null && m_view.m_dimensions != null)
            {
                w = m_view.m_dimensions.m_fX / 2f;
                h = m_view.m_dimensions.m_fY / 2f;
                d = m_view.m_dimensions.m_fZ / 2f;
            }
            return new Vector3[]
            {
                new Vector3(-w, -h, -d), new Vector3(w, -h, -d), new Vector3(w, -h, d), new Vector3(-w, -h, d),
                new Vector3(-w, h, -d), new Vector3(w, h, -d), new Vector3(w, h, d), new Vector3(-w, h, d)
            };
        }

        /// <summary>The box's edges as pairs of points (24 points, 12 lines).</summary>
        internal Vector3[] GetEdgeLines()
        {
            Vector3[] c = GetCorners();
            int[] edges = { 0, 1, 1, 2, 2, 3, 3, 0, 4, 5, 5, 6, 6, 7, 7, 4, 0, 4, 1, 5, 2, 6, 3, 7 };
            Vector3[] lines = new Vector3[edges.Length];
            for (int i = 0; i < edges.Length; i++)
                lines[i] = c[edges[i]];
            return lines;
        }

        protected override void Dispose(bool disposing)
        {
            m_view = null;
            m_frameBox = null;
            base.Dispose(disposing);
        }
    }
}
