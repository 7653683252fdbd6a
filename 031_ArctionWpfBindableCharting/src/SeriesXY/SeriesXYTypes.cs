using System;
using System.Collections.Generic;
using Arction.Wpf.BindableCharting.EventMarkers;
using Arction.Wpf.BindableCharting.Titles;

namespace Arction.Wpf.BindableCharting.SeriesXY
{
    // Written for this build from their callers (the types are in no part of the tree): the XY view's other series,
    // with the members the chart's drawing uses.

    /// <summary>
    /// A bar series of an XY view.
    /// </summary>
    [Serializable]
    public class BarSeries : SeriesBaseXY
    {
        internal SeriesTitle m_title;
        internal Fill m_fill;
        internal BarSeriesValue[] m_aValues = new BarSeriesValue[0];

        /// <summary>
        /// How thick the bars are drawn, in pixels.
        /// </summary>
        internal int m_iBarThickness = 10;

        public BarSeries()
        {
            m_title = new SeriesTitle(this);
            m_fill = new Fill(this);
        }
    }

    /// <summary>
    /// One value of a bar series: where the bar stands on the X axis and its value, gathered into the bar groups
    /// that are drawn side by side.
    /// </summary>
    [Serializable]
    public struct BarSeriesValue
    {
        public double Location;
        public double Value;
    }

    /// <summary>
    /// A stock series (open, high, low, close at each X); m_bBehindLineSeries draws it behind the line series.
    /// </summary>
    [Serializable]
    public class StockSeries : SeriesBaseXY
    {
        internal SeriesTitle m_title;
        internal IList<SeriesEventMarker> m_listSeriesEventMarkers = new List<SeriesEventMarker>();
        internal bool m_bBehindLineSeries;
        internal double[] m_aX = new double[0];

        public StockSeries()
        {
            m_title = new SeriesTitle(this);
        }

        /// <summary>
        /// The X value of point index.
        /// </summary>
        internal double UGC(int index)
        {
            return m_aX[index];
        }
    }

    /// <summary>
    /// The base of the series that show a value at each point of a grid as a colour.
    /// </summary>
    [Serializable]
    public abstract class IntensitySeriesBase : SeriesBaseXY
    {
        internal SeriesTitle m_title;

        protected IntensitySeriesBase()
        {
            m_title = new SeriesTitle(this);
        }
    }

    /// <summary>
    /// An intensity series on a regular grid.
    /// </summary>
    [Serializable]
    public class IntensityGridSeries : IntensitySeriesBase
    {
    }

    /// <summary>
    /// An intensity series on a grid of free node positions.
    /// </summary>
    [Serializable]
    public class IntensityMeshSeries : IntensitySeriesBase
    {
    }

    /// <summary>
    /// The points of an intensity series, by column and row.
    /// </summary>
    internal class IntensityPointMatrix
    {
        internal IntensityPoint[][] m_aPoints;

        internal IntensityPointMatrix(IntensityPoint[][] points)
        {
            m_aPoints = points;
        }

        internal IntensityPoint[] this[int column]
        {
            get { return m_aPoints[column]; }
        }
    }

    /// <summary>
    /// A set of separate line segments; m_bBehind draws it behind the other series.
    /// </summary>
    [Serializable]
    public class LineCollection : SeriesBaseXY
    {
        internal SeriesTitle m_title;
        internal bool m_bBehind;

        public LineCollection()
        {
            m_title = new SeriesTitle(this);
        }
    }

    /// <summary>
    /// A horizontal line at m_dValue of its Y axis.
    /// </summary>
    [Serializable]
    public class ConstantLine : SeriesBaseXY
    {
        internal SeriesTitle m_title;
        internal double m_dValue;
        internal bool m_bIsBehind;

        /// <summary>
        /// Whether the line counts in its axis' data limits (reset at each frame).
        /// </summary>
        [NonSerialized]
        internal bool includeInDataLimits = true;

        public ConstantLine()
        {
            m_title = new SeriesTitle(this);
        }
    }

    /// <summary>
    /// A band between two values of an axis; the limits it is drawn between are kept per frame.
    /// </summary>
    [Serializable]
    public class Band : SeriesBaseXY
    {
        internal SeriesTitle m_title;
        internal bool m_bIsBehind;

        [NonSerialized]
        internal bool includeInDataLimits = true;
        [NonSerialized]
        internal List<double> leftLimits = new List<double>();
        [NonSerialized]
        internal List<double> rightLimits = new List<double>();

        public Band()
        {
            m_title = new SeriesTitle(this);
        }
    }
}
