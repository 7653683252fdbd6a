using System;
using Arction.RenderingEngine;

namespace A
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): draw data a series keeps for
    /// one section of its X axis (the section's key, H sets the data, J tells whether a pixel is on it).
    /// </summary>
    internal class HI : IDisposable
    {
        private readonly int m_iSection;
        private DrawData m_drawData;

        internal HI(int section)
        {
            m_iSection = section;
        }

        /// <summary>Whether this is the data of section.</summary>
        internal bool I(int section)
        {
            return m_iSection == section;
        }

        /// <summary>Replaces the data (the old one is released).</summary>
        internal void H(object drawData)
        {
            DrawData.DisposeAndNull(ref m_drawData);
            m_drawData = drawData as DrawData;
        }

        /// <summary>Whether pixel x, y is on the data.</summary>
        internal bool J(int x, int y, IRenderingEngine rd)
        {
            return m_drawData != null && rd.IsMouseOverDrawData(m_drawData, x, y);
        }

        public void Dispose()
        {
            DrawData.DisposeAndNull(ref m_drawData);
        }
    }
}
