// Written from its callers (the chart's error bar drawing in 011 and 025, LightningChart.RenderLayersAndErrorBars.cs, LightningChart.VectorLineAndBlockSeries.cs, LightningChartUltimate.LayerEffectsErrorBarsAndStock.cs): the error
// points within the view in pixels under the names that code uses, and the error bar draw data lists.
using System.Collections.Generic;
using Arction.RenderingEngine;

namespace Arction.Wpf.Charting.SeriesXY
{
    public partial class PointLineSeries
    {
        // Error bar draw data: the X and Y bars of the first axis pass, the XY and Z ones of the second.
        internal List<DrawData> m_listDrawXErrorGraphFrame = new List<DrawData>();
        internal List<DrawData> m_listDrawYErrorGraphFrame = new List<DrawData>();
        internal List<DrawData> m_listDrawXYErrorGraphFrame = new List<DrawData>();
        internal List<DrawData> m_listDrawZErrorGraphFrame = new List<DrawData>();

        // 025's error bar lists: VOB the X bars of the second axis pass (011's m_listDrawYErrorGraphFrame), WOB the Y
        // bars of the first pass as 025 keeps them. On this class they hide SeriesBaseXY's legend letters VOB/WOB,
        // which the chart calls through the base type. 025's XOB (the second pass' Y bars) clashes with 012's
        // XOB() override here and is kept under another name.
        internal new List<DrawData> VOB
        {
            get { return m_listDrawYErrorGraphFrame; }
        }

        internal new List<object> WOB = new List<object>();
        internal List<object> m_listDrawZErrorObjects = new List<object>();

        /// <summary>The error points within [xMin, xMax] in pixels.</summary>
        internal SeriesErrorPoint[] GetErrorPoints(double xMin, double xMax, int width, int marginLeft, int marginRight, int axisIndex,
            double startValue, int startIndex)
        {
            return ErrorPointsToScreen(m_aPointsWithErrors, xMin, xMax);
        }

        internal SeriesErrorPoint[] RGC(double xMin, double xMax, int width, int marginLeft, int marginRight, int axisIndex,
            double startValue, int startIndex)
        {
            return GetErrorPoints(xMin, xMax, width, marginLeft, marginRight, axisIndex, startValue, startIndex);
        }

        internal SeriesErrorPoint[] ufqkk(double xMin, double xMax, int width, int marginLeft, int marginRight, int axisIndex,
            double startValue, int startIndex)
        {
            return GetErrorPoints(xMin, xMax, width, marginLeft, marginRight, axisIndex, startValue, startIndex);
        }
    }
}
