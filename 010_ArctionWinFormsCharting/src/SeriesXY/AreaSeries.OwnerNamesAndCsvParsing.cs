// Written for this build from its callers (the area series' own code): its chart and X axis under the names it
// reads them by,
// the bounding box flag and the number parse of its CSV reading.
using System;
using Arction.WinForms.Charting.Axes;

namespace Arction.WinForms.Charting.SeriesXY
{
    public partial class AreaSeries
    {
        /// <summary>The chart (the series reports its errors to it).</summary>
        internal new LightningChartUltimate m_owner
        {
            get { return m_chart; }
        }

        /// <summary>The X axis (the series reads its scroll mode and position from it).</summary>
        internal AxisX m_chartXY
        {
            get { return DP; }
        }

        /// <summary>The points changed since the bounding box was last made.</summary>
        [NonSerialized]
        internal bool m_bPointsHaveChangedSinceBoundingBoxUpdate = true;

        /// <summary>A number of a CSV field, with a dot or a comma as the decimal separator.</summary>
        private static double GetDouble(string text)
        {
            return ChartTools.ParseDouble(text, '.');
        }
    }
}
