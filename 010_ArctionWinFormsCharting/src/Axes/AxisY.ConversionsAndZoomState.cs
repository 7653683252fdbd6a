using System;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Views.ViewXY;

namespace Arction.WinForms.Charting.Axes
{
    /// <summary>
    /// Written from its callers: the members the views, series and chart of the newer build use on the Y axis
    /// (mostly other names of the Y axis' own conversions, tick and fit methods) and the zoom state it keeps.
    /// </summary>
    public partial class AxisY
    {
        /// <summary>Range when a zoom started (minimum, maximum).</summary>
        [NonSerialized]
        internal double SZB;
        [NonSerialized]
        internal double TZB;
        /// <summary>Whether the zoom's end point is the one nearer the minimum.</summary>
        [NonSerialized]
        internal bool VZB;
        /// <summary>Values at the zoom's start and end points.</summary>
        [NonSerialized]
        internal double WZB;
        [NonSerialized]
        internal double XZB;
        /// <summary>Tick values and label formats given by the chart's layout pass.</summary>
        [NonSerialized]
        internal double[] SVB;
        [NonSerialized]
        internal string UVB;
        [NonSerialized]
        internal string VVB;
        [NonSerialized]
        internal PointFloat[] MinorTickPoints;

        internal YAxisSegment m_segmentGeneric
        {
            get { return AAC; }
            set { AAC = value; }
        }

        internal A.OD m_barsLayoutLow
        {
            get { return KYB; }
        }

        internal A.OD m_barsLayoutHigh
        {
            get { return LYB; }
        }

        internal double m_dLogMinimum
        {
            get { return RVB; }
        }

        internal double m_dLogMaximum
        {
            get { return QVB; }
        }

        internal double m_dLogMin
        {
            get { return RVB; }
        }

        internal double m_dLogMax
        {
            get { return QVB; }
        }

        internal float GetValueToCoord(double value)
        {
            return XMD(value);
        }

        internal int ValueToCoordInt(double value)
        {
            return (int)Math.Round(XMD(value));
        }

        internal double GetLogValue(double value)
        {
            return calculateAxisLogarithmicValue(value);
        }

        /// <summary>Coordinate of a value in the given segment.</summary>
        internal float ToScreen(double value, float segmentTop, float segmentHeight)
        {
            return PJE(value, segmentTop, segmentHeight);
        }

        internal double ZE
        {
            get { return RVB; }
        }

        internal double YE
        {
            get { return QVB; }
        }

        internal double LogMinimum
        {
            get { return RVB; }
        }

        internal double LogMaximum
        {
            get { return QVB; }
        }

        /// <summary>Keeps the range a zoom starts from.</summary>
        internal void TME()
        {
            SZB = m_dMinimum;
            TZB = m_dMaximum;
        }

        /// <summary>Length of the longest visible custom tick.</summary>
        internal int DJE()
        {
            return CalculateMaximumSizeOfCustomTick();
        }

        internal int calculateDefaultMaxDivCountForAxisY(bool measure)
        {
            return NVB > 0 ? NVB : m_iDefaultMaxDivCount;
        }

        internal double PixelToValue(float coordY, float segmentTop, float segmentHeight)
        {
            return QJE(coordY, segmentTop, segmentHeight);
        }

        internal double CoordToValueInSegment(float coordY, float segmentTop, float segmentHeight)
        {
            return QJE(coordY, segmentTop, segmentHeight);
        }

        internal bool ScreenToValue(float coordY, out double value)
        {
            return MLE(coordY, out value);
        }

        internal bool CoordinateToValue(float coordY, out double value)
        {
            return MLE(coordY, out value);
        }

        internal float ValueToCoordinate(double value)
        {
            return XMD(value);
        }

        internal float ValueToCoordinate(double value, float segmentTop, float segmentHeight)
        {
            return PJE(value, segmentTop, segmentHeight);
        }

        internal float ValueToCoordRaw(double value)
        {
            return XMD(value);
        }

        internal double[] GetCustomTickValues(ref bool[] visibility, ref double[] lengths, ref int[] colors, bool forMinorGrid, bool forTicks, ref double maxTickLength)
        {
            return ULE(ref visibility, ref lengths, ref colors, forMinorGrid, forTicks, ref maxTickLength);
        }

        internal double[] GetMajorTickValues(float segmentHeight, ref string numberFormat, ref string timeFormat, ref string autoFormat, LightningChartUltimate.CC measurer)
        {
            return CNE(segmentHeight, ref numberFormat, ref timeFormat, ref autoFormat, measurer);
        }

        internal void PerformAutoYFit(bool byPixels, double marginPercents, int marginPixels, out bool scaleChanged, bool thorough, bool ignoreLogZeros, bool limitFit, double limitMinimum, double limitMaximum)
        {
            YME(byPixels, marginPercents, marginPixels, out scaleChanged, thorough, ignoreLogZeros, limitFit, limitMinimum, limitMaximum);
        }

        /// <summary>Multi-touch zoom: the range follows the two touch points from their previous places.</summary>
        internal void MultiTouch_Move(PointFloat previousFirst, PointFloat previousSecond, PointFloat first, PointFloat second)
        {
            double a0, a1, b0, b1;
            MLE(previousFirst.Y, out a0);
            MLE(previousSecond.Y, out a1);
            MLE(first.Y, out b0);
            MLE(second.Y, out b1);
            if (b1 == b0)
                return;
            double scale = (a1 - a0) / (b1 - b0);
            SetRange(a0 + (m_dMinimum - b0) * scale, a0 + (m_dMaximum - b0) * scale);
        }

        /// <summary>The pixel coordinate of a value (the map's latitude lines take it).</summary>
        internal float PerformWorldValueToCoord(double value)
        {
            return XMD(value);
        }
    }
}
