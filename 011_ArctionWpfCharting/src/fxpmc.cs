// Written from its callers (the chart's block-series drawing and fxpqq): per series, the Y segment and the axes its
// line is mapped with, for the GDI renderer's multi-series item.
using Arction.Wpf.Charting.Axes;

namespace Arction.Wpf.Charting
{
    internal class fxpmc
    {
        internal fxpmc(int count)
        {
            fbtio = new float[count];
            fbtip = new float[count];
            fbtiq = new double[count];
            fbtir = new double[count];
            fbtis = new AxisX[count];
            fbtit = new AxisY[count];
            fbtiu = new LimitYToSegment[count];
        }

        /// <summary>Top and height of each series' Y segment, pixels.</summary>
        internal float[] fbtio;
        internal float[] fbtip;
        /// <summary>The X range drawn (minimum, maximum).</summary>
        internal double[] fbtiq;
        internal double[] fbtir;
        internal AxisX[] fbtis;
        internal AxisY[] fbtit;
        internal LimitYToSegment[] fbtiu;
    }
}
