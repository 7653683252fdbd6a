// Written from its callers (the 3D and Smith data cursors that derive from it, the XY view that holds one, the
// colour themes, and the programs that switch it on): no source of this class is in the tree.
using System.ComponentModel;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.Wpf.Charting.DataCursor
{
    using PointFloat = Arction.RenderingDefinitions.PointFloat;

    /// <summary>
    /// Data cursor: follows the mouse over the graph and shows the values of the data point nearest to it, in a
    /// results table beside the point.
    /// </summary>
    [Description("DataCursor shows information about the closest data value to the mouse cursor.")]
    public class DataCursor : ChartNode
    {
        internal bool m_bVisible;
        internal bool m_bShowTag = true;
        internal bool m_bShowColorIndicator = true;
        internal DataCursorResults m_results;

        public DataCursor()
        {
            m_results = new DataCursorResults(this);
        }

        public DataCursor(IChartNode owner)
            : base(owner)
        {
            m_results = new DataCursorResults(this);
        }

        /// <summary>
        /// Shown and following the mouse when set.
        /// </summary>
        public bool Visible
        {
            get { return m_bVisible; }
            set
            {
                m_bVisible = value;
                SDC(this, this, 0, "");
            }
        }

        /// <summary>
        /// Shows the tag line from the point to the results table.
        /// </summary>
        public bool ShowTag
        {
            get { return m_bShowTag; }
            set
            {
                m_bShowTag = value;
                SDC(this, this, 0, "");
            }
        }

        /// <summary>
        /// Shows the series colour beside each row of the results table.
        /// </summary>
        public bool ShowColorIndicator
        {
            get { return m_bShowColorIndicator; }
            set
            {
                m_bShowColorIndicator = value;
                SDC(this, this, 0, "");
            }
        }

        /// <summary>
        /// The results table.
        /// </summary>
        public DataCursorResults Results
        {
            get { return m_results; }
        }

        // What the cursors of each view give differently: links, drawing and the nearest point.

        internal override bool BindTo_Override(global::A.A source)
        {
            return TDC(source);
        }

        // The state and steps under the names the Smith cursor gives them: the chart, the label font, the
        // results table and tracking point switches, and the marker and hair cross steps.

        internal LightningChart viewChart
        {
            get { return B; }
        }

        internal WpfFont m_labelFont = new WpfFont();

        /// <summary>The label font as the rendering engine measures and draws it.</summary>
        internal SharedFont m_labelFontApproximation
        {
            get
            {
                if (m_labelFont.m_fontWinforms == null)
                    m_labelFont.RecreateWinformsFont();
                return m_labelFont.m_fontWinforms;
            }
        }

        internal bool m_bShowResultTable = true;
        internal bool m_bShowTrackingPoint = true;
        internal bool m_bShowLabels = true;
        internal bool m_bShowHaircrossLines = true;
        internal PointShapeStyle m_trackingPointStyle;

        /// <summary>Row titles of the real and imaginary values in the results table.</summary>
        internal static readonly string STR_ResultsTableReal = "Real";
        internal static readonly string STR_ResultsTableImg = "Imaginary";

        public bool ShowLabels
        {
            get { return m_bShowLabels; }
            set
            {
                m_bShowLabels = value;
                SDC(this, this, 0, "");
            }
        }

        public bool ShowHaircrossLines
        {
            get { return m_bShowHaircrossLines; }
            set
            {
                m_bShowHaircrossLines = value;
                SDC(this, this, 0, "");
            }
        }

        /// <summary>Sets the tracking point's style (null hides the point).</summary>
        internal void SetTrackingPointStyle(PointShapeStyle style)
        {
            m_trackingPointStyle = style;
            m_bShowTrackingPoint = style != null;
            if (style != null)
                style.TDC(this);
        }

        internal void DrawCursorMarker(IRenderingEngine engine, PointFloat point)
        {
            DrawTrackingPoint(engine, point);
        }

        internal void HitTestHairCross(IRenderingEngine engine, PointFloat point)
        {
            DrawHaircross(engine, point);
        }

        /// <summary>Adds a row for a series to the results table: its name, the row title and the values.</summary>
        internal void SetResultsTable(ChartNode series, string seriesName, string rowTitle, System.Collections.Generic.List<string> values)
        {
            if (m_results != null)
                m_results.AddRow(series, seriesName, rowTitle, values);
        }

        // The 2D tracking point and hair cross made at the last point found (DrawTrackingPoint, DrawHaircross), and that point.
        internal DrawData m_trackingPoint2D;
        internal DrawData m_haircross2D;
        internal PointFloat m_lastCursorPoint = new PointFloat(float.NaN, float.NaN);

        internal virtual void FreeAllocatedNativeResources_Override(bool bDeviceResourcesOnlyIfExists)
        {
            FreeDrawData(RequestedDrawDataType.Normal);
        }

        internal virtual void FreeDrawData(RequestedDrawDataType type)
        {
            DrawData.DisposeAndNull(ref m_trackingPoint2D);
            DrawData.DisposeAndNull(ref m_haircross2D);
        }

        internal virtual void FreeDrawData(ResourceContext context)
        {
            FreeDrawData(RequestedDrawDataType.Normal);
        }

        internal virtual void FreeData(bool bFinal)
        {
            FreeDrawData(RequestedDrawDataType.Normal);
            if (bFinal && m_results != null)
                m_results.ResetTables();
        }

        internal virtual PointFloat DataCursorLogic(IRenderingEngine renderingEngine, PointFloat targetCoords, bool bFindOnlyExacts)
        {
            // The XY view's cursor goes to the data point nearest to the target (NaN when none); other views' base
            // cursors follow the point itself, with no result rows.
            m_results.ResetTables();
            Views.ViewXY.ViewXY viewXY = Owner as Views.ViewXY.ViewXY;
            PointFloat point = viewXY != null ? FindNearestDataPoint(viewXY, targetCoords, bFindOnlyExacts) : targetCoords;
            DrawCursorMarker(renderingEngine, point);
            HitTestHairCross(renderingEngine, point);
            return point;
        }

        /// <summary>
        /// The screen point of the data point nearest to the target among the XY view's visible point line, freeform and
        /// sample data series that track the cursor (with findOnlyExacts only those within ten pixels); each series whose
        /// point lies there gets a results row with its title and the point's X and Y values.
        /// </summary>
        PointFloat FindNearestDataPoint(Views.ViewXY.ViewXY view, PointFloat target, bool findOnlyExacts)
        {
            System.Collections.Generic.List<SeriesXY.PointLineSeriesBase> seriesList = new System.Collections.Generic.List<SeriesXY.PointLineSeriesBase>();
            seriesList.AddRange(view.m_listPointLineSeries);
            seriesList.AddRange(view.m_listFreeformPointLineSeries);
            seriesList.AddRange(view.m_listSampleDataSeries);
            System.Collections.Generic.List<SeriesXY.PointLineSeriesBase> found = new System.Collections.Generic.List<SeriesXY.PointLineSeriesBase>();
            System.Collections.Generic.List<double[]> foundValues = new System.Collections.Generic.List<double[]>();
            PointFloat nearest = new PointFloat(float.NaN, float.NaN);
            double best = findOnlyExacts ? 100.0 : double.MaxValue;
            foreach (SeriesXY.PointLineSeriesBase series in seriesList)
            {
                if (!series.m_bVisible || !series.m_bEnableCursorTracking || series.m_axisX == null || series.m_axisY == null)
                    continue;
                double x = 0, y = 0;
                int index;
                bool solved = false;
                if (series is SeriesXY.SampleDataSeries)
                    solved = ((SeriesXY.SampleDataSeries)series).SolveNearestSampleByCoord((int)target.X, (int)target.Y, out x, out y, out index);
                else if (series is SeriesXY.FreeformPointLineSeries)
                    solved = ((SeriesXY.FreeformPointLineSeries)series).SolveNearestDataPointByCoord((int)target.X, (int)target.Y, out x, out y, out index);
                else if (series is SeriesXY.PointLineSeries)
                    solved = ((SeriesXY.PointLineSeries)series).SolveNearestDataPointByCoord((int)target.X, (int)target.Y, out x, out y, out index);
                if (!solved)
                    continue;
                PointFloat at = new PointFloat(series.m_axisX.ValueToCoord(x), series.m_axisY.ValueToCoord(y));
                double distance = (at.X - target.X) * (at.X - target.X) + (at.Y - target.Y) * (at.Y - target.Y);
                if (distance < best || (distance == best && at.X == nearest.X && at.Y == nearest.Y))
                {
                    if (distance < best)
                    {
                        found.Clear();
                        foundValues.Clear();
                    }
                    best = distance;
                    nearest = at;
                    found.Add(series);
                    foundValues.Add(new double[] { x, y });
                }
            }
            for (int i = 0; i < found.Count; i++)
            {
                SetResultsTable(found[i], found[i].m_title != null ? found[i].m_title.m_strTitleText : string.Empty, string.Empty,
                    new System.Collections.Generic.List<string> { "X: " + foundValues[i][0].ToString("G6"), "Y: " + foundValues[i][1].ToString("G6") });
            }
            return nearest;
        }

        internal virtual ColorRD GetResultsTableLineColor(ChartNode node)
        {
            return GetBaseColor(node);
        }

        internal virtual ColorRD GetResultsTableTextColor(ChartNode node)
        {
            return GetBaseFontColor(node);
        }

        internal virtual ColorRD GetBaseColor(ChartNode node)
        {
            return (ColorRD)m_results.m_color;
        }

        internal virtual ColorRD GetBaseFontColor(ChartNode node)
        {
            return (ColorRD)m_results.m_textColor;
        }

        internal virtual void Draw_Override(IRenderingEngine renderingEngine)
        {
            // What the last search made: the hair cross, the tracking point, the labels, then the results table beside the point.
            if (!m_bVisible || renderingEngine == null)
                return;
            if (m_bShowHaircrossLines)
                RenderHaircross(renderingEngine);
            if (m_bShowTrackingPoint)
                RenderTrackingPoint(renderingEngine);
            if (m_bShowLabels)
                RenderLabelIndicators(renderingEngine);
            if (m_bShowResultTable)
                RenderResultsTable(renderingEngine);
        }

        internal virtual void DrawTrackingPoint(IRenderingEngine engine, PointFloat point)
        {
            m_lastCursorPoint = point;
            if (!m_bShowTrackingPoint || m_trackingPointStyle == null || point.IsNaN)
            {
                DrawData.DisposeAndNull(ref m_trackingPoint2D);
                return;
            }
            engine.UpdatePointShapeDrawData(ref m_trackingPoint2D, (int)System.Math.Round(point.X), (int)System.Math.Round(point.Y), m_trackingPointStyle.GetShapeData());
        }

        internal virtual void RenderTrackingPoint(IRenderingEngine engine)
        {
            if (m_trackingPoint2D != null)
                engine.DrawWithDrawData(m_trackingPoint2D);
        }

        internal virtual PointFloat ApplyNearestDataPoint(IRenderingEngine engine, PointFloat pt, bool hit)
        {
            return pt;
        }

        internal virtual void DrawHaircross(IRenderingEngine engine, PointFloat pt)
        {
            // A horizontal and a vertical line through the point across the graph (the XY view's, else the engine's clip).
            m_lastCursorPoint = pt;
            Views.ViewXY.ViewXY viewXY = Owner as Views.ViewXY.ViewXY;
            RectangleRD bounds = viewXY != null ? (RectangleRD)viewXY.m_rectGraph : engine.GetClipRect();
            if (!m_bShowHaircrossLines || pt.IsNaN || bounds.Width <= 0 || bounds.Height <= 0)
            {
                DrawData.DisposeAndNull(ref m_haircross2D);
                return;
            }
            PointFloat[] lines = new PointFloat[]
            {
                new PointFloat(bounds.Left, pt.Y), new PointFloat(bounds.Right, pt.Y),
                new PointFloat(pt.X, bounds.Top), new PointFloat(pt.X, bounds.Bottom)
            };
            engine.MakeLineDrawData(ref m_haircross2D, lines, true, 1f, LinePattern.Solid, 1, LineAntialias.None,
                GetBaseFontColor(null).ToArgb(), LineJointMitering.None, false, false);
        }

        internal virtual void RenderLabelIndicators(IRenderingEngine engine)
        {
            // Right empty: a 2D cursor has no axis value indicators (the Smith cursor draws its labels, the 3D one overrides).
        }

        internal virtual void RenderHaircross(IRenderingEngine engine)
        {
            if (m_haircross2D != null)
                engine.DrawWithDrawData(m_haircross2D);
        }

        /// <summary>The results table's rows as text beside the last point found, on the table's colour.</summary>
        private void RenderResultsTable(IRenderingEngine engine)
        {
            if (m_results == null || m_results.m_rows.Count == 0 || m_lastCursorPoint.IsNaN)
                return;
            if (m_results.m_dataRowFont.m_fontWinforms == null)
                m_results.m_dataRowFont.RecreateWinformsFont();
            SharedFont font = m_results.m_dataRowFont.m_fontWinforms;
            System.Collections.Generic.List<BatchTextDrawItem> items = new System.Collections.Generic.List<BatchTextDrawItem>();
            float x = m_lastCursorPoint.X + 10, y = m_lastCursorPoint.Y + 10, width = 0;
            foreach (DataCursorResults.Row row in m_results.m_rows)
            {
                string text = row.SeriesName + "  " + row.Title + ": " + string.Join(", ", row.Values);
                RectangleRD size = engine.MeasureString(text, font);
                ColorRD color = m_results.m_bUseSeriesTitleColor && row.Series != null ? GetResultsTableTextColor(row.Series) : GetBaseFontColor(row.Series);
                items.Add(new BatchTextDrawItem(row.Series, null, text, new PointFloat(x, y), font, color, Alignment.Far, Alignment.Far, 0, ref size));
                width = System.Math.Max(width, size.Width);
                y += size.Height;
            }
            engine.DrawRect(new RectangleRD(x - 3, m_lastCursorPoint.Y + 7, width + 6, y - m_lastCursorPoint.Y - 4), GetBaseColor(null));
            engine.DrawRotatedStringBatch(items, false);
        }

        internal virtual void OnPropertyChanged(object objSender, object objVariable, uint ulMask, string strName)
        {
            SDC(objSender, objVariable, ulMask, strName);
        }

        public override string ToString()
        {
            return m_bVisible ? "Visible" : "Hidden";
        }
    }

    /// <summary>
    /// Results table of the data cursor: title row and data rows, their fonts and colours.
    /// </summary>
    [Description("Results table of the data cursor.")]
    public class DataCursorResults : ChartNode
    {
        internal bool m_bUseSeriesTitleColor = true;
        internal WpfFont m_titleFont;
        internal WpfFont m_dataRowFont;
        internal System.Windows.Media.Color m_color = System.Windows.Media.Colors.White;
        internal System.Windows.Media.Color m_textColor = System.Windows.Media.Colors.Black;

        public DataCursorResults()
            : this(null)
        {
        }

        public DataCursorResults(IChartNode owner)
            : base(owner)
        {
            m_titleFont = new WpfFont();
            m_dataRowFont = new WpfFont();
        }

        /// <summary>
        /// Writes each series' title in the series' colour when set.
        /// </summary>
        public bool UseSeriesTitleColor
        {
            get { return m_bUseSeriesTitleColor; }
            set
            {
                m_bUseSeriesTitleColor = value;
                SDC(this, this, 0, "");
            }
        }

        public WpfFont TitleFont
        {
            get { return m_titleFont; }
            set
            {
                m_titleFont = value;
                SDC(this, this, 0, "");
            }
        }

        public WpfFont DataRowFont
        {
            get { return m_dataRowFont; }
            set
            {
                m_dataRowFont = value;
                SDC(this, this, 0, "");
            }
        }

        /// <summary>One row of the table: the series, its name, the row title and the values.</summary>
        internal class Row
        {
            internal ChartNode Series;
            internal string SeriesName;
            internal string Title;
            internal string[] Values;
        }

        internal readonly System.Collections.Generic.List<Row> m_rows = new System.Collections.Generic.List<Row>();

        internal void ResetTables()
        {
            m_rows.Clear();
        }

        internal void AddRow(ChartNode series, string seriesName, string title, System.Collections.Generic.IList<string> values)
        {
            Row row = new Row();
            row.Series = series;
            row.SeriesName = seriesName;
            row.Title = title;
            row.Values = new string[values != null ? values.Count : 0];
            if (values != null)
                values.CopyTo(row.Values, 0);
            m_rows.Add(row);
        }

        /// <summary>
        /// Sets the table's background colour.
        /// </summary>
        internal void SetColor(System.Windows.Media.Color color)
        {
            m_color = color;
            SDC(this, this, 0, "");
        }

        /// <summary>
        /// Sets the table's text colour.
        /// </summary>
        internal void SetTextColor(System.Windows.Media.Color color)
        {
            m_textColor = color;
            SDC(this, this, 0, "");
        }
    }
}
