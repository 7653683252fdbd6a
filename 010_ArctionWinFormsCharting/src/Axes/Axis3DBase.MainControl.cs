// Written for this build from its callers: what the main control's 3D axis drawing (LightningChartUltimate.14.cs)
// asks of a 3D axis under the other build's names: its divisions (automatic, logarithmic, by length), label format
// and longest label, custom label text, the placement results it keeps, and its view.
using SharpDX;

namespace Arction.WinForms.Charting.Axes
{
    public partial class Axis3DBase
    {
        /// <summary>Results of the placement: the label length along the axis, the axis plane, the boxes of the axis
        /// and of its units at the zero points.</summary>
        internal int m_axisLabelsTextLength;
        internal Plane m_axisPlane;
        internal BoundingBox m_boundingBoxAxisZeroPoints;
        internal BoundingBox m_boundingBoxUnitsZeroPoints;

        internal double[] CalculateAutoDivisions(Vector2 startOnScreen, Vector2 endOnScreen, out string format)
        {
            return CalculateDivisions(startOnScreen, endOnScreen, out format);
        }

        internal string GetLongestLabelText()
        {
            return FormatMaximumLabel();
        }

        internal double[] LogarithmicSpacingDivs()
        {
            return createLogAxisDiv();
        }

        internal double[] CalcDivs(double minimum, double maximum, int length)
        {
            return createAxisDiv(minimum, maximum, length);
        }

        internal void InitLabelValues(double interval, ref string format, ref double spacing)
        {
            cacheLabelsFormatString(interval, ref format, ref spacing);
        }

        /// <summary>The label text of the value from the axis' label event (empty without a handler).</summary>
        internal string ConvertUnitsToString(double value)
        {
            return RaiseFormatValueLabelEvent(value);
        }

        internal void SetOwnerView(Views.View3D.View3DBase view)
        {
            YEC(view);
        }
    }
}
