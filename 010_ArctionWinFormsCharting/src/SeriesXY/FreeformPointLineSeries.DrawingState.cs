using System;
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views.ViewXY;

namespace Arction.WinForms.Charting.SeriesXY
{
    /// <summary>
    /// Written from its callers: the point counts, draw data and drawing state FreeformPointLineSeries keeps, its
    /// axes under the names its code uses, and the other names of its own members that the chart and the event
    /// markers call.
    /// </summary>
    public partial class FreeformPointLineSeries
    {
        internal AxisX xAxis
        {
            get { return m_axisX; }
            set { m_axisX = value; }
        }

        internal AxisY yAxis
        {
            get { return m_axisY; }
            set { m_axisY = value; }
        }

        /// <summary>Number of points in use (the point count of the line series base, NZ), and the counts of each point
        /// array kept while the other is in use.</summary>
        internal int m_iPointCount
        {
            get { return NZ; }
            set { NZ = value; }
        }
        [NonSerialized]
        internal int m_iPointCountBackup;
        [NonSerialized]
        internal int m_iPointCountWithErrors;
        [NonSerialized]
        internal int m_sourcePointCount;

        /// <summary>Drawing state kept between frames.</summary>
        [NonSerialized]
        internal int OldDrawingStart;
        [NonSerialized]
        internal int OldDrawingEnd;
        [NonSerialized]
        internal int OldDrawingStartWithErrors;
        [NonSerialized]
        internal int OldDrawingEndWithErrors;
        [NonSerialized]
        internal int RDB;
        [NonSerialized]
        internal int VDB;
        [NonSerialized]
        internal int TDB;
        [NonSerialized]
        internal int m_iLastDrawnIndex;
        [NonSerialized]
        internal double m_dLastXValue;
        [NonSerialized]
        internal float m_fLastXCoord;
        [NonSerialized]
        internal float m_fMinXCoord;
        [NonSerialized]
        internal float m_fMaxXCoord;
        [NonSerialized]
        internal float m_fMinYCoord;
        [NonSerialized]
        internal float m_fMaxYCoord;
        [NonSerialized]
        internal bool m_bLastInvalidationDiscontinuousArea;

        /// <summary>Draw data of the line and the points in the view path and the secondary path.</summary>
        [NonSerialized]
        internal List<SeriesDrawData> m_drawDataViewPathLine = new List<SeriesDrawData>();
        [NonSerialized]
        internal List<SeriesDrawData> m_drawDataViewPathPoints = new List<SeriesDrawData>();
        [NonSerialized]
        internal List<DrawData> m_drawDataSecondaryPathLine = new List<DrawData>();
        [NonSerialized]
        internal List<DrawData> m_drawDataSecondaryPathPoints = new List<DrawData>();
        [NonSerialized]
        internal List<object> ErrorBarDrawData = new List<object>();
        [NonSerialized]
        internal List<object> ErrorBarCapDrawData = new List<object>();
        [NonSerialized]
        internal List<object> ErrorBarDrawDataType1 = new List<object>();
        [NonSerialized]
        internal List<object> m_listXErrorBars = new List<object>();
        [NonSerialized]
        internal List<object> m_listYErrorBars = new List<object>();
        [NonSerialized]
        internal List<object> m_listY1ErrorBars = new List<object>();
        [NonSerialized]
        internal List<object> m_listY2ErrorBars = new List<object>();

        /// <summary>Binds the Y axis from the owner when none is given.</summary>
        internal void SolveYAxis(ViewXY owner)
        {
            SetDefaultsForUninitializedFields(owner);
        }

        /// <summary>Reports a change of the series to its owner.</summary>
        internal void OnDataUpdated(object sender, object item, ViewEventIDs id, string name)
        {
            ChildPropertyChanged(sender, item, id == ViewEventIDs.DataUpdated ? Flags.REFRESH | Flags.DATA_AREAS : Flags.REFRESH, name);
        }

        internal double ParseDouble(string text)
        {
            return StringToDouble(text);
        }

        internal bool DataBreakingEnabled()
        {
            return m_dataBreaking != null && m_dataBreaking.m_bEnabled;
        }

        internal void UpdateLineStyle()
        {
            SetDrawStyle();
        }

        internal bool TXD(int x, int y, out double nearestX, out double nearestY, out int nearestIndex, bool useDIP, bool defineViewBegin)
        {
            return SolveNearestDataPointByCoordinates(x, y, out nearestX, out nearestY, out nearestIndex, useDIP, defineViewBegin);
        }

        internal SeriesErrorPoint[] AHC(double x1, double x2, int width, int offsetLeft, int offsetRight, int drawingPath, double beginExtra, int endExtra)
        {
            return SolveErrorBars(x1, x2, width, offsetLeft, offsetRight, drawingPath, beginExtra, endExtra);
        }

        internal SeriesErrorPoint[] GetErrorPointsInformation(double x1, double x2, int width, int offsetLeft, int offsetRight, int drawingPath, double beginExtra, int endExtra)
        {
            return SolveErrorBars(x1, x2, width, offsetLeft, offsetRight, drawingPath, beginExtra, endExtra);
        }
    }

    /// <summary>
    /// Written from its callers: draw data a series made for one part of its line or points.
    /// </summary>
    internal class SeriesDrawData : IDisposable
    {
        internal DrawData DrawData;

        public void Dispose()
        {
            DrawData.DisposeAndNull(ref DrawData);
        }
    }

    /// <summary>
    /// Written from its callers: the line style a freeform series draws with, taken from its LineStyle.
    /// </summary>
    internal class LineDrawStyle
    {
        internal LineStyle Style;
    }

    /// <summary>
    /// Written from its callers: a series that says what its point colors apply to.
    /// </summary>
    internal interface IResultSet
    {
        PointColoringTarget ColoringSource { get; }
    }
}
