// Written from its callers (the 3D data cursor's tracking point size): a size along X, Y and Z.
using System;

namespace Arction.Wpf.Charting
{
    /// <summary>Size along X (width), Y (height) and Z (depth).</summary>
    [Serializable]
    public class SizeDoubleXYZ : ChartNode
    {
        internal double m_dWidth;
        internal double m_dHeight;
        internal double m_dDepth;

        public SizeDoubleXYZ()
        {
        }

        public SizeDoubleXYZ(double width, double height, double depth)
        {
            m_dWidth = width;
            m_dHeight = height;
            m_dDepth = depth;
        }

        public double Width
        {
            get { return m_dWidth; }
            set { m_dWidth = value; ChildPropertyChanged(this, this, 0u, ""); }
        }

        public double Height
        {
            get { return m_dHeight; }
            set { m_dHeight = value; ChildPropertyChanged(this, this, 0u, ""); }
        }

        public double Depth
        {
            get { return m_dDepth; }
            set { m_dDepth = value; ChildPropertyChanged(this, this, 0u, ""); }
        }

        public override string ToString()
        {
            return string.Format("{0}; {1}; {2}", m_dWidth, m_dHeight, m_dDepth);
        }
    }
}
