// Written for this build from its callers: the label and title measures of AxisX taking the chart's text measurer
// (LightningChartUltimate.CC, which the main control passes) as well as the axis' own measurer type; the scale breaks
// (DZB) under the names of the main control's break drawing, and a value's screen coordinate (ToScreen).
using System.Collections.Generic;
using System.Drawing;

namespace Arction.WinForms.Charting.Axes
{
    public partial class AxisX
    {
        /// <summary>The axis' scale breaks (the whole value range is searched; the out values are not used).</summary>
        internal List<ScaleBreak> BME(double minimum, double maximum, out double first, out double last, bool sort)
        {
            first = minimum;
            last = maximum;
            return DZB ?? new List<ScaleBreak>();
        }

        /// <summary>The first and the last scale break and their screen places (none: null and 0).</summary>
        internal void CME(ref ScaleBreak firstBreak, ref ScaleBreak lastBreak, ref float firstPosition, ref float lastPosition)
        {
            if (DZB == null || DZB.Count == 0)
                return;
            firstBreak = DZB[0];
            lastBreak = DZB[DZB.Count - 1];
            firstPosition = ValueToCoord(firstBreak.m_dBegin, false);
            lastPosition = ValueToCoord(lastBreak.m_dEnd, false);
        }

        internal float ToScreen(double value, bool useDIP)
        {
            return ValueToCoord(value, useDIP);
        }

        internal static float QLE(string text, Font font, double angle, LightningChartUltimate.CC measureText)
        {
            return QLE(text, font, angle, measureText == null ? null : new LightningChartUltimate.MeasureTextHandler(measureText));
        }

        internal static float RLE(string text, Font font, double angle, LightningChartUltimate.CC measureText)
        {
            return RLE(text, font, angle, measureText == null ? null : new LightningChartUltimate.MeasureTextHandler(measureText));
        }
    }
}
