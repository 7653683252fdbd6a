// Written from its callers (the 3D view's dimensions and the lights' locations read by the 011 renderer and the data
// cursor): the point's components under the names dimensions and locations are read with.
using System;

namespace Arction.Wpf.Charting
{
    public partial class PointFloatXYZ
    {
        /// <summary>X read as a width (the view's dimensions).</summary>
        internal double m_dWidth
        {
            get { return m_fX; }
            set { m_fX = (float)value; }
        }

        /// <summary>Y read as a height.</summary>
        internal double m_dHeight
        {
            get { return m_fY; }
            set { m_fY = (float)value; }
        }

        /// <summary>Z read as a depth.</summary>
        internal double m_dDepth
        {
            get { return m_fZ; }
            set { m_fZ = (float)value; }
        }

        internal double m_dX
        {
            get { return m_fX; }
            set { m_fX = (float)value; }
        }

        internal double m_dY
        {
            get { return m_fY; }
            set { m_fY = (float)value; }
        }

        internal double m_dZ
        {
            get { return m_fZ; }
            set { m_fZ = (float)value; }
        }

        /// <summary>
        /// Brings the dependency properties back in line after the fields were written directly (the pie view
        /// rescales its dimensions this way).
        /// </summary>
        internal void RecalculateHalves()
        {
            SyncDependencyProperties();
        }
    }
}
