using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.BindableCharting.SeriesXY
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): the base of the series that
    /// have a low and a high value at each X, filled between them (m_fill where high is above low, m_fillReverse
    /// where it is below), with a line and points for each edge. With limits on, the parts above and below the
    /// limits get colours of their own.
    /// </summary>
    [Serializable]
    public abstract class HighLowSeriesBase : PointLineSeriesBase, global::A.TG
    {
        internal HighLowSeriesPoint[] m_points = new HighLowSeriesPoint[0];
        internal Fill m_fill;
        internal Fill m_fillReverse;
        internal bool m_bUseLimits;
        internal double m_dLimitYLow;
        internal double m_dLimitYHigh;
        internal Color m_colorExceed = Color.FromArgb(100, Color.Red);
        internal Color m_colorDeceed = Color.FromArgb(100, Color.Blue);
        internal bool m_bLineVisible = true;
        internal bool m_bLineVisibleLow = true;
        internal LineStyle m_lineStyleLow;
        internal bool m_bPointsVisibleHigh;
        internal bool m_bPointsVisibleLow;
        internal PointShapeStyle m_pointStyleHigh;
        internal PointShapeStyle m_pointStyleLow;

        /// <summary>
        /// The pixels of the low and high limits on the series' Y axis, worked out when the series is drawn.
        /// </summary>
        [NonSerialized]
        internal float SNB;
        [NonSerialized]
        internal float RNB;

        /// <summary>
        /// Set while the series is not to be drawn (ZLB); CLB is the gradient the area is extended with, null when
        /// none.
        /// </summary>
        [NonSerialized]
        internal bool ZLB;
        internal Fill CLB;

        protected HighLowSeriesBase()
        {
            m_fill = new Fill(this);
            m_fillReverse = new Fill(this);
            m_lineStyleLow = new LineStyle(this);
            m_pointStyleHigh = new PointShapeStyle(this);
            m_pointStyleLow = new PointShapeStyle(this);
        }

        /// <summary>
        /// Whether the series fills down to a base as one area (an area series) rather than between its edges.
        /// </summary>
        internal bool XNB
        {
            get { return this is AreaSeries; }
        }

        /// <summary>
        /// Whether the fill is split at the limits into areas of their own.
        /// </summary>
        internal bool WNB
        {
            get { return m_bUseLimits; }
        }

        /// <summary>
        /// Which colour of the point style the points' own colours replace.
        /// </summary>
        public PointColoringTarget ZGC
        {
            get { return PointColoringTarget.None; }
        }

        internal override int DJB
        {
            get { return m_points.Length; }
        }

        internal override double UGC(int index)
        {
            return m_points[index].X;
        }

        internal override double YValue(int index)
        {
            return m_points[index].YHigh;
        }

        /// <summary>
        /// A run of draw columns between scale breaks.
        /// </summary>
        internal class UG
        {
            internal DrawColumnForArea[] A;
        }

        /// <summary>
        /// The series' pixel columns: for each pixel X the points fall on, the range of their high and low
        /// pixels. The limits' pixels are updated too (SNB, RNB).
        /// </summary>
        internal List<UG> YWD(double surfaceScale, double segmentScale, int width, int marginLeft, int marginRight, int offset, double drawScale, int step, double cycleOriginDelta)
        {
            SNB = NB.FRC(m_dLimitYLow);
            RNB = NB.FRC(m_dLimitYHigh);
            List<DrawColumnForArea> columns = new List<DrawColumnForArea>();
            for (int i = 0; i < m_points.Length; i++)
            {
                int x = (int)Math.Round(MB.FRC(m_points[i].X + cycleOriginDelta, false) * drawScale);
                float high = NB.FRC(m_points[i].YHigh);
                float low = NB.FRC(m_points[i].YLow);
                if (columns.Count > 0 && columns[columns.Count - 1].iX == x)
                {
                    DrawColumnForArea column = columns[columns.Count - 1];
                    column.iPointsInColumn++;
                    column.fHighMinY = Math.Min(column.fHighMinY, high);
                    column.fHighMaxY = Math.Max(column.fHighMaxY, high);
                    column.fLowMinY = Math.Min(column.fLowMinY, low);
                    column.fLowMaxY = Math.Max(column.fLowMaxY, low);
                    column.fLastHighY = high;
                    column.fLastLowY = low;
                    if (high > low)
                        column.iReverseCount++;
                    columns[columns.Count - 1] = column;
                }
                else
                {
                    columns.Add(new DrawColumnForArea
                    {
                        iX = x, iPointsInColumn = 1, iMinIndex = i,
                        fHighMinY = high, fHighMaxY = high, fLowMinY = low, fLowMaxY = low,
                        fFirstHighY = high, fLastHighY = high, fFirstLowY = low, fLastLowY = low,
                        iReverseCount = high > low ? 1 : 0,
                    });
                }
            }
            return new List<UG> { new UG { A = columns.ToArray() } };
        }

        /// <summary>
        /// The pixels of the series' high points (returned) and low points (lowPoints); pointStates tells for each
        /// whether it lies in the graph area (0) or outside it (1).
        /// </summary>
        internal Arction.Wpf.BindableCharting.PointFloat[] TGC(double surfaceScale, double segmentScale, int width, int marginLeft, int marginRight, int offset, double drawScale, int step, out Arction.Wpf.BindableCharting.PointFloat[] lowPoints, double cycleOriginDelta, out int[] pointStates)
        {
            int count = m_points.Length;
            Arction.Wpf.BindableCharting.PointFloat[] highPoints = new Arction.Wpf.BindableCharting.PointFloat[count];
            lowPoints = new Arction.Wpf.BindableCharting.PointFloat[count];
            pointStates = new int[count];
            for (int i = 0; i < count; i++)
            {
                float x = (float)(MB.FRC(m_points[i].X + cycleOriginDelta, false) * drawScale);
                highPoints[i] = new Arction.Wpf.BindableCharting.PointFloat(x, NB.FRC(m_points[i].YHigh));
                lowPoints[i] = new Arction.Wpf.BindableCharting.PointFloat(x, NB.FRC(m_points[i].YLow));
                pointStates[i] = x < marginLeft || width - marginRight < x ? 1 : 0;
            }
            return highPoints;
        }
    }

    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): a point of a high-low series.
    /// </summary>
    [Serializable]
    public struct HighLowSeriesPoint
    {
        public double X;
        public double YLow;
        public double YHigh;
    }

    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): a series filled between a low
    /// and a high value at each X.
    /// </summary>
    [Serializable]
    public class HighLowSeries : HighLowSeriesBase
    {
    }

    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): a series filled from its
    /// values down to a base level.
    /// </summary>
    [Serializable]
    public class AreaSeries : HighLowSeriesBase
    {
    }
}
