/*
 * Draws the XY view one X-axis graph segment at a time. UpdateViewMargins recomputes chart
 * coordinates and segment info when the control size or margins change, or when wteev asks for
 * another pass. MarginLoopFrame narrows the left and right margin fields to each segment of gcol
 * in turn and calls SegmentDrawLoop. SegmentDrawLoop picks the current graph segment, sets clip
 * rectangles and draws annotations, volumes, bars and each kind of series in a fixed order, then
 * restores plot width and margins. Block and digital series are either drawn one by one or
 * gathered and sent to the renderer in one call with index -1. The methods share the m_rd clip
 * rectangle, the wtefr, wtemx and wtemz fields, and the axis fields m_iDrawSegmentIndex and
 * CurrentGraphSegment, which must be set before the draw methods read them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media;
using System.Threading.Tasks;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Titles;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Composition;
using System.Resources;
using Arction.RenderingDefinitions;
using System.Windows.Documents;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.RenderingEngine;
using WpfColor = System.Windows.Media.Color;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChart : ContentControl, System.Windows.IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
    {
        /// <summary>
        /// Recomputes layout only when the control size differs from wtenj and wtenp, or any of the
        /// four margins differs from those held by m_viewXY, or wteev is already set. Measuring
        /// axis thickness or spacing legend boxes sets wteev, which forces the second coordinate
        /// pass below and then clears it.
        /// </summary>
        private void UpdateViewMargins(int chartControlWidth, int chartControlHeight, int marginLeft, int marginRight, int marginTop, int marginBottom, YAxesLayout axesLayout)
        {
            // Runs before the size and margin comparison, so the comparison sees whatever this
            // call leaves in m_viewXY; it runs a second time inside the wteev block.
            this.DetectFreeYAxisViewMargins(axesLayout);

            if (this.wtenj != chartControlWidth || this.wtenp != chartControlHeight || marginLeft != this.m_viewXY.m_iMarginLeft || marginTop != this.m_viewXY.m_iMarginTop || marginRight != this.m_viewXY.m_iMarginRight || marginBottom != this.m_viewXY.m_iMarginBottom)
            {
                // Coordinates are adjusted first, so the thickness check and the legend box layout
                // that follow work from the new size and margins.
                this.m_viewXY.AdjustChartCoords();
                if (this.m_viewXY.NeedToMeasureAxisThickness())
                {
                    this.m_viewXY.MeasureAxisThicknesses(false);
                    // A new axis thickness changes the space left for the plot, so wteev is set to
                    // rerun the coordinate pass below.
                    this.wteev = true;
                }
                if (this.m_viewXY.m_bAutoSpaceLegendBoxes)
                {
                    // Legend boxes that are spaced automatically take margin space, which likewise
                    // needs the coordinate pass to run again.
                    this.wteku.CreateAndOrderedApplyLegendBoxLayoutMargins();

                    this.wteev = true;
                }
            }
            // wteev may also still be set from an earlier call; in every case it is cleared at the
            // end of this block.
            if (this.wteev)
            {
                this.m_viewXY.AdjustChartCoords();

                // Segment info is built from the adjusted coordinates before free Y axis margins
                // are detected, then rebuilt so that it also reflects whatever that detection
                // changes.
                this.m_viewXY.m_GraphSegmentInfo = this.m_viewXY.GetGraphSegmentInfo();

                this.DetectFreeYAxisViewMargins(axesLayout);
                this.m_viewXY.m_GraphSegmentInfo = this.m_viewXY.GetGraphSegmentInfo();

                this.wteev = false;
            }
        }
        /// <summary>
        /// Draws each graph segment in gcol with the left and right margins narrowed to that
        /// segment; a null or empty gcol draws nothing. The margin fields are saved first and
        /// restored after the loop, so later drawing sees the full view margins again.
        /// </summary>
        private void MarginLoopFrame(
            int renderingLoop,
            int loopPath,
            bool iterateSeriesLoop,
            bool stacked,
            int innerWidth,
            AxisX axisX,
            List<GraphSegment_Common> gcol)
        {
            if (gcol != null && 0 < gcol.Count)
            {
                int savedInnerWidth = this.wtemx;
                int savedLuvpr = this.wtemz;
                int saveMarginLeft = this.m_viewXY.m_iMarginLeft;
                int saveMarginRight = this.m_viewXY.m_iMarginRight;

                bool smove = false;

                // When the axis reports a segment layout, SetUpSplit and SetupMissingSSegmentPath
                // prepare the paths and smove is set, so each segment later gets its own render
                // rectangle; otherwise SetSegmentPathValue is used and the axis color band
                // rectangle is drawn into unchanged.
                if (axisX.CalculateAndSetSegmentLayoutForSC(renderingLoop))
                {
                    this.SetUpSplit();
                    this.SetupMissingSSegmentPath();

                    smove = true;
                }
                else
                {
                    this.m_viewXY.SetSegmentPathValue();
                }

                this.m_viewXY.NeedToMeasureAxisThickness();

                for (int i = 0; i < gcol.Count; i++)
                {
                    GraphSegment_Common gsc = gcol[i];

                    //----------------
                    // Update margins
                    this.wtemx = this.m_viewXY.m_iMarginLeft = (int)gsc.segmentClipRect.Left;
                    // Right margin is the distance from the segment's right edge to wtefr.
                    // Example: with wtefr 800 and a segment clip rect spanning 100 to 450, wtemx
                    // becomes 100 and wtemz 350.
                    this.wtemz = this.m_viewXY.m_iMarginRight = (int)(this.wtefr - gsc.segmentClipRect.Right);
                    //----------------

                    RectangleRD renderRect;
                    // Loop 0 records the index in m_iDrawSegmentIndex and falls back to the outer
                    // color band rectangle; other loops record m_iBandSeriesLoopSegmentIndex and
                    // fall back to the inner one. With smove set, both branches build the same
                    // rectangle: the segment's X and width combined with the outer band's Y and
                    // height.
                    if(renderingLoop == 0)
                    {
                        axisX.m_iDrawSegmentIndex = i;
                        if (smove)
                        {
                            renderRect = new RectangleRD((int)gsc.segmentClipRect.X, (int)axisX.m_colorBand_OuterRectangle.Y, (int)gsc.segmentClipRect.Width, (int)axisX.m_colorBand_OuterRectangle.Height);
                        } else
                        {
                            renderRect = axisX.m_colorBand_OuterRectangle;
                        }
                    } else
                    {
                        axisX.m_iBandSeriesLoopSegmentIndex = i;
                        if (smove)
                        {
                            renderRect = new RectangleRD((int)gsc.segmentClipRect.X, (int)axisX.m_colorBand_OuterRectangle.Y, (int)gsc.segmentClipRect.Width, (int)axisX.m_colorBand_OuterRectangle.Height);
                        }
                        else
                        {
                            renderRect = axisX.m_colorBand_InnerRectangle;
                        }
                    }
                    // The segment's minPlotROI is passed twice: once as the range start and once
                    // as graphSegmentMinScanValue.
                    this.SegmentDrawLoop(renderingLoop, loopPath, iterateSeriesLoop, stacked, innerWidth, gsc.minPlotROI, gsc.maxPlotROI, gsc.minPlotROI, renderRect, axisX, i);
                }

                // Restore.
                this.wtemx = savedInnerWidth;
                this.wtemz = savedLuvpr;
                this.m_viewXY.m_iMarginLeft = saveMarginLeft;
                this.m_viewXY.m_iMarginRight = saveMarginRight;
            }
        }
        /// <summary>
        /// Draws all content of one X-axis segment: annotations behind the series, volumes, sweep,
        /// paletted lines and legend boxes, bars, then point-line, freeform, block, digital and
        /// stock series, event markers and annotations in front. wtefr, wtemx and wtemz are saved
        /// on entry and restored, together with the m_viewXY margins, on both the early return and
        /// the normal exit.
        /// </summary>
        private void SegmentDrawLoop(
            int renderingLoop, 
            int loopPath, 
            bool iterateSeriesLoop, 
            bool stacked, 
            int innerWidth, 
            double minPlotROI, 
            double maxPlotROI, 
            double graphSegmentMinScanValue, 
            RectangleRD renderRect, 
            AxisX axisX, 
            int axisSegmentIndex )
        {
            int savedPlotWidth = this.wtefr;
            int savedMarginLeft = this.wtemx;
            int savedMarginRight = this.wtemz;

            // The result is handed to several draw calls below, which take it as realizedClipRect.
            bool realizedClipRect = axisX.CalculateAndSetSegmentLayoutForSC(renderingLoop);
            // Sets axisX.CurrentGraphSegment, which DrawBlockSeriesLines and
            // DrawDigitalChartGridAndBars later read to get their clip rectangle; a negative index
            // leaves it null.
            GraphSegment_Common gsc = UpdateAndGetGraphCSeg(renderingLoop, axisX, axisSegmentIndex);

            // Only non-stacked drawing sets the multi-series Y range and clips to renderRect here;
            // stacked drawing leaves both to other code.
            if (!stacked)
            {
                this.SetMultiSeriesYRange(axisX, renderingLoop, loopPath, minPlotROI, maxPlotROI, innerWidth, gsc);
                this.m_rd.SetClipRect(renderRect);
            }
            // Annotations drawn behind the series and marked to render behind the axes are drawn
            // before the width check, so they appear even for a segment narrower than one pixel.
            this.DrawAnnotationsAtAxisXY(axisX, minPlotROI, maxPlotROI, renderingLoop, loopPath, renderRect, true, true, gsc);
            // A segment under one pixel wide draws no series; plot width and margins are restored
            // before returning, exactly as at the normal exit.
            if (renderRect.Width < 1)
            {
                this.wtefr = savedPlotWidth;
                this.wtemx = savedMarginLeft;
                this.wtemz = savedMarginRight;
                this.m_viewXY.m_iMarginLeft = this.wtemx;
                this.m_viewXY.m_iMarginRight = this.wtemz;
                return;
            }
            // Second group of annotations behind the series: those not rendered behind the axes.
            this.DrawAnnotationsAtAxisXY(axisX, minPlotROI, maxPlotROI, renderingLoop, loopPath, renderRect, false, true, gsc);

            // The calls in this block run only when _featureNumbers[8] is positive; the clip
            // rectangle is set again around DrawChartVolume so the calls that follow it clip to
            // renderRect whatever it leaves set.
            if (this._featureNumbers[8] > 0)
            {
                this.DisableVolatileSeriesBatchingInAutoRangingGraphSegment(axisX, minPlotROI, maxPlotROI, renderingLoop, graphSegmentMinScanValue, loopPath, realizedClipRect);
                this.AutosizeX3DSc(axisX, minPlotROI, maxPlotROI, renderingLoop, graphSegmentMinScanValue, loopPath);
                this.m_rd.SetClipRect(renderRect);
                this.DrawChartVolume(axisX, minPlotROI, maxPlotROI, true, renderingLoop);
                this.m_rd.SetClipRect(renderRect);
                // These three calls run here with BarChartTotalValueVisuals, before the series;
                // they are repeated after the series with OHLCSeriesXY.
                this.DrawSweepRectangle__(axisX, FeatureNumberAbove.BarChartTotalValueVisuals, minPlotROI, maxPlotROI, renderingLoop, renderRect, realizedClipRect);
                this.DrawPalettedLineSegment(true, axisX, FeatureNumberAbove.BarChartTotalValueVisuals, minPlotROI, maxPlotROI, renderingLoop, renderRect, axisSegmentIndex);
                this.DisableVolatileBatchingInSeriesSegment(axisX, FeatureNumberAbove.BarChartTotalValueVisuals, renderingLoop, renderRect);
                // Legend boxes for the segment are drawn in two passes: this one with true before
                // the series, a later one with false after them.
                this.DrawLegendBoxesPerSeg(axisX, minPlotROI, maxPlotROI, renderingLoop, renderRect, true, realizedClipRect);
                // The same test (renderingLoop not 1 and loopPath not 2) also gates the clip reset
                // after the bars and BeginSeriesRendering.
                if (renderingLoop != 1 && loopPath != 2)
                {
                    this.ForceDrawTransparentRectIfNeeded(axisX, renderRect, realizedClipRect, gsc);
                }
            }

            this.m_rd.SetClipRect(renderRect);

            //
            // BarChart
            //
            if (iterateSeriesLoop)
            {
                // With iterateSeriesLoop set, 3D Z autosizing needs _featureNumbers[8] to be
                // positive and the bar graph needs _featureNumbers[9] to be positive.
                if (this._featureNumbers[8] > 0)
                {
                    this.AutosizeZ3DSc(axisX, minPlotROI, maxPlotROI, renderingLoop, graphSegmentMinScanValue, loopPath, realizedClipRect);
                }
                if (this._featureNumbers[9] > 0)
                {
                    this.DrawBarGraph(axisX);
                }
                if (renderingLoop != 1 && loopPath != 2)
                {
                    this.m_rd.SetClipRect(renderRect);
                }
            }

            // Collects a message to show after drawing; it stays empty unless stock series exist
            // while _featureNumbers[22] is not positive. Both stock branches store the same
            // message, so it is shown once.
            string str = "";
            if (this._featureNumbers[8] > 0)
            {
                if (renderingLoop != 1 && loopPath != 2)
                {
                    this.BeginSeriesRendering(axisX);
                }

                // Series are drawn in this order: point-line, stock (first pass), freeform
                // point-line, the three block series kinds, digital, stock (second pass), then the
                // series legend boxes.
                this.DrawPointLineSeries(axisX, minPlotROI, maxPlotROI, renderingLoop, graphSegmentMinScanValue, loopPath);

                if (this.m_viewXY.m_listStockStickSeries.Count > 0)
                {
                    if (this._featureNumbers[22] > 0)
                    {
                        // AutosizeX2DOhlc runs twice with last argument true and then false, on
                        // either side of the line and block series.
                        this.AutosizeX2DOhlc(axisX, minPlotROI, maxPlotROI, renderingLoop, graphSegmentMinScanValue, loopPath, true);
                    }
                    else
                    {
                        // Stock series are not drawn in this case; a message from LicenseMessages
                        // is kept instead.
                        str = LicenseMessages.GetMessage(5328);
                    }
                }

                this.DrawFreeformPointLineSeries(axisX, minPlotROI, maxPlotROI, renderingLoop, loopPath);
                // Each list is passed as BlockSeriesBase together with its own DrawData field by
                // ref, so every series kind keeps its own cached draw data in m_viewXY.
                this.DrawBlockSeriesLines(ExtensionsClass.SampleDataBlockSeriesAsBase(this.m_viewXY.m_listSampleDataBlockSeries), ref this.m_viewXY.m_volumeData_2DChartSampleData, axisX, minPlotROI, maxPlotROI, renderingLoop, loopPath);
                this.DrawBlockSeriesLines(ExtensionsClass.LiteLineSeriesAsBase(this.m_viewXY.m_listLiteLineSeries), ref this.m_viewXY.m_volumeData_2DChartLiteLine, axisX, minPlotROI, maxPlotROI, renderingLoop, loopPath);
                this.DrawBlockSeriesLines(ExtensionsClass.LiteFreeformLineSeriesAsBase(this.m_viewXY.m_listLiteFreeformLineSeries), ref this.m_viewXY.m_volumeData_2DChartLiteFreeformLine, axisX, minPlotROI, maxPlotROI, renderingLoop, loopPath);
                // Passing false makes the digital series draw through m_rd rather than wtenx.
                this.DrawDigitalChartGridAndBars(axisX, minPlotROI, maxPlotROI, renderingLoop, loopPath, false);
                if (this.m_viewXY.m_listStockStickSeries.Count > 0)
                {
                    if (this._featureNumbers[22] > 0)
                    {
                        this.AutosizeX2DOhlc(axisX, minPlotROI, maxPlotROI, renderingLoop, graphSegmentMinScanValue, loopPath, false);
                    }
                    else
                    {
                        str = LicenseMessages.GetMessage(5328);
                    }
                }
                this.DrawLegendBoxesPerSeg(axisX, minPlotROI, maxPlotROI, renderingLoop, renderRect, false, realizedClipRect);
                this.DisableVolatileBatchingInSeriesSegment(axisX, FeatureNumberAbove.OHLCSeriesXY, renderingLoop, renderRect);

                // Keeps renderRect's horizontal extent but spans the full height from 0 to wtefq,
                // so event markers and the chart volume drawn below can reach past the segment's
                // top and bottom.
                RectangleRD savedClipRect = new RectangleRD(renderRect.X, 0, renderRect.Width, this.wtefq);
                this.m_rd.SetClipRect(renderRect);

                this.DrawPalettedLineSegment(true, axisX, FeatureNumberAbove.OHLCSeriesXY, minPlotROI, maxPlotROI, renderingLoop, renderRect, axisSegmentIndex);
                this.DrawSweepRectangle__(axisX, FeatureNumberAbove.OHLCSeriesXY, minPlotROI, maxPlotROI, renderingLoop, renderRect, realizedClipRect);
                // Each custom tick item goes through
                // DisableVolatileBatchingInSeriesSegmentUsingBTI, clipped to renderRect set just
                // above.
                foreach (BatchTextDrawItem bti in this.m_viewXY.m_customTicks)
                {
                    this.DisableVolatileBatchingInSeriesSegmentUsingBTI(renderRect, bti);
                }
                this.m_rd.SetClipRect(savedClipRect);
                this.DrawSeriesEventMarkers(axisX, minPlotROI, maxPlotROI, renderingLoop, gsc);
                this.m_rd.SetClipRect(savedClipRect);
                this.DrawChartVolume(axisX, minPlotROI, maxPlotROI, false, renderingLoop);
                // Annotations in front of the series that render behind the axes are the last
                // thing drawn in the segment.
                this.DrawAnnotationsAtAxisXY(axisX, minPlotROI, maxPlotROI, renderingLoop, loopPath, renderRect, true, false, gsc);
            }

            // The stored message is shown only after all drawing in the segment has run.
            if (str != "")
            {
                System.Text.StringBuilder errorString = new System.Text.StringBuilder();
                errorString.Append(str);
                this.DisplayFailedAutorunDescriptors(errorString.ToString());
            }

            // Clearing the clip rectangle keeps it from constraining any drawing that follows this
            // segment.
            this.m_rd.SetClipRect(RectangleRD.Empty);

            this.wtefr = savedPlotWidth;
            this.wtemx = savedMarginLeft;
            this.wtemz = savedMarginRight;
            this.m_viewXY.m_iMarginLeft = this.wtemx;
            this.m_viewXY.m_iMarginRight = this.wtemz;
        }

        /// <summary>
        /// Points axisX.m_cachedAxisSegments at the container for the rendering loop
        /// (segpathContainer for loop 0, segpathscContainer otherwise) and returns the segment at
        /// segmentIndex from the matching list. A negative index returns null and also sets
        /// CurrentGraphSegment to null.
        /// </summary>
        private static GraphSegment_Common UpdateAndGetGraphCSeg(int renderingLoop, AxisX axisX, int segmentIndex)
        {
            GraphSegment_Common graphSeg = null;

            if (renderingLoop == 0)
            {
                axisX.m_cachedAxisSegments = axisX.m_layoutSegment.segpathContainer;
            }
            else
            {
                axisX.m_cachedAxisSegments = axisX.m_layoutSegment.segpathscContainer;
            }

            if (0 <= segmentIndex)
            {
                if (renderingLoop == 0)
                {
                    graphSeg = axisX.m_layoutSegment.segpath[segmentIndex];
                }
                else
                {
                    graphSeg = axisX.m_layoutSegment.segpathsc[segmentIndex];
                }
            }

            axisX.CurrentGraphSegment = graphSeg;
            return graphSeg;
        }

        /// <summary>
        /// Draws block-type series belonging to axisX. All per-series arrays are indexed by
        /// position in the whole list, including series on other axes. When IsDrawingAllowed sets
        /// iterationPhase, each series is drawn on its own with its own clip and stencil; otherwise
        /// clip rects and masks are stored in wtent and everything is rendered once with index -1.
        /// </summary>
        private void DrawBlockSeriesLines(List<BlockSeriesBase> seriesList, ref DrawData drawData, AxisX axisX, double minPlotROI, double maxPlotROI, int renderingLoop, int loopPath)
        {
            // Counts only the series on axisX, to return early when there are none; the count is
            // then replaced by the full list length.
            int thi = 0;
            for (int n = 0; n < seriesList.Count; n++)
            {
                if (seriesList[n].m_axisX == axisX)
                {
                    thi++;
                }
            }
            if (thi == 0)
            {
                return;
            }

            // Example: with five series of which two use axisX, the count above is 2 and nonzero,
            // and thi becomes 5, so every array below has five slots.
            thi = seriesList.Count;

            bool iterationPhase = false;
            if (!this.m_viewXY.IsDrawingAllowed<BlockSeriesBase>(minPlotROI, maxPlotROI, this.m_rd, renderingLoop, loopPath, seriesList, out iterationPhase))
            {
                return;
            }

            // Calculate the graph segment corners to which axis is axis is layouted to.
            RectangleRD graphSegment_rectRD = axisX.CurrentGraphSegment.segmentClipRect;

            // The current segment rectangle is cut to the outer color band in loop 0 and to the
            // inner band in other loops.
            if (renderingLoop == 0)
            {
                graphSegment_rectRD.Intersect(axisX.m_colorBand_OuterRectangle);
            }
            else
            {
                graphSegment_rectRD.Intersect(axisX.m_colorBand_InnerRectangle);
            }

            // Layered is the default when the view has no axis layout object.
            YAxesLayout axisLayout = YAxesLayout.Layered;
            if (this.m_viewXY.m_axisLayout != null)
            {
                axisLayout = this.m_viewXY.m_axisLayout.m_YAxesLayout;
            }

            // Defines the pixel length of the axis on which the bar style series are drawn.
            int axisLengthInPixels = this.wtefr - this.wtemx - this.wtemz;
            // axisLengthInPixels, computed above as wtefr minus both margins, and the axis
            // reversal flag feed CalculateGraphCoordinateValues.
            bool useAxisInverted = axisX.m_bReversed;
            this.m_rd.EnableAntiAlias(true);

            // wtent is reused across calls and rebuilt only when missing or when the first
            // dimension of its AllStartIndex differs from the series count.
            if (this.wtent == null || this.wtent.AllStartIndex.GetLength(0) != thi)
            {
                this.wtent = new MultiSeriesCommonProperties(thi);
            }
            this.wtent.Multithreading = this.m_viewXY.m_bUseMultithreadingForBlockSeries;

            // These arrays are passed by ref to CalculateGraphCoordinateValues with the series
            // index i, and are read afterwards by the color buffer and draw data updates.
            ColorRD[] cols = new ColorRD[thi];
            float[][] cols2 = new float[thi][];
            double[][,] pcrd = new double[thi][,];
            float[][][] pcols = new float[thi][][];
            float[][][,] pdelta = new float[thi][][,];
            double[][][,] pcol = new double[thi][][,];
            if (this.m_viewXY.m_bUseMultithreadingForBlockSeries)
            {
                // The parallel and sequential branches do the same work;
                // m_bUseMultithreadingForBlockSeries picks one, and wtent.Multithreading was set
                // to the same flag above.
                System.Threading.Tasks.Parallel.For(0, thi, ChartParallelOptions.Default,
                    (i) =>
                    {
                        if (seriesList[i].m_axisX == axisX)
                        {
                            seriesList[i].CalculateGraphCoordinateValues(minPlotROI, maxPlotROI, renderingLoop, loopPath, ref cols, ref cols2, ref pcrd, ref pcols, ref pdelta, ref pcol, axisLengthInPixels, useAxisInverted, this.wtent, false, i);
                        }
                        else
                        {
                            // A series on another axis gets a four-element float array (all
                            // zeros), so that slot of cols2 is not null when the buffers are
                            // updated.
                            cols2[i] = new float[4];
                        }
                    });
            }
            else
            {
                for (int i = 0; i < thi; i++)
                {
                    if (seriesList[i].m_axisX == axisX)
                    {
                        seriesList[i].CalculateGraphCoordinateValues(minPlotROI, maxPlotROI, renderingLoop, loopPath, ref cols, ref cols2, ref pcrd, ref pcols, ref pdelta, ref pcol, axisLengthInPixels, useAxisInverted, this.wtent, false, i);
                    }
                    else
                    {
                        cols2[i] = new float[4];
                    }
                }
            }

            // Color buffers and draw data are updated once for all series before any of them is
            // drawn.
            this.m_rd.UpdateColorOffsetAndFactorConstantBuffers(cols, cols2);
            this.m_rd.UpdateMultiSeriesDrawData(ref drawData, pcrd, pcols, pcol, this.wtent);

            for (int i = 0; i < thi; i++)
            {
                BlockSeriesBase series = seriesList[i];

                // Computed for every series, including those on other axes, before any filtering.
                bool isCChanged = series.SeriesSegmentMinInScanMax(minPlotROI, maxPlotROI);

                // In the gathering phase each series' clip rect starts as Empty, so a series
                // skipped below leaves Empty in the batch.
                if (!iterationPhase)
                {
                    this.wtent.ClipRects[i] = RectangleRD.Empty;
                }

                if (series.m_bVisible && series.m_iAssignXAxisIndex >= 0 && series.m_iAssignYAxisIndex >= 0)
                {
                    // A series needs at least two real points, or a true result from
                    // SeriesSegmentMinInScanMax.
                    if (series.m_realPointCount >= 2 || isCChanged)
                    {
                        AxisY ax = series.m_axisY;
                        if (ax != null && series.m_axisX != null && series.m_axisX == axisX)
                        {
                            this.wtent.SetupState[i] = isCChanged;

                            //adding axis X graph segment corners
                            GraphSegment_Common graphSegmentCorners = axisX.m_layoutSegment.segpath[axisX.m_iDrawSegmentIndex];
                            RectangleRD currentRectGraphSegment = graphSegmentCorners.segmentClipRect;
                            int thj = axisX.m_layoutSegment.segpath.Count;

                            if (0 <= axisX.m_iDrawSegmentIndex && axisX.m_iDrawSegmentIndex < thj)
                            {
                                currentRectGraphSegment.Intersect(graphSegment_rectRD);
                            }

                            // A series that passed only through isCChanged with fewer than two
                            // points draws no line, but in the iteration phase its mouse focus
                            // visuals are still drawn.
                            if (1 < series.m_realPointCount)
                            {
                                // Sets proper top and height for plot area of this axis when using split stacked Y axes.
                                float top;
                                float height;
                                // top and height bound the Y axis's own band; they are used for
                                // stacked or segmented clipping and for the line mask.
                                ax.GetGraphSegmentTopAndHeight(out top, out height);

                                RectangleRD clipAreaRect = this.CalculateClipSegmentArea(axisX, renderingLoop, graphSegment_rectRD, axisLayout, series, graphSegmentCorners, thj, top, height);
                                // An empty clip skips the series entirely, mouse focus visuals
                                // included.
                                if (clipAreaRect.Width <= 0)
                                {
                                    continue;
                                }

                                if (iterationPhase)
                                {
                                    this.m_rd.SetClipRect(clipAreaRect);
                                }

                                DrawData lineMask = null;
                                // In the iteration phase the stencil is cleared with wteif, wtemm
                                // is drawn into it and the mask's area removed, then the mask is
                                // disposed; in the gathering phase the mask is kept in
                                // wtent.ClipAreas for the single call.
                                if (series.m_lineMask != null)
                                {
                                    lineMask = this.AdjustTheBarClippingDisplayRegion(series, minPlotROI, maxPlotROI, top, height);

                                    if (iterationPhase)
                                    {
                                        this.m_rd.ClearStencil(this.wteif, 0);
                                        this.m_rd.DrawDataAsStencil(this.wtemm);
                                        this.m_rd.ClearDataFromStencil(lineMask);
                                        DrawData.DisposeAndNull(ref lineMask);
                                    }
                                }
                                else
                                {
                                    // A series without a line mask has its cachedMask cleared.
                                    series.cachedMask = null;
                                }

                                float lineWidth = (float)series.m_dLineWidth;
                                // A highlighted series is drawn 2 pixels wider; for example, a
                                // width of 1.5 becomes 3.5.
                                if (series.IsHighlighted())
                                {
                                    lineWidth += 2;
                                }
                                this.wtent.LineWidth[i] = lineWidth;

                                // The iteration phase draws series i now; the gathering phase only
                                // stores its clip rect, mask, fill and stencil clear color in
                                // wtent.
                                if (iterationPhase)
                                {
                                    this.m_rd.RenderMultiSeriesDrawData(drawData, this.wtent, i);
                                }
                                else
                                {
                                    this.wtent.ClipRects[i] = clipAreaRect;
                                    this.wtent.ClipAreas[i] = lineMask;
                                    this.wtent.Fill = this.wtemm;
                                    this.wtent.StencilClearColor = this.wteif;
                                }

                                // The stencil is disabled only after a series that used a mask.
                                if (iterationPhase && series.m_lineMask != null)
                                {
                                    this.m_rd.DisableStencil();
                                }
                            }

                            if (iterationPhase)
                            {
                                this.DrawPointLineSeriesMouseFocusVisuals(minPlotROI, maxPlotROI, series, renderingLoop, loopPath);
                            }
                        }
                    }
                }
            }

            // In the gathering phase all stored series are drawn by one call, with -1 as the
            // index.
            if (!iterationPhase)
            {
                this.m_rd.RenderMultiSeriesDrawData(drawData, this.wtent, -1);
            }

            // Clip, antialiasing and cull mode are reset so that later drawing starts from a known
            // state.
            this.m_rd.SetClipRect(RectangleRD.Empty);
            this.m_rd.EnableAntiAlias(false);
            this.m_rd.SetRenderState(RenderState.CullMode, Cull.CounterClockwise);
        }

        /// <summary>
        /// Builds a series' clip rectangle, starting from the already cut segment rectangle. When
        /// the series limits Y to its segment and the layout is Stacked or Segmented, the rectangle
        /// is narrowed to top..top+height. The left and width come from the margin border rect or
        /// from the segment, depending on Border.m_RenderBehindSeries. Example: a segment 50..650
        /// by 20..420 with top 220 and height 200 gives 50..650 by 220..420. In loop 0, with a
        /// valid draw index, the result is further cut to that segment.
        /// </summary>
        private RectangleRD CalculateClipSegmentArea(AxisX axisX, int renderingLoop, RectangleRD graphSegmentRect, YAxesLayout axisLayout, BlockSeriesBase series, GraphSegment_Common graphSegment, int segmentCount, float top, float height)
        {
            RectangleRD clipAreaRect = graphSegmentRect;

            if (series.m_eLimitYToSegment == LimitYToSegment.Clip || series.m_bLimitYToStackSegment)
            {
                if (axisLayout == YAxesLayout.Stacked || axisLayout == YAxesLayout.Segmented)
                {
                    RectangleRD rr;
                    // When the border is not rendered behind the series, the horizontal extent
                    // comes from the margin border rect; the intersection just after still keeps
                    // it inside graphSegmentRect.
                    if (!this.m_viewXY.Border.m_RenderBehindSeries)
                    {
                        rr = new RectangleRD(this.m_viewXY.MarginBorderRect_.Left, top, this.m_viewXY.MarginBorderRect_.Width, height);
                    }
                    else
                    {
                        rr = new RectangleRD(graphSegment.segmentClipRect.X, top, graphSegment.segmentClipRect.Width, height);
                    }

                    rr.Intersect(graphSegmentRect);
                    clipAreaRect = rr;
                }
            }
            // Only loop 0 checks m_iDrawSegmentIndex against segmentCount; other loops return the
            // rectangle built so far.
            if (renderingLoop == 0
                && 0 <= axisX.m_iDrawSegmentIndex && axisX.m_iDrawSegmentIndex < segmentCount)
            {
                RectangleRD rr = graphSegment.segmentClipRect;
                rr.Intersect(clipAreaRect);
                clipAreaRect = rr;
            }
            return clipAreaRect;
        }

        /// <summary>
        /// Draws digital line series belonging to axisX through m_rd or, when useLineRenderer is
        /// set, through wtenx. Like the block series, each series is drawn at once in the iteration
        /// phase, or gathered into the lists and drawn with one call using index -1.
        /// </summary>
        private void DrawDigitalChartGridAndBars(
            AxisX axisX,
            double minPlotROI,
            double maxPlotROI,
            int renderingLoop,
            int loopPath,
            bool useLineRenderer = false)
        {
            // A null list draws nothing; an empty list returns at the count check just below.
            if (this.m_viewXY.m_listDigitalLineSeries == null)
            {
                return;
            }

            int thi = 0;
            for (int n = 0; n < this.m_viewXY.m_listDigitalLineSeries.Count; n++)
            {
                if (this.m_viewXY.m_listDigitalLineSeries[n].m_axisX == axisX)
                {
                    thi++;
                }
            }

            if (thi == 0)
            {
                return;
            }

            bool iterationPhase = false;
            // The chosen renderer is passed to IsDrawingAllowed, which decides whether to draw at
            // all and sets iterationPhase.
            IDisposable renderer;
            if (!useLineRenderer)
            {
                renderer = this.m_rd;
            }
            else
            {
                renderer = this.wtenx;
            }
            if (!this.m_viewXY.IsDrawingAllowed<BlockSeriesBase>(minPlotROI, maxPlotROI, renderer, renderingLoop, loopPath, ExtensionsClass.DigitalLineSeriesAsBase(this.m_viewXY.m_listDigitalLineSeries), out iterationPhase))
            {
                return;
            }

            // Calculate the graph segment corners to which axis is axis is layouted to.
            RectangleRD graphSegment_rectRD = axisX.CurrentGraphSegment.segmentClipRect;

            if (renderingLoop == 0)
            {
                graphSegment_rectRD.Intersect(axisX.m_colorBand_OuterRectangle);
            }
            else
            {
                graphSegment_rectRD.Intersect(axisX.m_colorBand_InnerRectangle);
            }

            YAxesLayout axisLayout = YAxesLayout.Layered;
            if (this.m_viewXY.m_axisLayout != null)
            {
                axisLayout = this.m_viewXY.m_axisLayout.m_YAxesLayout;
            }

            if (useLineRenderer)
            {
                this.wtenx.EnableAntiAlias(true);
            }
            else
            {
                this.m_rd.EnableAntiAlias(true);
            }

            // From here thi is the full list length, so the loops visit every digital series and
            // filter by axis inside.
            thi = this.m_viewXY.m_listDigitalLineSeries.Count;
            // Rectangles are computed only for visible series with assigned axes on axisX; the
            // parallel and sequential branches apply the same test.
            if (this.m_viewXY.m_bUseMultithreadingForBlockSeries)
            {
                System.Threading.Tasks.Parallel.For(0, thi, ChartParallelOptions.Default,
                    (i) =>
                    {
                        DigitalLineSeries s = this.m_viewXY.m_listDigitalLineSeries[i];
                        if (s.m_bVisible && s.m_iAssignXAxisIndex >= 0 && s.m_iAssignYAxisIndex >= 0 && s.m_axisY != null && s.m_axisX != null && s.m_axisX == axisX)
                        {
                            s.CalculateDigitalRectangles(minPlotROI, maxPlotROI, renderingLoop, loopPath);
                        }
                    });
            }
            else
            {
                for (int i = 0; i < thi; i++)
                {
                    DigitalLineSeries s = this.m_viewXY.m_listDigitalLineSeries[i];
                    if (s.m_bVisible && s.m_iAssignXAxisIndex >= 0 && s.m_iAssignYAxisIndex >= 0 && s.m_axisY != null && s.m_axisX != null && s.m_axisX == axisX)
                    {
                        s.CalculateDigitalRectangles(minPlotROI, maxPlotROI, renderingLoop, loopPath);
                    }
                }
            }

            // Only m_rd needs PrepareRenderRectangles before rectangles are drawn.
            if (!useLineRenderer)
            {
                this.m_rd.PrepareRenderRectangles();
            }

            // In the iteration phase these lists hold one series and are cleared after it is
            // drawn; in the gathering phase they collect every drawn series for the final call.
            // clipArea is filled only in the gathering phase.
            List<double[,]> pcrd = new List<double[,]>(thi);
            List<ColorRD> col = new List<ColorRD>(thi);
            List<double[]> dimensions = new List<double[]>(thi);
            List<RectType[]> rt = new List<RectType[]>(thi);
            List<RectangleRD> clipArea = new List<RectangleRD>(thi);
            List<DrawData> lineMask = new List<DrawData>(thi);

            // Set only when the line renderer is used and wtenw.yphqk is not fxpkg.None.
            bool clearAndPopulateGraphicsState = useLineRenderer && this.wtenw.yphqk != fxpkg.None;

            for (int i = 0; i < thi; i++)
            {
                DigitalLineSeries series = this.m_viewXY.m_listDigitalLineSeries[i];

                if (series.m_bVisible && series.m_iAssignXAxisIndex >= 0 && series.m_iAssignYAxisIndex >= 0)
                {
                    AxisY ax = series.m_axisY;
                    if (ax != null && series.m_axisX != null && series.m_axisX == axisX)
                    {
                        bool isCChanged = series.SeriesSegmentMinInScanMax(minPlotROI, maxPlotROI);

                        // One cached real point is enough here, where block series need two.
                        if (series.m_cachedRealPointCount >= 1 || isCChanged)
                        {
                            // adding axis X graph segment corners
                            GraphSegment_Common graphSegmentCorners = axisX.m_layoutSegment.segpath[axisX.m_iDrawSegmentIndex];
                            RectangleRD currentRectGraphSegment = graphSegmentCorners.segmentClipRect;
                            int thj = axisX.m_layoutSegment.segpath.Count;
                            if (0 <= axisX.m_iDrawSegmentIndex && axisX.m_iDrawSegmentIndex < thj)
                            {
                                currentRectGraphSegment.Intersect(graphSegment_rectRD);
                            }

                            // Sets proper top and height for plot area of this axis when using split stacked Y axes.
                            float top; float height;
                            ax.GetGraphSegmentTopAndHeight(out top, out height);

                            RectangleRD clipAreaRect = this.CalculateClipSegmentArea(axisX, renderingLoop, graphSegment_rectRD, axisLayout, series, graphSegmentCorners, thj, top, height);

                            // An empty clip skips the series before anything is added to the
                            // lists, so all lists stay in step.
                            if (clipAreaRect.Width <= 0)
                            {
                                continue;
                            }

                            if (iterationPhase)
                            {
                                if (useLineRenderer)
                                {
                                    this.wtenx.SetClipRect(clipAreaRect);
                                }
                                else
                                {
                                    this.m_rd.SetClipRect(clipAreaRect);
                                }
                            }
                            else
                            {
                                clipArea.Add(clipAreaRect);
                            }

                            // In the iteration phase wtenx gets clipAreaRect once: here, before
                            // the mask work, when clearAndPopulateGraphicsState is set; otherwise
                            // after the mask work. This holds even when m_rd is the active
                            // renderer.
                            if (iterationPhase && clearAndPopulateGraphicsState)
                            {
                                this.wtenx.SetClipRect(clipAreaRect);
                            }

                            DrawData lineMask0 = null;
                            ColorRD lineMaskClearColor;
                            double lineWidth;
                            double[] misc;
                            // The line renderer builds its mask with the SC variant and needs
                            // BeginStencilTest after filling the stencil; m_rd uses the same
                            // clear, fill and remove sequence with wtemm.
                            if (series.m_lineMask != null)
                            {
                                if (useLineRenderer)
                                {
                                    lineMask0 = this.AdjustTheBarClippingDisplayRegionSC(series, minPlotROI, maxPlotROI, top, height);
                                }
                                else
                                {
                                    lineMask0 = this.AdjustTheBarClippingDisplayRegion(series, minPlotROI, maxPlotROI, top, height);
                                }

                                if (iterationPhase)
                                {
                                    if (useLineRenderer)
                                    {
                                        this.wtenx.ClearStencil(this.wteif);
                                        this.wtenx.DrawDataAsStencil(this.wtenz);
                                        this.wtenx.ClearDataFromStencil((object)lineMask0 as LineFillDrawData);
                                        this.wtenx.BeginStencilTest();
                                        object stencilData = lineMask0;
                                        DrawData.DisposeAndNull(ref stencilData);
                                    }
                                    else
                                    {
                                        this.m_rd.ClearStencil(this.wteif, 0);
                                        this.m_rd.DrawDataAsStencil(this.wtemm);
                                        this.m_rd.ClearDataFromStencil(lineMask0);
                                    }
                                    DrawData.DisposeAndNull(ref lineMask0);
                                }
                                else
                                {
                                    // In the gathering phase the mask is kept; a series without a
                                    // mask adds null below, so list indexes stay aligned with pcrd
                                    // and the others.
                                    lineMask.Add(lineMask0);
                                }
                            }
                            else
                            {
                                series.cachedMask = null;
                                lineMask.Add(null);
                            }

                            if (iterationPhase && !clearAndPopulateGraphicsState)
                            {
                                this.wtenx.SetClipRect(clipAreaRect);
                            }

                            lineMaskClearColor = series.m_clearColor;
                            lineWidth = series.m_dLineWidth;
                            // Blink highlighting sets m_highlight, increments wtefo and uses wtefb
                            // as the color; other modes use m_highlightColor. Both add 2 to the
                            // line width.
                            if (series.IsHighlighted())
                            {
                                if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    series.m_highlight = true;
                                    this.wtefo++;
                                    lineMaskClearColor = this.wtefb;
                                }
                                else
                                {
                                    lineMaskClearColor = series.m_highlightColor;
                                }
                                lineWidth += 2;
                            }

                            // Nine values per series; misc[3] is the Y axis minimum minus the
                            // series offset, for example 10 - 2 = 8, and misc[8] is the possibly
                            // widened line width.
                            misc = new double[9];
                            misc[0] = minPlotROI;
                            misc[1] = series.m_graphStartIndex;
                            misc[2] = series.m_graphEndIndex;
                            misc[3] = series.m_axisY.m_dMinimum - series.m_dOffset;
                            misc[4] = series.m_graphRenderStart;
                            misc[5] = series.m_graphRenderEnd;
                            misc[6] = series.m_realEndIndex;
                            misc[7] = series.m_cachedRealPointCount;
                            misc[8] = lineWidth;

                            pcrd.Add(series.m_digitalRectangles);
                            dimensions.Add(misc);
                            rt.Add(series.m_digitalRectTypes);
                            col.Add(lineMaskClearColor);

                            // After drawing one series the clip goes back to the segment rectangle
                            // and antialiasing is turned off; the stencil is disabled only for a
                            // masked series.
                            if (iterationPhase)
                            {
                                if (useLineRenderer)
                                {
                                    this.wtenx.RenderRectangles(pcrd, col, dimensions, rt, clipArea, lineMask, this.wteif, this.wtenz, ref this.m_viewXY.m_volumeData_2DRects, clearAndPopulateGraphicsState, i);
                                    this.wtenx.SetClipRect(graphSegment_rectRD);
                                    this.wtenx.EnableAntiAlias(false);
                                    if (series.m_lineMask != null)
                                    {
                                        this.wtenx.DisableStencil();
                                    }
                                }
                                else
                                {
                                    this.m_rd.RenderRectangles(pcrd, col, dimensions, rt, clipArea, lineMask, this.wteif, this.wtemm, ref this.m_viewXY.m_volumeData_2DRects, i);
                                    this.m_rd.SetClipRect(graphSegment_rectRD);
                                    this.m_rd.EnableAntiAlias(false);
                                    if (series.m_lineMask != null)
                                    {
                                        this.m_rd.DisableStencil();
                                    }
                                }

                                this.DrawPointLineSeriesMouseFocusVisuals(minPlotROI, maxPlotROI, series, renderingLoop, loopPath);

                                // Clearing the lists lets the next series' call see only its own
                                // data.
                                pcrd.Clear();
                                col.Clear();
                                dimensions.Clear();
                                rt.Clear();
                                clipArea.Clear();
                                lineMask.Clear();
                            }
                        }
                    }
                }
            }

            // In the gathering phase everything collected is drawn by one call, with -1 as the
            // index.
            if (!iterationPhase)
            {
                if (useLineRenderer)
                {
                    this.wtenx.RenderRectangles(pcrd, col, dimensions, rt, clipArea, lineMask, this.wteif, this.wtenz, ref this.m_viewXY.m_volumeData_2DRects, clearAndPopulateGraphicsState, -1);
                }
                else
                {
                    this.m_rd.RenderRectangles(pcrd, col, dimensions, rt, clipArea, lineMask, this.wteif, this.wtemm, ref this.m_viewXY.m_volumeData_2DRects, -1);
                }
            }

            // The line renderer path returns here, so the cull mode reset below applies only to
            // m_rd.
            if (useLineRenderer)
            {
                this.wtenx.SetClipRect(RectangleRD.Empty);
                this.wtenx.EnableAntiAlias(false);
                return;
            }

            this.m_rd.SetClipRect(RectangleRD.Empty);
            this.m_rd.EnableAntiAlias(false);
            this.m_rd.SetRenderState(RenderState.CullMode, Cull.CounterClockwise);
        }

        /// <summary>
        /// For each of the first axisCount X axes, the drawing is clipped to the axis's grid
        /// segment band when its index is valid. Y ranges are then set for each layout segment with
        /// renderingLoop 0 and loopPath 1. axisIndex goes where SegmentDrawLoop passes innerWidth.
        /// </summary>
        private void DrawChartGridLine(int axisCount)
        {
            for (int axisIndex = 0; axisIndex < axisCount; axisIndex++)
            {
                AxisX ax = this.m_viewXY.m_listXAxes[axisIndex];
                int gsegidx = ax.m_iGridSegmentIndex;
                bool clipRectSet = false;

                // The clip takes left and width from the axis outer rectangle and the vertical
                // extent from the segment info; for example, top 40 and bottom 240 give a height
                // of 200.
                if (gsegidx >= 0 && gsegidx < this.m_viewXY.m_GraphSegmentInfo.SegmentCount)
                {
                    ax.m_colorBand_OuterRectangle = this.CalculateAxisOuterRectangle(ax);
                    RectangleRD b = new RectangleRD(ax.m_colorBand_OuterRectangle.Left, this.m_viewXY.m_GraphSegmentInfo.SegmentTops[gsegidx], ax.m_colorBand_OuterRectangle.Width, this.m_viewXY.m_GraphSegmentInfo.SegmentBottoms[gsegidx] - this.m_viewXY.m_GraphSegmentInfo.SegmentTops[gsegidx]);
                    this.m_rd.SetClipRect(b);
                    clipRectSet = true;
                }

                // Each layout segment sets its own range; a null or empty segpath falls back to
                // the axis minimum and maximum with segment 0.
                if (ax.m_layoutSegment.segpath != null && 0 < ax.m_layoutSegment.segpath.Count)
                {
                    for (int i = 0; i < ax.m_layoutSegment.segpath.Count; i++)
                    {
                        // m_iDrawSegmentIndex is set before each call so code reading it during
                        // the call sees segment i.
                        ax.m_iDrawSegmentIndex = i;

                        this.SetMultiSeriesYRange(ax, 0, 1, ax.m_layoutSegment.segpath[i].minPlotROI, ax.m_layoutSegment.segpath[i].maxPlotROI, axisIndex, ax.m_layoutSegment.segpath[i]);
                    }
                }
                else
                {
                    ax.m_iDrawSegmentIndex = 0;

                    this.SetMultiSeriesYRange(ax, 0, 1, ax.m_dMinimum, ax.m_dMaximum, axisIndex, null);
                }

                // The clip is cleared only when this axis set one.
                if (clipRectSet)
                {
                    this.m_rd.SetClipRect(RectangleRD.Empty);
                }
            }
        }

        /// <summary>
        /// Returns the margin border rectangle, grown by one pixel on every side when the margin
        /// border is visible. Example: 100,50,600,400 becomes 99,49,602,402.
        /// </summary>
        private RectangleRD CalculateAxisOuterRectangle(AxisX axisX)
        {
            RectangleRD rect = this.m_viewXY.MarginBorderRect_;
            if (this.m_viewXY.m_tbMarginBorder.IsVisible())
            {
                rect.X -= 1;
                rect.Y -= 1;
                rect.Width += 2;
                rect.Height += 2;
            }
            return rect;
        }

        /// <summary>
        /// Draws the annotations of axisX whose behind flag and render-behind-axes flag match the
        /// two arguments. wtemu is cleared first, so the final batch holds only the text of
        /// layer-grouped annotations drawn in this call. Each annotation that draws a non-empty
        /// rectangle is added to wteml once, with no duplicates.
        /// </summary>
        private void DrawAnnotationsAtAxisXY(AxisX axisX, double minPlotROI, double maxPlotROI, int renderingLoop, int loopPath, RectangleRD renderRect,
            bool drawBorderFlag, bool annotationIsBehindFlag, GraphSegment_Common graphSegmentConflict = null)
        {
            this.wtemu.Clear();

            foreach (AnnotationXY ax in this.m_viewXY.m_listAnnotations)
            {
                if (ax != null)
                {
                    // Border size variables are updated for every non-null annotation, including
                    // those filtered out next.
                    ax.UpdateBorderSizeAdjustmentVariables(this.m_viewXY);
                }

                if (ax.m_bVisible
                    && ax.m_axisX == axisX
                    && ax.m_bBehind == annotationIsBehindFlag
                    && ax.m_bRenderBehindAxes == drawBorderFlag)
                {
                    // Text items from an earlier draw are cleared so the annotation holds only
                    // what this draw produces.
                    ax.m_batchTextDrawItems.Clear();

                    if (this.DrawAnnotationAtAxisXY(minPlotROI, maxPlotROI, renderingLoop, loopPath, renderRect, ax, graphSegmentConflict) != RectangleRD.Empty)
                    {
                        // Optimization.
                        if (ax.m_bLayerGrouping)
                        {
                            // Layer-grouped annotations hand their text to the shared batch
                            // instead of drawing it one by one.
                            this.wtemu.AddRange(ax.m_batchTextDrawItems);
                        }
                        if (!this.wteml.Contains(ax))
                        {
                            this.wteml.Add(ax);
                        }
                    }
                }
            }

            // Optimization.
            this.m_rd.DrawRotatedStringBatch(this.wtemu, false);
        }
    }
}
