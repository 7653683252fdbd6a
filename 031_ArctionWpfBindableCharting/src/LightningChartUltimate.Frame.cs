using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.BindableCharting.Annotations;
using Arction.Wpf.BindableCharting.Axes;
using Arction.Wpf.BindableCharting.SeriesXY;

namespace Arction.Wpf.BindableCharting
{
    /// <summary>
    /// Written for this build from their callers (these members of the control are in no part of the tree): the
    /// steps of an XY frame that PrepareXYDrawing calls. The series are drawn with the drawing this part holds
    /// (series of an X axis, area-range series, bars, event markers, titles); what the tree holds no model of
    /// (legend and series boxes, maps, intensity series, chart tools) draws nothing.
    /// </summary>
    public sealed partial class LightningChartUltimate
    {
        /// <summary>
        /// The scene's size in pixels (sceneRightPixel wide, sceneBottomPixel high) and the chart's margins around
        /// it, with the values of the frame before.
        /// </summary>
        internal int sceneRightPixel;
        internal int sceneBottomPixel;
        internal int previousSceneRightPixel;
        internal int previousSceneBottomPixel;
        internal int m_iLeftMarginInPixels;
        internal int m_iRightMarginInPixels;
        internal int m_iYMarginTopPixels;
        internal int m_iBottomMarginInPixels;
        internal int previousLeftMarginInPixels;
        internal int previousRightMarginInPixels;

        /// <summary>
        /// How far the axes are moved from the graph area's edges, in pixels.
        /// </summary>
        internal int m_iAxisPositionOffset;

        /// <summary>
        /// The graphics texts are measured with.
        /// </summary>
        internal Graphics m_surfaceContext = Graphics.FromImage(new Bitmap(1, 1));

        /// <summary>
        /// The Y axis count of the last frame, the annotations drawn in this frame, whether the frame is to be kept
        /// as an image, and the draw data of the graph area's background.
        /// </summary>
        internal int m_iLastYAxisCount;
        internal List<AnnotationXY> m_drawnAnnotations = new List<AnnotationXY>();
        internal bool m_bSaveImageAfterRender;
        internal DrawData renderSceneMarginRGBackgroundClippedData;

        internal int RenderWidth
        {
            get { return KS; }
        }

        internal int RenderHeight
        {
            get { return JS; }
        }

        /// <summary>
        /// Starts the frame's drawing state: the scene is the chart's size, nothing is clipped, and no annotation
        /// is drawn yet.
        /// </summary>
        private void ResetXYRenderState()
        {
            sceneRightPixel = KS;
            sceneBottomPixel = JS;
            m_drawnAnnotations.Clear();
            if (QAB == null && m_rd != null)
                QAB = new global::A.QAB(m_rd);
            if (m_rd != null)
                m_rd.SetClipRect(RectangleF.Empty);
        }

        /// <summary>
        /// Lays the view's graph area out in the scene (again, when the margins have changed from the frame
        /// before).
        /// </summary>
        private void SetYAxisScreenRange(int width, int height, int previousLeft, int previousRight, int previousTop, int previousBottom, YAxesLayout layout)
        {
            m_viewXY.SetGraphArea(width, height);
        }

        /// <summary>
        /// The chart tools among the control's visual children; the tree has none.
        /// </summary>
        private void GetActiveChartToolFromOwnerVisualChildren()
        {
            // No chart tool type is in this assembly, so none can be among the control's children.
        }

        /// <summary>
        /// Legend boxes, series boxes, maps and intensity series: the tree holds no model of them, so there is
        /// nothing of them to prepare or draw.
        /// </summary>
        private void IntegratedLegendBoxesPrepareRender()
        {
            // This build's XY view holds no legend box (no legend box type is in the tree), so none takes room.
        }

        private void IntegratedLegendBoxesRender()
        {
            // This build's XY view holds no legend box (no legend box type is in the tree).
        }

        private void IntegratedSeriesBoxesRender(bool behindAxisRenderingDone)
        {
            // This build's XY view holds no series box (no series box type is in the tree).
        }

        private void CollectMapSurfaces()
        {
            // Reached only with a map; the view's m_map is never created in this build (the map has no tiles or layers).
        }

        private void ForceMapMemoryCleanup()
        {
            // Reached only with a map; the view's m_map is never created in this build.
        }

        private void UpdateMap(bool afterSeries)
        {
            // Reached only with a map; the view's m_map is never created in this build.
        }

        private void RenderMapStage1()
        {
            // Reached only with a map; the view's m_map is never created in this build.
        }

        private void RenderMap()
        {
            // Reached only with a map; the view's m_map is never created in this build.
        }

        private void RenderAllIntensitySeries(bool withMapLayers)
        {
            // Reached only with a map, which is never created; the intensity series of this build hold no points either.
        }

        /// <summary>
        /// The annotations drawn behind the axes (the others are drawn with the series).
        /// </summary>
        private void IntegratedAnnotationsRender()
        {
            foreach (AnnotationXY annotation in m_viewXY.m_listAnnotations)
            {
                if (!annotation.m_bVisible || !annotation.m_bRenderBehindAxes || m_drawnAnnotations.Contains(annotation))
                    continue;
                AxisX axisX = annotation.axisX ?? m_viewXY.m_listXAxes[0];
                DrawAnnotationXY(axisX.m_dMinimum, axisX.m_dMaximum, 0, 1, Rectangle.Empty, annotation, null);
                m_drawnAnnotations.Add(annotation);
            }
        }

        /// <summary>
        /// Draws an annotation: its text at its X, Y value on its axes (the X axis showing minimum to maximum), in
        /// its fill's frame.
        /// </summary>
        private void DrawAnnotationXY(double minimum, double maximum, int pass, int passCount, Rectangle clip, AnnotationXY annotation, object target)
        {
            if (m_rd == null)
                return;
            AxisX axisX = annotation.axisX ?? m_viewXY.m_listXAxes[0];
            AxisY axisY = annotation.axisY ?? m_viewXY.m_listYAxes[0];
            RectangleF measured = TV(annotation.m_strText, annotation.m_font);
            float x = axisX.FRC(annotation.m_dX, minimum, maximum);
            float y = axisY.FRC(annotation.m_dY);
            RectangleF frame = new RectangleF(x - measured.Width / 2f, y - measured.Height / 2f, measured.Width, measured.Height);
            DrawFillAndBorder(frame, new PointFloat(0.5f, 0.5f), annotation.m_fill, clip != Rectangle.Empty, clip, 0, BorderType.None, 0, Color.Empty, Color.Empty, true);
            RectangleRD rect = measured;
            m_rd.DrawRotatedString(annotation.m_strText, new Arction.RenderingDefinitions.PointFloat(x, y), new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f), annotation.m_font, annotation.m_color, 0, ref rect);
        }

        /// <summary>
        /// In a stacked or segmented layout a change of the Y axis count gives each axis its segment anew.
        /// </summary>
        private void RearrangeStackedSegmentedYAxys()
        {
            m_viewXY.GraphSegmentInfo = m_viewXY.GetGraphSegmentInfo();
        }

        /// <summary>
        /// Whether the data can't be mapped to the screen (an axis without a usable range): the frame then draws no
        /// series.
        /// </summary>
        private bool HandleUnSuccesfullSourceScreenMapping()
        {
            foreach (AxisX axis in m_viewXY.m_listXAxes)
                if (!(axis.m_dMinimum < axis.m_dMaximum))
                    return true;
            foreach (AxisY axis in m_viewXY.m_listYAxes)
                if (!(axis.m_dMinimum < axis.m_dMaximum))
                    return true;
            return false;
        }

        /// <summary>
        /// Clears the screen points the series were drawn with in the frame before.
        /// </summary>
        private void PrepareInternalDrawingData()
        {
            m_viewXY.DsvCache.Clear();
        }

        /// <summary>
        /// The graph area part an X axis draws in when it doesn't sweep: the whole clip rectangle of the scene.
        /// </summary>
        private Rectangle GetScrollRollOneArea(AxisX axis)
        {
            return m_viewXY.ComputedSceneClipRectangle;
        }

        /// <summary>
        /// Draws the series of axis for one sweeping phase (0: the old data, 1: the new one; phaseCount phases in
        /// all), on the pixels coords covers: the point-line series as lines, the high-low and area series, the
        /// bars and the event markers.
        /// </summary>
        private void ExecuteAllEx(int phase, int phaseCount, bool drawIntensityWithSeries, bool drawZeroLines, int axisIndex, AxisX axis, List<float> coords)
        {
            if (m_rd == null || coords == null || coords.Count < 2)
                return;
            double minimum = axis.m_dMinimum;
            double maximum = axis.m_dMaximum;
            if (axis.m_enumScrollMode == XAxisScrollMode.Sweeping && phase == 0 && phaseCount == 2)
            {
                double range = maximum - minimum;
                minimum -= range;
                maximum -= range;
            }
            foreach (SeriesBaseXY series in m_viewXY.GetAll2DSeries())
            {
                PointLineSeriesBase line = series as PointLineSeriesBase;
                if (line == null || line is HighLowSeriesBase || !line.m_bVisible || line.MB != axis || line.NB == null)
                    continue;
                if (line is PointLineSeries pointLine && !pointLine.m_bLineVisible)
                    continue;
                Arction.RenderingDefinitions.PointFloat[] points = new Arction.RenderingDefinitions.PointFloat[line.DJB];
                for (int i = 0; i < points.Length; i++)
                    points[i] = new Arction.RenderingDefinitions.PointFloat(axis.FRC(line.UGC(i), minimum, maximum), line.NB.FRC(line.YValue(i)));
                m_viewXY.DsvCache[line] = points;
                if (points.Length > 1)
                    m_rd.DrawPolyLine(points, line.m_lineStyle.m_fWidth, line.m_lineStyle.m_enumPattern, line.m_lineStyle.m_iPatternScale, line.m_lineStyle.m_enumAntiAliasing,
                        line.m_lineStyle.m_color.ToArgb(), line.m_lineStyle.KBB);
                RenderSeriesEventMarkersToRenderContextPrivate(1, 1, line, 0);
            }
            DrawHighLowSeriesOfAxis(axis, minimum, maximum, 0, 0, axis.m_iGridSegmentIndex);
            RenderAreaRangeSeriesPrivate(axis, 1, 1, 0, 1, axis.WK, false);
            RenderBarSeriesPrivate(axis, m_viewXY.ComputedSceneClipRectangle);
        }

        /// <summary>
        /// The X axis' static grid of a triggering axis: vertical lines at the major (every tenth of the range) or
        /// minor (every fiftieth) steps, in the grid's colour.
        /// </summary>
        private void DrawGridMajorTicksXY(AxisX axis)
        {
            DrawStaticXGrid(axis, axis.m_triggering.m_staticXGridMajorOptions, 10);
        }

        private void DrawGridMinorTicksXY(AxisX axis)
        {
            DrawStaticXGrid(axis, axis.m_triggering.m_staticXGridMinorOptions, 50);
        }

        private void DrawStaticXGrid(AxisX axis, StaticXGridOptions options, int steps)
        {
            if (m_rd == null)
                return;
            Rectangle area = m_viewXY.GraphAreaRect;
            for (int i = 0; i <= steps; i++)
            {
                float x = area.Left + area.Width * i / (float)steps;
                m_rd.DrawRect(new RectangleF(x, area.Top, 1, area.Height), options.m_color);
            }
        }

        /// <summary>
        /// The Y axes' reference grids, drawn per X axis when the intensity series are drawn with the map layers;
        /// the tree holds no reference grid of a Y axis.
        /// </summary>
        private void DrawYReferenceGrids(AxisX axis)
        {
            // Reached only with a map, which is never created; AxisY has no reference grid in this build either.
        }

        /// <summary>
        /// The zero lines of the Y axes whose range holds zero, across the graph area.
        /// </summary>
        private void DrawGridZeroLinesXY(int xAxisCount)
        {
            if (m_rd == null)
                return;
            Rectangle area = m_viewXY.GraphAreaRect;
            foreach (AxisY axis in m_viewXY.m_listYAxes)
            {
                if (!axis.m_bVisible || !(axis.m_dMinimum < 0 && 0 < axis.m_dMaximum))
                    continue;
                m_rd.DrawRect(new RectangleF(area.Left, axis.FRC(0), area.Width, 1), Color.FromArgb(100, Color.White));
            }
        }

        /// <summary>
        /// The grids drawn behind the series: the static X grids of triggering axes marked behind (majors,
        /// minors).
        /// </summary>
        private void DrawBehindXGrids(bool majors, bool minors)
        {
            foreach (AxisX axis in m_viewXY.m_listXAxes)
            {
                if (axis.m_enumScrollMode != XAxisScrollMode.Triggering)
                    continue;
                if (majors && axis.m_triggering.m_staticXGridMajorOptions.m_bVisible && axis.m_triggering.m_staticXGridMajorOptions.m_bBehind)
                    DrawGridMajorTicksXY(axis);
                if (minors && axis.m_triggering.m_staticXGridMinorOptions.m_bVisible && axis.m_triggering.m_staticXGridMinorOptions.m_bBehind)
                    DrawGridMinorTicksXY(axis);
            }
        }

        /// <summary>
        /// The axis lines drawn behind the series: each visible X axis along the graph area's bottom, each visible
        /// Y axis along its left side, in the margin border's colour.
        /// </summary>
        private void DrawAxisLinesBehindSeries()
        {
            if (m_rd == null)
                return;
            Rectangle area = m_viewXY.GraphAreaRect;
            Color color = m_viewXY.m_tbMarginBorder.m_Color;
            foreach (AxisX axis in m_viewXY.m_listXAxes)
                if (axis.m_bVisible)
                    m_rd.DrawRect(new RectangleF(area.Left, area.Bottom, area.Width, 1), color);
            foreach (AxisY axis in m_viewXY.m_listYAxes)
            {
                if (!axis.m_bVisible)
                    continue;
                float top, height;
                axis.GetGraphSegmentTopAndHeight(out top, out height);
                m_rd.DrawRect(new RectangleF(area.Left - 1, top, 1, height), color);
            }
        }

        /// <summary>
        /// Fills a zoom rectangle in the XY view (with limitToGraph, clipped to clip).
        /// </summary>
        private void FillRectInXY(RectangleF rect, Fill fill, bool limitToGraph, RectangleF clip)
        {
            JHD(rect, fill, limitToGraph, limitToGraph ? clip : RectangleF.Empty);
        }

        /// <summary>
        /// Ends the XY frame: the clip is lifted and the series titles and the main title are drawn.
        /// </summary>
        private void PostDrawXYScreen()
        {
            if (m_rd == null)
                return;
            m_rd.SetClipRect(RectangleF.Empty);
            DrawSeriesTitles();
            PLD(m_viewXY);
        }
    }
}
