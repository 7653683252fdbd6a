/*
 * Keeps a growable array of dated open, close, high and low records and turns the visible part
 * into pixel items for candlestick, optimized candlestick or bar drawing. Records come in through
 * DataPoints, AddPoints or LoadFromCSV under m_dataLock. CalcPointCoordinates maps records to
 * per-item rectangles and stick points for page 0 or page 1. It resumes after each page's last
 * processed index, so repeated passes only handle newly appended records. CreateRenderData then
 * turns each batch into line, fill or candle entries held in per-page lists. The latest
 * coordinates also serve mouse hit tests and nearest-item lookups, and CQB resets all per-page
 * progress and caches.
 */
using A;
using U = Arction.RenderingEngine.DrawData;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.EventMarkers;
using Arction.WinForms.Charting.TypeConverters;
using Arction.WinForms.Charting.Views.ViewXY;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.SeriesXY
{
    [Serializable]
    [Description("CandleStick series.")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public partial class StockSeries : SeriesBaseXY, IRealtimeShiftable
    {
        protected const int ciDataPointsInitialSize = 0;

        /// <summary>
        /// Title whose text and colour DRB and QQB report; SetTitle recreates a default when given
        /// null, so the setters never leave it null.
        /// </summary>
        internal Titles.SeriesTitle m_title;

        internal string m_strName = TI.B(40465);

        /// <summary>
        /// Fill for items whose Close is above Open. Default and custom rendering both read its
        /// colour and gradient. SetSubNodeOwners treats a null value here as a sign that none of
        /// the sub-objects were built and calls Construct.
        /// </summary>
        internal Fill m_fillUp;

        internal Fill m_fillDown;

        /// <summary>
        /// Initialised to Green here, but Construct overwrites it with Lime before the up fill is
        /// derived from it.
        /// </summary>
        internal Color m_colorStickUp = Color.Green;

        internal Color m_colorStickDown = Color.Red;

        /// <summary>
        /// Line width of the high-low stick. The StickWidth setter keeps it at least 1. Hit tests
        /// use half of it, rounded down by integer division.
        /// </summary>
        internal int m_iStickWidth = 2;

        /// <summary>
        /// Pixel width of a candle body or bar. CalcPointCoordinates centres each item on its X
        /// coordinate, so a width of 9 reaches 4.5 pixels to either side.
        /// </summary>
        internal int m_iItemWidth = 9;

        internal Border m_border;

        /// <summary>
        /// Chooses Bars, CandleStick or OptimizedCandleStick handling in both the render builders
        /// and IsMouseOver.
        /// </summary>
        internal StockStyle m_style;

        internal bool m_bBehindLineSeries;

        /// <summary>
        /// Statistics object updated in place: totals and X range whenever data change, visible
        /// ranges and counts on each coordinate pass.
        /// </summary>
        internal LineSeriesStat m_stat = new LineSeriesStat();

        /// <summary>
        /// Number of live records at the front of m_aDataPoints. After AddPoints the array may be
        /// longer, and every loop here reads only up to this count.
        /// </summary>
        [NonSerialized]
        internal int m_iPointCount;

        /// <summary>
        /// Render-time copies of the fills; RQB drops them.
        /// </summary>
        [NonSerialized]
        internal Fill m_fillUpRender;

        [NonSerialized]
        internal Fill m_fillDownRender;

        /// <summary>
        /// Candle body colours from the latest default CandleStick pass, taken after any mouse-over
        /// highlight has been mixed in, kept alongside the stored candle coordinates.
        /// </summary>
        [NonSerialized]
        internal Color m_colorCandleFillUp;

        [NonSerialized]
        internal Color m_colorCandleFillUpGradient;

        [NonSerialized]
        internal Color m_colorCandleFillDown;

        [NonSerialized]
        internal Color m_colorCandleFillDownGradient;

        [NonSerialized]
        internal bool m_bRenderFlag;

        [NonSerialized]
        internal double m_dPendingLimit = double.PositiveInfinity;

        /// <summary>
        /// Axis X value up to which page 0 has been processed. CalcPointCoordinates never starts
        /// that page earlier than this, and CQB resets it to the axis minimum.
        /// </summary>
        [NonSerialized]
        internal double m_dLastXPage0;

        [NonSerialized]
        internal double m_dLastXPage1;

        /// <summary>
        /// Index of the first record used by the latest pass for page 0; the page 1 field below
        /// plays the same role.
        /// </summary>
        [NonSerialized]
        internal int m_iFirstIndexPage0;

        [NonSerialized]
        internal int m_iFirstIndexPage1;

        /// <summary>
        /// Set to false when a pass for a page starts its search at index 0, that is, while the
        /// page's last index is still -1.
        /// </summary>
        [NonSerialized]
        internal bool m_bContinuous;

        [NonSerialized]
        internal float m_fShiftOffset;

        /// <summary>
        /// True after CreateDefaultRenderData and false after CreateCustomRenderData; IsMouseOver
        /// picks its hit-test method from it.
        /// </summary>
        [NonSerialized]
        internal bool m_bDefaultAppearance;

        /// <summary>
        /// When any handler is attached, CreateRenderData takes the custom path and calls it once
        /// per batch with per-item widths and colours that it may change.
        /// </summary>
        public event CustomStockDataAppearanceHandler CustomStockDataAppearance;

        /// <summary>
        /// Per-item widths gathered by ApplyCustomAppearance across batches, in render order. The
        /// field is null until the first custom batch and CQB sets it back to null. The six colour
        /// arrays below share this layout and length.
        /// </summary>
        [NonSerialized]
        internal int[] m_aiItemWidths;

        [NonSerialized]
        internal int[] m_aiBarUpColors;

        [NonSerialized]
        internal int[] m_aiBarDownColors;

        [NonSerialized]
        internal int[] m_aiCandleFillUpColors;

        [NonSerialized]
        internal int[] m_aiCandleFillUpGradientColors;

        [NonSerialized]
        internal int[] m_aiCandleFillDownColors;

        [NonSerialized]
        internal int[] m_aiCandleFillDownGradientColors;

        /// <summary>
        /// Record storage. AddPoints grows it to 1.5 times the needed size, so its Length can
        /// exceed m_iPointCount. The lookups and X-range code treat the first record as the
        /// earliest and the last as the latest.
        /// </summary>
        internal StockSeriesData[] m_aDataPoints = new StockSeriesData[0];

        /// <summary>
        /// Guards m_aDataPoints, m_iPointCount and the data statistics between writers and
        /// coordinate passes.
        /// </summary>
        [NonSerialized]
        private object m_dataLock = new object();

        /// <summary>
        /// Coordinates from the latest CalcPointCoordinates pass, used by hit tests, nearest-item
        /// search and ShiftCoordinates. Each pass replaces the list object rather than editing it.
        /// </summary>
        [NonSerialized]
        private List<StockSeriesPointCoordinates> m_listPointCoordinates = new List<StockSeriesPointCoordinates>();

        /// <summary>
        /// Data index of the item that IsMouseOver last found under the mouse, or -1;
        /// GetItemOnMouseLocation reads it.
        /// </summary>
        [NonSerialized]
        internal int m_iMouseOverIndex = -1;

        /// <summary>
        /// Held while SolveNearestCoordinate takes a snapshot of the coordinate list.
        /// </summary>
        [NonSerialized]
        private object m_coordinatesLock = new object();

        /// <summary>
        /// Render entries per page: up lines, down lines and optimized candle fills. Each render
        /// pass appends one entry, so a page gathers one entry per batch until CQB clears the
        /// lists.
        /// </summary>
        [NonSerialized]
        internal List<U> m_listUpLinesPage0 = new List<U>();

        [NonSerialized]
        internal List<U> m_listDownLinesPage0 = new List<U>();

        [NonSerialized]
        internal List<U> m_listCandleFillsPage0 = new List<U>();

        [NonSerialized]
        internal List<U> m_listUpLinesPage1 = new List<U>();

        [NonSerialized]
        internal List<U> m_listDownLinesPage1 = new List<U>();

        [NonSerialized]
        internal List<U> m_listCandleFillsPage1 = new List<U>();

        /// <summary>
        /// Coordinate batches kept for candle styles, one array per batch. Both render builders
        /// append to them and CQB clears them.
        /// </summary>
        [NonSerialized]
        internal List<StockSeriesPointCoordinates[]> m_listCandlesPage0 = new List<StockSeriesPointCoordinates[]>();

        [NonSerialized]
        internal List<StockSeriesPointCoordinates[]> m_listCandlesPage1 = new List<StockSeriesPointCoordinates[]>();

        /// <summary>
        /// Last record index processed for page 0, or -1 before any pass. The next pass for the
        /// page starts at least one index past it.
        /// </summary>
        [NonSerialized]
        internal int m_iLastIndexPage0 = -1;

        [NonSerialized]
        internal int m_iLastIndexPage1 = -1;

        /// <summary>
        /// Per-page redraw flags. Both start set; AddPoints sets page 1 and, conditionally, page 0;
        /// CQB sets both.
        /// </summary>
        [NonSerialized]
        internal bool[] m_abRedrawPages = new bool[]
        {
            true,
            true
        };

        [NonSerialized]
        internal double m_dLimitValue = double.MinValue;

        /// <summary>
        /// Event markers owned by the series. This list is serialized, SetSubNodeOwners re-parents
        /// its markers, and CQB empties their cached symbol rectangles.
        /// </summary>
        internal List<SeriesEventMarker> m_listSeriesEventMarkers = new List<SeriesEventMarker>();

        /// <summary>
        /// Creates a series with no axes assigned; CB and DB stay unset until something assigns
        /// them, for example SetSubNodeOwners picking them from the owner's axis lists.
        /// </summary>
        public StockSeries()
        {
            Construct();
        }

        public StockSeries(ViewXY owner, AxisX axisX, AxisY axisY) : base(owner)
        {
            // DB receives the Y axis and CB the X axis. Most methods here return early, or report
            // failure, while either is null.
            DB = axisY;
            CB = axisX;
            ZUC(owner);
            Construct();
        }

        /// <summary>
        /// Builds the default sub-objects. The stick colours are set before the fills are created,
        /// because each fill copies its stick colour and derives its gradient from it.
        /// </summary>
        protected override void Construct()
        {
            base.Construct();
            m_colorStickUp = Color.Lime;
            m_colorStickDown = Color.Red;
            CreateFillUp();
            CreateFillDown();
            CreateBorder();
            CreateTitle();
        }

        private void CreateFillUp()
        {
            m_fillUp = new Fill(this);
            m_fillUp.m_color = m_colorStickUp;
            // The gradient is ChartTools.CalcGradient of the stick colour and black at 50, given
            // alpha 150, with cylindrical gradient type and direction 0.
            m_fillUp.m_colorGradient = Color.FromArgb(150, ChartTools.CalcGradient(m_colorStickUp, Color.Black, 50.0));
            m_fillUp.m_enumGradientFillType = GradientFill.Cylindrical;
            m_fillUp.m_dGradientDirection = 0.0;
        }

        private void CreateFillDown()
        {
            m_fillDown = new Fill(this);
            m_fillDown.m_color = m_colorStickDown;
            m_fillDown.m_colorGradient = Color.FromArgb(150, ChartTools.CalcGradient(m_colorStickDown, Color.Black, 50.0));
            m_fillDown.m_enumGradientFillType = GradientFill.Cylindrical;
            m_fillDown.m_dGradientDirection = 0.0;
        }

        private void CreateBorder()
        {
            m_border = new Border(this);
        }

        private void CreateTitle()
        {
            m_title = new Titles.SeriesTitle(this);
        }

        /// <summary>
        /// Runs Dispose when the object is collected. Every release step in Dispose checks for null
        /// and clears its field, so a later second run skips those steps.
        /// </summary>
        ~StockSeries()
        {
            Dispose();
        }

        /// <summary>
        /// Releases the title and both fills after the base class, setting each to null so a
        /// repeated call skips them.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (m_title != null)
            {
                m_title.Dispose();
                m_title = null;
            }
            if (m_fillDown != null)
            {
                m_fillDown.Dispose();
                m_fillDown = null;
            }
            if (m_fillUp != null)
            {
                m_fillUp.Dispose();
                m_fillUp = null;
            }
        }

        /// <summary>
        /// Disposes the current title, adopts the new one and makes this series its owner. Passing
        /// null creates a fresh default title.
        /// </summary>
        private void SetTitle(Titles.SeriesTitle title)
        {
            if (m_title != null)
            {
                m_title.Dispose();
            }
            m_title = title;
            if (m_title != null)
            {
                m_title.SetSubNodeOwners(this);
            }
            else
            {
                CreateTitle();
            }
        }

        /// <summary>
        /// Same replace-and-reparent pattern as SetTitle. Null recreates the default up fill from
        /// the current stick-up colour.
        /// </summary>
        private void SetFillUp(Fill fill)
        {
            if (m_fillUp != null)
            {
                m_fillUp.Dispose();
            }
            m_fillUp = fill;
            if (m_fillUp != null)
            {
                m_fillUp.SetSubNodeOwners(this);
            }
            else
            {
                CreateFillUp();
            }
        }

        /// <summary>
        /// Null rebuilds the default down fill from the current stick-down colour.
        /// </summary>
        private void SetFillDown(Fill fill)
        {
            if (m_fillDown != null)
            {
                m_fillDown.Dispose();
            }
            m_fillDown = fill;
            if (m_fillDown != null)
            {
                m_fillDown.SetSubNodeOwners(this);
            }
            else
            {
                CreateFillDown();
            }
        }

        /// <summary>
        /// Adopts the border and makes this series its owner; null creates a fresh default border.
        /// </summary>
        private void SetBorder(Border border)
        {
            m_border = border;
            if (m_border != null)
            {
                m_border.SetSubNodeOwners(this);
            }
            else
            {
                CreateBorder();
            }
        }

        /// <summary>
        /// Installs the caller's array itself as storage, with no copy, and sets the count to its
        /// length. The X statistics come from the first and last records; they are left as they
        /// were when the array is empty or an axis is missing.
        /// </summary>
        private void SetDataPoints(StockSeriesData[] points)
        {
            bool lockTaken = false;
            try
            {
                // Monitor.Enter with lockTaken is the expanded form of a lock block: the finally
                // releases the lock only if it was acquired.
                Monitor.Enter(m_dataLock, ref lockTaken);
                m_aDataPoints = points;
                m_iPointCount = m_aDataPoints.Length;
                m_stat.PointCount = m_iPointCount;
                if (m_iPointCount > 0 && B != null && CB != null)
                {
                    m_stat.XMin = CB.DateTimeToAxisValue(m_aDataPoints[0].Date);
                    m_stat.XMax = CB.DateTimeToAxisValue(m_aDataPoints[m_iPointCount - 1].Date);
                    m_stat.StatDataValid = true;
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(m_dataLock);
                }
            }
        }

        /// <summary>
        /// Appends records under m_dataLock and returns the new count; null or empty input returns
        /// the current count unchanged. When capacity is short the array grows to 1.5 times the
        /// required size: 10 live records plus 6 new ones in a 12-slot array give 6 * 16 / 4 = 24
        /// slots. If allocation still fails after a forced collection, the error is reported
        /// through B and the count comes back with nothing added.
        /// </summary>
        public int AddPoints(StockSeriesData[] points, bool invalidateChart)
        {
            if (points == null || points.Length == 0)
            {
                return m_iPointCount;
            }
            lock (m_dataLock)
            {
                if (m_iPointCount + points.Length > m_aDataPoints.Length)
                {
                    int newSize = 6 * (m_iPointCount + points.Length) / 4;
                    StockSeriesData[] newArray = null;
                    try
                    {
                        newArray = new StockSeriesData[newSize];
                    }
                    catch (OutOfMemoryException)
                    {
                        GC.Collect();
                        try
                        {
                            newArray = new StockSeriesData[newSize];
                        }
                        catch (OutOfMemoryException ex)
                        {
                            if (B != null)
                            {
                                B.GJC(MessageSeverity.RecoverableError, MessageType.MemoryAllocationError, this, TI.B(38967), ex.StackTrace, false);
                            }
                            return m_iPointCount;
                        }
                    }
                    // Only the live prefix is copied; slots past m_iPointCount hold default
                    // records.
                    Array.Copy(m_aDataPoints, newArray, m_iPointCount);
                    m_aDataPoints = newArray;
                }
                Array.Copy(points, 0, m_aDataPoints, m_iPointCount, points.Length);
                m_iPointCount += points.Length;
                m_stat.PointCount = m_iPointCount;
                if (m_iPointCount > 0 && B != null && CB != null)
                {
                    m_stat.XMin = CB.DateTimeToAxisValue(m_aDataPoints[0].Date);
                    m_stat.XMax = CB.DateTimeToAxisValue(m_aDataPoints[m_iPointCount - 1].Date);
                    m_stat.StatDataValid = true;
                }
            }
            // With sweeping scroll and the scroll position beyond the axis maximum, page 0 keeps
            // its render data; page 1 is always marked for redraw.
            bool sweepingPastEnd = false;
            if (B != null && CB != null)
            {
                sweepingPastEnd = (CB.m_enumScrollMode == XAxisScrollMode.Sweeping && CB.m_dScrollPos > CB.m_dMaximum);
            }
            if (!sweepingPastEnd)
            {
                m_abRedrawPages[0] = true;
            }
            m_abRedrawPages[1] = true;
            // Without invalidateChart only the redraw flags change, and nothing notifies the
            // owners.
            if (invalidateChart)
            {
                ChildPropertyChanged(this, this, 0u, "");
            }
            return m_iPointCount;
        }

        /// <summary>
        /// Maps records to pixel items for one page (versionIndex 0 or 1) and returns them in data
        /// order. It returns null when an axis is missing, there are no records, or every record
        /// lies before the start point. Each call resumes after the page's last index and X, so
        /// repeated calls only add newly appended records until CQB resets that state. As side
        /// effects it replaces m_listPointCoordinates and updates the visible statistics, and it
        /// holds m_dataLock while reading records.
        /// </summary>
        internal unsafe StockSeriesPointCoordinates[] CalcPointCoordinates(double xMin, double xMax, int plotAreaW, int leftBorder, int rightBorder, int versionIndex, double dataRangeMin, int visibleDataMarginLeft, double xOffset)
        {
            // Cleared first so that hit tests see no stale items when the pass returns early.
            m_listPointCoordinates.Clear();
            if (DB == null || CB == null || B == null || m_iPointCount < 1)
            {
                return null;
            }

            // Top and height of the Y axis segment, passed to every ValueToCoord call below.
            DB.GetGraphSegmentTopAndHeight(out float plotAreaTop, out float plotAreaH);
            double xScale = 1.0;
            double yScale = 1.0;
            bool xReversed = CB.m_bReversed;
            bool yReversed = DB.m_bReversed;
            double left = leftBorder;
            double right = plotAreaW - rightBorder;
            // A reversed X axis measures from the right edge, with one pixel less room.
            if (xReversed)
            {
                right -= 1.0;
            }
            double width = plotAreaW - left - rightBorder;
            double dMinimum = DB.m_dMinimum;
            double dMaximum = DB.m_dMaximum;
            bool yLogarithmic = DB.m_scaleType == ScaleType.Logarithmic;
            bool xLogarithmic = CB.m_scaleType == ScaleType.Logarithmic;
            double xMinLog = CB.JUB(xMin);
            double xMaxLog = CB.JUB(xMax);
            // Pixels per axis unit across the plot width minus both borders. For width 800,
            // borders 10 and 10 and range 0 to 100 the scale is (800 - 1 - 20) / 100 = 7.79, so X
            // 50 lands at 10 + 50 * 7.79 = 399.5. A zero range keeps the scale at 1 and avoids a
            // division by zero.
            if (xMax - xMin != 0.0)
            {
                xScale = (plotAreaW - 1 - leftBorder - rightBorder) / (xMax - xMin);
            }
            // Same for Y: plot height minus one, over the axis range, or 1 when the range is zero.
            if (dMaximum - dMinimum != 0.0)
            {
                yScale = (plotAreaH - 1f) / (dMaximum - dMinimum);
            }
            int startIndex = 0;
            StockSeriesPointCoordinates[] coords = null;
            bool lockTaken = false;
            StockSeriesPointCoordinates[] result;
            try
            {
                Monitor.Enter(m_dataLock, ref lockTaken);
                // Read inside the lock because AddPoints can replace the array and raise the count
                // at any time.
                double lastX = CB.DateTimeToAxisValue(m_aDataPoints[m_iPointCount - 1].Date);
                // Scanning starts at the later of the view minimum and dataRangeMin; if the last
                // record lies before that, nothing is visible.
                double fromX = Math.Max(xMin, dataRangeMin);
                if (lastX < fromX)
                {
                    result = null;
                    return result;
                }
                // The start also never falls before the point where this page stopped last time,
                // so items already built are not rebuilt.
                if (versionIndex == 0)
                {
                    fromX = Math.Max(fromX, m_dLastXPage0);
                }
                else
                {
                    fromX = Math.Max(fromX, m_dLastXPage1);
                }
                int searchStart = m_iLastIndexPage0 + 1;
                if (versionIndex == 1)
                {
                    searchStart = m_iLastIndexPage1 + 1;
                }
                // A page whose last index is still -1 has not been processed since the last reset.
                if (searchStart == 0)
                {
                    m_bContinuous = false;
                }
                // FindIndex gives -1 when the last record is before fromX. The margin then steps
                // back up to visibleDataMarginLeft records, so items just left of the view are
                // still produced: index 40 with a margin of 3 gives 37, and index 2 with a margin
                // of 3 gives 0.
                startIndex = FindIndex(fromX, searchStart);
                startIndex -= Math.Min(startIndex, visibleDataMarginLeft);
                // The step back must not reach records this page already processed, so the start
                // is pushed to one past its last index. On a page with last index -1, a -1 from
                // FindIndex becomes 0 here.
                if (versionIndex == 0)
                {
                    if (startIndex <= m_iLastIndexPage0)
                    {
                        startIndex = m_iLastIndexPage0 + 1;
                    }
                }
                else if (startIndex <= m_iLastIndexPage1)
                {
                    startIndex = m_iLastIndexPage1 + 1;
                }
                if (startIndex < 0)
                {
                    result = null;
                    return result;
                }
                if (versionIndex == 1)
                {
                    m_iFirstIndexPage1 = startIndex;
                }
                else
                {
                    m_iFirstIndexPage0 = startIndex;
                }
                // The visible X minimum comes from the start record of this pass, margin records
                // included.
                if (startIndex <= m_iPointCount - 1)
                {
                    m_stat.XMin = CB.DateTimeToAxisValue(m_aDataPoints[0].Date);
                    m_stat.VisibleXMin = CB.DateTimeToAxisValue(m_aDataPoints[startIndex].Date);
                }
                // One slot per remaining record plus one spare; the array is trimmed to the number
                // of emitted items at the end.
                int capacity = m_iPointCount - startIndex + 1;
                coords = new StockSeriesPointCoordinates[capacity];
                m_listPointCoordinates = new List<StockSeriesPointCoordinates>(capacity * 2);
                int count = 0;
                if (m_iPointCount > 0)
                {
                    m_stat.XMax = CB.DateTimeToAxisValue(m_aDataPoints[m_iPointCount - 1].Date);
                    m_stat.VisibleXMax = CB.DateTimeToAxisValue(m_aDataPoints[m_iPointCount - 1].Date);
                    m_stat.StatDataValid = true;
                }
                else
                {
                    m_stat.StatDataValid = false;
                }
                double visibleYMin = double.MaxValue;
                double visibleYMax = double.MinValue;
                int visibleCount = 0;
                double rangeMin = double.MaxValue;
                double rangeMax = double.MinValue;
                float spanWidth = 0f;
                if (CB.m_bReversed)
                {
                    spanWidth = CB.XMD(rangeMin, xMin, xMax) - CB.XMD(rangeMax, xMin, xMax);
                }
                else
                {
                    spanWidth = CB.XMD(rangeMax, xMin, xMax) - CB.XMD(rangeMin, xMin, xMax);
                }
                if (spanWidth < 1f)
                {
                    if (CB.m_bReversed)
                    {
                        spanWidth = CB.XMD(xMin, xMin, xMax) - CB.XMD(xMax, xMin, xMax);
                    }
                    else
                    {
                        spanWidth = CB.XMD(xMax, xMin, xMax) - CB.XMD(xMin, xMin, xMax);
                    }
                }
                visibleCount = 0;
                double xValue = 0.0;
                // Half the configured item width, used both for the visibility test and to place
                // the body rectangle.
                float halfItemWidth = (float)(m_iItemWidth / 2.0);
                bool stoppedAtMax = false;
                float xCoord = 0f;
                // The array is pinned so items can be written through a pointer. current always
                // points at the next free slot, coords[count].
                fixed (StockSeriesPointCoordinates* first = &coords[0])
                {
                    StockSeriesPointCoordinates* current = first;
                    int i = startIndex;
                    // VisiblePointCount ends up counting every record the loop reaches, including
                    // records the horizontal test below skips.
                    while (i < m_iPointCount)
                    {
                        StockSeriesData data = m_aDataPoints[i];
                        visibleCount++;
                        xValue = CB.DateTimeToAxisValue(data.Date);
                        xValue += xOffset;
                        // Logarithmic X maps through CB.JUB between the mapped view limits. Linear
                        // X uses xScale from the left edge, or from the right edge when reversed.
                        if (xLogarithmic)
                        {
                            if (xReversed)
                            {
                                xCoord = (float)(right - (CB.JUB(xValue) - xMinLog) * (width - 1.0) / (xMaxLog - xMinLog));
                            }
                            else
                            {
                                xCoord = (float)(left + (CB.JUB(xValue) - xMinLog) * (width - 1.0) / (xMaxLog - xMinLog));
                            }
                        }
                        else if (xReversed)
                        {
                            xCoord = (float)(right - (xValue - xMin) * xScale);
                        }
                        else
                        {
                            xCoord = (float)(left + (xValue - xMin) * xScale);
                        }
                        // The stop test looks at the previous record. The loop ends at the first
                        // record whose predecessor lies beyond xMax, so exactly one record past
                        // the view edge is still processed. That predecessor's X becomes the
                        // page's resume point.
                        if (i > 0)
                        {
                            double previousX = CB.DateTimeToAxisValue(m_aDataPoints[i - 1].Date);
                            if (xMax < previousX)
                            {
                                m_stat.VisibleXMax = previousX;
                                if (versionIndex == 0)
                                {
                                    m_dLastXPage0 = previousX;
                                }
                                else
                                {
                                    m_dLastXPage1 = previousX;
                                }
                                stoppedAtMax = true;
                                break;
                            }
                        }
                        // Only items overlapping the span from the view's left margin to that
                        // margin plus B.au are emitted; the rest are counted but produce no
                        // coordinates.
                        if (xCoord + halfItemWidth >= base.B.m_viewXY.m_iMarginLeft && (B.au + (float)base.B.m_viewXY.m_iMarginLeft >= xCoord - halfItemWidth))
                        {
                            float yOpen = ValueToCoord(plotAreaTop, plotAreaH, yScale, dMinimum, yReversed, yLogarithmic, data.Open);
                            float yClose = ValueToCoord(plotAreaTop, plotAreaH, yScale, dMinimum, yReversed, yLogarithmic, data.Close);
                            float yLow = ValueToCoord(plotAreaTop, plotAreaH, yScale, dMinimum, yReversed, yLogarithmic, data.Low);
                            float yHigh = ValueToCoord(plotAreaTop, plotAreaH, yScale, dMinimum, yReversed, yLogarithmic, data.High);
                            // The visible Y range uses High and Low of emitted items only.
                            if (visibleYMax < data.High)
                            {
                                visibleYMax = data.High;
                            }
                            if (data.Low < visibleYMin)
                            {
                                visibleYMin = data.Low;
                            }
                            // A body under one pixel tall is forced to one pixel by placing Close
                            // one row below Open on screen, which keeps flat items visible and
                            // hit-testable.
                            if (Math.Abs(yOpen - yClose) < 1f)
                            {
                                yClose = yOpen + 1f;
                            }
                            (*current).Index = i;
                            (*current).CloseAboveOpen = (data.Open < data.Close);
                            (*current).Range = new RectangleF(xCoord - halfItemWidth, (yOpen < yClose) ? yOpen : yClose, m_iItemWidth, Math.Abs(yOpen - yClose));
                            (*current).Low = new PointFloat(xCoord, yLow);
                            (*current).High = new PointFloat(xCoord, yHigh);
                            (*current).Transaction = data.Transaction;
                            (*current).Volume = data.Volume;
                            // The struct written through the pointer is copied into the list, and
                            // count then moves current to the next slot.
                            m_listPointCoordinates.Add(coords[count]);
                            count++;
                            current = &first[count];
                        }
                        i++;
                    }
                    // In both endings the last processed index is i - 1: after the break, record i
                    // was reached but not processed.
                    if (versionIndex == 0)
                    {
                        m_iLastIndexPage0 = i - 1;
                    }
                    else
                    {
                        m_iLastIndexPage1 = i - 1;
                    }
                }
                // Without the break the whole tail was processed, so the resume point is the last
                // record's X.
                if (m_iPointCount > 0 && !stoppedAtMax)
                {
                    if (versionIndex == 0)
                    {
                        m_dLastXPage0 = lastX;
                    }
                    else
                    {
                        m_dLastXPage1 = lastX;
                    }
                }
                // With no emitted items these stay at MaxValue and MinValue.
                m_stat.VisibleYMax = visibleYMax;
                m_stat.VisibleYMin = visibleYMin;
                m_stat.VisiblePointCount = visibleCount;
                m_stat.StatDataValid = true;
                // Trims the spare slots so the result length equals the number of emitted items.
                Array.Resize<StockSeriesPointCoordinates>(ref coords, count);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(m_dataLock);
                }
            }
            return coords;
        }

        /// <summary>
        /// Converts a Y value to a screen row in the segment that starts at top and is height rows
        /// tall. Linear, not reversed: top + height - 1 - (value - minimum) * scale. With top 20,
        /// height 401 and range 0 to 100 the scale is 4, so 25 maps to 20 + 400 - 100 = 320.
        /// Reversed, the formula becomes top + (value - minimum) * scale, which gives 120.
        /// Logarithmic mapping ignores scale and minimum and goes through DB.JUB between DB.ZE and
        /// DB.YE.
        /// </summary>
        private float ValueToCoord(float top, float height, double scale, double minimum, bool reversed, bool logarithmic, double value)
        {
            float result = 0f;
            if (logarithmic)
            {
                if (reversed)
                {
                    result = top + (float)((DB.JUB(value) - DB.ZE) * (height - 1.0) / (DB.YE - DB.ZE));
                }
                else
                {
                    result = top + height - 1f - (float)((DB.JUB(value) - DB.ZE) * (height - 1.0) / (DB.YE - DB.ZE));
                }
            }
            else if (reversed)
            {
                result = top - (float)((value - minimum) * -scale);
            }
            else
            {
                result = top + height - 1f - (float)((value - minimum) * scale);
            }
            return result;
        }

        /// <summary>
        /// Finds the item whose centre is horizontally nearest x among the coordinates of the
        /// latest pass; y is not used. It reports NoPointsFound when the series has no records or
        /// the pass emitted no items.
        /// </summary>
        internal LineSeriesCoordinateSolveResult SolveNearestCoordinate(int x, int y)
        {
            if (m_iPointCount < 1)
            {
                return new LineSeriesCoordinateSolveResult
                {
                    CoordTop = 0f,
                    CoordBottom = 0f,
                    NearestX = 0,
                    SolveStatus = LineSeriesSolveStatus.NoPointsFound
                };
            }
            LineSeriesCoordinateSolveResult result;
            lock (m_coordinatesLock)
            {
                if (m_listPointCoordinates != null && m_listPointCoordinates.Count > 0)
                {
                    // The search runs on a snapshot array, so later changes to the list do not
                    // affect this result.
                    result = FindNearest(x, m_listPointCoordinates.ToArray());
                }
                else
                {
                    result = new LineSeriesCoordinateSolveResult
                    {
                        CoordTop = 0f,
                        CoordBottom = 0f,
                        NearestX = 0,
                        SolveStatus = LineSeriesSolveStatus.NoPointsFound
                    };
                }
            }
            return result;
        }

        /// <summary>
        /// Binary search over item centres, taking them to ascend along the array. It halves the
        /// window from low to high toward x, keeps the closest centre seen and stops on an exact
        /// match. When the window narrows to one element, that element is compared with the best so
        /// far and the status becomes OK. With centres 10, 20, 30, 40 and x 26: middle 2 (30) sets
        /// high to 2, middle 1 (20) sets low to 1, then middle equals low and 30 is kept.
        /// </summary>
        private LineSeriesCoordinateSolveResult FindNearest(int x, StockSeriesPointCoordinates[] coords)
        {
            LineSeriesCoordinateSolveResult result = new LineSeriesCoordinateSolveResult();
            int distance = int.MaxValue;
            int minDistance = int.MaxValue;
            int low = 0;
            int high = coords.Length;
            while (true)
            {
                int middle = (low + high) / 2;
                StockSeriesPointCoordinates coord = coords[middle];
                // The float sum is cast to int before the integer halving: edges 10.4 and 11.0
                // give 21, then 10.
                int center = (int)(coord.Range.Left + coord.Range.Right) / 2;
                if (middle == low)
                {
                    if (Math.Abs(center - x) < Math.Abs(result.NearestX - x))
                    {
                        result.NearestX = center;
                        result.CoordTop = coord.Range.Top;
                        result.CoordBottom = coord.Range.Bottom;
                        result.MinIndex = coord.Index;
                        result.PointCount = 1;
                    }
                    else if (middle + 1 == high)
                    {
                        coord = coords[middle];
                        center = (int)(coord.Range.Left + coord.Range.Right) / 2;
                        if (Math.Abs(center - x) < Math.Abs(result.NearestX - x))
                        {
                            result.NearestX = center;
                            result.CoordTop = coord.Range.Top;
                            result.CoordBottom = coord.Range.Bottom;
                            result.MinIndex = coord.Index;
                        }
                        result.PointCount = 1;
                    }
                    result.SolveStatus = LineSeriesSolveStatus.OK;
                    break;
                }
                if (center < x)
                {
                    distance = x - center;
                    low = middle;
                }
                else if (x < center)
                {
                    distance = center - x;
                    high = middle;
                }
                else
                {
                    result.NearestX = center;
                    result.CoordTop = coord.Range.Top;
                    result.CoordBottom = coord.Range.Bottom;
                    result.SolveStatus = LineSeriesSolveStatus.OK;
                    break;
                }
                if (distance < minDistance)
                {
                    minDistance = distance;
                    result.NearestX = center;
                    result.CoordTop = coord.Range.Top;
                    result.CoordBottom = coord.Range.Bottom;
                }
            }
            return result;
        }

        /// <summary>
        /// Any attached CustomStockDataAppearance handler sends the batch down the per-item custom
        /// path; otherwise the batched default path is used.
        /// </summary>
        internal void CreateRenderData(int pageIndex, ref StockSeriesPointCoordinates[] points)
        {
            if (CustomStockDataAppearance != null)
            {
                CreateCustomRenderData(pageIndex, ref points);
            }
            else
            {
                CreateDefaultRenderData(pageIndex, ref points);
            }
        }

        /// <summary>
        /// Builds one merged render entry per batch from separate line items, so every stick and
        /// bar tick can take its own colour, and every tick its own length, from the handler. The
        /// entry goes into the page's up-lines list; this path adds no down-line or fill entries.
        /// For candle styles the coordinates also go into the page's candle list.
        /// </summary>
        private void CreateCustomRenderData(int pageIndex, ref StockSeriesPointCoordinates[] points)
        {
            if (CB == null || DB == null)
            {
                return;
            }
            m_bDefaultAppearance = false;
            ApplyCustomAppearance(ref points);
            List<U> renderItems = new List<U>();
            int count = points.Length;
            // Worked example for offset: after batches of 5 and 3 points the per-item arrays hold
            // 8 entries, so the second batch reads entries 5 to 7.
            int offset = m_aiItemWidths.Length - count;
            int i = 0;
            while (i < count)
            {
                StockSeriesPointCoordinates coord = points[i];
                // The stick runs vertically through the body centre, from the High row to the Low
                // row.
                float x = (coord.Range.Left + coord.Range.Right) / 2f;
                float yHigh = coord.High.Y;
                float yLow = coord.Low.Y;
                PointFloat[] stickPoints = new PointFloat[]
                {
                    new PointFloat
                    {
                        X = x,
                        Y = yHigh
                    },
                    new PointFloat
                    {
                        X = x,
                        Y = yLow
                    }
                };
                LineStyle lineStyle = new LineStyle(null);
                // The per-item colour arrays hold earlier passes first, so this batch starts at
                // offset and is then in step with points.
                lineStyle.m_color = (coord.CloseAboveOpen ? Color.FromArgb(m_aiBarUpColors[offset + i]) : Color.FromArgb(m_aiBarDownColors[offset + i]));
                // While C is nonzero or ZZ is set, a Blink highlight mixes the colour with B.ad at
                // 50 and increments B.ar, and a Simple highlight mixes it with
                // DefaultColors.SimpleHighlightGradient. WZ records whether a highlight was
                // applied. On this path B.ar goes up once per item.
                if (C != 0 || ZZ)
                {
                    if (m_mouseHighlight == MouseOverHighlight.Blink)
                    {
                        WZ = true;
                        B.ar++;
                        lineStyle.m_color = ChartTools.CalcGradient(lineStyle.m_color, B.ad, 50.0);
                    }
                    else if (m_mouseHighlight == MouseOverHighlight.Simple)
                    {
                        WZ = true;
                        lineStyle.m_color = ChartTools.CalcGradient(lineStyle.m_color, DefaultColors.SimpleHighlightGradient, 50.0);
                    }
                    else
                    {
                        WZ = false;
                    }
                }
                else
                {
                    WZ = false;
                }
                // Every stick uses the series stick width; per-item widths only change tick
                // lengths and hit tests.
                lineStyle.m_fWidth = m_iStickWidth;
                if (pageIndex == 0)
                {
                    renderItems.Add(B.m_rd.BG(stickPoints, false, lineStyle, true, false));
                }
                else
                {
                    renderItems.Add(B.m_rd.BG(stickPoints, false, lineStyle, true, false));
                }
                // Bar ticks sit at the two ends of the body. For a rising item on a normal Y axis,
                // Range.Bottom is the Open row and Range.Top the Close row, so the left tick marks
                // Open and the right tick marks Close. Swapping top and bottom on a reversed Y
                // axis keeps that pairing. Swapping left and right on a reversed X axis puts Open
                // on the side of the earlier X values.
                if (m_style == StockStyle.Bars)
                {
                    // Tick length comes from the handler's per-item width, centred on the stick.
                    float halfWidth = m_aiItemWidths[offset + i] / 2f;
                    float leftX = x - halfWidth;
                    float rightX = x + halfWidth;
                    float top = coord.Range.Top;
                    float bottom = coord.Range.Bottom;
                    if (DB.m_bReversed)
                    {
                        top = coord.Range.Bottom;
                        bottom = coord.Range.Top;
                    }
                    PointFloat[] firstSegment = new PointFloat[2];
                    PointFloat[] secondSegment = new PointFloat[2];
                    // Falling items mirror this: Open is now the upper row, so the first tick
                    // starts at top.
                    if (coord.CloseAboveOpen)
                    {
                        PointFloat p1 = new PointFloat(leftX, bottom);
                        if (CB.m_bReversed)
                        {
                            p1.X = rightX;
                        }
                        PointFloat p2 = new PointFloat(x, bottom);
                        PointFloat p3 = new PointFloat(x, top);
                        PointFloat p4 = new PointFloat(rightX, top);
                        if (CB.m_bReversed)
                        {
                            p4.X = leftX;
                        }
                        firstSegment[0] = p1;
                        firstSegment[1] = p2;
                        secondSegment[0] = p3;
                        secondSegment[1] = p4;
                    }
                    else
                    {
                        PointFloat p1 = new PointFloat(leftX, top);
                        if (CB.m_bReversed)
                        {
                            p1.X = rightX;
                        }
                        PointFloat p2 = new PointFloat(x, top);
                        PointFloat p3 = new PointFloat(x, bottom);
                        PointFloat p4 = new PointFloat(rightX, bottom);
                        if (CB.m_bReversed)
                        {
                            p4.X = leftX;
                        }
                        firstSegment[0] = p1;
                        firstSegment[1] = p2;
                        secondSegment[0] = p3;
                        secondSegment[1] = p4;
                    }
                    if (pageIndex == 0)
                    {
                        renderItems.Add(B.m_rd.BG(firstSegment, false, lineStyle, true, false));
                        renderItems.Add(B.m_rd.BG(secondSegment, false, lineStyle, true, false));
                    }
                    else
                    {
                        renderItems.Add(B.m_rd.BG(firstSegment, false, lineStyle, true, false));
                        renderItems.Add(B.m_rd.BG(secondSegment, false, lineStyle, true, false));
                    }
                }
                i++;
            }
            // All line items of the batch are merged into one entry, through WH for page 0 and XH
            // for page 1.
            if (pageIndex == 0)
            {
                U item = B.m_rd.WH(renderItems);
                m_listUpLinesPage0.Add(item);
            }
            else
            {
                U item2 = B.m_rd.XH(renderItems, 0f);
                m_listUpLinesPage1.Add(item2);
            }
            if (m_style == StockStyle.CandleStick || m_style == StockStyle.OptimizedCandleStick)
            {
                if (pageIndex == 0)
                {
                    m_listCandlesPage0.Add(points);
                }
                else
                {
                    m_listCandlesPage1.Add(points);
                }
            }
        }

        /// <summary>
        /// Builds batched entries with one colour per direction: all rising sticks and ticks in one
        /// entry and all falling ones in another. It uses the series colours, mixed with a
        /// highlight colour when the mouse-over state calls for it. Bars get six points per item,
        /// two for the stick and four for the ticks. OptimizedCandleStick also builds one fill
        /// entry for all bodies. CandleStick stores the coordinates and remembers the body colours.
        /// </summary>
        internal void CreateDefaultRenderData(int pageIndex, ref StockSeriesPointCoordinates[] points)
        {
            if (CB == null || DB == null)
            {
                return;
            }
            m_bDefaultAppearance = true;
            Color stickUp = m_colorStickUp;
            Color stickDown = m_colorStickDown;
            Color fillUp = m_fillUp.m_color;
            Color fillDown = m_fillDown.m_color;
            Color fillUpGradient = m_fillUp.m_colorGradient;
            Color fillDownGradient = m_fillDown.m_colorGradient;
            // Same highlight rules as the custom path, but B.ar goes up once per batch here, and
            // all six colours are mixed.
            if (C != 0 || ZZ)
            {
                if (m_mouseHighlight == MouseOverHighlight.Blink)
                {
                    WZ = true;
                    B.ar++;
                    stickUp = ChartTools.CalcGradient(stickUp, B.ad, 50.0);
                    stickDown = ChartTools.CalcGradient(stickDown, B.ad, 50.0);
                    fillUp = ChartTools.CalcGradient(fillUp, B.ad, 50.0);
                    fillDown = ChartTools.CalcGradient(fillDown, B.ad, 50.0);
                    fillUpGradient = ChartTools.CalcGradient(fillUpGradient, B.ad, 50.0);
                    fillDownGradient = ChartTools.CalcGradient(fillDownGradient, B.ad, 50.0);
                }
                else if (m_mouseHighlight == MouseOverHighlight.Simple)
                {
                    WZ = true;
                    stickUp = ChartTools.CalcGradient(stickUp, DefaultColors.SimpleHighlightGradient, 50.0);
                    stickDown = ChartTools.CalcGradient(stickDown, DefaultColors.SimpleHighlightGradient, 50.0);
                    fillUp = ChartTools.CalcGradient(fillUp, DefaultColors.SimpleHighlightGradient, 50.0);
                    fillDown = ChartTools.CalcGradient(fillDown, DefaultColors.SimpleHighlightGradient, 50.0);
                    fillUpGradient = ChartTools.CalcGradient(fillUpGradient, DefaultColors.SimpleHighlightGradient, 50.0);
                    fillDownGradient = ChartTools.CalcGradient(fillDownGradient, DefaultColors.SimpleHighlightGradient, 50.0);
                }
                else
                {
                    WZ = false;
                }
            }
            else
            {
                WZ = false;
            }
            LineStyle lineStyleUp = new LineStyle(null);
            LineStyle lineStyleDown = new LineStyle(null);
            lineStyleUp.m_color = stickUp;
            lineStyleUp.m_fWidth = m_iStickWidth;
            lineStyleDown.m_color = stickDown;
            lineStyleDown.m_fWidth = m_iStickWidth;
            // Sized for the case where every item goes one way; later steps trim or copy by the
            // real counts.
            PointFloat[] sticksUp = new PointFloat[points.Length * 2];
            PointFloat[] sticksDown = new PointFloat[points.Length * 2];
            PointFloat[] barsUp = null;
            PointFloat[] barsDown = null;
            int count = points.Length;
            int upCount = 0;
            int downCount = 0;
            if (m_style == StockStyle.Bars)
            {
                barsUp = new PointFloat[points.Length * 4];
                barsDown = new PointFloat[points.Length * 4];
            }
            bool xReversed = CB.m_bReversed;
            for (int i = 0; i < count; i++)
            {
                StockSeriesPointCoordinates coord = points[i];
                float center = (coord.Range.Left + coord.Range.Right) / 2f;
                float left = coord.Range.Left;
                float right = coord.Range.Right;
                float top = coord.Range.Top;
                float bottom = coord.Range.Bottom;
                // Top and bottom swap on a reversed Y axis so the ticks still pair Open with the
                // left end, as on the custom path.
                if (DB.m_bReversed)
                {
                    top = coord.Range.Bottom;
                    bottom = coord.Range.Top;
                }
                if (coord.CloseAboveOpen)
                {
                    // Stick points are stored in pairs, High then Low, with item k at 2k and 2k +
                    // 1; bar ticks go in fours starting at 4k.
                    sticksUp[upCount * 2] = coord.High;
                    sticksUp[upCount * 2 + 1] = coord.Low;
                    if (m_style == StockStyle.Bars)
                    {
                        PointFloat p1 = new PointFloat(left, bottom);
                        if (xReversed)
                        {
                            p1.X = right;
                        }
                        PointFloat p2 = new PointFloat(center, bottom);
                        PointFloat p3 = new PointFloat(center, top);
                        PointFloat p4 = new PointFloat(right, top);
                        if (xReversed)
                        {
                            p4.X = left;
                        }
                        barsUp[upCount * 4] = p1;
                        barsUp[upCount * 4 + 1] = p2;
                        barsUp[upCount * 4 + 2] = p3;
                        barsUp[upCount * 4 + 3] = p4;
                    }
                    upCount++;
                }
                else
                {
                    sticksDown[downCount * 2] = coord.High;
                    sticksDown[downCount * 2 + 1] = coord.Low;
                    if (m_style == StockStyle.Bars)
                    {
                        PointFloat p1 = new PointFloat(left, top);
                        if (xReversed)
                        {
                            p1.X = right;
                        }
                        PointFloat p2 = new PointFloat(center, top);
                        PointFloat p3 = new PointFloat(center, bottom);
                        PointFloat p4 = new PointFloat(right, bottom);
                        if (xReversed)
                        {
                            p4.X = left;
                        }
                        barsDown[downCount * 4] = p1;
                        barsDown[downCount * 4 + 1] = p2;
                        barsDown[downCount * 4 + 2] = p3;
                        barsDown[downCount * 4 + 3] = p4;
                    }
                    downCount++;
                }
            }
            switch (m_style)
            {
                case StockStyle.Bars:
                {
                    // Sticks come first, then ticks: 3 rising items give 6 stick points followed
                    // by 12 tick points in an 18-point array.
                    PointFloat[] linesUp = new PointFloat[upCount * 6];
                    Array.Copy(sticksUp, linesUp, upCount * 2);
                    Array.Copy(barsUp, 0, linesUp, upCount * 2, upCount * 4);
                    PointFloat[] linesDown = new PointFloat[downCount * 6];
                    Array.Copy(sticksDown, linesDown, downCount * 2);
                    Array.Copy(barsDown, 0, linesDown, downCount * 2, downCount * 4);
                    // Every branch of this case returns after adding its entries, so only
                    // CandleStick reaches the colour fields further down.
                    if (pageIndex == 0)
                    {
                        m_listUpLinesPage0.Add(B.m_rd.BG(linesUp, true, lineStyleUp, true, false));
                        m_listDownLinesPage0.Add(B.m_rd.BG(linesDown, true, lineStyleDown, true, false));
                        return;
                    }
                    m_listUpLinesPage1.Add(B.m_rd.BG(linesUp, true, lineStyleUp, true, false));
                    m_listDownLinesPage1.Add(B.m_rd.BG(linesDown, true, lineStyleDown, true, false));
                    return;
                }
                case StockStyle.OptimizedCandleStick:
                    // Trimmed so that no default points remain after the used pairs.
                    Array.Resize(ref sticksUp, upCount * 2);
                    Array.Resize(ref sticksDown, downCount * 2);
                    if (pageIndex == 0)
                    {
                        m_listUpLinesPage0.Add(B.m_rd.BG(sticksUp, true, lineStyleUp, true, false));
                        m_listDownLinesPage0.Add(B.m_rd.BG(sticksDown, true, lineStyleDown, true, false));
                        m_listCandleFillsPage0.Add(B.m_rd.CG(points, fillUp, fillUpGradient, fillDown, fillDownGradient, m_fillUp.m_enumGradientFillType, m_fillDown.m_enumGradientFillType));
                        return;
                    }
                    m_listUpLinesPage1.Add(B.m_rd.BG(sticksUp, true, lineStyleUp, true, false));
                    m_listDownLinesPage1.Add(B.m_rd.BG(sticksDown, true, lineStyleDown, true, false));
                    m_listCandleFillsPage1.Add(B.m_rd.CG(points, fillUp, fillUpGradient, fillDown, fillDownGradient, m_fillUp.m_enumGradientFillType, m_fillDown.m_enumGradientFillType));
                    return;
                case StockStyle.CandleStick:
                    Array.Resize(ref sticksUp, upCount * 2);
                    Array.Resize(ref sticksDown, downCount * 2);
                    if (pageIndex == 0)
                    {
                        m_listUpLinesPage0.Add(B.m_rd.BG(sticksUp, true, lineStyleUp, true, false));
                        m_listDownLinesPage0.Add(B.m_rd.BG(sticksDown, true, lineStyleDown, true, false));
                        m_listCandlesPage0.Add(points);
                    }
                    else
                    {
                        m_listUpLinesPage1.Add(B.m_rd.BG(sticksUp, true, lineStyleUp, true, false));
                        m_listDownLinesPage1.Add(B.m_rd.BG(sticksDown, true, lineStyleDown, true, false));
                        m_listCandlesPage1.Add(points);
                    }
                    // These are stored only on the CandleStick path, after highlight mixing.
                    m_colorCandleFillUp = fillUp;
                    m_colorCandleFillUpGradient = fillUpGradient;
                    m_colorCandleFillDown = fillDown;
                    m_colorCandleFillDownGradient = fillDownGradient;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Prepares one entry per point for the handler, with defaults: the source record found
        /// through the coordinate's Index, the series item width and the series colours as ARGB
        /// integers. The handler may edit entries or replace arrays through ref. The results are
        /// stored on the first call and appended after the existing entries on later calls, so the
        /// arrays grow by one batch per render pass until CQB sets them to null.
        /// </summary>
        private void ApplyCustomAppearance(ref StockSeriesPointCoordinates[] points)
        {
            int count = points.Length;
            StockSeriesData[] data = new StockSeriesData[count];
            int[] itemWidths = new int[count];
            int[] barUpColors = new int[count];
            int[] barDownColors = new int[count];
            int[] fillUpColors = new int[count];
            int[] fillUpGradientColors = new int[count];
            int[] fillDownColors = new int[count];
            int[] fillDownGradientColors = new int[count];
            int stickUpArgb = m_colorStickUp.ToArgb();
            int stickDownArgb = m_colorStickDown.ToArgb();
            int fillUpArgb = m_fillUp.m_color.ToArgb();
            int fillUpGradientArgb = m_fillUp.m_colorGradient.ToArgb();
            int fillDownArgb = m_fillDown.m_color.ToArgb();
            int fillDownGradientArgb = m_fillDown.m_colorGradient.ToArgb();
            for (int i = 0; i < count; i++)
            {
                // Index refers to m_aDataPoints, so each coordinate maps back to its source
                // record.
                StockSeriesData stockSeriesData = m_aDataPoints[points[i].Index];
                data[i] = stockSeriesData;
                itemWidths[i] = m_iItemWidth;
                barUpColors[i] = stickUpArgb;
                barDownColors[i] = stickDownArgb;
                fillUpColors[i] = fillUpArgb;
                fillUpGradientColors[i] = fillUpGradientArgb;
                fillDownColors[i] = fillDownArgb;
                fillDownGradientColors[i] = fillDownGradientArgb;
            }
            // Called directly, because CreateRenderData only takes this path while a handler is
            // attached.
            CustomStockDataAppearance(data, ref itemWidths, ref barUpColors, ref barDownColors, ref fillUpColors, ref fillUpGradientColors, ref fillDownColors, ref fillDownGradientColors);
            // First batch since the last reset: the handler's arrays become the stored arrays as
            // they are.
            if (m_aiItemWidths == null)
            {
                m_aiItemWidths = itemWidths;
                m_aiBarUpColors = barUpColors;
                m_aiBarDownColors = barDownColors;
                m_aiCandleFillUpColors = fillUpColors;
                m_aiCandleFillUpGradientColors = fillUpGradientColors;
                m_aiCandleFillDownColors = fillDownColors;
                m_aiCandleFillDownGradientColors = fillDownGradientColors;
                return;
            }
            // Each array is rebuilt as old entries followed by this batch; 5 stored plus 3 new
            // give length 8, with the new entries at 5 to 7.
            int oldLength = m_aiItemWidths.Length;
            int newLength = count + oldLength;
            int[] mergedWidths = new int[newLength];
            Array.Copy(m_aiItemWidths, 0, mergedWidths, 0, oldLength);
            Array.Copy(itemWidths, 0, mergedWidths, oldLength, count);
            m_aiItemWidths = mergedWidths;
            int[] mergedBarUp = new int[newLength];
            Array.Copy(m_aiBarUpColors, 0, mergedBarUp, 0, oldLength);
            Array.Copy(barUpColors, 0, mergedBarUp, oldLength, count);
            m_aiBarUpColors = mergedBarUp;
            int[] mergedBarDown = new int[newLength];
            Array.Copy(m_aiBarDownColors, 0, mergedBarDown, 0, oldLength);
            Array.Copy(barDownColors, 0, mergedBarDown, oldLength, count);
            m_aiBarDownColors = mergedBarDown;
            int[] mergedFillUp = new int[newLength];
            Array.Copy(m_aiCandleFillUpColors, 0, mergedFillUp, 0, oldLength);
            Array.Copy(fillUpColors, 0, mergedFillUp, oldLength, count);
            m_aiCandleFillUpColors = mergedFillUp;
            int[] mergedFillUpGradient = new int[newLength];
            Array.Copy(m_aiCandleFillUpGradientColors, 0, mergedFillUpGradient, 0, oldLength);
            Array.Copy(fillUpGradientColors, 0, mergedFillUpGradient, oldLength, count);
            m_aiCandleFillUpGradientColors = mergedFillUpGradient;
            int[] mergedFillDown = new int[newLength];
            Array.Copy(m_aiCandleFillDownColors, 0, mergedFillDown, 0, oldLength);
            Array.Copy(fillDownColors, 0, mergedFillDown, oldLength, count);
            m_aiCandleFillDownColors = mergedFillDown;
            int[] mergedFillDownGradient = new int[newLength];
            Array.Copy(m_aiCandleFillDownGradientColors, 0, mergedFillDownGradient, 0, oldLength);
            Array.Copy(fillDownGradientColors, 0, mergedFillDownGradient, oldLength, count);
            m_aiCandleFillDownGradientColors = mergedFillDownGradient;
        }

        /// <summary>
        /// Hit-tests the latest pass and records the data index of the hit in m_iMouseOverIndex, or
        /// -1. Optimized candlesticks with default appearance test the batched render entries of
        /// both pages through TH.P. Otherwise each item of the latest coordinate list is tested in
        /// order: candle body for candle styles, then the stick, then for Bars the two ticks. The
        /// first hit wins.
        /// </summary>
        public override bool IsMouseOver(int x, int y, bool useDIP = false)
        {
            // Reset first so a miss leaves no stale index. The render-entry path returns true
            // without setting an index, so GetItemOnMouseLocation then reports no item.
            m_iMouseOverIndex = -1;
            if (!base.IsMouseOver(x, y))
            {
                return false;
            }
            if (m_style == StockStyle.OptimizedCandleStick && m_bDefaultAppearance)
            {
                foreach (U item in m_listCandleFillsPage0)
                {
                    if (TH.P(item, x, y))
                    {
                        return true;
                    }
                }
                foreach (U item in m_listCandleFillsPage1)
                {
                    if (TH.P(item, x, y))
                    {
                        return true;
                    }
                }
                foreach (U item in m_listDownLinesPage0)
                {
                    if (TH.P(item, x, y))
                    {
                        return true;
                    }
                }
                foreach (U item in m_listDownLinesPage1)
                {
                    if (TH.P(item, x, y))
                    {
                        return true;
                    }
                }
                foreach (U item in m_listUpLinesPage0)
                {
                    if (TH.P(item, x, y))
                    {
                        return true;
                    }
                }
                foreach (U item in m_listUpLinesPage1)
                {
                    if (TH.P(item, x, y))
                    {
                        return true;
                    }
                }
                return false;
            }
            if (m_listPointCoordinates == null)
            {
                return false;
            }
            float px = x;
            float py = y;
            PointF point = new PointF(x, y);
            int count = m_listPointCoordinates.Count;
            int i = 0;
            while (i < count)
            {
                StockSeriesPointCoordinates coord = m_listPointCoordinates[i];
                // With custom appearance the body rectangle is rebuilt around its centre with the
                // per-item width: Left 100 and width 9 give centre 104.5, so a per-item width of 5
                // gives X 102. coord is a struct copy, so the stored coordinates keep their
                // original width.
                if (!m_bDefaultAppearance)
                {
                    float center = coord.Range.Left + coord.Range.Width / 2f;
                    // Without stored widths, that is with no custom batch since the last reset,
                    // the test ends as a miss.
                    if (m_aiItemWidths == null)
                    {
                        return false;
                    }
                    coord.Range.X = center - m_aiItemWidths[i] / 2f;
                    coord.Range.Width = m_aiItemWidths[i];
                }
                // Candle styles test the body first, so a body hit wins over the stick.
                if (m_style == StockStyle.CandleStick || m_style == StockStyle.OptimizedCandleStick)
                {
                    if (coord.Range.Contains(point.X, point.Y))
                    {
                        m_iMouseOverIndex = coord.Index;
                        return true;
                    }
                }
                // Stick hit box: one stick width wide around the stick, from the upper to the
                // lower of High and Low. Stick width 3 and High.X 50 give x from 49 to 52, since 3
                // / 2 is the integer 1.
                float x1 = coord.High.X - m_iStickWidth / 2;
                float x2 = x1 + m_iStickWidth;
                float y1 = Math.Min(coord.High.Y, coord.Low.Y);
                float y2 = y1 + Math.Abs(coord.High.Y - coord.Low.Y);
                if (x1 <= px && px <= x2 && y1 <= py && py <= y2)
                {
                    m_iMouseOverIndex = coord.Index;
                    return true;
                }
                // Bar ticks are tested as boxes one stick width tall around the Open and Close
                // rows, with top and bottom chosen by the Y reversal as in rendering.
                if (m_style == StockStyle.Bars)
                {
                    if (coord.CloseAboveOpen)
                    {
                        y1 = coord.Range.Bottom - m_iStickWidth / 2;
                        if (DB.m_bReversed)
                        {
                            y1 = coord.Range.Top - m_iStickWidth / 2;
                        }
                        y2 = y1 + m_iStickWidth;
                        if (CB.m_bReversed)
                        {
                            x2 = Math.Max(coord.Range.Left, coord.Low.X);
                            x2 = Math.Max(x1, coord.Range.Right);
                            x1 = x2 - Math.Abs(coord.Range.Left - coord.Low.X);
                        }
                        else
                        {
                            x1 = Math.Min(coord.Range.Left, coord.Low.X);
                            x1 = Math.Min(x1, coord.Range.Right);
                            x2 = x1 + Math.Abs(coord.Range.Left - coord.Low.X);
                        }
                        if (x1 <= px && px <= x2 && y1 <= py && py <= y2)
                        {
                            m_iMouseOverIndex = coord.Index;
                            return true;
                        }
                        y1 = coord.Range.Top - m_iStickWidth / 2;
                        if (DB.m_bReversed)
                        {
                            y1 = coord.Range.Bottom - m_iStickWidth / 2;
                        }
                        y2 = y1 + m_iStickWidth;
                        if (CB.m_bReversed)
                        {
                            x1 = Math.Min(coord.Range.Left, coord.Low.X);
                            x1 = Math.Min(x1, coord.Range.Right);
                            x2 = x1 + Math.Abs(coord.Range.Left - coord.Low.X);
                        }
                        else
                        {
                            x2 = Math.Max(coord.Range.Left, coord.Low.X);
                            x2 = Math.Max(x1, coord.Range.Right);
                            x1 = x2 - Math.Abs(coord.Range.Left - coord.Low.X);
                        }
                        if (x1 <= px && px <= x2 && y1 <= py && py <= y2)
                        {
                            m_iMouseOverIndex = coord.Index;
                            return true;
                        }
                    }
                    else
                    {
                        y1 = coord.Range.Top - m_iStickWidth / 2;
                        if (DB.m_bReversed)
                        {
                            y1 = coord.Range.Bottom - m_iStickWidth / 2;
                        }
                        y2 = y1 + m_iStickWidth;
                        if (CB.m_bReversed)
                        {
                            x2 = Math.Max(coord.Range.Left, coord.Low.X);
                            x2 = Math.Max(x1, coord.Range.Right);
                            x1 = x2 - Math.Abs(coord.Range.Left - coord.Low.X);
                        }
                        else
                        {
                            x1 = Math.Min(coord.Range.Left, coord.Low.X);
                            x1 = Math.Min(x1, coord.Range.Right);
                            x2 = x1 + Math.Abs(coord.Range.Left - coord.Low.X);
                        }
                        if (x1 <= px && px <= x2 && y1 <= py && py <= y2)
                        {
                            m_iMouseOverIndex = coord.Index;
                            return true;
                        }
                        y1 = coord.Range.Bottom - m_iStickWidth / 2;
                        if (DB.m_bReversed)
                        {
                            y1 = coord.Range.Top - m_iStickWidth / 2;
                        }
                        y2 = y1 + m_iStickWidth;
                        if (CB.m_bReversed)
                        {
                            x1 = Math.Min(coord.Range.Left, coord.Low.X);
                            x1 = Math.Min(x1, coord.Range.Right);
                            x2 = x1 + Math.Abs(coord.Range.Left - coord.Low.X);
                        }
                        else
                        {
                            x2 = Math.Max(coord.Range.Left, coord.Low.X);
                            x2 = Math.Max(x1, coord.Range.Right);
                            x1 = x2 - Math.Abs(coord.Range.Left - coord.Low.X);
                        }
                        if (x1 <= px && px <= x2 && y1 <= py && py <= y2)
                        {
                            m_iMouseOverIndex = coord.Index;
                            return true;
                        }
                    }
                }
                i++;
            }
            return false;
        }

        /// <summary>
        /// Adds nothing to the base mouse handling.
        /// </summary>
        internal override bool BQB(MouseEventArgs mouseArgs, MouseEventType eventType, FC context, bool optionA, bool optionB)
        {
            return base.BQB(mouseArgs, eventType, context, optionA, optionB);
        }

        /// <summary>
        /// Returns the record that the last IsMouseOver found. It returns false with a default
        /// record when no item was hit or when that index no longer falls inside the data, for
        /// example after Clear.
        /// </summary>
        public bool GetItemOnMouseLocation(out StockSeriesData item)
        {
            if (m_iMouseOverIndex < 0 || m_iPointCount - 1 < m_iMouseOverIndex)
            {
                item = default(StockSeriesData);
                return false;
            }
            item = m_aDataPoints[m_iMouseOverIndex];
            return true;
        }

        /// <summary>
        /// X range of the data from the first and last records; false with zeros when the series is
        /// empty or B or CB is null.
        /// </summary>
        public bool GetXMinMax(out double dXMin, out double dXMax)
        {
            dXMin = 0.0;
            dXMax = 0.0;
            if (m_iPointCount <= 0)
            {
                return false;
            }
            if (B != null && CB != null)
            {
                dXMin = CB.DateTimeToAxisValue(m_aDataPoints[0].Date);
                dXMax = CB.DateTimeToAxisValue(m_aDataPoints[m_iPointCount - 1].Date);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Scans records from the one FindIndex returns for xRangeMin up to the last whose X does
        /// not exceed xRangeMax, and takes min and max over both High and Low. With ignoreZeros,
        /// values exactly 0 are left out. Returns true if at least one record was scanned; yMin and
        /// yMax stay at MaxValue and MinValue when every value was skipped.
        /// </summary>
        public bool GetMinMaxFromXRange(out double yMin, out double yMax, double xRangeMin, double xRangeMax, bool ignoreZeros)
        {
            if (B == null || CB == null)
            {
                yMin = 0.0;
                yMax = 0.0;
                return false;
            }
            // FindIndex from hint 0 gives the first record at or after xRangeMin. When it gives -1
            // because all records are earlier, scanning falls back to index 0.
            int startIndex = FindIndex(xRangeMin, 0);
            if (startIndex < 0)
            {
                startIndex = 0;
            }
            double min = double.MaxValue;
            double max = double.MinValue;
            yMin = 0.0;
            yMax = 0.0;
            double value;
            bool found = false;
            for (int i = startIndex; i < m_iPointCount; i++)
            {
                if (CB.DateTimeToAxisValue(m_aDataPoints[i].Date) > xRangeMax)
                {
                    break;
                }
                value = m_aDataPoints[i].High;
                if (!ignoreZeros || value != 0.0)
                {
                    if (value > max)
                    {
                        max = value;
                    }
                    if (value < min)
                    {
                        min = value;
                    }
                }
                value = m_aDataPoints[i].Low;
                if (!ignoreZeros || value != 0.0)
                {
                    if (value > max)
                    {
                        max = value;
                    }
                    if (value < min)
                    {
                        min = value;
                    }
                }
                found = true;
            }
            yMin = min;
            yMax = max;
            return found;
        }

        /// <summary>
        /// Finds a record near an axis X value, starting from a hint index. It returns -1 when
        /// there are no records, an axis is missing or the last record lies before value, and a
        /// hint past the end is replaced by 0. If the hint record is after value it walks back to
        /// the last record at or before value; otherwise it walks forward to the first record at or
        /// after it. With records at 1, 2, 3, 4 and value 2.5, hint 0 gives index 2 and hint 3
        /// gives index 1. A backward walk that finds nothing returns 0.
        /// </summary>
        private int FindIndex(double value, int startIndex)
        {
            if (m_iPointCount == 0)
            {
                return -1;
            }
            if (B == null || DB == null || CB == null)
            {
                return -1;
            }
            // This check also ensures the forward walk finds a record, since the last one is at or
            // after value.
            if (CB.DateTimeToAxisValue(m_aDataPoints[m_iPointCount - 1].Date) < value)
            {
                return -1;
            }
            int index = 0;
            if (startIndex < m_iPointCount)
            {
                index = startIndex;
            }
            if (CB.DateTimeToAxisValue(m_aDataPoints[index].Date) > value)
            {
                for (int i = index; i >= 0; i--)
                {
                    if (CB.DateTimeToAxisValue(m_aDataPoints[i].Date) <= value)
                    {
                        return i;
                    }
                }
            }
            else
            {
                for (int j = index; j < m_iPointCount; j++)
                {
                    if (CB.DateTimeToAxisValue(m_aDataPoints[j].Date) >= value)
                    {
                        return j;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Drops every record by installing a new empty array, so spare capacity is not kept. Then
        /// it resets the page state and notifies the owners.
        /// </summary>
        public override void Clear()
        {
            lock (m_dataLock)
            {
                m_aDataPoints = new StockSeriesData[0];
                m_iPointCount = 0;
                m_stat.PointCount = m_iPointCount;
                m_stat.StatDataValid = false;
            }
            // CQB runs after the data lock is released.
            CQB();
            ChildPropertyChanged(this, this, 0u, "");
        }

        /// <summary>
        /// Resets everything derived from earlier passes: visible statistics, per-page resume
        /// positions, cached render entries and candle batches, gathered custom-appearance arrays,
        /// the shift offset and event-marker symbol rectangles. Resume X goes back to the axis
        /// minimum and indexes to -1, and both pages are marked for redraw. After this, the next
        /// CalcPointCoordinates for each page starts from the view again instead of resuming.
        /// </summary>
        internal override void CQB()
        {
            m_stat.PointCount = m_iPointCount;
            m_stat.VisiblePointCount = 0;
            m_stat.VisibleXMax = double.MinValue;
            m_stat.VisibleXMin = double.MaxValue;
            m_stat.VisibleYMax = double.MinValue;
            m_stat.VisibleYMin = double.MaxValue;
            m_stat.StatDataValid = false;
            if (CB != null)
            {
                m_dLastXPage0 = CB.m_dMinimum;
                m_dLastXPage1 = CB.m_dMinimum;
            }
            else
            {
                m_dLastXPage0 = 0.0;
                m_dLastXPage1 = 0.0;
            }
            // Recreated when missing, since it is not serialized and field initializers do not run
            // during deserialization.
            if (m_abRedrawPages == null)
            {
                m_abRedrawPages = new bool[]
                {
                    true,
                    true
                };
            }
            m_abRedrawPages[0] = true;
            m_abRedrawPages[1] = true;
            m_iFirstIndexPage0 = 0;
            m_iFirstIndexPage1 = 0;
            m_iLastIndexPage0 = -1;
            m_iLastIndexPage1 = -1;
            if (m_listDownLinesPage0 != null)
            {
                m_listDownLinesPage0.Clear();
            }
            if (m_listDownLinesPage1 != null)
            {
                m_listDownLinesPage1.Clear();
            }
            if (m_listUpLinesPage0 != null)
            {
                m_listUpLinesPage0.Clear();
            }
            if (m_listUpLinesPage1 != null)
            {
                m_listUpLinesPage1.Clear();
            }
            if (m_listCandleFillsPage0 != null)
            {
                m_listCandleFillsPage0.Clear();
            }
            if (m_listCandleFillsPage1 != null)
            {
                m_listCandleFillsPage1.Clear();
            }
            if (m_listCandlesPage0 != null)
            {
                m_listCandlesPage0.Clear();
            }
            if (m_listCandlesPage1 != null)
            {
                m_listCandlesPage1.Clear();
            }
            m_aiItemWidths = null;
            m_aiBarDownColors = null;
            m_aiBarUpColors = null;
            m_aiCandleFillDownColors = null;
            m_aiCandleFillDownGradientColors = null;
            m_aiCandleFillUpColors = null;
            m_aiCandleFillUpGradientColors = null;
            m_fShiftOffset = 0f;
            if (m_listSeriesEventMarkers != null)
            {
                foreach (SeriesEventMarker seriesEventMarker in m_listSeriesEventMarkers)
                {
                    seriesEventMarker.m_rectSymbolPage0 = RectangleF.Empty;
                    seriesEventMarker.m_rectSymbolPage1 = RectangleF.Empty;
                }
            }
        }

        /// <summary>
        /// Drops the render-time fills after the base reset.
        /// </summary>
        internal override void RQB()
        {
            base.RQB();
            m_fillUpRender = null;
            m_fillDownRender = null;
        }

        /// <summary>
        /// Moves every stored item's body horizontally by offset pixels; High and Low keep their X.
        /// The list holds structs, so each is read, changed and written back, and changing the copy
        /// alone would leave the list unchanged.
        /// </summary>
        internal void ShiftCoordinates(float offset)
        {
            int count = m_listPointCoordinates.Count;
            for (int i = 0; i < count; i++)
            {
                StockSeriesPointCoordinates stockSeriesPointCoordinates = m_listPointCoordinates[i];
                stockSeriesPointCoordinates.Range.X += offset;
                m_listPointCoordinates[i] = stockSeriesPointCoordinates;
            }
        }

        /// <summary>
        /// Shifts the bodies of the first batch in place: indexing an array element changes the
        /// stored struct directly, unlike a List element. Returns that same array, or null for a
        /// null or empty list. Calling it twice shifts the batch twice.
        /// </summary>
        internal StockSeriesPointCoordinates[] ShiftFirstPage(List<StockSeriesPointCoordinates[]> pages, float offset)
        {
            if (pages == null)
            {
                return null;
            }
            if (pages.Count == 0)
            {
                return null;
            }
            StockSeriesPointCoordinates[] array = pages[0];
            int count = array.Length;
            for (int i = 0; i < count; i++)
            {
                array[i].Range.X += offset;
            }
            return array;
        }

        /// <summary>
        /// Joins the first two batches into one array, with the first batch shifted by offset and
        /// modified in place. A single batch is returned unshifted, and batches after the second
        /// are ignored: batches of 4 and 6 items give 10, with the first four shifted.
        /// </summary>
        internal StockSeriesPointCoordinates[] CombinePages(List<StockSeriesPointCoordinates[]> pages, float offset)
        {
            if (pages == null)
            {
                return null;
            }
            if (pages.Count == 0)
            {
                return null;
            }
            if (pages.Count == 1)
            {
                return pages[0];
            }
            StockSeriesPointCoordinates[] shifted = ShiftFirstPage(pages, offset);
            StockSeriesPointCoordinates[] combined = new StockSeriesPointCoordinates[shifted.Length + pages[1].Length];
            Array.Copy(shifted, 0, combined, 0, shifted.Length);
            Array.Copy(pages[1], 0, combined, shifted.Length, pages[1].Length);
            // Two empty batches give null rather than an empty array.
            if (combined.Length < 1)
            {
                return null;
            }
            return combined;
        }

        /// <summary>
        /// Non-serialized lists come back null after deserialization because field initializers do
        /// not run, so the render caches are recreated before the base handler runs. The markers
        /// list is also recreated in case the stream held null.
        /// </summary>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            if (m_listDownLinesPage0 == null)
            {
                m_listDownLinesPage0 = new List<U>();
            }
            if (m_listDownLinesPage1 == null)
            {
                m_listDownLinesPage1 = new List<U>();
            }
            if (m_listUpLinesPage0 == null)
            {
                m_listUpLinesPage0 = new List<U>();
            }
            if (m_listUpLinesPage1 == null)
            {
                m_listUpLinesPage1 = new List<U>();
            }
            if (m_listCandleFillsPage0 == null)
            {
                m_listCandleFillsPage0 = new List<U>();
            }
            if (m_listCandleFillsPage1 == null)
            {
                m_listCandleFillsPage1 = new List<U>();
            }
            if (m_listCandlesPage0 == null)
            {
                m_listCandlesPage0 = new List<StockSeriesPointCoordinates[]>();
            }
            if (m_listCandlesPage1 == null)
            {
                m_listCandlesPage1 = new List<StockSeriesPointCoordinates[]>();
            }
            if (m_listSeriesEventMarkers == null)
            {
                m_listSeriesEventMarkers = new List<SeriesEventMarker>();
            }
            base.OnDeserialized(context);
        }

        /// <summary>
        /// Gives the title text through title and returns whether the series is shown in the legend
        /// box.
        /// </summary>
        internal override bool DRB(out string title)
        {
            title = m_title.m_strTitleText;
            return m_bShowInLegendBox;
        }

        /// <summary>
        /// Returns the title colour.
        /// </summary>
        internal override Color QQB()
        {
            return m_title.m_color;
        }

        /// <summary>
        /// Relays list changes as a change of this series with flags 0.
        /// </summary>
        protected virtual void ItemListChanged(object sender, ListChangedEventArgs e)
        {
            ChildPropertyChanged(this, sender, 0u, "");
        }

        /// <summary>
        /// Changes raised by a Fill get flag 32 added, the same flag the appearance setters pass.
        /// This series becomes the relayer before the base class handles the change.
        /// </summary>
        public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
        {
            if (source is Fill)
            {
                flags |= 32u;
            }
            base.ChildPropertyChanged(this, source, flags, param);
        }

        /// <summary>
        /// Re-links the series to its owner. Axes are taken from the owner's axis lists by the
        /// stored indexes when those are in range; otherwise the indexes are recomputed from the
        /// current axes, giving -1 if an axis is not in the list. A null up fill makes Construct
        /// build every sub-object; otherwise each sub-object and event marker is re-parented.
        /// Returns true if any step reported a change.
        /// </summary>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool flag = base.SetSubNodeOwners(ownerNode);
            if (B != null && B.m_viewXY != null)
            {
                if (m_iAssignXAxisIndex >= 0 && m_iAssignXAxisIndex < B.m_viewXY.m_listXAxes.Count)
                {
                    CB = B.m_viewXY.m_listXAxes[m_iAssignXAxisIndex];
                }
                else if (CB != null)
                {
                    m_iAssignXAxisIndex = B.m_viewXY.m_listXAxes.IndexOf(CB);
                }
                if (m_iAssignYAxisIndex >= 0 && m_iAssignYAxisIndex < B.m_viewXY.m_listYAxes.Count)
                {
                    DB = B.m_viewXY.m_listYAxes[m_iAssignYAxisIndex];
                }
                else if (DB != null)
                {
                    m_iAssignYAxisIndex = B.m_viewXY.m_listYAxes.IndexOf(DB);
                }
            }
            if (m_fillUp == null)
            {
                Construct();
                flag = true;
            }
            else
            {
                flag |= m_fillUp.SetSubNodeOwners(this);
                flag |= m_fillDown.SetSubNodeOwners(this);
                flag |= m_border.SetSubNodeOwners(this);
                flag |= m_title.SetSubNodeOwners(this);
                if (m_listSeriesEventMarkers != null)
                {
                    foreach (SeriesEventMarker seriesEventMarker in m_listSeriesEventMarkers)
                    {
                        flag |= seriesEventMarker.SetSubNodeOwners(this);
                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// Reads a header line, then one record per line with seven separator-split fields: date,
        /// open, close, high, low, volume, transaction. A line with any other field count, or any
        /// read or parse failure, ends the load with false and leaves the existing data untouched.
        /// Only a fully read file replaces DataPoints.
        /// </summary>
        public override bool LoadFromCSV(string fileName, SeparatorCSV separator)
        {
            if (!File.Exists(fileName))
            {
                return false;
            }
            bool flag = true;
            List<StockSeriesData> list = new List<StockSeriesData>();
            try
            {
                using (StreamReader streamReader = new StreamReader(fileName))
                {
                    // The field separator comes from ChartTools.M for the chosen separator
                    // setting.
                    ChartTools.M(separator, out char separatorChar, out char decimalSeparator);
                    // The first line is read and discarded as the header.
                    string text = streamReader.ReadLine();
                    for (text = streamReader.ReadLine(); text != null; text = streamReader.ReadLine())
                    {
                        string[] fields = text.Split(new char[]
                        {
                            separatorChar
                        });
                        if (fields.Length != 7)
                        {
                            flag = false;
                            break;
                        }
                        StockSeriesData item = default(StockSeriesData);
                        // DateTime.Parse and ulong.Parse use the current culture; the price and
                        // transaction fields go through TTC.
                        item.Date = DateTime.Parse(fields[0]);
                        item.Open = TTC(fields[1]);
                        item.Close = TTC(fields[2]);
                        item.High = TTC(fields[3]);
                        item.Low = TTC(fields[4]);
                        item.Volume = ulong.Parse(fields[5]);
                        item.Transaction = TTC(fields[6]);
                        list.Add(item);
                    }
                }
            }
            catch
            {
                flag = false;
            }
            if (flag)
            {
                // Assigned through the property, so the count, statistics and change notification
                // follow as in SetDataPoints.
                DataPoints = list.ToArray();
            }
            return flag;
        }

        /// <summary>
        /// Overwrites the file with a header line and one line per live record, in the same
        /// seven-column order that LoadFromCSV reads. Numbers go through ChartTools.RepDouble with
        /// the decimal character of the separator setting, and dates through
        /// ChartTools.RepDateTime. Returns true once the writer finishes; I/O exceptions are not
        /// caught here.
        /// </summary>
        public override bool SaveToCSV(string fileName, SeparatorCSV separator)
        {
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
            bool result = false;
            using (StreamWriter streamWriter = File.CreateText(fileName))
            {
                if (m_aDataPoints != null)
                {
                    ChartTools.M(separator, out char separatorChar, out char decimalSeparator);
                    streamWriter.WriteLine(TI.B(40377) + separatorChar + TI.B(40386) + separatorChar + TI.B(40395) + separatorChar + TI.B(40406) + separatorChar + TI.B(40415) + separatorChar + TI.B(40422) + separatorChar + TI.B(40435));
                    // Math.Min keeps the copy within the array even if the count exceeds its
                    // length.
                    StockSeriesData[] aDataPoints = new StockSeriesData[Math.Min(m_iPointCount, m_aDataPoints.Length)];
                    Array.Copy(m_aDataPoints, aDataPoints, aDataPoints.Length);
                    // Iterates only the live entries, so spare capacity after AddPoints is not
                    // written.
                    foreach (StockSeriesData stockSeriesData in aDataPoints)
                    {
                        string format = TI.B(39014) + separatorChar + TI.B(39021) + separatorChar + TI.B(39028) + separatorChar + TI.B(39035) + separatorChar + TI.B(39074) + separatorChar + TI.B(40048) + separatorChar + TI.B(40458);
                        object[] values = new object[7];
                        values[0] = ChartTools.RepDateTime(stockSeriesData.Date);
                        values[1] = ChartTools.RepDouble(stockSeriesData.Open, decimalSeparator);
                        values[2] = ChartTools.RepDouble(stockSeriesData.Close, decimalSeparator);
                        values[3] = ChartTools.RepDouble(stockSeriesData.High, decimalSeparator);
                        values[4] = ChartTools.RepDouble(stockSeriesData.Low, decimalSeparator);
                        values[5] = ChartTools.RepDouble(stockSeriesData.Volume, decimalSeparator);
                        values[6] = ChartTools.RepDouble(stockSeriesData.Transaction, decimalSeparator);
                        string value = string.Format(format, values);
                        streamWriter.WriteLine(value);
                    }
                }
                result = true;
            }
            return result;
        }

        [Description("Series title.")]
        public Titles.SeriesTitle Title
        {
            get
            {
                return m_title;
            }
            set
            {
                // Null installs a fresh default title.
                SetTitle(value);
                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        [DefaultValue("Candle Stick Series")]
        [Description("Name of series.")]
        public string Name
        {
            get
            {
                return m_strName;
            }
            // Passes flag 64, unlike the appearance setters, which pass 32.
            set
            {
                m_strName = value;
                ChildPropertyChanged(this, this, 64u, "");
            }
        }

        [Description("Fill when series Close value greater than Open.")]
        public Fill FillUp
        {
            get
            {
                return m_fillUp;
            }
            set
            {
                SetFillUp(value);
                ChildPropertyChanged(this, this, 32u, "");
            }
        }

        [Description("Fill when series Close value less than Open.")]
        public Fill FillDown
        {
            get
            {
                return m_fillDown;
            }
            set
            {
                SetFillDown(value);
                ChildPropertyChanged(this, this, 32u, "");
            }
        }

        [DefaultValue(typeof(Color), "Green")]
        [Description("Stick color when series Close value greater than Open.")]
        public Color ColorStickUp
        {
            get
            {
                return m_colorStickUp;
            }
            set
            {
                m_colorStickUp = value;
                ChildPropertyChanged(this, this, 32u, "");
            }
        }

        [DefaultValue(typeof(Color), "Red")]
        [Description("Stick color when series Close value less than Open.")]
        public Color ColorStickDown
        {
            get
            {
                return m_colorStickDown;
            }
            set
            {
                m_colorStickDown = value;
                ChildPropertyChanged(this, this, 32u, "");
            }
        }

        [Description("Stick width.")]
        [DefaultValue(2)]
        public int StickWidth
        {
            get
            {
                return m_iStickWidth;
            }
            set
            {
                // Values below 1 are raised to 1.
                m_iStickWidth = ((value < 1) ? 1 : value);
                ChildPropertyChanged(this, this, 32u, "");
            }
        }

        [DefaultValue(9)]
        [Description("Item width.")]
        public int ItemWidth
        {
            get
            {
                return m_iItemWidth;
            }
            set
            {
                // Values below 1 are raised to 1; widths returned by the appearance handler are
                // used as they are.
                m_iItemWidth = ((value < 1) ? 1 : value);
                ChildPropertyChanged(this, this, 32u, "");
            }
        }

        [Description("Fill border.")]
        public Border FillBorder
        {
            get
            {
                return m_border;
            }
            set
            {
                SetBorder(value);
                ChildPropertyChanged(this, this, 32u, "");
            }
        }

        [DefaultValue(StockStyle.CandleStick)]
        [Description("Stock style.")]
        public StockStyle Style
        {
            get
            {
                return m_style;
            }
            // The style decides which entries the render builders create and which hit test
            // IsMouseOver uses.
            set
            {
                m_style = value;
                ChildPropertyChanged(this, this, 32u, "");
            }
        }

        [Description("StockSeries is drawn behind line series.")]
        [DefaultValue(false)]
        public bool Behind
        {
            get
            {
                return m_bBehindLineSeries;
            }
            set
            {
                m_bBehindLineSeries = value;
                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        [Description("Series points.")]
        public StockSeriesData[] DataPoints
        {
            // Returns the storage array itself, which after AddPoints may be longer than
            // DataCount; entries past DataCount are default records.
            get
            {
                return m_aDataPoints;
            }
            // Adopts the given array as storage without copying, as SetDataPoints does.
            set
            {
                SetDataPoints(value);
                ChildPropertyChanged(this, this, 32u, "");
            }
        }

        [Description("Series data count.")]
        public int DataCount
        {
            // Live record count, which can be less than DataPoints.Length.
            get
            {
                return m_iPointCount;
            }
        }

        [Description("Series event markers.")]
        public List<SeriesEventMarker> SeriesEventMarkers
        {
            get
            {
                return m_listSeriesEventMarkers;
            }
            // Each marker is re-parented to this series; null is replaced by an empty list, so the
            // field is never null after this setter.
            set
            {
                m_listSeriesEventMarkers = value;
                if (m_listSeriesEventMarkers != null)
                {
                    foreach (SeriesEventMarker seriesEventMarker in m_listSeriesEventMarkers)
                    {
                        seriesEventMarker.SetSubNodeOwners(this);
                    }
                }
                else
                {
                    m_listSeriesEventMarkers = new List<SeriesEventMarker>();
                }
                ChildPropertyChanged(this, this, 32u, "");
            }
        }

        [Description("Statistics of the series.")]
        public LineSeriesStat Statistics
        {
            // Returns the live statistics object, which later passes and data changes update in
            // place.
            get
            {
                return m_stat;
            }
        }

        /// <summary>
        /// data holds one record per item of the batch, in drawing order. Each ref array has the
        /// same length, comes pre-filled with the series defaults (colours as ARGB integers), and
        /// may be edited in place or replaced. The arrays that come back are stored and read in
        /// step with the batch.
        /// </summary>
        public delegate void CustomStockDataAppearanceHandler(StockSeriesData[] data, ref int[] itemWidths, ref int[] barUpColors, ref int[] barDownColors, ref int[] candleFillUpColors, ref int[] candleFillUpGradientColors, ref int[] candleFillDownColors, ref int[] candleFillDownGradientColors);
    }
}
