namespace Arction.WinForms.Charting.SeriesSmith
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using Arction.RenderingDefinitions;
    using Arction.RenderingEngine;
    using Arction.WinForms.Charting.Axes;
    using Arction.WinForms.Charting.SeriesRound;
    using Arction.WinForms.Charting.Views;
    using Arction.WinForms.Charting.Views.ViewRound;
    using Arction.WinForms.Charting.Views.ViewSmith;
    using EventsState = A.JE;

    /// <summary>
    /// PolarSeries base class.
    /// </summary>
    [Serializable]
    [Description("PolarSeries base class.")]
    public abstract partial class SeriesBaseSmith : SeriesBaseRound, IDisposable
    {
        /// <summary>
        /// Only the first PointCount entries are data; after AddPoints the buffer can be longer
        /// than that. It starts empty rather than null so Length and Array.Copy work before any
        /// point is added.
        /// </summary>
        internal SmithSeriesPoint[] m_aPoints = new SmithSeriesPoint[0];

        /// <summary>The series' Smith axis (GP), under the name this file uses.</summary>
        internal AxisSmith m_axisSmith
        {
            get { return GP; }
            set { GP = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        protected SeriesBaseSmith()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        protected SeriesBaseSmith(ViewSmith owner, AxisSmith axisSmith)
            : base(owner)
        {
            m_axisSmith = axisSmith;
        }

        /// <summary>
        /// When the owner node changes, or no axis is bound yet, the view and axis are taken again
        /// from the owning ViewSmith and a change is reported so the graphics are rebuilt.
        /// </summary>
        internal override bool PropagateEvents(EventsState state)
        {
            // Read before the base call, because the base call may set a new owner node.
            EventsState prev_event_state = m_chartNode;
            bool graphicsPathChanged = base.PropagateEvents(state);
            if (prev_event_state != m_chartNode || m_axisSmith == null)
            {
                // Without a chart there is nothing to bind to, and false reports no change.
                if (m_chart == null)
                    return false;

                if (state != null)
                {
                    ViewSmith viewSmith = (m_chartNode as ViewSmith);
                    // A Smith series works only under a ViewSmith; any other owner throws.
                    if (viewSmith == null)
                        throw new ArgumentException("");
                    m_View = viewSmith;
                    m_axisSmith = viewSmith.Axis;
                }

                graphicsPathChanged = true;
            }


            return graphicsPathChanged;
        }

        /// <summary>
        /// Rebuilds the line and point graphics from the first PointCount points. It returns
        /// without changes while the axis, line style, point style or title is null.
        /// </summary>
        internal override void UpdateDrawData(double dummy = 0.0f)
        {
            var viewDD = m_View.CachedViewDataDD;


            if (m_axisSmith == null || m_lineStyle == null || m_pointStyle == null || m_title == null)
                return;

            // Delete old drawdata.
            DrawData.DisposeAndNull(ref m_DrawDataShadow);
            DrawData.DisposeAndNull(ref m_DrawDataLine);
            DrawData.DisposeAndNull(ref m_DrawDataPoints);

            // Create draw data.
            int iCount = PointCount;
            PointFloat[] aPoints = null;

            aPoints = new PointFloat[iCount];

            int iDatapoint = 0;
            float totalXCoord = 0;
            float totalYCoord = 0;

            // The bound is PointCount, not the buffer length, because the buffer may hold unused
            // slots.
            for (iDatapoint = 0; iDatapoint < PointCount; iDatapoint++)
            {
                SmithSeriesPoint ssPoints = m_aPoints[iDatapoint];
                m_axisSmith.ValueToCoord(ssPoints.RealValue, ssPoints.ImgValue, out aPoints[iDatapoint].X, out aPoints[iDatapoint].Y, false);
                totalXCoord += aPoints[iDatapoint].X;
                totalYCoord += aPoints[iDatapoint].Y;
            }

            // The title sits at the mean of the point coordinates; points at (10,20) and (30,40)
            // put it at (20,30).
            if (m_title.m_bVisible == true)
                m_pointFTitleCoord = new PointFloat(totalXCoord / PointCount, totalYCoord / PointCount);

            if (m_bLineVisible == true)
                m_DrawDataLine = m_chart.m_rd.MakeLineDrawData(aPoints, false, m_lineStyle.m_fWidth, m_lineStyle.m_enumPattern, m_lineStyle.m_iPatternScale, m_lineStyle.m_enumAntiAliasing, m_lineStyle.m_color.ToArgb(), m_lineStyle.SecondaryColorArgb, true, false);

            if (m_bPointsVisible == true)
            {
                // Check if bitmap texture needs to be created.
                if (m_pointStyle.m_enumShape == Shape.Bitmap)
                {
                    // The texture is made again when none exists yet or when the renderer has
                    // disposed it.
                    if (m_pointStyle.m_iTextureID < 0 || m_chart.m_rd.IsTextureDisposed(m_pointStyle.m_iTextureID))
                        m_pointStyle.m_iTextureID = m_chart.m_rd.CreateTexture(m_pointStyle.m_bitmapImage, m_pointStyle.m_btBitmapAlphaLevel, false);
                }

                if (IsHighlighted())
                {
                    Color colHighlight;
                    if (m_mouseHighlight == MouseOverHighlight.Blink)
                    {
                        // Each highlighted rebuild advances the chart's blink counter.
                        m_chart.m_iBlinkCounter++;
                        colHighlight = m_chart.m_colorBlink;
                    }
                    else
                    {
                        colHighlight = DefaultColors.SimpleHighlightGradient;
                    }

                    Shape shape = m_pointStyle.m_enumShape;
                    // Highlighted points are drawn 2 pixels wider and taller, and each color is
                    // blended 50 toward the highlight color.
                    float fltW = m_pointStyle.m_fWidth + 2;
                    float fltH = m_pointStyle.m_fHeight + 2;
                    int iPointColor1 = ExtensionsClass.CalculateGradient2(m_pointStyle.m_color1, colHighlight, 50).ToArgb();
                    int iPointColor2 = ExtensionsClass.CalculateGradient2(m_pointStyle.m_color2, colHighlight, 50).ToArgb();
                    int iPointColor3 = ExtensionsClass.CalculateGradient2(m_pointStyle.m_color3, colHighlight, 50).ToArgb();

                    PointShapeData data = new PointShapeData(shape, fltW, fltH, iPointColor1, iPointColor2, iPointColor3, m_pointStyle.m_colorBorder.ToArgb(), m_pointStyle.m_fBorderWidth, m_pointStyle.m_fAngle, m_pointStyle.m_fBodyThickness);
                    data.gradientFillPoint = m_pointStyle.m_enumGradientFill;
                    data.gradientDirection = (Arction.RenderingDefinitions.Direction)m_pointStyle.m_enumLinearGradientDirection;
                    data.textureID = m_pointStyle.m_iTextureID;
                    data.colorBitmapTint = ExtensionsClass.CalculateGradient(m_pointStyle.m_colorBitmapImageTint, colHighlight, 50).ToArgb();
                    m_chart.m_rd.MakeShapeListDrawData(ref m_DrawDataPoints, aPoints, data, !m_bMouseInteraction);
                }
                else
                {
                    m_chart.m_rd.MakeShapeListDrawData(ref m_DrawDataPoints, aPoints, ExtensionsClass.ToPointShapeData(m_pointStyle), !m_bMouseInteraction);
                }
            }

            // The graphics are now current. PEPEvent and PropagateEvents set this flag again.
            m_bPerformSpecialUpdate = false;

        }


        /// <summary>
        /// Minimum and maximum values of this series on a certain x-range.
        /// </summary>
        /// <param name="yMin">Lowest y-value of this series of the specified x-range. NaN, if series does not contain visible values on the specified x-range.</param>
        /// <param name="yMax">Highest y-value of this series of the specified x-range. NaN, if series does not contain visible values on the specified x-range.</param>
        /// <param name="xRangeMin">Lowest x-coordinate value that the analyzed range begins from.</param>
        /// <param name="xRangeMax">Highest x-coordinate value that the analyzed range ends into.</param>
        public override bool GetMinMaxFromXRange(out double yMin, out double yMax, double xRangeMin, double xRangeMax)
        {
            // Smith series give no x-range bounds: both are NaN and the result is always false.
            yMin = double.NaN;
            yMax = double.NaN;
            return false;
        }

        /// <summary>
        /// Do a solution for the nearest data point by coordinate. Is faster than nearest data point by mouse search because don't require hystory. Will return false if no data series exist!
        /// </summary>
        /// <param name="xCoordinate">x coordinate (in pixels) into which we want data point snap.</param>
        /// <param name="yCoordinate">y coordinate (in pixels) into which we want data point snap.</param>
        /// <param name="nearestRealComponent">Real data component nearest to (x,y) coordinates</param>
        /// <param name="nearestImaginaryComponent">Imaginary data point nearest to (x,y) coordinate.</param>
        /// <returns>True if data point found, else False means there is no dta point in this series.</returns>
        public bool SolverNearestDataPointByCoord(double xCoordinate, double yCoordinate, out double nearestRealComponent, out double nearestImaginaryComponent)
        {
            // Without an axis or its view no search runs, and both components come back NaN.
            var axis = m_axisSmith;
            ViewRoundBase view = axis?.m_ViewBase;
            if (view != null)
            {
                double nearestDistance = 0;
                view.SolveNearestDataPoint(new PointFloat((float)xCoordinate, (float)yCoordinate), this, out nearestDistance, out nearestRealComponent, out nearestImaginaryComponent);
                // A NaN distance from the view means no point was found.
                return double.IsNaN(nearestDistance) == false;
            }
            else
            {
                nearestRealComponent = double.NaN;
                nearestImaginaryComponent = double.NaN;
                return false;
            }
        }

        /// <summary>
        /// Series points.
        /// </summary>
        [Description("Series points.")]
        public SmithSeriesPoint[] Points
        {
            get
            {
                // This is the buffer itself, which may be longer than PointCount, so read only the
                // first PointCount entries.
                return m_aPoints;
            }
            set
            {
                lock (m_lockDataPoints)
                {
                    // The array is stored as given, not copied, and its full length becomes
                    // PointCount. A null value clears the series.
                    m_aPoints = value ?? new SmithSeriesPoint[0];
                    m_iPointCount = m_aPoints.Length;
                    IZ = true;
                }
                PointsChanged(this, this, 32u, "");
            }
        }


        /// <summary>
        /// Add new points to the end of the existing point-array. This method is CPU and memory optimized for swift
        /// adding of new data-points.
        /// </summary>
        /// <param name="points">Data points to add.</param>
        /// <param name="invalidateChart">true to repaint chart after adding new points, false otherwise.</param>
        /// <returns>Resulting number of points in the series. If less than given <paramref name="points"/>, then some data points failed to be added.</returns>
        public int AddPoints(SmithSeriesPoint[] points, bool invalidateChart)
        {
            // points must not be null.
            lock (m_lockDataPoints)
            {
                // Check if m_points array must be made large.
                if (PointCount + points.Length > m_aPoints.Length)
                {
                    // The buffer grows to 1.5 times the needed size. For example, 100 stored
                    // points plus 20 new ones give 180 slots, so repeated small adds rarely copy.
                    int targetBufferSize = (6 * (PointCount + points.Length)) / 4;
                    SmithSeriesPoint[] newBuffer = null;
                    try
                    {
                        newBuffer = new SmithSeriesPoint[targetBufferSize];
                    }
                    catch (System.OutOfMemoryException)
                    {
                        // There is one retry after a full collection. If that fails too, the error
                        // is reported when reporting is on, and no points are added.
                        System.GC.Collect();
                        try
                        {
                            newBuffer = new SmithSeriesPoint[targetBufferSize];
                        }
                        catch (System.OutOfMemoryException ex)
                        {
                            if (ExtensionsClass.IsMessageReportingEnabled(m_chart, false) == true)
                                m_chart.ReportMessage(MessageSeverity.RecoverableError, MessageType.MemoryAllocationError, this, "Unable to add new points!\r\n\r\n", ex.StackTrace, false, ex);

                            return PointCount;
                        }
                    }

                    // Only the used part of the old buffer is copied over.
                    Array.Copy(m_aPoints, newBuffer, PointCount);
                    m_aPoints = newBuffer;
                }

                // Copy points.
                Array.Copy(points, 0, m_aPoints, PointCount, points.Length);
                m_iPointCount += points.Length;
                IZ = true;
            }

            // The points are stored either way; the change is signalled only when invalidateChart
            // is true.
            if (invalidateChart)
                PointsChanged(this, this, 0u, "");

            return PointCount;
        }

        /// <summary>
        /// Clear all data points.
        /// </summary>
        public virtual void Clear()
        {
            lock (m_lockDataPoints)
            {
                // The buffer is dropped, so capacity goes back to zero.
                m_aPoints = new SmithSeriesPoint[0];
                m_iPointCount = 0;
                IZ = true;
            }
            PointsChanged(this, this, 32u, "");
        }
    }
}
