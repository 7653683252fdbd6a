/*
 * Paints the 3D parts of the chart control, all through the shared renderer m_rd.
 * SetSurfaceEffectValues loads fade parameters into the current shader effect.
 * AdjustBarAndClusters resets the bar totals, sums them over visible series and calls
 * CreateBarValueClusters; it then sets each value's position inside its cluster according to the
 * grouping mode. The wireframe predicates sort surface and waterfall series by wireframe style.
 * ActiveViewPieLayerPaint sets up the viewport, clip rectangle and camera and calls Paint3DStuff,
 * which draws the slices in the order ComparePieSliceVisibility gives, resets lights and material,
 * and then draws the slice titles.
 */
using System;
using System.Collections.Generic;
using Arction.Wpf.SemibindableCharting.Series3D;
using Arction.Wpf.SemibindableCharting.Views.ViewPie3D;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using SharpDX.Mathematics;


namespace Arction.Wpf.SemibindableCharting
{
    public sealed partial class LightningChartUltimate : System.Windows.Controls.ContentControl, System.Windows.IWeakEventListener, IChartNode, IDisposable
    {
        /// <summary>
        /// Sets four values on the loaded effect: the Z range from -fZ/2 to fZ/2, a constant 1 and
        /// a fade factor, then commits them. With no positive fade the factor is 1; for example fZ
        /// 100 and m_dFadeAway 30 give -50, 1, 50 and 0.7.
        /// </summary>
        private void SetSurfaceEffectValues(Series3D.SurfaceSeries3DBase is3D)
        {
            bool isFadeAway = false;
            float fFadeValue = 0;

            // Only a positive percentage turns fading on; zero or a negative value leaves the
            // factor at 1 through the else branch.
            if (is3D.m_dFadeAway > 0)
            {
                isFadeAway = true;
                // The percentage maps linearly to a factor from 1 down to 0: 30 gives 0.7, and 150
                // gives -0.5, which is then clamped to 0.
                fFadeValue = (((float)1 - (float)is3D.m_dFadeAway / (float)100));
                if (fFadeValue > 1) fFadeValue = 1;
                if (fFadeValue < 0) fFadeValue = 0;
            }

            // If no effect is loaded, nothing is set and the call does nothing.
            if (m_rd.CurrentEffectLoaded())
            {
                if (isFadeAway)
                {
                    m_rd.CurrentEffectSetValue(FN.C(33544), -m_view3D.m_dimensions.m_fZ / (float) 2);
                    m_rd.CurrentEffectSetValue(FN.C(33565), (float) 1);
                    m_rd.CurrentEffectSetValue(FN.C(33586), m_view3D.m_dimensions.m_fZ / (float) 2);
                    m_rd.CurrentEffectSetValue(FN.C(33607), fFadeValue);
                    // The changes are committed once, after all four values have been set.
                    m_rd.CurrentEffectCommitChanges();    
                }
                else
                {
                    m_rd.CurrentEffectSetValue(FN.C(33544), -m_view3D.m_dimensions.m_fZ / (float) 2);
                    m_rd.CurrentEffectSetValue(FN.C(33565), (float) 1);
                    m_rd.CurrentEffectSetValue(FN.C(33586), m_view3D.m_dimensions.m_fZ / (float) 2);
                    m_rd.CurrentEffectSetValue(FN.C(33607), (float) 1);
                    m_rd.CurrentEffectCommitChanges();
                }
            }
        }


        /// <summary>
        /// An empty list returns before the counters below are reset, so totals from an earlier
        /// call stay in m_barViewOptions.
        /// </summary>
        private void AdjustBarAndClusters(List<Series3D.BarSeries3D> bars)
        {
            if (bars.Count < 1)
                return;

            List<ViewBar3DCluster> groups = null;
            // The counters are zeroed on each call because the loop below only adds to them.
            m_view3D.m_barViewOptions.m_iBarSeriesVisibleCount = 0;
            m_view3D.m_barViewOptions.m_iBarSeriesMaxValueCount = 0;

            // Calculate how wide the cluster will be, when the contained items are Clustered Grouping.
            m_view3D.m_barViewOptions.m_dBarSeriesTotalWidth = 0;
            m_view3D.m_barViewOptions.m_dBarSeriesTotalBarCount = 0;
            m_view3D.m_barViewOptions.m_dBarSeriesTotalBarGapCount = 0;
            foreach (Series3D.BarSeries3D iter in bars)
            {
                if (iter.m_bVisible)
                {
                    // Update, if the visual arrays are null.
                    if (iter.m_viewBar3dVisualElements == null || iter.m_aIndividualBarColors == null)
                        iter.CreateArraysOfVisualElements(m_view3D);

                    m_view3D.m_barViewOptions.m_iBarSeriesVisibleCount ++;
                    // A series of n bars adds n widths plus n-1 spacings; 4 points of width 0.5
                    // with spacing 0.1 add 2.0 + 0.3 = 2.3.
                    m_view3D.m_barViewOptions.m_dBarSeriesTotalWidth += iter.m_dBarWidth * iter.m_iActualPointCount + (iter.m_iActualPointCount - 1f) * m_view3D.m_barViewOptions.m_dBarSpacing;
                    m_view3D.m_barViewOptions.m_dBarSeriesTotalBarCount += iter.m_iActualPointCount;

                    // Keeps the largest actual point count among the visible series.
                    if (m_view3D.m_barViewOptions.m_iBarSeriesMaxValueCount < iter.m_iActualPointCount)
                        m_view3D.m_barViewOptions.m_iBarSeriesMaxValueCount = iter.m_iActualPointCount;
                }
            }


            // Grouped modes set each value's m_x to its index inside its cluster and count n-1
            // gaps per cluster. Stacked modes set m_x to 0 and m_offsetY to the running Y sum of
            // the values before it. Manhattan builds no clusters.
            switch (m_view3D.m_barViewOptions.m_enumViewGrouping)
            {
                case BarViewGrouping3D.GroupedIndexedFitWidth:
                case BarViewGrouping3D.GroupedIndexed: {
                    groups = CreateBarValueClusters(bars);
                    // A cluster holding 3 values adds 2 to the gap count; the running total covers
                    // all clusters.
                    for (int iter1 = groups.Count, i = 0; i < iter1; i++) {
                        double temp = 0;
                        m_view3D.m_barViewOptions.m_dBarSeriesTotalBarGapCount += groups[i].m_viewbarValues.Count - 1;
                        int iter2 = groups[i].m_viewbarValues.Count;
                        for (int j = 0; j < iter2; j++) {
                            temp += groups[i].m_x;
                            BarSeriesValue3D value = groups[i].m_viewbarValues[j];
                            value.m_x = j;
                            value.m_offsetY = 0;
                        }
                        // Every cluster returned by CreateBarValueClusters holds at least one
                        // value, so iter2 is never zero here.
                        groups[i].m_x = temp/iter2;
                    }
                    break;
                }

                // CreateBarValueClusters has already set m_x to the index within the cluster for
                // this mode; the loop sets it again and adds the gaps.
                case BarViewGrouping3D.GroupedByXValue: {
                    groups = CreateBarValueClusters(bars);
                    for (int iter1 = groups.Count, i = 0; i < iter1; i++) {
                        double temp = 0;
                        m_view3D.m_barViewOptions.m_dBarSeriesTotalBarGapCount += groups[i].m_viewbarValues.Count - 1;
                        int iter2 = groups[i].m_viewbarValues.Count;
                        for (int j = 0; j < iter2; j++) {
                            temp += groups[i].m_x;
                            BarSeriesValue3D value = groups[i].m_viewbarValues[j];
                            value.m_x = j;
                            value.m_offsetY = 0;
                        }
                        groups[i].m_x = temp/iter2;
                    }
                    break;
                }

                case BarViewGrouping3D.StackedIndexed: {
                    groups = CreateBarValueClusters(bars);
                    for (int iter1 = groups.Count, i = 0; i < iter1; i++) {
                        double temp = 0;
                        int iter2 = groups[i].m_viewbarValues.Count;
                        for (int j = 0; j < iter2; j++) {
                            BarSeriesValue3D value = groups[i].m_viewbarValues[j];
                            // Each value starts where the one before it ends: Y values 3, 5, 2
                            // give offsets 0, 3, 8. A negative Y lowers the start of the next
                            // value.
                            value.m_offsetY = temp;
                            value.m_x = 0;

                            temp += value.Y;
                        }
                    }
                    break;
                }

                case BarViewGrouping3D.StackedByXValue: {
                    groups = CreateBarValueClusters(bars);
                    for (int iter1 = groups.Count, i = 0; i < iter1; i++) {
                        double temp = 0;
                        int iter2 = groups[i].m_viewbarValues.Count;
                        for (int j = 0; j < iter2; j++) {
                            BarSeriesValue3D value = groups[i].m_viewbarValues[j];
                            value.m_offsetY = temp;
                            value.m_x = 0;

                            temp += value.Y;
                        }
                    }
                    break;
                }

                // Offsets are computed the same way as for the other stacked modes; this method
                // does no scaling to the sum.
                case BarViewGrouping3D.StackedStretchedToSum: {
                    groups = CreateBarValueClusters(bars);
                    for (int iter1 = groups.Count, i = 0; i < iter1; i++) {
                        double temp = 0;
                        int iter2 = groups[i].m_viewbarValues.Count;
                        for (int j = 0; j < iter2; j++) {
                            BarSeriesValue3D value = groups[i].m_viewbarValues[j];
                            value.m_offsetY = temp;
                            value.m_x = 0;
                            temp += value.Y;
                        }
                    }
                    break;
                }
                // Visible series get consecutive stack orders 0, 1, 2… in list order, and hidden
                // series keep their previous order.
                case BarViewGrouping3D.Manhattan: {
                    int n = 0;
                    for (int iter1 = bars.Count, i = 0; i < iter1; i++)
                        if (bars[i].m_bVisible)
                            bars[i].m_iCurrentStackOrder = n++;
                    break;
                }
            }
        }


        /// <summary>
        /// Builds a new cluster list and also changes each included value: m_clusterOffset,
        /// m_logicalOwner and, for the by-X modes, m_x. Grouping modes not listed, such as
        /// Manhattan, return an empty list.
        /// </summary>
        internal List<ViewBar3DCluster> CreateBarValueClusters(List<Series3D.BarSeries3D> bars)
        {
            List<ViewBar3DCluster> values = new List<ViewBar3DCluster>();
            int temp = 0;

            // temp ends as the longest value array among the visible series whose array is not
            // null, and it bounds the index loop below.
            foreach (Series3D.BarSeries3D bar in bars)
                if (bar.m_bVisible && bar.m_aValues != null)
                    temp = temp < bar.m_aValues.Length ? bar.m_aValues.Length : temp;

            double total = 0;

            switch (m_view3D.m_barViewOptions.m_enumViewGrouping)
            {
                case BarViewGrouping3D.StackedIndexed:
                case BarViewGrouping3D.StackedStretchedToSum:
                case BarViewGrouping3D.GroupedIndexedFitWidth:
                case BarViewGrouping3D.GroupedIndexed:
                {
                    // Assing values to clusters.
                    int clusterIndex = 0;
                    // Cluster j collects the j-th value of each visible series that has more than
                    // j actual points. Empty clusters are dropped, so cluster indices number only
                    // the clusters that were kept.
                    for (int j = 0; j < temp; j++)
                    {
                        ViewBar3DCluster rngValue = new ViewBar3DCluster();
                        for (int i = 0, iter = bars.Count; i < iter; i++)
                        {
                            if (bars[i].m_bVisible && (j < bars[i].m_iActualPointCount))
                            {
                                rngValue.m_x = clusterIndex;
                                // The offset is the summed width of the bars placed earlier in
                                // this cluster; widths 1, 2, 1 give offsets 0, 1, 3 and a cluster
                                // width of 4.
                                bars[i].m_aValues[j].m_clusterOffset = total;
                                rngValue.m_mergedAmplitudeSum += Math.Abs(bars[i].m_aValues[j].Y);
                                rngValue.m_viewbarValues.Add(bars[i].m_aValues[j]);
                                rngValue.m_dBarWidth += bars[i].m_dBarWidth;
                                bars[i].m_aValues[j].m_logicalOwner = rngValue;
                                total += bars[i].m_dBarWidth;
                            }
                        }

                        // total only grows when a value is added, so an empty cluster leaves it at
                        // 0 without a reset.
                        if (0 < rngValue.m_viewbarValues.Count)
                        {
                            values.Add(rngValue);
                            clusterIndex++;
                            total = 0;
                        }
                    }
                    break;
                }

                case BarViewGrouping3D.StackedByXValue:
                case BarViewGrouping3D.GroupedByXValue:
                {
                    // Assign values to clusters by their X values.
                    for (int j = 0, iterj = bars.Count; j < iterj; j++)
                    {
                        // Series are scanned in list order, so within a cluster the values keep
                        // series order and m_x counts up from 0.
                        if (bars[j].m_bVisible)
                        {
                            for (int i = 0; i < bars[j].m_iActualPointCount; i++)
                            {
                                BarSeriesValue3D barValue = bars[j].m_aValues[i];
                                bool found = false;
                                foreach (ViewBar3DCluster cluster in values)
                                {
                                    // X values must match exactly as doubles, so 1.0 and 1.0000001
                                    // form separate clusters. The search is linear over the
                                    // existing clusters.
                                    if (cluster.m_x == barValue.X)
                                    {
                                        found = true;
                                        cluster.m_mergedAmplitudeSum += Math.Abs(barValue.Y);
                                        barValue.m_x = cluster.m_viewbarValues.Count;
                                        cluster.m_viewbarValues.Add(barValue);
                                        cluster.m_dBarWidth += bars[j].m_dBarWidth;
                                        barValue.m_logicalOwner = cluster;
                                        break;
                                    }
                                }

                                if (!found)
                                {
                                    ViewBar3DCluster rngValue = new ViewBar3DCluster();
                                    barValue.m_x = 0;
                                    rngValue.m_x = barValue.X;
                                    rngValue.m_mergedAmplitudeSum = Math.Abs(barValue.Y);
                                    rngValue.m_viewbarValues.Add(barValue);
                                    rngValue.m_dBarWidth = bars[j].m_dBarWidth;
                                    barValue.m_logicalOwner = rngValue;

                                    values.Add(rngValue);
                                }
                            }
                        }
                    }

                    // Calculate the offsets of the values inside each cluster.
                    for (int i = 0, iteri = values.Count; i < iteri; i++)
                    {
                        ViewBar3DCluster rngValue = values[i];
                        total = 0;
                        for (int j = 0, iterj = rngValue.m_viewbarValues.Count; j < iterj; j++)
                        {
                            // Offsets are filled after all clusters are complete, using the width
                            // of each value's owning series; widths 2 and 3 give offsets 0 and 2.
                            rngValue.m_viewbarValues[j].m_clusterOffset = total;
                            total += rngValue.m_viewbarValues[j].m_owner.m_dBarWidth;
                        }
                    }
                    break;
                }
            }

            return values;
        }


        /// <summary>
        /// True only for the plain Wireframe and Dots styles of grid and mesh series and the plain
        /// Wireframe style of waterfall series; any other series type gives false. This predicate
        /// and the source-colored and paletted ones below test disjoint sets of styles.
        /// </summary>
        private bool IsWireFrameType(Series3D.SurfaceSeries3DBase s)
        {
            if (s is SurfaceGridSeries3D) {
                SurfaceWireframeType3D type = (s as Series3D.SurfaceGridSeries3D).m_wireframeType;
                if (type == SurfaceWireframeType3D.Wireframe ||
                    type == SurfaceWireframeType3D.Dots)
                    return true;
            }
            else if (s is SurfaceMeshSeries3D) {
                SurfaceWireframeType3D type = (s as Series3D.SurfaceMeshSeries3D).m_wireframeType;
                if (type == SurfaceWireframeType3D.Wireframe ||
                    type == SurfaceWireframeType3D.Dots)
                    return true;
            }
            else if (s is WaterfallSeries3D) {
                WaterfallWireframeType type = (s as Series3D.WaterfallSeries3D).m_wireframeStyle;
                if (type == WaterfallWireframeType.Wireframe)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True for the source-point-colored styles; for waterfall series only the wireframe
        /// variant exists.
        /// </summary>
        private bool IsWireFrameSourceColored(Series3D.SurfaceSeries3DBase s)
        {
            if (s is SurfaceGridSeries3D) {
                SurfaceWireframeType3D type = (s as Series3D.SurfaceGridSeries3D).m_wireframeType;
                if (type == SurfaceWireframeType3D.WireframeSourcePointColored ||
                    type == SurfaceWireframeType3D.DotsSourcePointColored)
                    return true;
            }
            else if (s is SurfaceMeshSeries3D) {
                SurfaceWireframeType3D type = (s as Series3D.SurfaceMeshSeries3D).m_wireframeType;
                if (type == SurfaceWireframeType3D.WireframeSourcePointColored ||
                    type == SurfaceWireframeType3D.DotsSourcePointColored)
                    return true;
            }
            else if (s is WaterfallSeries3D) {
                WaterfallWireframeType type = (s as Series3D.WaterfallSeries3D).m_wireframeStyle;
                if (type == WaterfallWireframeType.WireframeSourcePointColored)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True for the styles paletted by Y; it covers the same three series kinds as the
        /// predicates above.
        /// </summary>
        private bool IsWireFramePalettedByY(Series3D.SurfaceSeries3DBase s)
        {
            if (s is SurfaceGridSeries3D) {
                SurfaceWireframeType3D type = (s as Series3D.SurfaceGridSeries3D).m_wireframeType;
                if (type == SurfaceWireframeType3D.WireframePalettedByY ||
                    type == SurfaceWireframeType3D.DotsPalettedByY)
                    return true;
            }
            else if (s is SurfaceMeshSeries3D) {
                SurfaceWireframeType3D type = (s as Series3D.SurfaceMeshSeries3D).m_wireframeType;
                if (type == SurfaceWireframeType3D.WireframePalettedByY ||
                    type == SurfaceWireframeType3D.DotsPalettedByY)
                    return true;
            }
            else if (s is WaterfallSeries3D) {
                WaterfallWireframeType type = (s as Series3D.WaterfallSeries3D).m_wireframeStyle;
                if (type == WaterfallWireframeType.WireframePalettedByY)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True for the styles paletted by value, with the same series kinds and structure as the
        /// other predicates.
        /// </summary>
        private bool IsWireFramePalettedByValue(Series3D.SurfaceSeries3DBase s)
        {
            if (s is SurfaceGridSeries3D) {
                SurfaceWireframeType3D type = (s as Series3D.SurfaceGridSeries3D).m_wireframeType;
                if (type == SurfaceWireframeType3D.WireframePalettedByValue ||
                    type == SurfaceWireframeType3D.DotsPalettedByValue)
                    return true;
            }
            else if (s is SurfaceMeshSeries3D) {
                SurfaceWireframeType3D type = (s as Series3D.SurfaceMeshSeries3D).m_wireframeType;
                if (type == SurfaceWireframeType3D.WireframePalettedByValue ||
                    type == SurfaceWireframeType3D.DotsPalettedByValue)
                    return true;
            }
            else if (s is WaterfallSeries3D) {
                WaterfallWireframeType type = (s as Series3D.WaterfallSeries3D).m_wireframeStyle;
                if (type == WaterfallWireframeType.WireframePalettedByValue)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Only grid and mesh series are checked, so waterfall series always give false here.
        /// </summary>
        private bool IsWireFrameDots(Series3D.SurfaceSeries3DBase s)
        {
            if (s is SurfaceGridSeries3D) {
                SurfaceWireframeType3D type = (s as Series3D.SurfaceGridSeries3D).m_wireframeType;
                if (type == SurfaceWireframeType3D.Dots ||
                    type == SurfaceWireframeType3D.DotsPalettedByY ||
                    type == SurfaceWireframeType3D.DotsSourcePointColored)
                    return true;
            }
            else if (s is SurfaceMeshSeries3D) {
                SurfaceWireframeType3D type = (s as Series3D.SurfaceMeshSeries3D).m_wireframeType;
                if (type == SurfaceWireframeType3D.Dots ||
                    type == SurfaceWireframeType3D.DotsPalettedByY ||
                    type == SurfaceWireframeType3D.DotsSourcePointColored)
                    return true;
            }
            return false;
        }


        /// <summary>
        /// Takes the direction from a to c and rotates it into the rectangle's frame. It finds the
        /// edge point of a rectangle with half its width and height in that direction, rotates the
        /// point back and offsets a by it.
        /// </summary>
        private PointFloat CalculateTitlePosition(PointFloat a, PointFloat c,
                                                   System.Drawing.RectangleF rectangle,
                                                   double angle)
        {
            // The angle is reduced modulo 2π and its absolute value taken, since C# gives a
            // negative remainder for negative angles. Whole turns such as 2π then skip both
            // rotations.
            bool zeroAngle = !((Math.Abs((angle % (2 * Math.PI))) > IO));
            PointFloat vFace = c - a;

            if (!zeroAngle)  vFace.Rotate((float)angle);
            // The slope -X/Y is the same for v and -v, so the result is negated when Y is negative
            // to pick the correct side of the rectangle.
            PointFloat haveDirection = (MathRoutines.RectangleEdgePoint(rectangle.Width / 2, rectangle.Height / 2, -vFace.X / vFace.Y)) * (float)(vFace.Y < 0 ? -1 : 1);
            // The inverse rotation returns the edge point to the frame that a and c are in.
            if (!zeroAngle) haveDirection.Rotate(-(float)angle);
            return a - haveDirection;
        }

        /// <summary>
        /// Specular lighting and lighting follow doEnable, while SetDepthStencilState receives the
        /// negated flag.
        /// </summary>
        private void EnableZBuffering(bool doEnable)
        {
            m_rd.SetRenderState(RenderState.SpecularEnable, doEnable);
            m_rd.SetRenderState(RenderState.Lighting, doEnable);
            SetDepthStencilState(!doEnable);
        }




        /// <summary>
        /// If the renderer or pie view is missing, a recoverable null-reference message is reported
        /// and nothing is drawn, including BeginPaint and EndPaint.
        /// </summary>
        internal void ActiveViewPieLayerPaint()
        {
            if (m_rd == null || m_viewPie3D == null)
            {
                HandleMessage(
                   Arction.Wpf.SemibindableCharting.MessageSeverity.RecoverableError,
                   MessageType.NullReference,
                   m_rd,
                   FN.C(33628),
                   null,
                   false,
                   null);
                return;
            }

            //-- Initialize engine for drawwing
            m_rd.InitializeXYDraw();

            // The empty rectangle is used as the clip for the rubber band. The variable is later
            // replaced by the value SetViewPort returns, which Draw2DBasedRubberBand receives
            // after the 3D pass.
            System.Drawing.RectangleF rectOldViewPort = System.Drawing.RectangleF.Empty;
            m_rd.SetClipRect(rectOldViewPort);

            // The rubber band is drawn with the Z buffer off, and the Z buffer is switched back on
            // before any 3D drawing.
            m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.DontUseZBuffer);
            DrawWithRubberBand();
            m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.UseZBuffer);


            //-- Prepare
            View3DEventArgs evt = m_viewPie3D.BeginPaint(XU, TV);
            m_rd.SetMargins(m_viewPie3D.m_iMarginLeft, m_viewPie3D.m_iMarginTop, m_viewPie3D.m_iMarginRight, m_viewPie3D.m_iMarginBottom);

            // Visual elements are created on first use, or again after either array has been
            // cleared.
            if (m_viewPie3D.m_visualElements == null || m_viewPie3D.m_visualState == null)
                m_viewPie3D.CreateVisualElements(this);

            System.Drawing.RectangleF rectNewViewPort = m_viewPie3D.m_rectOuterView3DDrawingRegion;
            rectOldViewPort = m_rd.SetViewPort(rectNewViewPort);
            m_rd.SetClipRect(rectNewViewPort);

            // The camera is updated after the viewport change, and before its projection matrix is
            // given to the renderer.
            m_viewPie3D.UpdateCamera();

            m_rd.PrepareFor3D(false);
            m_rd.SetViewAndProjectionMatrix(m_viewPie3D.m_camera.ProjectionMatrix);
            m_rd.EnableAntiAlias(true);

            
            // 3D Scene.
            Paint3DStuff();

            
            // Drawing returns to 2D for the overlay, and 2D is initialized again before the glass
            // layer because the rubber band call sits in between.
            m_rd.InitializeXYDraw();
            m_viewPie3D.PaintOverlay();
            Draw2DBasedRubberBand(rectOldViewPort);
            
            m_rd.InitializeXYDraw();
            DrawPieGlass(evt);
            // Closes the BeginPaint call made during preparation.
            m_viewPie3D.EndPaint();
        }

        /// <summary>
        /// Sets the camera transforms and refreshes the data and slices, then builds each slice's
        /// geometry from its cumulative angle. It sorts and draws the slices with lighting and
        /// highlight tint, resets render state, and places each visible title at its projected 3D
        /// anchor.
        /// </summary>
        private void Paint3DStuff()
        {
            m_rd.SetTransform(TransformState.View, m_viewPie3D.m_camera.ViewMatrix);
            m_rd.SetTransform(TransformState.Projection, m_viewPie3D.m_camera.ProjMatrix);

            bool dx11 = m_rd.GetDirectX() == YQ;

            #region "Update Series"
            if (m_viewPie3D.IsUpdateNeeded())
                m_viewPie3D.UpdateData();

            m_viewPie3D.UpdateSlices();
            #endregion


            #region "Paint All Pie Slices as Meshes"

            #region "Collect information around current configuration"

            int count = m_viewPie3D.SliceCount;

            // With no slices or a non-positive total it returns here, which skips the state reset,
            // the title drawing and the final camera update below.
            if (count < 1 || m_viewPie3D.TotalValue <= 0)
                return;

            List<PieSliceVisibility> list = new List<PieSliceVisibility>(count);

            double rx = m_viewPie3D.m_dimensions.m_fX;
            double ry = m_viewPie3D.m_dimensions.m_fY;
            double rz = m_viewPie3D.m_dimensions.m_fZ;

            double amplitude = 0;
            // m_dStartAngle is in degrees; a NaN result falls back to 0.
            double startAngle = MathRoutines.DegreesAsRadians(m_viewPie3D.m_dStartAngle);
            if (double.IsNaN(startAngle))
                startAngle = 0;
            double temp = startAngle;

            for (int i = 0; i < count; i++)
            {   
                PieSlice local = m_viewPie3D.m_listPieItems[i];

                if (local.m_visualElements == null || local.m_visualState == null)
                    local.CreateVisualElements(m_viewPie3D);
                
                // Slices whose value is NaN get no geometry, are not drawn and do not move the
                // angle; the title loop below still visits them.
                if (!double.IsNaN(local.m_dValue))
                {
                    amplitude += Math.Abs(local.m_dValue);
                    // Angles accumulate absolute values: values 1, 1, 2 with a total of 4 and a
                    // start of 0 end at π/2, π and 2π.
                    double currentAngle = (2 * Math.PI * amplitude / m_viewPie3D.TotalValue) + startAngle;
                    
                    // A NaN end angle is replaced by the start angle, giving the slice zero sweep.
                    if (double.IsNaN(currentAngle))
                        currentAngle = temp;

                    // Geometry is rebuilt only when the slice asks for it, from temp (the previous
                    // end) to currentAngle. The visibility vectors are refreshed for the current
                    // view direction every frame.
                    if (local.NeedsGeometryUpdate)
                        local.CreateGeometry(temp, currentAngle, rx, ry, rz);
                    local.m_visibility.Update(m_viewPie3D.m_camera.ViewDirection);
                    list.Add(local.m_visibility);
                    temp = currentAngle;
                }
            }

            Comparison<PieSliceVisibility> compare = ComparePieSliceVisibility;
            list.Sort(compare);

            List<Light3D> lights = CreateLights(m_viewPie3D);
            m_rd.SetLighting(lights, m_viewPie3D.m_camera.ViewDirection);

            m_rd.SetRenderState(RenderState.SpecularEnable, true);

            int n = list.Count;
            Matrix explodeOffset = m_mtxIdentity;

            // The sorted list is walked from its end, so the slices that sort last are drawn
            // first.
            for (int i = n - 1; 0 <= i; i--)
            {
                PieSliceVisibility visibility = list[i];
                PieSlice piece = visibility.m_pieItem;
                
                // An exploded slice is moved by its offset vector through the world transform;
                // other slices use the identity.
                if (piece.m_bExplode) {
                    explodeOffset = Matrix.Translation(piece.m_vecPieOffset);
                }
                else {
                    explodeOffset = m_mtxIdentity;
                }
                
                m_rd.SetTransform(TransformState.World, explodeOffset);

                // The emissive color is saved so that the highlight tint applied below is undone
                // after this slice is drawn.
                RenderingEngineBase.Material material = m_viewPie3D.m_material.RenderMaterial;

                System.Drawing.Color emissive = material.Emissive;

                if (piece.IsHighlighted())
                {
                    // The highlight flag is set only when a highlight mode other than None is
                    // configured.
                    piece.m_bCurrentMouseOverHighlight = !(piece.m_mouseHighlight == MouseOverHighlight.None);

                    System.Drawing.Color mouseOverBlinkColor = DefaultColors.m_colorTransparent;
                    if (piece.m_bBlinkOnMouseOver)
                    {
                        IS ++;
                        mouseOverBlinkColor = UR;
                    }
                    // Without blinking, the emissive color is mixed toward the transparent default
                    // color.
                    material.Emissive = material.Emissive.CalculateGradient(mouseOverBlinkColor, 50);
                }
                else {
                    piece.m_bCurrentMouseOverHighlight = false;
                }

                m_rd.SetMaterial(material);
                m_rd.DrawWith3DDrawData(visibility.m_drawing3D1);

                material.Emissive = emissive;
            }

            // The world transform, specular lighting, ambient color, material and lights are reset
            // so the 2D and title drawing that follows is not lit or offset.
            m_rd.SetTransform(TransformState.World, m_mtxIdentity);
            m_rd.SetRenderState(RenderState.SpecularEnable, false);
            m_rd.SetRenderState(RenderState.Ambient, System.Drawing.Color.Black.ToArgb());
            m_rd.SetMaterial(m_viewPie3D.DefaultMaterial);
            m_rd.DisableLights();
            #endregion
            #endregion

            #region Reset State
            if (dx11) m_rd.InitializeXYDraw();

            // The camera is updated after this viewport change, and again before each title
            // projection below.
            m_rd.SetViewPort(new System.Drawing.RectangleF(0f, 0f, KS, JS));
            m_viewPie3D.UpdateCamera();
            m_rd.SetViewAndProjectionMatrix(m_viewPie3D.m_camera.ProjectionMatrix);
            #endregion

            #region Render Title Text
            for (int i = 0; i < count; i++)
            {
                PieSlice piece = m_viewPie3D.m_listPieItems[i];

                if (piece.m_title.m_bVisible)
                {
                    // If the alignment is neither Center nor Outside, the anchor starts at the
                    // origin and only the offsets apply.
                    Vector3 o = new Vector3();
                    switch (piece.m_titleAlign)
                    {
                        case AlignmentPie3DTitle.Center:
                            o = piece.TitleCenterPosition;
                            break;
                        case AlignmentPie3DTitle.Outside:
                            o = piece.TitleOutsidePosition;
                            break;
                    }
                    o.X += piece.m_title.m_worldOffset.m_fX;
                    // Titles are raised by half the pie's Y dimension on top of their own world
                    // offset.
                    o.Y += piece.m_title.m_worldOffset.m_fY + m_viewPie3D.m_dimensions.m_fY / 2;
                    o.Z += piece.m_title.m_worldOffset.m_fZ;

                    m_viewPie3D.UpdateCamera();
                    Vector2 a = MR.WorldToScreen(o, false);
                    PointFloat pixelpos = new PointFloat(a.X, a.Y);
                    // The stored text is swapped for the value or percent text only while
                    // DrawTitle runs and is restored afterwards. The layout rectangle is cleared
                    // before each draw.
                    string oldTitle = piece.m_title.m_strTitleText;

                    piece.m_title.m_rectOuterLayout = System.Drawing.RectangleF.Empty;

                    if (m_viewPie3D.m_titlesStyle == PieTitleStyle.Values)
                    {
                        piece.m_title.m_strTitleText = piece.m_dValue.ToString(m_viewPie3D.m_strTitlesNumberFormat);
                    }
                    else if (m_viewPie3D.m_titlesStyle == PieTitleStyle.Percents)
                    {
                        // Uses the signed value, so 25 of a total of 200 gives 12.5 before
                        // formatting and the suffix.
                        double perCent = piece.m_dValue / m_viewPie3D.TotalValue * 100;
                        piece.m_title.m_strTitleText = perCent.ToString(m_viewPie3D.m_strTitlesNumberFormat) + FN.C(33719);
                    }
                    DrawTitle(pixelpos, piece.m_title);
                    piece.m_title.m_strTitleText = oldTitle;
                }
            }
            #endregion
            m_viewPie3D.UpdateCamera();
            m_rd.SetViewAndProjectionMatrix(m_viewPie3D.m_camera.ProjectionMatrix);
        }

        #region "Sort 3D Visibility List for Render Order"
        /// <summary>
        /// Ranks slices by how many of their two vectors have a positive dot product with the view
        /// direction; fewer sorts first, and ties sort by ascending m_dThetaMid. For example, a
        /// slice with both positive sorts after one with a single positive, so the reverse draw
        /// loop draws it first.
        /// </summary>
        private int ComparePieSliceVisibility(PieSliceVisibility x, PieSliceVisibility y)
        {
            float z11 = Vector3.Dot(x.m_vecColorPlane, m_viewPie3D.m_camera.ViewDirection);
            float z12 = Vector3.Dot(y.m_vecColorPlane, m_viewPie3D.m_camera.ViewDirection);
            float z21 = Vector3.Dot(x.m_vecColorAreaVisibility, m_viewPie3D.m_camera.ViewDirection);
            float z22 = Vector3.Dot(y.m_vecColorAreaVisibility, m_viewPie3D.m_camera.ViewDirection);
            int hc1 = (0.0f < z11 ? 1 : 0) + (0.0f < z21 ? 1 : 0);
            int hc2 = (0.0f < z12 ? 1 : 0) + (0.0f < z22 ? 1 : 0);

            if (hc1 < hc2)
                return -1;
            if (hc2 < hc1)
                return 1;

            if (x.m_dThetaMid < y.m_dThetaMid)
                return -1;
            if (y.m_dThetaMid < x.m_dThetaMid)
                return 1;
            return 0;
        }
        #endregion
    }
}
