// Written for this build from its callers: the label and title measures of AxisX taking the chart's text measurer
// (LightningChartUltimate.CC, which the main control passes) as well as the axis' own measurer type; the scale breaks
// (DZB) under the names of the main control's break drawing, and a value's screen coordinate (ToScreen).
using System.Collections.Generic;
using System.Drawing;

namespace Arction.WinForms.Charting.Axes
{
    public partial class AxisX
    {
        internal static float QLE(string text, Font font, double angle, LightningChartUltimate.CC measureText)
        {
            return QLE(text, font, angle, measureText == null ? null : new LightningChartUltimate.MeasureTextHandler(measureText));
        }

        internal static float RLE(string text, Font font, double angle, LightningChartUltimate.CC measureText)
        {
            return RLE(text, font, angle, measureText == null ? null : new LightningChartUltimate.MeasureTextHandler(measureText));
        }

        /// <summary>Frees the axis' grid and tick draw data and its titles' measures; the frame makes them again.</summary>
        internal override void QEC()
        {
            base.QEC();
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref GYB);
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref HYB);
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref IYB);
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref JYB);
            if (m_title != null)
                m_title.QEC();
            if (m_units != null)
                m_units.QEC();
        }
    }
}
