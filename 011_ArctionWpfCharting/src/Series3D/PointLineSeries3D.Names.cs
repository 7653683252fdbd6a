// Written from its callers (012's PointLineSeries3D): its rebuild flag, redraw request and CSV number parsing under
// the names the file uses.
using System;
using System.Collections.Generic;
using System.Globalization;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Series3D
{
    public partial class PointLineSeries3D
    {
        /// <summary>A point of the series with its index and its projection on the screen (pixels).</summary>
        internal struct Point3DWithIndex
        {
            public PointDouble3D Point;
            public PointInt ProjectedPoint;
            public int Index;

            public Point3DWithIndex(SeriesPoint3D p, int index)
            {
                Point = new PointDouble3D(p.X, p.Y, p.Z);
                ProjectedPoint = new PointInt(int.MinValue + 1, int.MinValue + 1);
                Index = index;
            }
        }

        /// <summary>The points in drawing order (sorted by the renderer), each with its index and projection.</summary>
        [NonSerialized]
        internal List<Point3DWithIndex> m_listPointsSorted = new List<Point3DWithIndex>();

        /// <summary>The points' transforms, hit boxes and line have to be built again (ManageResources).</summary>
        [NonSerialized]
        internal bool m_bNeedsResManagement = true;

        /// <summary>Cached render data of the renderer (dropped when the data changes).</summary>
        [NonSerialized]
        internal object m_renderCache;

        /// <summary>The line is built 1 pixel wide whatever its style says.</summary>
        [NonSerialized]
        internal bool m_bForcePlain3DLineRendering;

        /// <summary>Data breaking (gaps) of the line.</summary>
        internal DataBreakingOptions m_dataBreaking = new DataBreakingOptions();

        /// <summary>The line is broken at gap values.</summary>
        internal bool _DataBreakingEnabled()
        {
            return m_dataBreaking != null && m_dataBreaking.m_bEnabled;
        }

        internal bool CSD()
        {
            return _DataBreakingEnabled();
        }

        /// <summary>Asks the chart to draw the series area again.</summary>
        internal void InvalidateSeriesAreaRender(uint flags)
        {
            m_renderCache = null;
            ChildPropertyChanged(this, this, flags, "");
        }

        /// <summary>A number of a CSV file with the file's decimal separator (NaN when it is not a number).</summary>
        internal static double ParseDoubleValue(string text, char decimalPoint)
        {
            double value;
            NumberFormatInfo format = new NumberFormatInfo();
            format.NumberDecimalSeparator = decimalPoint.ToString();
            if (double.TryParse((text ?? "").Trim(), NumberStyles.Float, format, out value))
                return value;
            return double.NaN;
        }

        internal static float ParseFloatValue(string text, char decimalPoint)
        {
            return (float)ParseDoubleValue(text, decimalPoint);
        }
    }
}
