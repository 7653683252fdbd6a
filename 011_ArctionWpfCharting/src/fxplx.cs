global using GraphSegment_Common = Arction.Wpf.Charting.fxplx;
global using GridSegment = Arction.Wpf.Charting.fxplx;
global using ScaleBreakSegment = Arction.Wpf.Charting.fxplx;

// Written from its callers (the chart's XY drawing per axis segment): one part of an X axis, its value range and screen
// rectangle. The chart code also names it GraphSegment_Common and GridSegment.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    internal class fxplx
    {
        internal fxplx()
        {
        }

        internal fxplx(double minimum, double maximum, int index, RectangleRD rect)
        {
            jrdug = minimum;
            jrduh = maximum;
            jrduk = index;
            jrdul = rect;
        }

        /// <summary>Value range of the segment.</summary>
        internal double jrdug;
        internal double jrduh;

        /// <summary>Index in the axis' scale break list of the break after the segment (-1: none).</summary>
        internal int jrduk;

        /// <summary>Tick values of the segment.</summary>
        internal double[] jrdun;

        /// <summary>Screen rectangle of the segment.</summary>
        internal RectangleRD jrdul;

        internal RectangleRD segmentClipRect
        {
            get { return jrdul; }
            set { jrdul = value; }
        }

        internal RectangleRD Rect
        {
            get { return jrdul; }
            set { jrdul = value; }
        }

        internal double minPlotROI
        {
            get { return jrdug; }
            set { jrdug = value; }
        }

        internal double maxPlotROI
        {
            get { return jrduh; }
            set { jrduh = value; }
        }

        internal RectangleRD m_rdSegmentRenderArea
        {
            get { return jrdul; }
            set { jrdul = value; }
        }

        internal RectangleRD Bounds
        {
            get { return jrdul; }
            set { jrdul = value; }
        }

        /// <summary>The value range under the scale break drawing's names.</summary>
        internal double m_dFrom
        {
            get { return jrdug; }
            set { jrdug = value; }
        }

        internal double m_dTo
        {
            get { return jrduh; }
            set { jrduh = value; }
        }
    }
}
