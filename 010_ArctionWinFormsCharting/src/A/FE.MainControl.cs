// Written for this build from their callers: the tick values of an axis segment (FE.L) as the main control's axis
// drawing (LightningChartUltimate.AxisXTicksAndLabels.cs, .ExportAxisX.cs) reads them, and the label record's measured extent (EE.H), which
// the chart resets before it measures the labels again (Arction/LightningChartUltimate.cs); the segment as the series
// read it, a sub axis of the X axis (PointLineSeries, FreeformPointLineSeries, LightningChartUltimate.ChartInfoAndRender3D.cs).
namespace A
{
    internal partial class FE
    {
        /// <summary>The stretch as the series read it, a sub axis of the X axis (or its view port): its rectangle in the
        /// graph (J) and its value range (A..C).</summary>
        internal System.Drawing.RectangleF m_rectViewA
        {
            get { return J; }
        }

        internal System.Drawing.RectangleF Bounds
        {
            get { return J; }
        }

        internal double m_dMinimum
        {
            get { return A; }
        }

        internal double m_dMaximum
        {
            get { return C; }
        }

        internal double Minimum
        {
            get { return A; }
        }

        internal double Maximum
        {
            get { return C; }
        }
    }

    internal partial class EE
    {
        internal double H;
    }
}
