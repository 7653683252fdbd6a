// Written from its callers: the chart's drawing steps under the names the two halves call them by. 011 and 025 hold
// two reconstructions of one chart; a step one half calls under a name the other half (or a renamed 011 file) holds
// under another is forwarded to that step (matched by its parameters and by where it is called in the frame).
namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart
    {
        /// <summary>The callers' name of FitRectangleToLegendBox.</summary>
        internal static bool AID(global::Arction.Wpf.Charting.Views.LegendBoxBase legendBox, ref System.Drawing.RectangleF rectangle, bool ignoreScrollBars)
        {
            global::Arction.RenderingDefinitions.RectangleRD t_rectangle = rectangle;
            var result = FitRectangleToLegendBox(legendBox, ref t_rectangle, ignoreScrollBars);
            rectangle = t_rectangle;
            return result;
        }

        /// <summary>The callers' name of m_createXAxisTitleDrawItem.</summary>
        internal global::Arction.RenderingDefinitions.BatchTextDrawItem AddAxisTitleBatchDrawItem(global::Arction.Wpf.Charting.Axes.AxisX axis, global::Arction.Wpf.Charting.Titles.AxisXTitle title, float f_y, ref global::System.Collections.Generic.List<global::Arction.RenderingDefinitions.BatchTextDrawItem> textDrawingList, bool bShadowOnly)
        {
            return m_createXAxisTitleDrawItem(axis, title, f_y, ref textDrawingList, bShadowOnly);
        }

        /// <summary>The engine's mask of a series' clip areas (the callers' name of CreateStencilClearingData, 011's dmwuo).</summary>
        internal global::Arction.RenderingEngine.DrawData AdjustTheBarClippingDisplayRegion(global::Arction.Wpf.Charting.SeriesXY.SeriesBaseXY series, double f_XAxisMin, double f_XAxisMax, float f_yTop, float f_height)
        {
            return CreateStencilClearingData(series, f_XAxisMin, f_XAxisMax, f_yTop, f_height);
        }

        /// <summary>The same mask as the vector export's path (its useLineRenderer pass; the callers' name of dmxbr).</summary>
        internal global::Arction.RenderingEngine.DrawData AdjustTheBarClippingDisplayRegionSC(global::Arction.Wpf.Charting.SeriesXY.SeriesBaseXY series, double f_XAxisMin, double f_XAxisMax, float f_yTop, float f_height)
        {
            return dmxbr(series, f_XAxisMin, f_XAxisMax, f_yTop, f_height);
        }

        /// <summary>The callers' name of FitRectangleToLegendBox.</summary>
        internal static bool AdjustToClip(global::Arction.Wpf.Charting.Views.LegendBoxBase legendBox, ref System.Drawing.RectangleF rectangle, bool ignoreScrollBars)
        {
            global::Arction.RenderingDefinitions.RectangleRD t_rectangle = rectangle;
            var result = FitRectangleToLegendBox(legendBox, ref t_rectangle, ignoreScrollBars);
            rectangle = t_rectangle;
            return result;
        }

        /// <summary>The callers' name of DrawStockStickSeriesWithoutAxes.</summary>
        internal void AutosizeX2DOhlc(global::Arction.Wpf.Charting.Axes.AxisX axisX, double axisXRenderStart, double axisXRenderSize, int directionX, double axisYRenderStart, int directionY, bool drawBehindLineSeries)
        {
            DrawStockStickSeriesWithoutAxes(axisX, axisXRenderStart, axisXRenderSize, directionX, axisYRenderStart, directionY, drawBehindLineSeries);
        }

        /// <summary>The callers' name of DrawVisibleHighLowAndAreaSeries.</summary>
        internal void AutosizeX3DSc(global::Arction.Wpf.Charting.Axes.AxisX axisX, double axisMin, double axisMax, int layer, double position, int segment)
        {
            DrawVisibleHighLowAndAreaSeries(axisX, axisMin, axisMax, layer, position, segment);
        }

        /// <summary>The callers' name of DrawXSegment.</summary>
        internal void AutosizeZ3DSc(global::Arction.Wpf.Charting.Axes.AxisX axisX, double scaleInX, double isometricScaleInY, int viewIndex, double axisXOffsetFromSegmentLeftEdge, int axisXIndex, bool drawGridSeries)
        {
            DrawXSegment(axisX, scaleInX, isometricScaleInY, viewIndex, axisXOffsetFromSegmentLeftEdge, axisXIndex, drawGridSeries);
        }

        /// <summary>The callers' name of fillSurfaceColorRect.</summary>
        internal void BWC(global::Arction.Wpf.Charting.SurfaceFillStyle fillStyle, global::System.Drawing.RectangleF rect, global::Arction.Wpf.Charting.Fill fill, global::System.Drawing.RectangleF rectSeries)
        {
            fillSurfaceColorRect(fillStyle, rect, fill, rectSeries);
        }

        /// <summary>The callers' name of RequestResize.</summary>
        internal void BYC(double width, double height, bool immediate)
        {
            RequestResize(width, height, immediate);
        }

        /// <summary>The callers' name of BFD.</summary>
        internal void BackgroundFillAndBorderDraw(global::System.Drawing.RectangleF rectOriginal, global::Arction.Wpf.Charting.PointFloat pfRenderOrigin, global::Arction.Wpf.Charting.Fill fill, bool bUseClipping, global::System.Drawing.RectangleF rectClip, double dRotationDeg, global::Arction.RenderingDefinitions.BorderType border, float fBorderWidth, global::System.Drawing.Color borderLeftTopColor, global::System.Drawing.Color borderRightBottomColor, bool bApplyBitmapOnlyToBorder)
        {
            BFD(rectOriginal, pfRenderOrigin, fill, bUseClipping, rectClip, dRotationDeg, border, fBorderWidth, borderLeftTopColor, borderRightBottomColor, bApplyBitmapOnlyToBorder);
        }

        /// <summary>The callers' name of RenderIntensitySeries.</summary>
        internal void CGD(global::Arction.Wpf.Charting.Axes.AxisX axisX, double dMin, double dMax, int iViewIndex, double dValue, int iMode, bool bForceRebuild)
        {
            RenderIntensitySeries(axisX, dMin, dMax, iViewIndex, dValue, iMode, bForceRebuild);
        }

        /// <summary>The callers' name of UpdateYAxesLayoutIfNeeded.</summary>
        internal void CalcEech2DYAxisLayout(int width, int height, int marginLeft, int marginRight, int marginTop, int marginBottom, global::Arction.Wpf.Charting.YAxesLayout layout)
        {
            UpdateYAxesLayoutIfNeeded(width, height, marginLeft, marginRight, marginTop, marginBottom, layout);
        }

        /// <summary>The callers' name of dmwww.</summary>
        internal global::Arction.Wpf.Charting.PointFloat CalcLocationCoordinatesForText_FromMinima(global::Arction.Wpf.Charting.Titles.BorderedFilledTitle title, ref global::Arction.RenderingDefinitions.Alignment vertAlign, ref global::Arction.RenderingDefinitions.Alignment horizAlign)
        {
            return dmwww(title, ref vertAlign, ref horizAlign);
        }

        /// <summary>The callers' name of CreateErrorBarDrawData.</summary>
        internal void CalculateErrorBarDrawData(global::Arction.Wpf.Charting.SeriesXY.PointLineSeriesBase series, double minimum, double maximum, int axisParallelIndex, double axisRenderStart, int directionY, int startIndex)
        {
            CreateErrorBarDrawData(series, minimum, maximum, axisParallelIndex, axisRenderStart, directionY, startIndex);
        }

        /// <summary>The callers' name of RenderYAxisMiniScale.</summary>
        internal void CalculateMiniScale(global::Arction.Wpf.Charting.Axes.AxisY yAxis, float graphTop, float graphBottom, int offsetX, int offsetY, ref global::System.Collections.Generic.List<global::Arction.RenderingDefinitions.BatchTextDrawItem> textItems)
        {
            RenderYAxisMiniScale(yAxis, graphTop, graphBottom, offsetX, offsetY, ref textItems);
        }

        /// <summary>The callers' name of HGD.</summary>
        internal void CalculatePointLineSeries(global::Arction.Wpf.Charting.Axes.AxisX axisX, double valueMin, double valueMax, int viewIndex, double position, int mode, bool refresh)
        {
            HGD(axisX, valueMin, valueMax, viewIndex, position, mode, refresh);
        }

        /// <summary>The callers' name of PrepareSeriesAxisX.</summary>
        internal static void CalculateReferencesForStockSeriesEventMarkers(global::Arction.Wpf.Charting.SeriesXY.SeriesBaseXY series, double minimum, double maximum, int rangeIndex, ref int width, ref float left, ref float right, out global::Arction.Wpf.Charting.Axes.AxisX axisX, ref double convertedMinimum, ref double convertedMaximum, out double scale)
        {
            PrepareSeriesAxisX(series, minimum, maximum, rangeIndex, ref width, ref left, ref right, out axisX, ref convertedMinimum, ref convertedMaximum, out scale);
        }

        /// <summary>The callers' name of dmwye.</summary>
        internal void CalculateStockSeriesDrawData(global::Arction.Wpf.Charting.SeriesXY.StockSeries series, double minimum, double maximum, int pass, double startValue)
        {
            dmwye(series, minimum, maximum, pass, startValue);
        }

        /// <summary>The callers' name of OKD.</summary>
        internal global::Arction.RenderingDefinitions.BatchTextDrawItem CalculateTitlePositions(global::Arction.Wpf.Charting.Axes.AxisY axis, global::Arction.Wpf.Charting.Titles.AxisYTitle title, int axisPosition, float top, float bottom, ref global::System.Collections.Generic.List<global::Arction.RenderingDefinitions.BatchTextDrawItem> items)
        {
            return OKD(axis, title, axisPosition, top, bottom, ref items);
        }

        /// <summary>The callers' name of ApplyWallColors.</summary>
        internal void ChangeWallColoring(global::Arction.Wpf.Charting.Views.View3D.View3D view3D, global::System.Windows.Media.Color ambientColor, global::System.Windows.Media.Color diffuseColor, global::System.Windows.Media.Color emissiveColor, global::System.Windows.Media.Color specularColor, float specularPower, global::System.Windows.Media.Color firstGridColor, global::System.Windows.Media.Color secondGridColor)
        {
            ApplyWallColors(view3D, ambientColor, diffuseColor, emissiveColor, specularColor, specularPower, firstGridColor, secondGridColor);
        }

        /// <summary>The outline path of a stock series' clip areas for the vector painter, excluded from the graph area's clip.</summary>
        internal RenderPath CreateStockSeriesClipPath(global::Arction.Wpf.Charting.SeriesXY.StockSeries series, double viewMinimum, double viewMaximum, float top, float height)
        {
            return SeriesClipAreaItem(series, viewMinimum, viewMaximum, top, height);
        }

        /// <summary>The callers' name of TrackCursorOnPointLineSeries.</summary>
        internal void CursorTBTrackingMarkHairCrossCalculations(global::Arction.Wpf.Charting.Axes.AxisX axisX, double axisMin, double axisMax, global::Arction.Wpf.Charting.Views.ViewXY.LineSeriesCursor cursor, global::System.Collections.Generic.List<global::Arction.RenderingDefinitions.PointInt> trackPoints, ref bool nearestFound, ref double nearestValue, double targetX, ref double nearestDistance, global::Arction.Wpf.Charting.SeriesXY.PointLineSeriesBase series, ref float cursorX, ref global::Arction.Wpf.Charting.LineSeriesCoordinateSolveResult solveResult, bool drawToRenderer)
        {
            TrackCursorOnPointLineSeries(axisX, axisMin, axisMax, cursor, trackPoints, ref nearestFound, ref nearestValue, targetX, ref nearestDistance, series, ref cursorX, ref solveResult, drawToRenderer);
        }

        /// <summary>The callers' name of CreatePaletteStepFill.</summary>
        internal static global::Arction.Wpf.Charting.Fill DBD(global::Arction.Wpf.Charting.SurfaceFillStyle fillStyle, global::Arction.Wpf.Charting.ValueRangePalette palette, global::System.Collections.Generic.List<global::Arction.Wpf.Charting.PaletteStep> steps, global::System.Drawing.Color toneColor, int iStepIndex, bool bHorizontal, bool bReversed)
        {
            return CreatePaletteStepFill(fillStyle, palette, steps, toneColor, iStepIndex, bHorizontal, bReversed);
        }

        /// <summary>The callers' name of DrawPaletteLegend.</summary>
        internal void DLD(int offsetX, int offsetY, int spacing, object series, bool topDown, double separatorWidth, global::System.Drawing.Color baseColor, global::Arction.Wpf.Charting.SurfaceFillStyle fillStyle, global::Arction.Wpf.Charting.ValueRangePalette palette, global::Arction.Wpf.Charting.Views.LegendBoxBase legendBox, global::Arction.RenderingDefinitions.PointInt location, global::System.Collections.Generic.List<global::A.ZG> placedLabels, global::System.Collections.Generic.List<global::Arction.RenderingDefinitions.BatchTextDrawItem> textItems)
        {
            DrawPaletteLegend(offsetX, offsetY, spacing, series, topDown, separatorWidth, baseColor, fillStyle, palette, legendBox, location, placedLabels, textItems);
        }

        /// <summary>The callers' name of dmwyg.</summary>
        internal void DisableVolatileBatchingInSeriesSegment(global::Arction.Wpf.Charting.Axes.AxisX axisX, global::Arction.Wpf.Charting.fxpkc drawType, int pass, global::Arction.RenderingDefinitions.RectangleRD graphArea)
        {
            dmwyg(axisX, drawType, pass, graphArea);
        }

        /// <summary>The callers' name of PIDrawIntensityStencil.</summary>
        internal void DisableVolatileSeriesBatchingInAutoRangingGraphSegment(global::Arction.Wpf.Charting.Axes.AxisX axisX, double xStart, double xEnd, int iSegment, double bottom, int gridOffset, bool bUpdateXY)
        {
            PIDrawIntensityStencil(axisX, xStart, xEnd, iSegment, bottom, gridOffset, bUpdateXY);
        }

        /// <summary>The callers' name of RenderAnnotation.</summary>
        internal global::Arction.RenderingDefinitions.RectangleRD DrawAnnotationAtAxisXY(double minimum, double maximum, int axisIndex, int segmentIndex, global::Arction.RenderingDefinitions.RectangleRD rect, global::Arction.Wpf.Charting.Annotations.AnnotationXY annotation, global::Arction.Wpf.Charting.fxplx segment)
        {
            return RenderAnnotation(minimum, maximum, axisIndex, segmentIndex, rect, annotation, segment);
        }

        /// <summary>The callers' name of BFD.</summary>
        internal void DrawBackground(global::System.Drawing.RectangleF rectOriginal, global::Arction.Wpf.Charting.PointFloat pfRenderOrigin, global::Arction.Wpf.Charting.Fill fill, bool bUseClipping, global::System.Drawing.RectangleF rectClip, double dRotationDeg, global::Arction.RenderingDefinitions.BorderType border, float fBorderWidth, global::System.Drawing.Color borderLeftTopColor, global::System.Drawing.Color borderRightBottomColor, bool bApplyBitmapOnlyToBorder)
        {
            BFD(rectOriginal, pfRenderOrigin, fill, bUseClipping, rectClip, dRotationDeg, border, fBorderWidth, borderLeftTopColor, borderRightBottomColor, bApplyBitmapOnlyToBorder);
        }

        /// <summary>The callers' name of DrawBand.</summary>
        internal void DrawBandHorizontal(global::Arction.Wpf.Charting.Axes.AxisX axisX, global::Arction.RenderingDefinitions.RectangleRD rectSeriesRange, bool bLimitYToStackSegment, global::Arction.Wpf.Charting.BarSeriesComparer comparer)
        {
            DrawBand(axisX, rectSeriesRange, bLimitYToStackSegment, comparer);
        }

        /// <summary>The callers' name of DrawBand.</summary>
        internal void DrawBandVertical(global::Arction.Wpf.Charting.Axes.AxisX axisX, global::Arction.RenderingDefinitions.RectangleRD rectSeriesRange, bool bLimitYToStackSegment, global::Arction.Wpf.Charting.BarSeriesComparer comparer)
        {
            DrawBand(axisX, rectSeriesRange, bLimitYToStackSegment, comparer);
        }

        /// <summary>The callers' name of RenderErrorBar.</summary>
        internal void DrawBar(global::Arction.Wpf.Charting.SeriesXY.PointLineSeriesBase seriesBase, int axisParallelIndex, float axisRectLeft, bool shiftData)
        {
            RenderErrorBar(seriesBase, axisParallelIndex, axisRectLeft, shiftData);
        }

        /// <summary>The callers' name of Draw_BarChart.</summary>
        internal void DrawBarChartX(global::Arction.Wpf.Charting.Axes.AxisX axisX, global::Arction.RenderingDefinitions.RectangleRD rectGraph, global::Arction.Wpf.Charting.ScaleBreakStep scaleBreakStep)
        {
            Draw_BarChart(axisX, rectGraph, scaleBreakStep);
        }

        /// <summary>The callers' name of Draw_BarChart.</summary>
        internal void DrawBarChartY(global::Arction.Wpf.Charting.Axes.AxisX axisX, global::Arction.RenderingDefinitions.RectangleRD rectGraph, global::Arction.Wpf.Charting.ScaleBreakStep scaleBreakStep)
        {
            Draw_BarChart(axisX, rectGraph, scaleBreakStep);
        }

        /// <summary>The callers' name of BFD.</summary>
        internal void DrawBorderAndFill(global::System.Drawing.RectangleF rectOriginal, global::Arction.Wpf.Charting.PointFloat pfRenderOrigin, global::Arction.Wpf.Charting.Fill fill, bool bUseClipping, global::System.Drawing.RectangleF rectClip, double dRotationDeg, global::Arction.RenderingDefinitions.BorderType border, float fBorderWidth, global::System.Drawing.Color borderLeftTopColor, global::System.Drawing.Color borderRightBottomColor, bool bApplyBitmapOnlyToBorder)
        {
            BFD(rectOriginal, pfRenderOrigin, fill, bUseClipping, rectClip, dRotationDeg, border, fBorderWidth, borderLeftTopColor, borderRightBottomColor, bApplyBitmapOnlyToBorder);
        }

        /// <summary>The callers' name of BFD.</summary>
        internal void DrawBox(global::System.Drawing.RectangleF rectOriginal, global::Arction.Wpf.Charting.PointFloat pfRenderOrigin, global::Arction.Wpf.Charting.Fill fill, bool bUseClipping, global::System.Drawing.RectangleF rectClip, double dRotationDeg, global::Arction.RenderingDefinitions.BorderType border, float fBorderWidth, global::System.Drawing.Color borderLeftTopColor, global::System.Drawing.Color borderRightBottomColor, bool bApplyBitmapOnlyToBorder)
        {
            BFD(rectOriginal, pfRenderOrigin, fill, bUseClipping, rectClip, dRotationDeg, border, fBorderWidth, borderLeftTopColor, borderRightBottomColor, bApplyBitmapOnlyToBorder);
        }

        /// <summary>The callers' name of DrawRect.</summary>
        internal void DrawBoxXY(global::Arction.RenderingDefinitions.RectangleRD rect, global::Arction.Wpf.Charting.PointFloat origin, global::Arction.Wpf.Charting.Fill fill, bool bClip, global::Arction.RenderingDefinitions.RectangleRD rectClip, double angle, global::Arction.RenderingDefinitions.BorderType border, float fBorderThickness, global::Arction.RenderingDefinitions.ColorRD borderInnerColor, global::Arction.RenderingDefinitions.ColorRD borderOuterColor, bool bBorderLinePatternScaling)
        {
            DrawRect(rect, origin, fill, bClip, rectClip, angle, border, fBorderThickness, borderInnerColor, borderOuterColor, bBorderLinePatternScaling);
        }

        /// <summary>The callers' name of dmxam.</summary>
        internal void DrawChartVolume(global::Arction.Wpf.Charting.Axes.AxisX xAxis, double dMinimum, double dMaximum, bool bBehind, int iAxisPos)
        {
            dmxam(xAxis, dMinimum, dMaximum, bBehind, iAxisPos);
        }

        /// <summary>The callers' name of dmxco.</summary>
        internal void DrawCheckSurface(object series, int checkboxX, int checkboxY, int scaleThickness, global::Arction.Wpf.Charting.Views.LegendBoxBase legendBox)
        {
            dmxco(series, checkboxX, checkboxY, scaleThickness, legendBox);
        }

        /// <summary>The callers' name of BFD.</summary>
        internal void DrawFillRect(global::System.Drawing.RectangleF rectOriginal, global::Arction.Wpf.Charting.PointFloat pfRenderOrigin, global::Arction.Wpf.Charting.Fill fill, bool bUseClipping, global::System.Drawing.RectangleF rectClip, double dRotationDeg, global::Arction.RenderingDefinitions.BorderType border, float fBorderWidth, global::System.Drawing.Color borderLeftTopColor, global::System.Drawing.Color borderRightBottomColor, bool bApplyBitmapOnlyToBorder)
        {
            BFD(rectOriginal, pfRenderOrigin, fill, bUseClipping, rectClip, dRotationDeg, border, fBorderWidth, borderLeftTopColor, borderRightBottomColor, bApplyBitmapOnlyToBorder);
        }

        /// <summary>The callers' name of RenderBackground.</summary>
        internal void DrawFill_Internal_RectClosed_WaferLine(global::System.Drawing.RectangleF rectPic, global::Arction.Wpf.Charting.PointFloat backCenterCoord, double backAngle, global::Arction.Wpf.Charting.Fill fill, bool drawStencilMask, bool offScreenFrameBuffer)
        {
            RenderBackground(rectPic, backCenterCoord, backAngle, fill, drawStencilMask, offScreenFrameBuffer);
        }

        /// <summary>The callers' name of DrawRect.</summary>
        internal void DrawFill_Internal_RectClosed_WaferLineJoined(global::Arction.RenderingDefinitions.RectangleRD rect, global::Arction.Wpf.Charting.PointFloat origin, global::Arction.Wpf.Charting.Fill fill, bool bClip, global::Arction.RenderingDefinitions.RectangleRD rectClip, double angle, global::Arction.RenderingDefinitions.BorderType border, float fBorderThickness, global::Arction.RenderingDefinitions.ColorRD borderInnerColor, global::Arction.RenderingDefinitions.ColorRD borderOuterColor, bool bBorderLinePatternScaling)
        {
            DrawRect(rect, origin, fill, bClip, rectClip, angle, border, fBorderThickness, borderInnerColor, borderOuterColor, bBorderLinePatternScaling);
        }

        /// <summary>The callers' name of DrawSegments.</summary>
        internal void DrawFreeformPointLineSeries(global::Arction.Wpf.Charting.Axes.AxisX axisX, double axisScaleInX, double axisScaleInY, int viewIndex, int maximumLineSamples)
        {
            DrawSegments(axisX, axisScaleInX, axisScaleInY, viewIndex, maximumLineSamples);
        }

        /// <summary>The callers' name of DrawRect.</summary>
        internal void DrawLabelBorder(global::Arction.RenderingDefinitions.RectangleRD rect, global::Arction.Wpf.Charting.PointFloat origin, global::Arction.Wpf.Charting.Fill fill, bool bClip, global::Arction.RenderingDefinitions.RectangleRD rectClip, double angle, global::Arction.RenderingDefinitions.BorderType border, float fBorderThickness, global::Arction.RenderingDefinitions.ColorRD borderInnerColor, global::Arction.RenderingDefinitions.ColorRD borderOuterColor, bool bBorderLinePatternScaling)
        {
            DrawRect(rect, origin, fill, bClip, rectClip, angle, border, fBorderThickness, borderInnerColor, borderOuterColor, bBorderLinePatternScaling);
        }

        /// <summary>The callers' name of dmxbt.</summary>
        internal void DrawLegendBoxesPerSeg(global::Arction.Wpf.Charting.Axes.AxisX axisX, double xMin, double xMax, int pass, global::Arction.RenderingDefinitions.RectangleRD rectGraph, bool behind, bool unusedFlag)
        {
            dmxbt(axisX, xMin, xMax, pass, rectGraph, behind, unusedFlag);
        }

        /// <summary>The callers' name of RenderPaletteScale.</summary>
        internal void DrawNonIntensityLegendScale(int scaleX, int scaleY, int labelOffsetY, object series, double contourWidth, global::Arction.RenderingDefinitions.ColorRD color, global::Arction.Wpf.Charting.SurfaceFillStyle fillStyle, global::Arction.Wpf.Charting.ValueRangePalette palette, global::Arction.Wpf.Charting.Views.LegendBoxBase legendBox, global::Arction.RenderingDefinitions.PointInt origin, global::System.Collections.Generic.List<global::Arction.Wpf.Charting.fxplb> labels, global::System.Collections.Generic.List<global::Arction.RenderingDefinitions.BatchTextDrawItem> textItems)
        {
            RenderPaletteScale(scaleX, scaleY, labelOffsetY, series, contourWidth, color, fillStyle, palette, legendBox, origin, labels, textItems);
        }

        /// <summary>The callers' name of RegSeriesEventMarkers.</summary>
        internal void DrawPointLineSeriesMouseFocusVisuals(double dValueMin, double dValueMax, global::Arction.Wpf.Charting.SeriesXY.SeriesBaseXY seriesXY, int iMode, int optAnimationStep)
        {
            RegSeriesEventMarkers(dValueMin, dValueMax, seriesXY, iMode, optAnimationStep);
        }

        /// <summary>The callers' name of RenderBackground.</summary>
        internal void DrawRectColorOrGradient(global::System.Drawing.RectangleF rectPic, double backAngle, global::Arction.Wpf.Charting.Fill fill, bool drawStencilMask, bool offScreenFrameBuffer)
        {
            RenderBackground(rectPic, backAngle, fill, drawStencilMask, offScreenFrameBuffer);
        }

        /// <summary>The callers' name of AFD.</summary>
        internal void DrawRectangleWithRectFillStyle(global::System.Drawing.RectangleF rectOriginal, global::Arction.Wpf.Charting.Fill pFill, bool bUseClipping, global::System.Drawing.RectangleF rectClip)
        {
            AFD(rectOriginal, pFill, bUseClipping, rectClip);
        }

        /// <summary>The callers' name of dmwuy.</summary>
        internal void DrawSweepRectangle__(global::Arction.Wpf.Charting.Axes.AxisX axisX, global::Arction.Wpf.Charting.fxpkc drawPhase, double rangeMin, double rangeMax, int drawMode, global::Arction.RenderingDefinitions.RectangleRD clipRect, bool bForceUpdate)
        {
            dmwuy(axisX, drawPhase, rangeMin, rangeMax, drawMode, clipRect, bForceUpdate);
        }

        /// <summary>The callers' name of dmwwv.</summary>
        internal global::Arction.RenderingDefinitions.BatchTextDrawItem DrawTextExternal(global::Arction.Wpf.Charting.Axes.AxisY axis, global::Arction.Wpf.Charting.Titles.AxisYTitle title, int axisPosition, float top, float bottom, ref global::System.Collections.Generic.List<global::Arction.RenderingDefinitions.BatchTextDrawItem> items, ref global::System.Collections.Generic.List<global::Arction.RenderingDefinitions.BatchTextDrawItem> titleItems)
        {
            return dmwwv(axis, title, axisPosition, top, bottom, ref items, ref titleItems);
        }

        /// <summary>The callers' name of BFD.</summary>
        internal void DrawTitleRectangle(global::System.Drawing.RectangleF rectOriginal, global::Arction.Wpf.Charting.PointFloat pfRenderOrigin, global::Arction.Wpf.Charting.Fill fill, bool bUseClipping, global::System.Drawing.RectangleF rectClip, double dRotationDeg, global::Arction.RenderingDefinitions.BorderType border, float fBorderWidth, global::System.Drawing.Color borderLeftTopColor, global::System.Drawing.Color borderRightBottomColor, bool bApplyBitmapOnlyToBorder)
        {
            BFD(rectOriginal, pfRenderOrigin, fill, bUseClipping, rectClip, dRotationDeg, border, fBorderWidth, borderLeftTopColor, borderRightBottomColor, bApplyBitmapOnlyToBorder);
        }

        /// <summary>The callers' name of UFD.</summary>
        internal void DrawXAxisGrid(global::Arction.Wpf.Charting.Axes.AxisX axis, int passIndex, int reserved, float graphTop, float graphHeight, int axisIndex, double minimum, double maximum, bool highlight, bool drawNibs, bool drawAxis, bool drawGrid, bool drawTitles, ref global::System.Collections.Generic.List<global::Arction.RenderingDefinitions.BatchTextDrawItem> labelItems, ref global::System.Collections.Generic.List<global::Arction.RenderingDefinitions.BatchTextDrawItem> titleLayoutItems, ref global::System.Collections.Generic.List<global::Arction.RenderingDefinitions.BatchTextDrawItem> titleItems, global::A.VH segment)
        {
            UFD(axis, passIndex, reserved, graphTop, graphHeight, axisIndex, minimum, maximum, highlight, drawNibs, drawAxis, drawGrid, drawTitles, ref labelItems, ref titleLayoutItems, ref titleItems, segment);
        }

        /// <summary>The callers' name of ChartTickMarkingPoints.</summary>
        internal global::Arction.RenderingDefinitions.PointFloat[] FID(global::Arction.RenderingDefinitions.PointFloat[] points0, bool isXAxis, global::Arction.Wpf.Charting.GridOptions gridProperties)
        {
            return ChartTickMarkingPoints(points0, isXAxis, gridProperties);
        }

        /// <summary>The callers' name of dmxco.</summary>
        internal void FLD(object series, int checkboxX, int checkboxY, int scaleThickness, global::Arction.Wpf.Charting.Views.LegendBoxBase legendBox)
        {
            dmxco(series, checkboxX, checkboxY, scaleThickness, legendBox);
        }

        /// <summary>The callers' name of RenderPointLineSeries3D.</summary>
        internal void FillPointLinesDrawData(global::Arction.Wpf.Charting.Series3D.PointLineSeries3D series, out global::System.Collections.Generic.List<global::Arction.RenderingDefinitions.BatchTextDrawItem> titleItems, int effectKey1, int effectKey2, int effectKey3)
        {
            RenderPointLineSeries3D(series, out titleItems, effectKey1, effectKey2, effectKey3);
        }

        /// <summary>The callers' name of SKD.</summary>
        internal void FillRectD2D(global::System.Drawing.RectangleF rect, global::Arction.Wpf.Charting.PointFloat origin, global::Arction.Wpf.Charting.Fill fill, bool clip, global::System.Drawing.RectangleF clipRect, double angle, global::Arction.RenderingDefinitions.BorderType borderType, float borderWidth, global::System.Drawing.Color color1, global::System.Drawing.Color color2)
        {
            SKD(rect, origin, fill, clip, clipRect, angle, borderType, borderWidth, color1, color2);
        }

        /// <summary>The callers' name of FillArea.</summary>
        internal void FillRectangleWithClip(global::Arction.RenderingDefinitions.RectangleRD rect, global::Arction.Wpf.Charting.Fill fill, bool forMainGraph)
        {
            FillArea(rect, fill, forMainGraph);
        }

        /// <summary>The callers' name of dmwww.</summary>
        internal global::Arction.Wpf.Charting.PointFloat FindSeriesTitlePositionOnSeriesLegend(global::Arction.Wpf.Charting.Titles.BorderedFilledTitle title, ref global::Arction.RenderingDefinitions.Alignment vertAlign, ref global::Arction.RenderingDefinitions.Alignment horizAlign)
        {
            return dmwww(title, ref vertAlign, ref horizAlign);
        }

        /// <summary>The callers' name of dmwyt.</summary>
        internal void ForceDrawTransparentRectIfNeeded(global::Arction.Wpf.Charting.Axes.AxisX axisX, global::Arction.RenderingDefinitions.RectangleRD graphRect, bool resetRects, global::Arction.Wpf.Charting.fxplx viewRange)
        {
            dmwyt(axisX, graphRect, resetRects, viewRange);
        }

        /// <summary>The engine frame's cursors of the axis (DrawTBTrendCurser; DrawCursors is the GDI painter's).</summary>
        internal void GID(global::Arction.Wpf.Charting.Axes.AxisX axis, double dWindowMinimum, double dWindowMaximum, bool bBehind, int iGraphIndex)
        {
            DrawTBTrendCurser(axis, dWindowMinimum, dWindowMaximum, bBehind, iGraphIndex);
        }

        /// <summary>The callers' name of m_createXAxisTitleDrawItem.</summary>
        internal global::Arction.RenderingDefinitions.BatchTextDrawItem GKD(global::Arction.Wpf.Charting.Axes.AxisX axis, global::Arction.Wpf.Charting.Titles.AxisXTitle title, float f_y, ref global::System.Collections.Generic.List<global::Arction.RenderingDefinitions.BatchTextDrawItem> textDrawingList, bool bShadowOnly)
        {
            return m_createXAxisTitleDrawItem(axis, title, f_y, ref textDrawingList, bShadowOnly);
        }

        /// <summary>The callers' name of ChartTickMarkingPoints.</summary>
        internal global::Arction.RenderingDefinitions.PointFloat[] GetArrayOfNumbers(global::Arction.RenderingDefinitions.PointFloat[] points0, bool isXAxis, global::Arction.Wpf.Charting.GridOptions gridProperties)
        {
            return ChartTickMarkingPoints(points0, isXAxis, gridProperties);
        }

        /// <summary>The callers' name of GetTickAlignmentOffsetsWithThickness.</summary>
        internal void GetInnerTickLengths(global::Arction.Wpf.Charting.Axes.Axis3DBase axis, out float fTickAlignLengthOut, out float fTickAlignLengthMinorOut, global::Arction.Wpf.Charting.AxisAlignment3D alignment)
        {
            GetTickAlignmentOffsetsWithThickness(axis, out fTickAlignLengthOut, out fTickAlignLengthMinorOut, alignment);
        }

        /// <summary>The callers' name of dmwww.</summary>
        internal global::Arction.Wpf.Charting.PointFloat GetManualTitlePosition(global::Arction.Wpf.Charting.Titles.BorderedFilledTitle title, ref global::Arction.RenderingDefinitions.Alignment vertAlign, ref global::Arction.RenderingDefinitions.Alignment horizAlign)
        {
            return dmwww(title, ref vertAlign, ref horizAlign);
        }

        /// <summary>The callers' name of GetTickAlignmentOffsetsWithThickness.</summary>
        internal void GetOuterTickLengths(global::Arction.Wpf.Charting.Axes.Axis3DBase axis, out float fTickAlignLengthOut, out float fTickAlignLengthMinorOut, global::Arction.Wpf.Charting.AxisAlignment3D alignment)
        {
            GetTickAlignmentOffsetsWithThickness(axis, out fTickAlignLengthOut, out fTickAlignLengthMinorOut, alignment);
        }

        /// <summary>The callers' name of CheckLineDrawOptions.</summary>
        internal static void GetRegionLineStyle(global::Arction.Wpf.Charting.Maps.Map owner, global::Arction.Wpf.Charting.Maps.Region polygonStyle, global::Arction.Wpf.Charting.Maps.MapLayer dataLayer, ref bool showLine, ref global::Arction.Wpf.Charting.LineStyle line)
        {
            CheckLineDrawOptions(owner, polygonStyle, dataLayer, ref showLine, ref line);
        }

        /// <summary>The callers' name of dmwku.</summary>
        internal global::Arction.RenderingDefinitions.ColorRD GetSeriesColor(object series, global::System.Collections.Generic.List<global::Arction.Wpf.Charting.PaletteStep> palette, int paletteIndex)
        {
            return dmwku(series, palette, paletteIndex);
        }

        /// <summary>The callers' name of CalculateAxisGeometry3D.</summary>
        internal void GetSetAxisDataPoints(global::Arction.Wpf.Charting.Axes.Axis3DBase axis, global::SharpDX.Vector3 vecStart, global::SharpDX.Vector3 vecEnd, global::Arction.RenderingDefinitions.Plane3D yzXYOrXZ, float tickThickness, float axisThickness, float majorTickLength, float tickOffset, float minorTickLength, float minorTickOffset, out global::SharpDX.Vector3 vecRect0, out global::SharpDX.Vector3 vecRect1, out global::SharpDX.Vector3 vecRect2, out global::SharpDX.Vector3 vecRect3, out global::SharpDX.Vector3 vecRectIn0, out global::SharpDX.Vector3 vecRectIn1, out global::SharpDX.Vector3 vecRectIn2, out global::SharpDX.Vector3 vecRectIn3, out global::SharpDX.Vector3 vecRectInEnd0, out global::SharpDX.Vector3 vecRectInEnd1, out global::SharpDX.Vector3 vecRectInEnd2, out global::SharpDX.Vector3 vecRectInEnd3, out global::SharpDX.Vector3 vecTick0, out global::SharpDX.Vector3 vecTick1, out global::SharpDX.Vector3 vecMinorTick0, out global::SharpDX.Vector3 vecMinorTick1, out global::SharpDX.Vector3 vecMouseAreaMin, out global::SharpDX.Vector3 vecMouseAreaMax)
        {
            CalculateAxisGeometry3D(axis, vecStart, vecEnd, yzXYOrXZ, tickThickness, axisThickness, majorTickLength, tickOffset, minorTickLength, minorTickOffset, out vecRect0, out vecRect1, out vecRect2, out vecRect3, out vecRectIn0, out vecRectIn1, out vecRectIn2, out vecRectIn3, out vecRectInEnd0, out vecRectInEnd1, out vecRectInEnd2, out vecRectInEnd3, out vecTick0, out vecTick1, out vecMinorTick0, out vecMinorTick1, out vecMouseAreaMin, out vecMouseAreaMax);
        }

        /// <summary>The callers' name of TrackCursorOnPointLineSeries.</summary>
        internal void HID(global::Arction.Wpf.Charting.Axes.AxisX axisX, double axisMin, double axisMax, global::Arction.Wpf.Charting.Views.ViewXY.LineSeriesCursor cursor, global::System.Collections.Generic.List<global::Arction.RenderingDefinitions.PointInt> trackPoints, ref bool nearestFound, ref double nearestValue, double targetX, ref double nearestDistance, global::Arction.Wpf.Charting.SeriesXY.PointLineSeriesBase series, ref float cursorX, ref global::Arction.Wpf.Charting.LineSeriesCoordinateSolveResult solveResult, bool drawToRenderer)
        {
            TrackCursorOnPointLineSeries(axisX, axisMin, axisMax, cursor, trackPoints, ref nearestFound, ref nearestValue, targetX, ref nearestDistance, series, ref cursorX, ref solveResult, drawToRenderer);
        }

        /// <summary>The engine frame's bands of the layer (Render_HorzConstantBands; ZJD is the GDI painter's).</summary>
        internal void IHD(global::Arction.Wpf.Charting.Axes.AxisX axisX, global::A.BC layer, double rangeMin, double rangeMax, int sideIndex, global::System.Drawing.Rectangle graphArea, int segmentIndex)
        {
            Render_HorzConstantBands(axisX, (LinesAndBands)layer, rangeMin, rangeMax, sideIndex, graphArea, segmentIndex);
        }

        /// <summary>The callers' name of SolveHighLowCursorY.</summary>
        internal void IID(global::Arction.Wpf.Charting.SeriesXY.HighLowSeriesBase series, ref float cursorX, global::Arction.Wpf.Charting.LineSeriesCoordinateSolveResult solveResult, bool interpolate, ref float lowCoord, ref float highCoord, double axisMin, double axisMax)
        {
            SolveHighLowCursorY(series, ref cursorX, solveResult, interpolate, ref lowCoord, ref highCoord, axisMin, axisMax);
        }

        /// <summary>The callers' name of RequestResize.</summary>
        internal void InitDXGraphics(double width, double height, bool immediate)
        {
            RequestResize(width, height, immediate);
        }

        /// <summary>The callers' name of FitRectangleToLegendBox.</summary>
        internal bool IsCCoordinateInVisibleArea(global::Arction.Wpf.Charting.Views.LegendBoxBase legendBox, ref global::Arction.RenderingDefinitions.RectangleRD rectangle, bool ignoreScrollBars)
        {
            return FitRectangleToLegendBox(legendBox, ref rectangle, ignoreScrollBars);
        }

        /// <summary>The callers' name of _RenderMapRegions.</summary>
        internal void JED(int prmiMapLayerIndex, global::Arction.Wpf.Charting.Maps.Map map, global::Arction.Wpf.Charting.Axes.AxisY prmAxisY, float prmfZoomX, float prmfZoomY, double prmdMinX, double prmdMaxX, double prmdMinY, double prmdMaxY, global::System.Collections.Generic.List<global::Arction.Wpf.Charting.Maps.Region> listRegions, ref bool bIncreaseSize, global::Arction.Wpf.Charting.Maps.Region region)
        {
            _RenderMapRegions(prmiMapLayerIndex, map, prmAxisY, prmfZoomX, prmfZoomY, prmdMinX, prmdMaxX, prmdMinY, prmdMaxY, listRegions, ref bIncreaseSize, region);
        }

        /// <summary>The callers' name of DrawCursors.</summary>
        internal void JJD(global::Arction.Wpf.Charting.Axes.AxisX axis, double dWindowMinimum, double dWindowMaximum, bool bBehind, int iGraphIndex)
        {
            DrawCursors(axis, dWindowMinimum, dWindowMaximum, bBehind, iGraphIndex);
        }

        /// <summary>The callers' name of _OffsetDrawData.</summary>
        internal void KED(global::Arction.RenderingEngine.DrawData dd, float xOffset, float yOffset)
        {
            _OffsetDrawData(dd, xOffset, yOffset);
        }

        /// <summary>The callers' name of DrawEventMarkers.</summary>
        internal void KJD(global::Arction.Wpf.Charting.Axes.AxisX axis, double dWindowMinimum, double dWindowMaximum, int iGraphIndex)
        {
            DrawEventMarkers(axis, dWindowMinimum, dWindowMaximum, iGraphIndex);
        }

        /// <summary>The callers' name of CheckLineDrawOptions.</summary>
        internal void LED(global::Arction.Wpf.Charting.Maps.Map owner, global::Arction.Wpf.Charting.Maps.Region polygonStyle, global::Arction.Wpf.Charting.Maps.MapLayer dataLayer, ref bool showLine, ref global::Arction.Wpf.Charting.LineStyle line)
        {
            CheckLineDrawOptions(owner, polygonStyle, dataLayer, ref showLine, ref line);
        }

        /// <summary>The callers' name of DrawHighLowSeriesOfAxis (the segment's draw of the high-low and area series; KGD prepares them).</summary>
        internal void LID(global::Arction.Wpf.Charting.Axes.AxisX axisX, double axisMin, double axisMax, int layer, double position, int segment)
        {
            DrawHighLowSeriesOfAxis(axisX, axisMin, axisMax, layer, position, segment);
        }

        /// <summary>The callers' name of drawSurfaceWireframeCV.</summary>
        internal global::System.Collections.Generic.List<object> LWC(float fXofTickMark, float fYofTickMark, float fWidthArea, float fDepthArea, float fXWidthCellSize, float fYWidthCellSize, global::Arction.Wpf.Charting.SurfaceWireframeType3D wireframeType, global::Arction.Wpf.Charting.LineStyle wireframeStyle)
        {
            return new global::System.Collections.Generic.List<object>(drawSurfaceWireframeCV(fXofTickMark, fYofTickMark, fWidthArea, fDepthArea, fXWidthCellSize, fYWidthCellSize, wireframeType, wireframeStyle));
        }

        /// <summary>The callers' name of SKD.</summary>
        internal void LimitXYDataBatch(global::System.Drawing.RectangleF rect, global::Arction.Wpf.Charting.PointFloat origin, global::Arction.Wpf.Charting.Fill fill, bool clip, global::System.Drawing.RectangleF clipRect, double angle, global::Arction.RenderingDefinitions.BorderType borderType, float borderWidth, global::System.Drawing.Color color1, global::System.Drawing.Color color2)
        {
            SKD(rect, origin, fill, clip, clipRect, angle, borderType, borderWidth, color1, color2);
        }

        /// <summary>The callers' name of _RenderMapRegions.</summary>
        internal void LineCollection_DoWork_Regions(int prmiMapLayerIndex, global::Arction.Wpf.Charting.Maps.Map map, global::Arction.Wpf.Charting.Axes.AxisY prmAxisY, float prmfZoomX, float prmfZoomY, double prmdMinX, double prmdMaxX, double prmdMinY, double prmdMaxY, global::System.Collections.Generic.List<global::Arction.Wpf.Charting.Maps.Region> listRegions, ref bool bIncreaseSize, global::Arction.Wpf.Charting.Maps.Region region)
        {
            _RenderMapRegions(prmiMapLayerIndex, map, prmAxisY, prmfZoomX, prmfZoomY, prmdMinX, prmdMaxX, prmdMinY, prmdMaxY, listRegions, ref bIncreaseSize, region);
        }

        /// <summary>The callers' name of _LineIntersectionTest.</summary>
        internal static bool MED(global::Arction.Wpf.Charting.PointFloat[] lineCoordinates, global::Arction.Wpf.Charting.PointFloat initialPoint, float prmfMinX, float prmfMinY, float prmfMaxX, float prmfMaxY)
        {
            return _LineIntersectionTest(lineCoordinates, initialPoint, prmfMinX, prmfMinY, prmfMaxX, prmfMaxY);
        }

        /// <summary>The callers' name of drawItemDotsInternal.</summary>
        internal global::System.Collections.Generic.List<object> MWC(bool byColumns, float fXofTickMark, float fYofTickMark, float fXWidthCellSize, float fYWidthCellSize, float fWidthArea, float fDepthArea, global::Arction.Wpf.Charting.SurfaceWireframeType3D wireframeType, global::System.Drawing.Color colorWireframe, global::System.Collections.Generic.List<global::Arction.Wpf.Charting.PaletteStep> listPaletteSteps, int iPaletteIndex, bool isGradientSurface, bool fromTop)
        {
            return new global::System.Collections.Generic.List<object>(drawItemDotsInternal(byColumns, fXofTickMark, fYofTickMark, fXWidthCellSize, fYWidthCellSize, fWidthArea, fDepthArea, wireframeType, colorWireframe, listPaletteSteps, iPaletteIndex, isGradientSurface, fromTop));
        }

        /// <summary>The callers' name of RenderPointLineSeries3D.</summary>
        internal void MakePointLineSeries(global::Arction.Wpf.Charting.Series3D.PointLineSeries3D series, out global::System.Collections.Generic.List<global::Arction.RenderingDefinitions.BatchTextDrawItem> titleItems, int effectKey1, int effectKey2, int effectKey3)
        {
            RenderPointLineSeries3D(series, out titleItems, effectKey1, effectKey2, effectKey3);
        }

        /// <summary>The callers' name of FitTextToRectangle.</summary>
        internal void ModifyTextToFitBounds(ref string text, global::Arction.RenderingDefinitions.SharedFont font, global::Arction.Wpf.Charting.LightningChart.mvkdn stringMeasurer, ref global::Arction.RenderingDefinitions.RectangleRD rectangle, int rightBorder)
        {
            FitTextToRectangle(ref text, font, stringMeasurer, ref rectangle, rightBorder);
        }

        /// <summary>The callers' name of EHD.</summary>
        internal void NJD(global::Arction.Wpf.Charting.Axes.AxisX axisX, double rangeMin, double rangeMax, int segmentIndex, double startValue, int renderTarget, bool behindLineSeries)
        {
            EHD(axisX, rangeMin, rangeMax, segmentIndex, startValue, renderTarget, behindLineSeries);
        }

        /// <summary>The callers' name of dmxcx.</summary>
        internal void NLD(int x, int y, int labelOffset, object series, global::Arction.Wpf.Charting.Views.LegendBoxBase legendBox, double contourLineWidth, string format, global::Arction.RenderingDefinitions.RectangleRD scaleRect, global::Arction.Wpf.Charting.ValueRangePalette palette, global::System.Collections.Generic.List<global::Arction.Wpf.Charting.PaletteStep> steps, global::Arction.RenderingDefinitions.PointInt offset, global::System.Collections.Generic.List<global::Arction.Wpf.Charting.fxplb> labels, global::System.Collections.Generic.List<global::Arction.RenderingDefinitions.BatchTextDrawItem> textItems, global::System.Collections.Generic.List<global::Arction.RenderingDefinitions.RectangleRD> separatorRects, global::System.Collections.Generic.List<global::Arction.Wpf.Charting.Fill> separatorFills)
        {
            dmxcx(x, y, labelOffset, series, legendBox, contourLineWidth, format, scaleRect, palette, steps, offset, labels, textItems, separatorRects, separatorFills);
        }

        /// <summary>The callers' name of drawItemDotsCV.</summary>
        internal global::System.Collections.Generic.List<object> NWC(bool gradientSurface, float fXofTickMark, float fYofTickMark, float fWidthArea, float fDepthArea, float fXWidthCellSize, float fYWidthCellSize)
        {
            return new global::System.Collections.Generic.List<object>(drawItemDotsCV(gradientSurface, fXofTickMark, fYofTickMark, fWidthArea, fDepthArea, fXWidthCellSize, fYWidthCellSize));
        }

        /// <summary>The callers' name of DoDrawDataCalculationForPointLineSeries.</summary>
        internal void OGD(global::Arction.Wpf.Charting.SeriesXY.PointLineSeriesBase serieBase, int renderingListIndex, double startValue, double endValue, double visibleXMin, int totalPointsAdded, bool updateAllData)
        {
            DoDrawDataCalculationForPointLineSeries(serieBase, renderingListIndex, startValue, endValue, visibleXMin, totalPointsAdded, updateAllData);
        }

        /// <summary>The callers' name of DrawSeriesOfAxisX.</summary>
        internal void OJD(global::Arction.Wpf.Charting.Axes.AxisX axis, double minimumVisibleXValue, double maximumVisibleXValue, int iPage, double minimumVisibleInvertedYValue, int iDrawingSize)
        {
            DrawSeriesOfAxisX(axis, minimumVisibleXValue, maximumVisibleXValue, iPage, minimumVisibleInvertedYValue, iDrawingSize);
        }

        /// <summary>The callers' name of drawWireframe.</summary>
        internal void OLD(object obj, float _fXofTickMark, float _fYofTickMark, float _iWidth, float _iHeight, float _fXWidthStatic, float _fHeightStatic, global::System.Collections.Generic.List<global::Arction.Wpf.Charting.PaletteStep> listPaletteSteps, int iPaletteIndex)
        {
            drawWireframe(obj, _fXofTickMark, _fYofTickMark, _iWidth, _iHeight, _fXWidthStatic, _fHeightStatic, listPaletteSteps, iPaletteIndex);
        }

        /// <summary>The callers' name of UTC.</summary>
        internal void OnWPFSystemQueryShutDown(global::System.IntPtr hwnd, global::System.IntPtr wParam, global::System.IntPtr lParam, ref bool handled)
        {
            UTC(hwnd, wParam, lParam, ref handled);
        }

        /// <summary>The callers' name of UpdateYAxesLayoutIfNeeded.</summary>
        internal void PDD(int width, int height, int marginLeft, int marginRight, int marginTop, int marginBottom, global::Arction.Wpf.Charting.YAxesLayout layout)
        {
            UpdateYAxesLayoutIfNeeded(width, height, marginLeft, marginRight, marginTop, marginBottom, layout);
        }

        /// <summary>The callers' name of DoDrawDataCalculationForStockSeries.</summary>
        internal void PGD(global::Arction.Wpf.Charting.SeriesXY.StockSeries serieBase, int renderingListIndex, global::Arction.Wpf.Charting.Axes.AxisX xAxis, double startValue, double endValue, double visibleXMin, int totalPointsAdded)
        {
            DoDrawDataCalculationForStockSeries(serieBase, renderingListIndex, xAxis, startValue, endValue, visibleXMin, totalPointsAdded);
        }

        /// <summary>The callers' name of RenderSeries.</summary>
        internal void PIDrawIntensityPolygons(global::Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase series, int iViewIndex, int iPasses, bool bFromGridData_RenderAsQuads)
        {
            RenderSeries(series, iViewIndex, iPasses, bFromGridData_RenderAsQuads);
        }

        /// <summary>The callers' name of RenderBackground.</summary>
        internal void PVC(global::System.Drawing.RectangleF rectPic, double backAngle, global::Arction.Wpf.Charting.Fill fill, bool drawStencilMask, bool offScreenFrameBuffer)
        {
            RenderBackground(rectPic, backAngle, fill, drawStencilMask, offScreenFrameBuffer);
        }

        /// <summary>The callers' name of drawSurfaceWireframeStyle3D.</summary>
        internal global::System.Collections.Generic.List<object> PWC(float fXofTickMark, float fYofTickMark, float fWidthArea, float fDepthArea, float fXWidthCellSize, float fYWidthCellSize, global::Arction.Wpf.Charting.SurfaceWireframeType3D wireframeType, global::System.Collections.Generic.List<global::Arction.Wpf.Charting.PaletteStep> listPaletteSteps, int iPaletteIndex, global::Arction.Wpf.Charting.LineStyle lineStyleWireframe, bool isGradientSurface)
        {
            return new global::System.Collections.Generic.List<object>(drawSurfaceWireframeStyle3D(fXofTickMark, fYofTickMark, fWidthArea, fDepthArea, fXWidthCellSize, fYWidthCellSize, wireframeType, listPaletteSteps, iPaletteIndex, lineStyleWireframe, isGradientSurface));
        }

        /// <summary>The callers' name of _LineIntersectionTest.</summary>
        internal static bool PassThroughCheck(global::Arction.Wpf.Charting.PointFloat[] lineCoordinates, global::Arction.Wpf.Charting.PointFloat initialPoint, float prmfMinX, float prmfMinY, float prmfMaxX, float prmfMaxY)
        {
            return _LineIntersectionTest(lineCoordinates, initialPoint, prmfMinX, prmfMinY, prmfMaxX, prmfMaxY);
        }

        /// <summary>The callers' name of dmwur.</summary>
        internal void PlaceYAxis(global::Arction.Wpf.Charting.Axes.AxisY axisY, global::Arction.Wpf.Charting.Views.ViewXY.AxisLayout axisLayout, bool alignFar)
        {
            dmwur(axisY, axisLayout, alignFar);
        }

        /// <summary>The callers' name of Render3DSeries.</summary>
        internal void Prepare3DTextRenderingBatches(out global::System.Collections.Generic.List<global::Arction.RenderingDefinitions.BatchTextDrawItem> xTitles, int effectHandle, int effectHandle2, int effectHandle3)
        {
            Render3DSeries(out xTitles, effectHandle, effectHandle2, effectHandle3);
        }

        /// <summary>The callers' name of DrawRect.</summary>
        internal void PutInsideTheControl(global::Arction.RenderingDefinitions.RectangleRD rect, global::Arction.Wpf.Charting.PointFloat origin, global::Arction.Wpf.Charting.Fill fill, bool bClip, global::Arction.RenderingDefinitions.RectangleRD rectClip, double angle, global::Arction.RenderingDefinitions.BorderType border, float fBorderThickness, global::Arction.RenderingDefinitions.ColorRD borderInnerColor, global::Arction.RenderingDefinitions.ColorRD borderOuterColor, bool bBorderLinePatternScaling)
        {
            DrawRect(rect, origin, fill, bClip, rectClip, angle, border, fBorderThickness, borderInnerColor, borderOuterColor, bBorderLinePatternScaling);
        }

        /// <summary>The callers' name of doDrawVariousSeries3DAntialias.</summary>
        internal void QGD(global::System.Collections.Generic.IList<global::Arction.Wpf.Charting.SeriesXY.HighLowSeriesBase> list, int itype, global::Arction.Wpf.Charting.Axes.AxisX a, double xFrom, double xto, bool forFiltering, int nSeriesCount)
        {
            doDrawVariousSeries3DAntialias(list, itype, a, xFrom, xto, forFiltering, nSeriesCount);
        }

        /// <summary>The callers' name of RenderSeriesBar.</summary>
        internal void QHD(global::Arction.Wpf.Charting.Axes.AxisX xAxis, global::System.Drawing.Rectangle refreshRect, bool refreshData, global::A.VH xCoordsToCalculateRange)
        {
            RenderSeriesBar(xAxis, refreshRect, refreshData, xCoordsToCalculateRange);
        }

        /// <summary>The callers' name of dmwku.</summary>
        internal global::Arction.RenderingDefinitions.ColorRD QWC(object series, global::System.Collections.Generic.List<global::Arction.Wpf.Charting.PaletteStep> palette, int paletteIndex)
        {
            return dmwku(series, palette, paletteIndex);
        }

        /// <summary>The callers' name of UpdateHighLowSeriesDrawData.</summary>
        internal void RGD(global::Arction.Wpf.Charting.SeriesXY.HighLowSeriesBase series, int dataSetIndex, double xMin, double xMax, double xReference, int reserved)
        {
            UpdateHighLowSeriesDrawData(series, dataSetIndex, xMin, xMax, xReference, reserved);
        }

        /// <summary>The callers' name of RenderHighLowSeriesOfAxisX.</summary>
        internal void RJD(global::Arction.Wpf.Charting.Axes.AxisX refX, double minX, double maxX, int verticalAxisIndex, double widthBetweenPixelsForMinMaxDraw, int yCustomStackAxisBottom, bool forceDraw)
        {
            RenderHighLowSeriesOfAxisX(refX, minX, maxX, verticalAxisIndex, widthBetweenPixelsForMinMaxDraw, yCustomStackAxisBottom, forceDraw);
        }

        /// <summary>The callers' name of DrawRect.</summary>
        internal void RegTextBoxHelper(global::Arction.RenderingDefinitions.RectangleRD rect, global::Arction.Wpf.Charting.PointFloat origin, global::Arction.Wpf.Charting.Fill fill, bool bClip, global::Arction.RenderingDefinitions.RectangleRD rectClip, double angle, global::Arction.RenderingDefinitions.BorderType border, float fBorderThickness, global::Arction.RenderingDefinitions.ColorRD borderInnerColor, global::Arction.RenderingDefinitions.ColorRD borderOuterColor, bool bBorderLinePatternScaling)
        {
            DrawRect(rect, origin, fill, bClip, rectClip, angle, border, fBorderThickness, borderInnerColor, borderOuterColor, bBorderLinePatternScaling);
        }

        /// <summary>The callers' name of JHD.</summary>
        internal global::System.Drawing.Rectangle RenderAnnotationResolveYAxis(double valueX, double valueY, int part, int index, global::System.Drawing.Rectangle rect, global::Arction.Wpf.Charting.Annotations.AnnotationXY annotation, global::A.VH segment)
        {
            return JHD(valueX, valueY, part, index, rect, annotation, segment);
        }

        /// <summary>
        /// The screen frame's series of an X axis page (025's RenderGDI): drawn through the engine by AxisYRenderOne over the
        /// axis' segments of that page (025's WK lists beside 011's), in the render rectangle the frame set for the page
        /// (vector export draws through RenderSegments).
        /// </summary>
        internal void RenderAsSweeping(int partIndex, int partCount, bool paintMaps, bool noSweeping, int axisIndex, global::Arction.Wpf.Charting.Axes.AxisX axisX, global::System.Collections.Generic.List<global::Arction.Wpf.Charting.fxplx> segments)
        {
            if (partIndex == 0)
                axisX.RK = axisX.m_rectRender;
            else
                axisX.SK = axisX.m_rectRenderGap;
            AxisYRenderOne(partIndex, partCount, paintMaps, noSweeping, axisIndex, axisX, partIndex == 0 ? axisX.WK.A : axisX.WK.C);
        }

        /// <summary>The callers' name of SKD.</summary>
        internal void RenderBoxShadow(global::System.Drawing.RectangleF rect, global::Arction.Wpf.Charting.PointFloat origin, global::Arction.Wpf.Charting.Fill fill, bool clip, global::System.Drawing.RectangleF clipRect, double angle, global::Arction.RenderingDefinitions.BorderType borderType, float borderWidth, global::System.Drawing.Color color1, global::System.Drawing.Color color2)
        {
            SKD(rect, origin, fill, clip, clipRect, angle, borderType, borderWidth, color1, color2);
        }

        /// <summary>The callers' name of LHD.</summary>
        internal void RenderHorizontalBand(global::System.Collections.Generic.List<global::System.Drawing.RectangleF> rects, global::System.Collections.Generic.List<global::Arction.Wpf.Charting.Fill> fills, double angle, float borderWidth, global::System.Drawing.Color borderColor, bool unclipped)
        {
            LHD(rects, fills, angle, borderWidth, borderColor, unclipped);
        }

        /// <summary>The callers' name of MGD.</summary>
        internal void RenderPointLineSeries(global::System.Collections.Generic.List<global::Arction.Wpf.Charting.SeriesXY.PointLineSeriesBase> seriesList, int viewIndex, global::Arction.Wpf.Charting.Axes.AxisX axisX, double valueMin, double valueMax, bool drawHidden, int mode, int reserved)
        {
            MGD(seriesList, viewIndex, axisX, valueMin, valueMax, drawHidden, mode, reserved);
        }

        /// <summary>The callers' name of dmwyf.</summary>
        internal void RenderStockStickSeries(int pass, global::Arction.Wpf.Charting.SeriesXY.StockSeries series, global::Arction.RenderingDefinitions.RectangleRD clipArea)
        {
            dmwyf(pass, series, clipArea);
        }

        /// <summary>A stock series' clip areas as triangles, cleared from the stencil before its sticks are drawn (025: VDD).</summary>
        internal global::Arction.RenderingEngine.DrawData RenderStockStickSeriesShadowsClipArea(global::Arction.Wpf.Charting.SeriesXY.StockSeries series, double start, double size, float top, float height)
        {
            return CreateStencilClearingData(series, start, size, top, height);
        }

        /// <summary>The callers' name of RequestResize.</summary>
        internal void RestoreRenderDimensionsAfterPrint(double width, double height, bool immediate)
        {
            RequestResize(width, height, immediate);
        }

        /// <summary>The callers' name of drawItemDotsCV.</summary>
        internal global::System.Collections.Generic.List<global::A.QC> SLD(bool gradientSurface, float fXofTickMark, float fYofTickMark, float fWidthArea, float fDepthArea, float fXWidthCellSize, float fYWidthCellSize)
        {
            return drawItemDotsCV(gradientSurface, fXofTickMark, fYofTickMark, fWidthArea, fDepthArea, fXWidthCellSize, fYWidthCellSize);
        }

        /// <summary>The callers' name of DrawRect.</summary>
        internal void SeriesAreaFill(global::Arction.RenderingDefinitions.RectangleRD rect, global::Arction.Wpf.Charting.PointFloat origin, global::Arction.Wpf.Charting.Fill fill, bool bClip, global::Arction.RenderingDefinitions.RectangleRD rectClip, double angle, global::Arction.RenderingDefinitions.BorderType border, float fBorderThickness, global::Arction.RenderingDefinitions.ColorRD borderInnerColor, global::Arction.RenderingDefinitions.ColorRD borderOuterColor, bool bBorderLinePatternScaling)
        {
            DrawRect(rect, origin, fill, bClip, rectClip, angle, border, fBorderThickness, borderInnerColor, borderOuterColor, bBorderLinePatternScaling);
        }

        /// <summary>The callers' name of dmwsy.</summary>
        internal void SetStencil(global::Arction.Wpf.Charting.PointFloat center, float radius, double centerX, double centerY)
        {
            dmwsy(center, radius, centerX, centerY);
        }

        /// <summary>The callers' name of PrepareSeriesAxisX.</summary>
        internal static void SetupRegSeriesEventMarkers(global::Arction.Wpf.Charting.SeriesXY.SeriesBaseXY series, double minimum, double maximum, int rangeIndex, ref int width, ref float left, ref float right, out global::Arction.Wpf.Charting.Axes.AxisX axisX, ref double convertedMinimum, ref double convertedMaximum, out double scale)
        {
            PrepareSeriesAxisX(series, minimum, maximum, rangeIndex, ref width, ref left, ref right, out axisX, ref convertedMinimum, ref convertedMaximum, out scale);
        }

        /// <summary>The callers' name of drawItemDotsInternal.</summary>
        internal global::System.Collections.Generic.List<global::A.QC> TLD(bool byColumns, float fXofTickMark, float fYofTickMark, float fXWidthCellSize, float fYWidthCellSize, float fWidthArea, float fDepthArea, global::Arction.Wpf.Charting.SurfaceWireframeType3D wireframeType, global::System.Drawing.Color colorWireframe, global::System.Collections.Generic.List<global::Arction.Wpf.Charting.PaletteStep> listPaletteSteps, int iPaletteIndex, bool isGradientSurface, bool fromTop)
        {
            return drawItemDotsInternal(byColumns, fXofTickMark, fYofTickMark, fXWidthCellSize, fYWidthCellSize, fWidthArea, fDepthArea, wireframeType, colorWireframe, listPaletteSteps, iPaletteIndex, isGradientSurface, fromTop);
        }

        /// <summary>The callers' name of SolveHighLowCursorY.</summary>
        internal void TrackCuroserHighLow(global::Arction.Wpf.Charting.SeriesXY.HighLowSeriesBase series, ref float cursorX, global::Arction.Wpf.Charting.LineSeriesCoordinateSolveResult solveResult, bool interpolate, ref float lowCoord, ref float highCoord, double axisMin, double axisMax)
        {
            SolveHighLowCursorY(series, ref cursorX, solveResult, interpolate, ref lowCoord, ref highCoord, axisMin, axisMax);
        }

        /// <summary>The callers' name of WJD.</summary>
        internal void UJD(global::Arction.Wpf.Charting.Axes.AxisX axisX, global::System.Drawing.Rectangle graphRect, global::A.VH xRange)
        {
            WJD(axisX, graphRect, xRange);
        }

        /// <summary>The callers' name of fillSurfaceColorRect.</summary>
        internal void ULD(global::Arction.Wpf.Charting.SurfaceFillStyle fillStyle, global::System.Drawing.RectangleF rect, global::Arction.Wpf.Charting.Fill fill, global::System.Drawing.RectangleF rectSeries)
        {
            fillSurfaceColorRect(fillStyle, rect, fill, rectSeries);
        }

        /// <summary>The callers' name of FKD.</summary>
        internal void VFD(global::Arction.Wpf.Charting.Axes.AxisX axis, global::A.VH segment, global::Arction.Wpf.Charting.Axes.ScaleBreak scaleBreak)
        {
            FKD(axis, segment, scaleBreak);
        }

        /// <summary>The callers' name of LGD.</summary>
        internal void VerifyStockStickOrder(global::System.Collections.Generic.IList<global::Arction.Wpf.Charting.SeriesXY.StockSeries> seriesList, int mode, double position, int viewIndex, global::Arction.Wpf.Charting.Axes.AxisX axisX, double valueMin, double valueMax)
        {
            LGD(seriesList, mode, position, viewIndex, axisX, valueMin, valueMax);
        }

        /// <summary>The callers' name of CalculateAxisGeometry3D.</summary>
        internal void WAD(global::Arction.Wpf.Charting.Axes.Axis3DBase axis, global::SharpDX.Vector3 vecStart, global::SharpDX.Vector3 vecEnd, global::Arction.RenderingDefinitions.Plane3D yzXYOrXZ, float tickThickness, float axisThickness, float majorTickLength, float tickOffset, float minorTickLength, float minorTickOffset, out global::SharpDX.Vector3 vecRect0, out global::SharpDX.Vector3 vecRect1, out global::SharpDX.Vector3 vecRect2, out global::SharpDX.Vector3 vecRect3, out global::SharpDX.Vector3 vecRectIn0, out global::SharpDX.Vector3 vecRectIn1, out global::SharpDX.Vector3 vecRectIn2, out global::SharpDX.Vector3 vecRectIn3, out global::SharpDX.Vector3 vecRectInEnd0, out global::SharpDX.Vector3 vecRectInEnd1, out global::SharpDX.Vector3 vecRectInEnd2, out global::SharpDX.Vector3 vecRectInEnd3, out global::SharpDX.Vector3 vecTick0, out global::SharpDX.Vector3 vecTick1, out global::SharpDX.Vector3 vecMinorTick0, out global::SharpDX.Vector3 vecMinorTick1, out global::SharpDX.Vector3 vecMouseAreaMin, out global::SharpDX.Vector3 vecMouseAreaMax)
        {
            CalculateAxisGeometry3D(axis, vecStart, vecEnd, yzXYOrXZ, tickThickness, axisThickness, majorTickLength, tickOffset, minorTickLength, minorTickOffset, out vecRect0, out vecRect1, out vecRect2, out vecRect3, out vecRectIn0, out vecRectIn1, out vecRectIn2, out vecRectIn3, out vecRectInEnd0, out vecRectInEnd1, out vecRectInEnd2, out vecRectInEnd3, out vecTick0, out vecTick1, out vecMinorTick0, out vecMinorTick1, out vecMouseAreaMin, out vecMouseAreaMax);
        }

        /// <summary>The callers' name of GetXAxisLabelInterval.</summary>
        internal int WFD(global::Arction.Wpf.Charting.Axes.AxisX axis, double minimum, double maximum, string secondaryFormat, string primaryFormat, double[] tickValues, int tickCount, global::System.Drawing.Font font, global::Arction.Wpf.Charting.LightningChart.BD measureText, ref int maxLabelLength, ref int maxLabelWidth)
        {
            return GetXAxisLabelInterval(axis, minimum, maximum, secondaryFormat, primaryFormat, tickValues, tickCount, font, measureText, ref maxLabelLength, ref maxLabelWidth);
        }

        /// <summary>The callers' name of GetTickAlignmentOffsetsWithThickness.</summary>
        internal void XAD(global::Arction.Wpf.Charting.Axes.Axis3DBase axis, out float fTickAlignLengthOut, out float fTickAlignLengthMinorOut, global::Arction.Wpf.Charting.AxisAlignment3D alignment)
        {
            GetTickAlignmentOffsetsWithThickness(axis, out fTickAlignLengthOut, out fTickAlignLengthMinorOut, alignment);
        }

        /// <summary>The callers' name of m_createXAxisTitleDrawItem.</summary>
        internal global::Arction.RenderingDefinitions.BatchTextDrawItem XFD(global::Arction.Wpf.Charting.Axes.AxisX axis, global::Arction.Wpf.Charting.Titles.AxisXTitle title, float f_y, ref global::System.Collections.Generic.List<global::Arction.RenderingDefinitions.BatchTextDrawItem> textDrawingList, bool bShadowOnly)
        {
            return m_createXAxisTitleDrawItem(axis, title, f_y, ref textDrawingList, bShadowOnly);
        }

        /// <summary>The callers' name of RenderIntensitySeries.</summary>
        internal void XLD(global::Arction.Wpf.Charting.Axes.AxisX axisX, double dMin, double dMax, int iViewIndex, double dValue, int iMode, bool bForceRebuild)
        {
            RenderIntensitySeries(axisX, dMin, dMax, iViewIndex, dValue, iMode, bForceRebuild);
        }

        /// <summary>The callers' name of GetTickAlignmentOffsetsWithThickness.</summary>
        internal void YAD(global::Arction.Wpf.Charting.Axes.Axis3DBase axis, out float fTickAlignLengthOut, out float fTickAlignLengthMinorOut, global::Arction.Wpf.Charting.AxisAlignment3D alignment)
        {
            GetTickAlignmentOffsetsWithThickness(axis, out fTickAlignLengthOut, out fTickAlignLengthMinorOut, alignment);
        }

        /// <summary>The callers' name of PrepareSeriesAxisX.</summary>
        internal static void ZZC(global::Arction.Wpf.Charting.SeriesXY.SeriesBaseXY series, double minimum, double maximum, int rangeIndex, ref int width, ref float left, ref float right, out global::Arction.Wpf.Charting.Axes.AxisX axisX, ref double convertedMinimum, ref double convertedMaximum, out double scale)
        {
            PrepareSeriesAxisX(series, minimum, maximum, rangeIndex, ref width, ref left, ref right, out axisX, ref convertedMinimum, ref convertedMaximum, out scale);
        }

        /// <summary>The callers' name of DrawLineSeriesOfAxisX.</summary>
        internal void _RenderLineSeries(global::Arction.Wpf.Charting.Axes.AxisX axisX, double minX, double maxX, int axisPart, double scrollPosition, int drawPass, object unused0)
        {
            DrawLineSeriesOfAxisX(axisX, minX, maxX, axisPart, scrollPosition, drawPass);
        }

        /// <summary>The map's layers of the index range (025's TED, which its combined and separate map drawing call at
        /// the same places; _RenderMapLayersCombined itself calls this).</summary>
        internal void _RenderMapLayerRange(global::Arction.Wpf.Charting.Maps.Map map, int LayerIndex1, int LayerIndex2)
        {
            TED(map, LayerIndex1, LayerIndex2);
        }

        /// <summary>The callers' name of VED.</summary>
        internal void _drawRegionsCurves(global::Arction.Wpf.Charting.Maps.Map map, global::Arction.Wpf.Charting.Maps.MapLayer mapLayer, bool bItemFilling, bool bItemOutlines, bool bFill, global::Arction.Wpf.Charting.Maps.Region region)
        {
            VED(map, mapLayer, bItemFilling, bItemOutlines, bFill, region);
        }

        /// <summary>The callers' name of dmwob.</summary>
        internal void addMessage(global::Arction.RenderingDefinitions.MessageSeverity severity, global::Arction.Wpf.Charting.MessageType type, object source, string details, string stackTrace, bool throwException, global::System.Exception internalError)
        {
            dmwob(severity, type, source, details, stackTrace, throwException, internalError);
        }

        /// <summary>The callers' name of SetPointMarks.</summary>
        internal static void calculateLinePoints_axis_ticks(int start, int end, double[] ardTickLocation, global::Arction.Wpf.Charting.Axes.AxisY axisY, float fPlotAreaY1, float fPlotAreaY2, global::Arction.RenderingDefinitions.PointFloat[] tickLinePoints, int i, double dValue, int iTickCount2)
        {
            SetPointMarks(start, end, ardTickLocation, axisY, fPlotAreaY1, fPlotAreaY2, tickLinePoints, i, dValue, iTickCount2);
        }

        /// <summary>The callers' name of dmxcn.</summary>
        internal void dmwkh(object series, float left, float bottom, float stepX, float stepY, float width, float height, global::System.Collections.Generic.List<global::Arction.Wpf.Charting.PaletteStep> paletteSteps, int stepIndex, bool reverseColors)
        {
            dmxcn(series, left, bottom, stepX, stepY, width, height, paletteSteps, stepIndex, reverseColors);
        }

        /// <summary>The callers' name of PrepareSeriesAxisX.</summary>
        internal static void dmwqf(global::Arction.Wpf.Charting.SeriesXY.SeriesBaseXY series, double minimum, double maximum, int rangeIndex, ref int width, ref float left, ref float right, out global::Arction.Wpf.Charting.Axes.AxisX axisX, ref double convertedMinimum, ref double convertedMaximum, out double scale)
        {
            PrepareSeriesAxisX(series, minimum, maximum, rangeIndex, ref width, ref left, ref right, out axisX, ref convertedMinimum, ref convertedMaximum, out scale);
        }

        /// <summary>The callers' name of CreateSurfaceScaleFill.</summary>
        internal global::Arction.Wpf.Charting.Fill dmwrl(global::Arction.Wpf.Charting.SurfaceFillStyle style, global::Arction.Wpf.Charting.ValueRangePalette palette, global::System.Collections.Generic.List<global::Arction.Wpf.Charting.PaletteStep> paletteSteps, global::Arction.RenderingDefinitions.ColorRD toneColor, int stepIndex, bool isHorizontal, bool isZlegendbox)
        {
            return CreateSurfaceScaleFill(style, palette, paletteSteps, toneColor, stepIndex, isHorizontal, isZlegendbox);
        }

        /// <summary>The callers' name of UpdateYAxesLayoutIfNeeded.</summary>
        internal void dmwue(int width, int height, int marginLeft, int marginRight, int marginTop, int marginBottom, global::Arction.Wpf.Charting.YAxesLayout layout)
        {
            UpdateYAxesLayoutIfNeeded(width, height, marginLeft, marginRight, marginTop, marginBottom, layout);
        }

        /// <summary>The callers' name of UpdateAndGetGraphCSeg.</summary>
        internal static global::Arction.Wpf.Charting.fxplx dmwuh(int renderingLoop, global::Arction.Wpf.Charting.Axes.AxisX axisX, int segmentIndex)
        {
            return UpdateAndGetGraphCSeg(renderingLoop, axisX, segmentIndex);
        }

        /// <summary>The callers' name of DrawDigitalChartGridAndBars.</summary>
        internal void dmwuk(global::Arction.Wpf.Charting.Axes.AxisX axisX, double minPlotROI, double maxPlotROI, int renderingLoop, int loopPath, bool useLineRenderer)
        {
            DrawDigitalChartGridAndBars(axisX, minPlotROI, maxPlotROI, renderingLoop, loopPath, useLineRenderer);
        }

        /// <summary>The callers' name of DrawRect.</summary>
        internal void dmwvw(global::Arction.RenderingDefinitions.RectangleRD rect, global::Arction.Wpf.Charting.Fill fill, bool bClip, global::Arction.RenderingDefinitions.RectangleRD useThis)
        {
            DrawRect(rect, fill, bClip, useThis);
        }

        /// <summary>The callers' name of DrawRect.</summary>
        internal void dmwvx(global::Arction.RenderingDefinitions.RectangleRD rect, global::Arction.Wpf.Charting.PointFloat origin, global::Arction.Wpf.Charting.Fill fill, bool bClip, global::Arction.RenderingDefinitions.RectangleRD rectClip, double angle, global::Arction.RenderingDefinitions.BorderType border, float fBorderThickness, global::Arction.RenderingDefinitions.ColorRD borderInnerColor, global::Arction.RenderingDefinitions.ColorRD borderOuterColor, bool bBorderLinePatternScaling)
        {
            DrawRect(rect, origin, fill, bClip, rectClip, angle, border, fBorderThickness, borderInnerColor, borderOuterColor, bBorderLinePatternScaling);
        }

        /// <summary>The callers' name of m_DrawAxisX.</summary>
        internal void dmwwr(global::Arction.Wpf.Charting.Axes.AxisX axisX, int gridStripIndex, int axisIndex, float y, float heigth, int gridAxisIndex, double min, double max, bool negative, bool bMajor, bool bLabels, bool bGrid, bool bTitles, ref global::System.Collections.Generic.List<global::Arction.RenderingDefinitions.BatchTextDrawItem> lBatchTD, ref global::System.Collections.Generic.List<global::Arction.RenderingDefinitions.BatchTextDrawItem> lBatchTitleTD, ref global::System.Collections.Generic.List<global::Arction.RenderingDefinitions.BatchTextDrawItem> lBatchUnitsTD, global::Arction.Wpf.Charting.fxplx sbreak)
        {
            m_DrawAxisX(axisX, gridStripIndex, axisIndex, y, heigth, gridAxisIndex, min, max, negative, bMajor, bLabels, bGrid, bTitles, ref lBatchTD, ref lBatchTitleTD, ref lBatchUnitsTD, sbreak);
        }

        /// <summary>The callers' name of RenderAnnotation.</summary>
        internal global::Arction.RenderingDefinitions.RectangleRD dmwyk(double minimum, double maximum, int axisIndex, int segmentIndex, global::Arction.RenderingDefinitions.RectangleRD rect, global::Arction.Wpf.Charting.Annotations.AnnotationXY annotation, global::Arction.Wpf.Charting.fxplx segment)
        {
            return RenderAnnotation(minimum, maximum, axisIndex, segmentIndex, rect, annotation, segment);
        }

        /// <summary>The callers' name of FitTextToRectangle.</summary>
        internal void dmwza(ref string text, global::Arction.RenderingDefinitions.SharedFont font, global::Arction.Wpf.Charting.LightningChart.mvkdn stringMeasurer, ref global::Arction.RenderingDefinitions.RectangleRD rectangle, int rightBorder)
        {
            FitTextToRectangle(ref text, font, stringMeasurer, ref rectangle, rightBorder);
        }

        /// <summary>The callers' name of AddSeriesByType.</summary>
        internal void dmwzb(ref global::Arction.Wpf.Charting.fxplq layout, global::System.Collections.Generic.List<global::Arction.Wpf.Charting.fxplb> titles, global::System.Collections.Generic.List<object> seriesList, int legendBoxIndex)
        {
            AddSeriesByType(ref layout, titles, seriesList, legendBoxIndex);
        }

        /// <summary>The callers' name of FitRectangleToLegendBox.</summary>
        internal bool dmwzc(global::Arction.Wpf.Charting.Views.LegendBoxBase legendBox, ref global::Arction.RenderingDefinitions.RectangleRD rectangle, bool ignoreScrollBars = false)
        {
            return FitRectangleToLegendBox(legendBox, ref rectangle, ignoreScrollBars);
        }

        /// <summary>The callers' name of ChartTickMarkingPoints.</summary>
        internal global::Arction.RenderingDefinitions.PointFloat[] dmwzh(global::Arction.RenderingDefinitions.PointFloat[] points0, bool isXAxis, global::Arction.Wpf.Charting.GridOptions gridProperties)
        {
            return ChartTickMarkingPoints(points0, isXAxis, gridProperties);
        }

        /// <summary>The callers' name of DrawAnnotationsOnAxis.</summary>
        internal void dmwzx(global::Arction.Wpf.Charting.Axes.AxisX axis, double min, double max, int startIndex, int endIndex, global::Arction.RenderingDefinitions.RectangleRD clipRect, bool behindAxes, bool behind, global::Arction.Wpf.Charting.fxplx range)
        {
            DrawAnnotationsOnAxis(axis, min, max, startIndex, endIndex, clipRect, behindAxes, behind, range);
        }

        /// <summary>The callers' name of _RenderMapLayersCombined.</summary>
        internal void dmxad(global::Arction.Wpf.Charting.Maps.Map map, int LayerIndex1, int LayerIndex2)
        {
            _RenderMapLayersCombined(map, LayerIndex1, LayerIndex2);
        }

        /// <summary>The callers' name of DrawEventMarkers.</summary>
        internal void dmxan(global::Arction.Wpf.Charting.Axes.AxisX axis, double dWindowMinimum, double dWindowMaximum, int iGraphIndex)
        {
            DrawEventMarkers(axis, dWindowMinimum, dWindowMaximum, iGraphIndex);
        }

        /// <summary>The export's stock series of the X axis part through its drawer (011's DrawStockSeries of LightningChartLightSrc).</summary>
        internal void dmxaq(global::Arction.Wpf.Charting.Axes.AxisX axisX, double minimum, double maximum, int partIndex, double referenceMinimum, int partCount, bool drawBehindLineSeries)
        {
            DrawStockSeries(axisX, minimum, maximum, partIndex, referenceMinimum, partCount, drawBehindLineSeries);
        }

        /// <summary>The callers' name of DrawLineSeriesOfAxisX.</summary>
        internal void dmxar(global::Arction.Wpf.Charting.Axes.AxisX axisX, double minX, double maxX, int axisPart, double scrollPosition, int drawPass)
        {
            DrawLineSeriesOfAxisX(axisX, minX, maxX, axisPart, scrollPosition, drawPass);
        }

        /// <summary>The callers' name of DrawBlockSeries.</summary>
        internal void dmxas(global::System.Collections.Generic.List<global::Arction.Wpf.Charting.SeriesXY.BlockSeriesBase> seriesList, global::Arction.Wpf.Charting.Axes.AxisX axisX, double minX, double maxX, int axisPart, int drawPass)
        {
            DrawBlockSeries(seriesList, axisX, minX, maxX, axisPart, drawPass);
        }

        /// <summary>The callers' name of Draw_HighLowSeriesX.</summary>
        internal void dmxav(global::Arction.Wpf.Charting.Axes.AxisX axisX, double axX1, double axX2, int iMinMaxToCheck, double dUnit, int iFirstDataIndex, bool bForce)
        {
            Draw_HighLowSeriesX(axisX, axX1, axX2, iMinMaxToCheck, dUnit, iFirstDataIndex, bForce);
        }

        /// <summary>The callers' name of RenderBarSeriesForXAxis.</summary>
        internal void dmxba(global::Arction.Wpf.Charting.Axes.AxisX axisX, global::Arction.RenderingDefinitions.RectangleRD graphRect, global::Arction.Wpf.Charting.fxplx xRange)
        {
            RenderBarSeriesForXAxis(axisX, graphRect, xRange);
        }

        /// <summary>The callers' name of dmwyg.</summary>
        internal void dmxbe(global::Arction.Wpf.Charting.Axes.AxisX axisX, global::Arction.Wpf.Charting.fxpkc drawType, int pass, global::Arction.RenderingDefinitions.RectangleRD graphArea)
        {
            dmwyg(axisX, drawType, pass, graphArea);
        }

        /// <summary>The callers' name of RenderAnnotation.</summary>
        internal global::Arction.RenderingDefinitions.RectangleRD dmxbg(double minimum, double maximum, int axisIndex, int segmentIndex, global::Arction.RenderingDefinitions.RectangleRD rect, global::Arction.Wpf.Charting.Annotations.AnnotationXY annotation, global::Arction.Wpf.Charting.fxplx segment)
        {
            return RenderAnnotation(minimum, maximum, axisIndex, segmentIndex, rect, annotation, segment);
        }

        /// <summary>The callers' name of RenderXAxisMinorGrid.</summary>
        internal void dmxbm(global::Arction.Wpf.Charting.Axes.AxisX axis, int left, int right, double minimum, double maximum, int index, global::Arction.Wpf.Charting.fxplx target)
        {
            RenderXAxisMinorGrid(axis, left, right, minimum, maximum, index, target);
        }

        /// <summary>The callers' name of m_DrawAxisX.</summary>
        internal void dmxbn(global::Arction.Wpf.Charting.Axes.AxisX axisX, int gridStripIndex, int axisIndex, float y, float heigth, int gridAxisIndex, double min, double max, bool negative, bool bMajor, bool bLabels, bool bGrid, bool bTitles, ref global::System.Collections.Generic.List<global::Arction.RenderingDefinitions.BatchTextDrawItem> lBatchTD, ref global::System.Collections.Generic.List<global::Arction.RenderingDefinitions.BatchTextDrawItem> lBatchTitleTD, ref global::System.Collections.Generic.List<global::Arction.RenderingDefinitions.BatchTextDrawItem> lBatchUnitsTD, global::Arction.Wpf.Charting.fxplx sbreak)
        {
            m_DrawAxisX(axisX, gridStripIndex, axisIndex, y, heigth, gridAxisIndex, min, max, negative, bMajor, bLabels, bGrid, bTitles, ref lBatchTD, ref lBatchTitleTD, ref lBatchUnitsTD, sbreak);
        }

        /// <summary>The callers' name of OKD.</summary>
        internal global::Arction.RenderingDefinitions.BatchTextDrawItem dmxbx(global::Arction.Wpf.Charting.Axes.AxisY axis, global::Arction.Wpf.Charting.Titles.AxisYTitle title, int axisPosition, float top, float bottom, ref global::System.Collections.Generic.List<global::Arction.RenderingDefinitions.BatchTextDrawItem> items)
        {
            return OKD(axis, title, axisPosition, top, bottom, ref items);
        }

        /// <summary>The callers' name of DrawMiniScale (the vector export's Y axes, dmxbw, draw through wtenx as it does).</summary>
        internal void dmxca(global::Arction.Wpf.Charting.Axes.AxisY yAxis, float graphTop, float graphBottom, int offsetX, int offsetY, ref global::System.Collections.Generic.List<global::Arction.RenderingDefinitions.BatchTextDrawItem> textItems)
        {
            DrawMiniScale(yAxis, graphTop, graphBottom, offsetX, offsetY, ref textItems);
        }

        /// <summary>The callers' name of DrawFilledRectangle.</summary>
        internal void dmxcb(global::Arction.RenderingDefinitions.RectangleRD rect, global::Arction.RenderingDefinitions.PointFloat rotateCenter, global::Arction.Wpf.Charting.Fill fill, bool forMainGraph, global::Arction.RenderingDefinitions.RectangleRD graphAreaRect, double rotationAngle, global::Arction.RenderingDefinitions.BorderType borderShape, float borderWidth, global::Arction.RenderingDefinitions.ColorRD borderColorTopLeft, global::Arction.RenderingDefinitions.ColorRD borderColorBottomRight)
        {
            DrawFilledRectangle(rect, rotateCenter, fill, forMainGraph, graphAreaRect, rotationAngle, borderShape, borderWidth, borderColorTopLeft, borderColorBottomRight);
        }

        /// <summary>The callers' name of FillArea.</summary>
        internal void dmxch(global::Arction.RenderingDefinitions.RectangleRD rect, global::Arction.Wpf.Charting.Fill fill, bool forMainGraph)
        {
            FillArea(rect, fill, forMainGraph);
        }

        /// <summary>The callers' name of dmxcr (011's source-point coloured wireframe).</summary>
        internal global::System.Collections.Generic.List<global::Arction.Wpf.Charting.fxpqn> dmxdb(float fXofTickMark, float fYofTickMark, float fWidthArea, float fDepthArea, float fXWidthCellSize, float fYWidthCellSize, global::Arction.Wpf.Charting.SurfaceWireframeType3D wireframeType, global::Arction.Wpf.Charting.LineStyle wireframeStyle)
        {
            return dmxcr(fXofTickMark, fYofTickMark, fWidthArea, fDepthArea, fXWidthCellSize, fYWidthCellSize, wireframeType, wireframeStyle);
        }

        /// <summary>The callers' name of dmxcs (011's wireframe, colours not reversed).</summary>
        internal global::System.Collections.Generic.List<global::Arction.Wpf.Charting.fxpqn> dmxdc(float fXofTickMark, float fYofTickMark, float fWidthArea, float fDepthArea, float fXWidthCellSize, float fYWidthCellSize, global::Arction.Wpf.Charting.SurfaceWireframeType3D wireframeType, global::System.Collections.Generic.List<global::Arction.Wpf.Charting.PaletteStep> listPaletteSteps, int iPaletteIndex, global::Arction.Wpf.Charting.LineStyle lineStyleWireframe, bool isGradientSurface)
        {
            return dmxcs(fXofTickMark, fYofTickMark, fWidthArea, fDepthArea, fXWidthCellSize, fYWidthCellSize, wireframeType, listPaletteSteps, iPaletteIndex, lineStyleWireframe, isGradientSurface, false);
        }

        /// <summary>Dots of the legend's wireframe icon for 011's vector renderer: no 011 builder in the source (025's twin makes GDI packets), none drawn.</summary>
        internal global::System.Collections.Generic.List<global::Arction.Wpf.Charting.fxpqn> dmxdd(bool gradientSurface, float fXofTickMark, float fYofTickMark, float fWidthArea, float fDepthArea, float fXWidthCellSize, float fYWidthCellSize)
        {
            return new global::System.Collections.Generic.List<global::Arction.Wpf.Charting.fxpqn>();
        }

        /// <summary>Dots of the legend's wireframe icon for 011's vector renderer: no 011 builder in the source (025's twin makes GDI packets), none drawn.</summary>
        internal global::System.Collections.Generic.List<global::Arction.Wpf.Charting.fxpqn> dmxde(bool byColumns, float fXofTickMark, float fYofTickMark, float fXWidthCellSize, float fYWidthCellSize, float fWidthArea, float fDepthArea, global::Arction.Wpf.Charting.SurfaceWireframeType3D wireframeType, global::System.Drawing.Color colorWireframe, global::System.Collections.Generic.List<global::Arction.Wpf.Charting.PaletteStep> listPaletteSteps, int iPaletteIndex, bool isGradientSurface, bool fromTop)
        {
            return new global::System.Collections.Generic.List<global::Arction.Wpf.Charting.fxpqn>();
        }

        /// <summary>The callers' name of dmxct.</summary>
        internal void dmxdf(global::Arction.Wpf.Charting.SurfaceFillStyle fillStyle, global::Arction.RenderingDefinitions.RectangleRD rect, global::Arction.Wpf.Charting.Fill fill, global::Arction.RenderingDefinitions.RectangleRD clipRect)
        {
            dmxct(fillStyle, rect, fill, clipRect);
        }

        /// <summary>The callers' name of PIDrawIntensityStencil.</summary>
        internal void dmxdi(global::Arction.Wpf.Charting.Axes.AxisX axisX, double xStart, double xEnd, int iSegment, double bottom, int gridOffset, bool bUpdateXY)
        {
            PIDrawIntensityStencil(axisX, xStart, xEnd, iSegment, bottom, gridOffset, bUpdateXY);
        }

        /// <summary>The callers' name of DrawRect.</summary>
        internal void draw22Quad(global::Arction.RenderingDefinitions.RectangleRD rect, global::Arction.Wpf.Charting.PointFloat origin, global::Arction.Wpf.Charting.Fill fill, bool bClip, global::Arction.RenderingDefinitions.RectangleRD rectClip, double angle, global::Arction.RenderingDefinitions.BorderType border, float fBorderThickness, global::Arction.RenderingDefinitions.ColorRD borderInnerColor, global::Arction.RenderingDefinitions.ColorRD borderOuterColor, bool bBorderLinePatternScaling)
        {
            DrawRect(rect, origin, fill, bClip, rectClip, angle, border, fBorderThickness, borderInnerColor, borderOuterColor, bBorderLinePatternScaling);
        }

        /// <summary>The callers' name of dmwob.</summary>
        internal void generateMessage(global::Arction.RenderingDefinitions.MessageSeverity severity, global::Arction.Wpf.Charting.MessageType type, object source, string details, string stackTrace, bool throwException, global::System.Exception internalError)
        {
            dmwob(severity, type, source, details, stackTrace, throwException, internalError);
        }

        /// <summary>The callers' name of UpdateAndGetGraphCSeg.</summary>
        internal static global::Arction.Wpf.Charting.fxplx getGridSegment(int renderingLoop, global::Arction.Wpf.Charting.Axes.AxisX axisX, int segmentIndex)
        {
            return UpdateAndGetGraphCSeg(renderingLoop, axisX, segmentIndex);
        }

        /// <summary>The callers' name of RenderAnnotation.</summary>
        internal global::Arction.RenderingDefinitions.RectangleRD renderAnnotationXY(double minimum, double maximum, int axisIndex, int segmentIndex, global::Arction.RenderingDefinitions.RectangleRD rect, global::Arction.Wpf.Charting.Annotations.AnnotationXY annotation, global::Arction.Wpf.Charting.fxplx segment)
        {
            return RenderAnnotation(minimum, maximum, axisIndex, segmentIndex, rect, annotation, segment);
        }

        /// <summary>The callers' name of RenderSegments.</summary>
        internal void renderXGEfast(int partIndex, int partCount, bool paintMaps, bool noSweeping, int axisIndex, global::Arction.Wpf.Charting.Axes.AxisX axisX, global::System.Collections.Generic.List<global::Arction.Wpf.Charting.fxplx> segments)
        {
            RenderSegments(partIndex, partCount, paintMaps, noSweeping, axisIndex, axisX, segments);
        }

        /// <summary>The callers' name of UpdateYAxesLayoutIfNeeded.</summary>
        internal void renderXY_Layout(int width, int height, int marginLeft, int marginRight, int marginTop, int marginBottom, global::Arction.Wpf.Charting.YAxesLayout layout)
        {
            UpdateYAxesLayoutIfNeeded(width, height, marginLeft, marginRight, marginTop, marginBottom, layout);
        }

        /// <summary>The callers' name of SetPaletteEffectValues.</summary>
        internal void AGD(global::Arction.Wpf.Charting.ValueRangePalette palette, bool halfTransparent)
        {
            SetPaletteEffectValues(palette, halfTransparent);
        }

        /// <summary>The callers' name of SetPaletteEffectValues.</summary>
        internal void SetPaletteEffect(global::Arction.Wpf.Charting.ValueRangePalette palette, bool halfTransparent)
        {
            SetPaletteEffectValues(palette, halfTransparent);
        }

        /// <summary>The callers' name of dmwwx.</summary>
        internal void PISetPaletteIntensityValues(global::Arction.Wpf.Charting.ValueRangePalette palette, bool halfTransparent)
        {
            dmwwx(palette, halfTransparent);
        }

        /// <summary>The callers' name of dmwwx.</summary>
        internal void SetCurrentPaletteEffect(global::Arction.Wpf.Charting.ValueRangePalette palette, bool halfTransparent)
        {
            dmwwx(palette, halfTransparent);
        }

        /// <summary>The callers' name of SetWireframePaletteEffectValues.</summary>
        internal void SetWireframePaletteEffect(global::Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase series)
        {
            SetWireframePaletteEffectValues(series);
        }

        /// <summary>The callers' name of RenderBandTitle.</summary>
        internal void CKD(global::Arction.Wpf.Charting.SeriesXY.Band A, global::System.Drawing.Rectangle C)
        {
            RenderBandTitle(A, C);
        }

        /// <summary>The callers' name of RenderBandTitle.</summary>
        internal void dmxbl(global::Arction.Wpf.Charting.SeriesXY.Band A, global::System.Drawing.Rectangle C)
        {
            RenderBandTitle(A, C);
        }

        /// <summary>The callers' name of CoordinateTouchPointToLcuCoordinate.</summary>
        internal global::Arction.Wpf.Charting.PointDouble ConvertTouchPointToFixedWPFSize(global::System.Windows.Input.TouchPoint p)
        {
            return CoordinateTouchPointToLcuCoordinate(p);
        }

        /// <summary>The callers' name of dmxbu.</summary>
        internal global::Arction.Wpf.Charting.fxpqn CreateRegionGeometry(global::Arction.Wpf.Charting.PointFloat[] points, global::Arction.Wpf.Charting.Fill fill)
        {
            return dmxbu(points, fill);
        }

        /// <summary>A filled polygon packet of the GDI painter (the map regions' clip paths; the fill's colour).</summary>
        internal global::A.QC LKD(global::Arction.Wpf.Charting.PointFloat[] points, global::Arction.Wpf.Charting.Fill fill)
        {
            global::A.QC packet = new global::A.QC(global::A.QC.PrimitiveType.Polygon);
            packet.FillBatch(points);
            packet.Brush = new global::System.Drawing.SolidBrush(fill.m_color);
            return packet;
        }

        /// <summary>The callers' name of UpdateViewXYAxisLayout.</summary>
        internal bool DetectFreeYAxisViewMargins(global::Arction.Wpf.Charting.YAxesLayout yAxesLayout)
        {
            return UpdateViewXYAxisLayout(yAxesLayout);
        }

        /// <summary>The callers' name of UpdateViewXYAxisLayout.</summary>
        internal bool WDD(global::Arction.Wpf.Charting.YAxesLayout yAxesLayout)
        {
            return UpdateViewXYAxisLayout(yAxesLayout);
        }

        /// <summary>The callers' name of dmxbs.</summary>
        internal void DisableVolatileBatchingInSeriesSegmentUsingBTI(global::Arction.RenderingDefinitions.RectangleRD rectGraph, global::Arction.RenderingDefinitions.BatchTextDrawItem textItem)
        {
            dmxbs(rectGraph, textItem);
        }

        /// <summary>The callers' name of RenderMeshModels.</summary>
        internal void Draw3DModels(global::Arction.Wpf.Charting.MeshModelRenderingOrder renderingOrder)
        {
            RenderMeshModels(renderingOrder);
        }

        /// <summary>The callers' name of DrawYPalette.</summary>
        internal void DrawAllColorFills(global::Arction.Wpf.Charting.Axes.AxisY axisY, global::Arction.Wpf.Charting.ValueRangePalette palette)
        {
            DrawYPalette(axisY, palette);
        }

        /// <summary>The callers' name of DrawYPalette.</summary>
        internal void applyPaletteToHighLowSeries(global::Arction.Wpf.Charting.Axes.AxisY axisY, global::Arction.Wpf.Charting.ValueRangePalette palette)
        {
            DrawYPalette(axisY, palette);
        }

        /// <summary>The callers' name of DrawYPalette.</summary>
        internal void _SetPalette(global::Arction.Wpf.Charting.Axes.AxisY axisY, global::Arction.Wpf.Charting.ValueRangePalette palette)
        {
            DrawYPalette(axisY, palette);
        }

        /// <summary>The callers' name of CreateAxes3D.</summary>
        internal void DrawAxes3D(out global::System.Collections.Generic.List<global::Arction.RenderingDefinitions.BatchTextDrawItem> textItems)
        {
            CreateAxes3D(out textItems);
        }

        /// <summary>The callers' name of CreateMinorDivisions.</summary>
        internal double[] CalculateMinorGridLines(double[] majorticks, global::Arction.Wpf.Charting.Axes.Axis3DBase axis)
        {
            return CreateMinorDivisions(majorticks, axis);
        }

        /// <summary>The callers' name of GetMinorTickValues.</summary>
        internal double[] FBD(double[] majorTickValues, global::Arction.Wpf.Charting.Axes.Axis3DBase axis)
        {
            return GetMinorTickValues(majorTickValues, axis);
        }

        /// <summary>The callers' name of DrawFilledRectangle.</summary>
        internal void DrawFillRectangle(global::Arction.RenderingDefinitions.RectangleRD rect, global::Arction.RenderingDefinitions.PointFloat rotateCenter, global::Arction.Wpf.Charting.Fill fill, bool forMainGraph, global::Arction.RenderingDefinitions.RectangleRD graphAreaRect, double rotationAngle, global::Arction.RenderingDefinitions.BorderType borderShape, float borderWidth, global::Arction.RenderingDefinitions.ColorRD borderColorTopLeft, global::Arction.RenderingDefinitions.ColorRD borderColorBottomRight)
        {
            DrawFilledRectangle(rect, rotateCenter, fill, forMainGraph, graphAreaRect, rotationAngle, borderShape, borderWidth, borderColorTopLeft, borderColorBottomRight);
        }

        /// <summary>The callers' name of DrawFilledRectangle.</summary>
        internal void FRendererDrawBorderedTitle(global::Arction.RenderingDefinitions.RectangleRD rect, global::Arction.RenderingDefinitions.PointFloat rotateCenter, global::Arction.Wpf.Charting.Fill fill, bool forMainGraph, global::Arction.RenderingDefinitions.RectangleRD graphAreaRect, double rotationAngle, global::Arction.RenderingDefinitions.BorderType borderShape, float borderWidth, global::Arction.RenderingDefinitions.ColorRD borderColorTopLeft, global::Arction.RenderingDefinitions.ColorRD borderColorBottomRight)
        {
            DrawFilledRectangle(rect, rotateCenter, fill, forMainGraph, graphAreaRect, rotationAngle, borderShape, borderWidth, borderColorTopLeft, borderColorBottomRight);
        }

        /// <summary>The callers' name of DrawFilledRectangle.</summary>
        internal void DrawShapeCore(global::Arction.RenderingDefinitions.RectangleRD rect, global::Arction.RenderingDefinitions.PointFloat rotateCenter, global::Arction.Wpf.Charting.Fill fill, bool forMainGraph, global::Arction.RenderingDefinitions.RectangleRD graphAreaRect, double rotationAngle, global::Arction.RenderingDefinitions.BorderType borderShape, float borderWidth, global::Arction.RenderingDefinitions.ColorRD borderColorTopLeft, global::Arction.RenderingDefinitions.ColorRD borderColorBottomRight)
        {
            DrawFilledRectangle(rect, rotateCenter, fill, forMainGraph, graphAreaRect, rotationAngle, borderShape, borderWidth, borderColorTopLeft, borderColorBottomRight);
        }

        /// <summary>The callers' name of FKD.</summary>
        internal void DrawScaleBreak(global::Arction.Wpf.Charting.Axes.AxisX axis, global::A.VH segment, global::Arction.Wpf.Charting.Axes.ScaleBreak scaleBreak)
        {
            FKD(axis, segment, scaleBreak);
        }

        /// <summary>The callers' name of FKD.</summary>
        internal void DrawScaleBreaks(global::Arction.Wpf.Charting.Axes.AxisX axis, global::A.VH segment, global::Arction.Wpf.Charting.Axes.ScaleBreak scaleBreak)
        {
            FKD(axis, segment, scaleBreak);
        }

        /// <summary>The engine frame's polygon series title (DrawPolygonTitle; m_functionCallsDrawPolygonSeriesTitle is the GDI painter's).</summary>
        internal void FED(global::System.Drawing.Rectangle f_clipping, global::Arction.RenderingDefinitions.BatchTextDrawItem itm)
        {
            DrawPolygonTitle(f_clipping, itm);
        }

        /// <summary>The callers' name of m_functionCallsDrawPolygonSeriesTitle.</summary>
        internal void JKD(global::System.Drawing.Rectangle f_clipping, global::Arction.RenderingDefinitions.BatchTextDrawItem itm)
        {
            m_functionCallsDrawPolygonSeriesTitle(f_clipping, itm);
        }

        /// <summary>The callers' name of CalculateTitleHighlightColor.</summary>
        internal global::Arction.RenderingDefinitions.ColorRD FindColor(global::Arction.Wpf.Charting.Titles.BorderedFilledTitle titlei)
        {
            return CalculateTitleHighlightColor(titlei);
        }

        /// <summary>The callers' name of CalculateTitleHighlightColor.</summary>
        internal global::Arction.RenderingDefinitions.ColorRD GetActiveMouseColor(global::Arction.Wpf.Charting.Titles.BorderedFilledTitle titlei)
        {
            return CalculateTitleHighlightColor(titlei);
        }

        /// <summary>The callers' name of CalculateTitleHighlightColor.</summary>
        internal global::Arction.RenderingDefinitions.ColorRD GetHighlightColorForSerieTitle(global::Arction.Wpf.Charting.Titles.BorderedFilledTitle titlei)
        {
            return CalculateTitleHighlightColor(titlei);
        }

        /// <summary>The callers' name of CalculateTitleHighlightColor.</summary>
        internal global::Arction.RenderingDefinitions.ColorRD GetMouseSolderColorForSeriesTitle(global::Arction.Wpf.Charting.Titles.BorderedFilledTitle titlei)
        {
            return CalculateTitleHighlightColor(titlei);
        }

        /// <summary>The callers' name of CalculateTitleHighlightColor.</summary>
        internal global::Arction.RenderingDefinitions.ColorRD GetEffectiveMouseHighlightColor(global::Arction.Wpf.Charting.Titles.BorderedFilledTitle titlei)
        {
            return CalculateTitleHighlightColor(titlei);
        }

        /// <summary>The callers' name of CalculateTitleHighlightColor.</summary>
        internal global::Arction.RenderingDefinitions.ColorRD GetHighlightColor(global::Arction.Wpf.Charting.Titles.BorderedFilledTitle titlei)
        {
            return CalculateTitleHighlightColor(titlei);
        }

        /// <summary>The callers' name of CalculateTitleHighlightColor.</summary>
        internal global::Arction.RenderingDefinitions.ColorRD ReturnHighlightColor(global::Arction.Wpf.Charting.Titles.BorderedFilledTitle titlei)
        {
            return CalculateTitleHighlightColor(titlei);
        }

        /// <summary>The callers' name of CalculateTitleHighlightColor.</summary>
        internal global::Arction.RenderingDefinitions.ColorRD GetHighlightedColorForRenderableText(global::Arction.Wpf.Charting.Titles.BorderedFilledTitle titlei)
        {
            return CalculateTitleHighlightColor(titlei);
        }

        /// <summary>The callers' name of CalculateTitleHighlightColor.</summary>
        internal global::Arction.RenderingDefinitions.ColorRD GetTitleColorShade(global::Arction.Wpf.Charting.Titles.BorderedFilledTitle titlei)
        {
            return CalculateTitleHighlightColor(titlei);
        }

        /// <summary>The callers' name of CalculateTitleHighlightColor.</summary>
        internal global::Arction.RenderingDefinitions.ColorRD getsHighlightColor(global::Arction.Wpf.Charting.Titles.BorderedFilledTitle titlei)
        {
            return CalculateTitleHighlightColor(titlei);
        }

        /// <summary>The callers' name of CalculateTitleHighlightColor.</summary>
        internal global::Arction.RenderingDefinitions.ColorRD GetHighlightedColor(global::Arction.Wpf.Charting.Titles.BorderedFilledTitle titlei)
        {
            return CalculateTitleHighlightColor(titlei);
        }

        /// <summary>The callers' name of IntersectsAnyLabel.</summary>
        internal bool FindOverlappingRectangles(global::System.Collections.Generic.List<global::Arction.Wpf.Charting.fxplb> labels, global::Arction.RenderingDefinitions.RectangleRD rect)
        {
            return IntersectsAnyLabel(labels, rect);
        }

        /// <summary>The callers' name of IntersectsAnyLabel.</summary>
        internal bool dmwkg(global::System.Collections.Generic.List<global::Arction.Wpf.Charting.fxplb> labels, global::Arction.RenderingDefinitions.RectangleRD rect)
        {
            return IntersectsAnyLabel(labels, rect);
        }

        /// <summary>The callers' name of dmwlc.</summary>
        internal bool FireEvent(global::System.Delegate handler, object[] args)
        {
            return dmwlc(handler, args);
        }

        /// <summary>The callers' name of SDC.</summary>
        internal void FireOnInteractionClientEvent(object sender, object item, uint flags, string details)
        {
            SDC(sender, item, flags, details);
        }

        /// <summary>The callers' name of SDC.</summary>
        internal void InvokeMouseInteractionEvent(object sender, object item, uint flags, string details)
        {
            SDC(sender, item, flags, details);
        }

        /// <summary>The callers' name of SDC.</summary>
        internal void SendDataChangingMessage(object sender, object item, uint flags, string details)
        {
            SDC(sender, item, flags, details);
        }

        /// <summary>The callers' name of ReorderWallDepth.</summary>
        internal global::System.Collections.Generic.List<global::Arction.Wpf.Charting.Views.View3D.WallBase> GetNonFullCoveringWallCenter3Ds(global::System.Collections.Generic.List<global::Arction.Wpf.Charting.Views.View3D.WallBase> walls, float InOrOut)
        {
            return ReorderWallDepth(walls, InOrOut);
        }

        /// <summary>The callers' name of GetDynamicBackgroundImageSource.</summary>
        internal global::System.Windows.Media.Imaging.BitmapFrame GetThemeImage(global::Arction.Wpf.Charting.DynamicBackgroundImage image)
        {
            return GetDynamicBackgroundImageSource(image);
        }

        /// <summary>The callers' name of ApplyColorTheme.</summary>
        internal void IZC(global::Arction.Wpf.Charting.ColorTheme colorTheme)
        {
            ApplyColorTheme(colorTheme);
        }

        /// <summary>The callers' name of CreateUnattachedPaletteStep.</summary>
        internal static global::Arction.Wpf.Charting.PaletteStep ImpVRPS(global::Arction.Wpf.Charting.PaletteStep source)
        {
            return CreateUnattachedPaletteStep(source);
        }

        /// <summary>The callers' name of _LcuUpdateSceneSize.</summary>
        internal void KVC(double WidthDouble, double HeightDouble)
        {
            _LcuUpdateSceneSize(WidthDouble, HeightDouble);
        }

        /// <summary>The callers' name of GetLegendBoxContentRect.</summary>
        internal static global::Arction.RenderingDefinitions.RectangleRD LocateTransformApply(global::Arction.Wpf.Charting.Views.LegendBoxBase legendBox, bool ignoreScrollBars)
        {
            return GetLegendBoxContentRect(legendBox, ignoreScrollBars);
        }

        /// <summary>The callers' name of GetLegendBoxContentRect.</summary>
        internal global::Arction.RenderingDefinitions.RectangleRD dmwzd(global::Arction.Wpf.Charting.Views.LegendBoxBase legendBox, bool ignoreScrollBars = false)
        {
            return GetLegendBoxContentRect(legendBox, ignoreScrollBars);
        }

        /// <summary>The callers' name of GetLegendBoxContentRect.</summary>
        internal static global::Arction.RenderingDefinitions.RectangleRD BID(global::Arction.Wpf.Charting.Views.LegendBoxBase legendBox, bool ignoreScrollBars)
        {
            return GetLegendBoxContentRect(legendBox, ignoreScrollBars);
        }

        /// <summary>The callers' name of GetLegendBoxSurfaces.</summary>
        internal global::Arction.Wpf.Charting.Views.LegendBoxSurfaces ZVC(global::Arction.Wpf.Charting.Views.LegendBoxBase legendBox)
        {
            return GetLegendBoxSurfaces(legendBox);
        }

        /// <summary>The callers' name of GetSurfaceScaleFromLegendBoxObject.</summary>
        internal global::Arction.Wpf.Charting.Views.LegendBoxSurfaces dmwkb(global::Arction.Wpf.Charting.Views.LegendBoxBase legendBox)
        {
            return GetSurfaceScaleFromLegendBoxObject(legendBox);
        }

        /// <summary>The callers' name of dmwrz.</summary>
        internal void MakeSurfaceSeries(global::Arction.Wpf.Charting.Series3D.SurfaceSeries3DBase surfaceSeries, out global::System.Collections.Generic.List<global::Arction.RenderingDefinitions.BatchTextDrawItem> textItems)
        {
            dmwrz(surfaceSeries, out textItems);
        }

        /// <summary>The callers' name of RenderSurfaceSeries3D.</summary>
        internal void RenderSurfaceSeries(global::Arction.Wpf.Charting.Series3D.SurfaceSeries3DBase theSeries, out global::System.Collections.Generic.List<global::Arction.RenderingDefinitions.BatchTextDrawItem> textsToRender)
        {
            RenderSurfaceSeries3D(theSeries, out textsToRender);
        }

        /// <summary>The callers' name of RoundPointLineSeriesY.</summary>
        internal float RoundScrollingPixel(global::Arction.Wpf.Charting.SeriesXY.PointLineSeriesBase series, float value)
        {
            return RoundPointLineSeriesY(series, value);
        }

        /// <summary>The callers' name of RoundStockFastLineY.</summary>
        internal float dmwya(global::Arction.Wpf.Charting.SeriesXY.StockSeries series, float value)
        {
            return RoundStockFastLineY(series, value);
        }

        /// <summary>The callers' name of RoundPointLineSeriesY.</summary>
        internal float dmwxz(global::Arction.Wpf.Charting.SeriesXY.PointLineSeriesBase series, float value)
        {
            return RoundPointLineSeriesY(series, value);
        }

        /// <summary>The callers' name of ClipMarginFromInfinity.</summary>
        internal void dmwup(ref float screenMin, ref float screenMax)
        {
            ClipMarginFromInfinity(ref screenMin, ref screenMax);
        }

        /// <summary>The callers' name of outsideXBounds.</summary>
        internal bool dmwzi(float px)
        {
            return outsideXBounds(px);
        }

        /// <summary>The callers' name of RenderAnnotationText.</summary>
        internal void dmxbk(global::Arction.Wpf.Charting.Annotations.AnnotationXY annotation, global::Arction.Wpf.Charting.PointFloat location, global::Arction.Wpf.Charting.PointFloat anchor)
        {
            RenderAnnotationText(annotation, location, anchor);
        }

        /// <summary>The callers' name of KHD.</summary>
        internal void dmwym(global::Arction.Wpf.Charting.Annotations.AnnotationBase annotation, global::Arction.Wpf.Charting.PointFloat position, global::Arction.Wpf.Charting.PointFloat anchor)
        {
            KHD(annotation, position, anchor);
        }

        /// <summary>The callers' name of dmwlt.</summary>
        internal void dmwtn(global::Arction.Wpf.Charting.Annotations.AnnotationBase annotation, ref global::System.Collections.Generic.List<global::Arction.RenderingDefinitions.BatchTextDrawItem> textItems)
        {
            dmwlt(annotation, textItems);
        }

        /// <summary>The callers' name of UpdateSeriesRenderingTextureForIntensity.</summary>
        internal void SGD(global::Arction.Wpf.Charting.Views.ViewXY.PersistentSeriesRenderingLayerBase layer)
        {
            UpdateSeriesRenderingTextureForIntensity(layer);
        }

        /// <summary>The callers' name of EndPersistentLayer.</summary>
        internal void VGD(global::Arction.Wpf.Charting.Views.ViewXY.PersistentSeriesRenderingLayerBase layer)
        {
            EndPersistentLayer(layer);
        }

        /// <summary>The callers' name of RenderSeriesToPersistentLayer.</summary>
        internal void WGD(global::System.Collections.Generic.List<global::Arction.Wpf.Charting.SeriesXY.PointLineSeriesBase> seriesList, global::Arction.Wpf.Charting.Axes.AxisX axisX)
        {
            RenderSeriesToPersistentLayer(seriesList, axisX);
        }

        /// <summary>The callers' name of SetOutputStreamInternal.</summary>
        internal void UZC(global::System.IO.Stream stream)
        {
            SetOutputStreamInternal(stream);
        }

        /// <summary>The callers' name of RotateRect.</summary>
        internal global::Arction.RenderingDefinitions.PointFloat RotatePoint(global::Arction.RenderingDefinitions.PointFloat center, global::Arction.RenderingDefinitions.PointFloat rHandle, global::System.Drawing.RectangleF rect, double angle)
        {
            return RotateRect(center, rHandle, rect, angle);
        }

        /// <summary>The callers' name of DrawHighLowLimitFills.</summary>
        internal void _DrawSeries_DrawHighAndLowGeometriesLine(global::Arction.Wpf.Charting.SeriesXY.HighLowSeriesBase series, bool reverse)
        {
            DrawHighLowLimitFills(series, reverse);
        }

        /// <summary>The callers' name of RenderHighLowStencilFill.</summary>
        internal void drawSliceValues(global::Arction.Wpf.Charting.SeriesXY.HighLowSeriesBase series, bool reverse)
        {
            RenderHighLowStencilFill(series, reverse);
        }

        /// <summary>The callers' name of _DrawOverlayLabel.</summary>
        internal void dmxdh(global::Arction.Wpf.Charting.OverlayElements.OverlayLabel labeli)
        {
            _DrawOverlayLabel(labeli);
        }

        /// <summary>The callers' name of dmwkv.</summary>
        internal global::Arction.RenderingDefinitions.ColorRD RWC(object series, global::Arction.RenderingDefinitions.ColorRD defaultColor)
        {
            return dmwkv(series, defaultColor);
        }

        /// <summary>The callers' name of DrawTitle.</summary>
        internal void dmwsg(global::Arction.Wpf.Charting.PointFloat unifiedCoordinates_labelPos, global::Arction.Wpf.Charting.Titles.SeriesTitle3DBase stl)
        {
            DrawTitle(unifiedCoordinates_labelPos, stl);
        }

        /// <summary>
        /// The XY legend box's layout for drawing: placed in its graph segment (AlignSegmentLegendBox), then the frame's
        /// layout of it (025's LegendBoxLayouting wrote it to TBC) under 011's drawing's names (cjkpo).
        /// </summary>
        internal void dmwjt(global::Arction.Wpf.Charting.Views.ViewXY.LegendBoxXY legendBoxXY)
        {
            AlignSegmentLegendBox(legendBoxXY);
            global::A.OH layout = legendBoxXY.TBC;
            global::Arction.Wpf.Charting.fxplq target = legendBoxXY.cjkpo;
            if (layout == null)
                return;
            target.esaow = layout.A;
            target.esaox = layout.C;
            target.esaoy = layout.F;
            target.esaoz = layout.H;
            target.esapa = layout.I;
            target.esapb = layout.J;
            target.esapc = layout.K;
            target.esapd = layout.L;
            target.esape = layout.M;
            target.esapf = layout.O;
            target.esapg = layout.P;
            target.esapi = layout.T;
            target.esapr = layout.GB;
            target.esaps = layout.HB;
            target.esapv = layout.KB;
            target.esapw = layout.LB;
            target.esapx = layout.MB;
            target.esaqa = layout.PB == null ? null : new global::System.Collections.Generic.List<global::Arction.Wpf.Charting.SeriesXY.SeriesBaseXY>(layout.PB);
            target.esaqb = layout.QB == null ? null : global::System.Linq.Enumerable.ToList(global::System.Linq.Enumerable.OfType<global::Arction.Wpf.Charting.SeriesXY.SeriesBaseXY>(layout.QB));
            // The series kinds present (their category titles were measured): freeform, point line, sample data, constant line, bar,
            // band, area, high-low, intensity grid and mesh, polygon, stock, line collection, persistent layer.
            target.esaqc = !layout.RB.IsEmpty;
            target.esaqd = !layout.SB.IsEmpty;
            target.esaqe = !layout.TB.IsEmpty;
            target.esaqg = !layout.UB.IsEmpty;
            target.esaqh = !layout.VB.IsEmpty;
            target.esaqi = !layout.WB.IsEmpty;
            target.esaqj = !layout.XB.IsEmpty;
            target.esaqk = !layout.YB.IsEmpty;
            target.esaql = !layout.ZB.IsEmpty;
            target.esaqm = !layout.AC.IsEmpty;
            target.esaqn = !layout.BC.IsEmpty;
            target.esaqo = !layout.CC.IsEmpty;
            target.esaqr = !layout.FC.IsEmpty;
            target.esaqp = !layout.DC.IsEmpty;
        }

        /// <summary>The callers' name of CalculateTitlePosition (where the title goes).</summary>
        internal global::A.GH YLD(global::Arction.Wpf.Charting.Views.ViewBase viewBase)
        {
            return CalculateTitlePosition(viewBase);
        }

        /// <summary>The callers' name of CalculateTitlePosition (where the title goes).</summary>
        internal global::A.GH dmxdj(global::Arction.Wpf.Charting.Views.ViewBase viewBase)
        {
            return CalculateTitlePosition(viewBase);
        }

        /// <summary>The callers' name of dmwob.</summary>
        internal void raiseChartMessage(global::Arction.RenderingDefinitions.MessageSeverity severity, global::Arction.Wpf.Charting.MessageType type, object source, string details, string stackTrace, bool throwException, global::System.Exception internalError)
        {
            dmwob(severity, type, source, details, stackTrace, throwException, internalError);
        }

        /// <summary>The callers' name of dmwob.</summary>
        internal void setCurMessage(global::Arction.RenderingDefinitions.MessageSeverity severity, global::Arction.Wpf.Charting.MessageType type, object source, string details, string stackTrace, bool throwException, global::System.Exception internalError)
        {
            dmwob(severity, type, source, details, stackTrace, throwException, internalError);
        }

            /// <summary>The intensity series' palette values into the effect (011's name with the series).</summary>
        internal void PISetPaletteIntensityValues(global::Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase series)
        {
            dmwwy(series);
        }

        /// <summary>The callers' name of MakeGridDivCoords.</summary>
        internal global::Arction.RenderingDefinitions.PointFloat[] GetMinorTickLines(double[] valueArray, global::Arction.Wpf.Charting.Axes.AxisXYBase axis, double xMargin, double yMargin, double view, double view2, float ax, float bx, float ay, float by)
        {
            return MakeGridDivCoords(valueArray, axis, xMargin, yMargin, view, view2, ax, bx, ay, by);
        }

        /// <summary>The callers' name of MakeGridDivCoords.</summary>
        internal global::Arction.RenderingDefinitions.PointFloat[] dmwzf(double[] valueArray, global::Arction.Wpf.Charting.Axes.AxisXYBase axis, double xMargin, double yMargin, double view, double view2, float ax, float bx, float ay, float by)
        {
            return MakeGridDivCoords(valueArray, axis, xMargin, yMargin, view, view2, ax, bx, ay, by);
        }

        /// <summary>The callers' name of ChartAxisLinePoints2D.</summary>
        internal global::Arction.RenderingDefinitions.PointFloat[] DID(double[] fLocations, global::Arction.Wpf.Charting.Axes.AxisXYBase axis, double PlaneZDirection, double PlaneZLocation, double PlaneYDirection, double PlaneYLocation, float fValueXCoord, float fValueYCoord0, float BeginCoord, float EndCoord)
        {
            return ChartAxisLinePoints2D(fLocations, axis, PlaneZDirection, PlaneZLocation, PlaneYDirection, PlaneYLocation, fValueXCoord, fValueYCoord0, BeginCoord, EndCoord);
        }

        /// <summary>The callers' name of ChartAxisLinePoints2D.</summary>
        internal global::Arction.RenderingDefinitions.PointFloat[] GetLinearMinorValues(double[] fLocations, global::Arction.Wpf.Charting.Axes.AxisXYBase axis, double PlaneZDirection, double PlaneZLocation, double PlaneYDirection, double PlaneYLocation, float fValueXCoord, float fValueYCoord0, float BeginCoord, float EndCoord)
        {
            return ChartAxisLinePoints2D(fLocations, axis, PlaneZDirection, PlaneZLocation, PlaneYDirection, PlaneYLocation, fValueXCoord, fValueYCoord0, BeginCoord, EndCoord);
        }

        /// <summary>The callers' name of ChartAxisMinorLinePoints2D.</summary>
        internal global::Arction.RenderingDefinitions.PointFloat[] GetLogPlotMinorValues(global::Arction.RenderingDefinitions.PointFloat[] points0, double[] fLocations, bool isXAxis, int iMinCount, float fValueYCoord0, float fValueYCoord1, float axisLength0, float axisLength1, bool bReversed, double axisEndMargin, global::Arction.Wpf.Charting.Axes.AxisBase axis)
        {
            return ChartAxisMinorLinePoints2D(points0, fLocations, isXAxis, iMinCount, fValueYCoord0, fValueYCoord1, axisLength0, axisLength1, bReversed, axisEndMargin, axis);
        }

        /// <summary>The callers' name of ChartAxisMinorLinePoints2D.</summary>
        internal global::Arction.RenderingDefinitions.PointFloat[] EID(global::Arction.RenderingDefinitions.PointFloat[] points0, double[] fLocations, bool isXAxis, int iMinCount, float fValueYCoord0, float fValueYCoord1, float axisLength0, float axisLength1, bool bReversed, double axisEndMargin, global::Arction.Wpf.Charting.Axes.AxisBase axis)
        {
            return ChartAxisMinorLinePoints2D(points0, fLocations, isXAxis, iMinCount, fValueYCoord0, fValueYCoord1, axisLength0, axisLength1, bReversed, axisEndMargin, axis);
        }

        /// <summary>The callers' name of MakeGridMajorLineCoords.</summary>
        internal global::Arction.RenderingDefinitions.PointFloat[] GetMinorTickValues2(global::Arction.RenderingDefinitions.PointFloat[] coordPoints, double[] valueArray, bool bbHorizontalAxis, int divCount, float a, float b, float minPX, float maxPX, bool bbKeepMajorTicks, double divisor, global::Arction.Wpf.Charting.Axes.AxisBase axis, out double[] majorValues)
        {
            return MakeGridMajorLineCoords(coordPoints, valueArray, bbHorizontalAxis, divCount, a, b, minPX, maxPX, bbKeepMajorTicks, divisor, axis, out majorValues);
        }

        /// <summary>The callers' name of MakeGridMajorLineCoords.</summary>
        internal global::Arction.RenderingDefinitions.PointFloat[] dmwzg(global::Arction.RenderingDefinitions.PointFloat[] coordPoints, double[] valueArray, bool bbHorizontalAxis, int divCount, float a, float b, float minPX, float maxPX, bool bbKeepMajorTicks, double divisor, global::Arction.Wpf.Charting.Axes.AxisBase axis, out double[] majorValues)
        {
            return MakeGridMajorLineCoords(coordPoints, valueArray, bbHorizontalAxis, divCount, a, b, minPX, maxPX, bbKeepMajorTicks, divisor, axis, out majorValues);
        }

        /// <summary>The callers' name of RenderXAxisMajorGrid.</summary>
        internal void DKD(global::Arction.Wpf.Charting.Axes.AxisX A, int C, int F, double H, double I, int J, global::A.VH K)
        {
            RenderXAxisMajorGrid(A, C, F, H, I, J, K);
        }

        /// <summary>The callers' name of RenderXAxisMajorGrid.</summary>
        internal void QFD(global::Arction.Wpf.Charting.Axes.AxisX A, int C, int F, double H, double I, int J, global::A.VH K)
        {
            RenderXAxisMajorGrid(A, C, F, H, I, J, K);
        }

        /// <summary>The callers' name of RenderXAxisMajorGrid.</summary>
        internal void DrawAxisXTickAndInternalGrid(global::Arction.Wpf.Charting.Axes.AxisX axis, int areaLeft, int areaRight, double minimum, double maximum, int areaIndex, global::Arction.Wpf.Charting.fxplx clipArea)
        {
            RenderXAxisMajorGrid(axis, areaLeft, areaRight, minimum, maximum, areaIndex, clipArea);
        }

        /// <summary>The callers' name of RenderXAxisMajorGrid.</summary>
        internal void SetMultiSeriesYRange(global::Arction.Wpf.Charting.Axes.AxisX axis, int areaLeft, int areaRight, double minimum, double maximum, int areaIndex, global::Arction.Wpf.Charting.fxplx clipArea)
        {
            RenderXAxisMajorGrid(axis, areaLeft, areaRight, minimum, maximum, areaIndex, clipArea);
        }

    }
}
